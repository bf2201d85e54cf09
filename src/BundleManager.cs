/*
 * Downloads every asset bundle listed by the boxer, stage and training-stage managers, then asks
 * those managers to load each boxer and stage one at a time, updating two progress bars, and loads
 * the MainMenu scene once all of it succeeds. A single coroutine, LoadBundles, does the work and
 * pauses on WaitUntil; event handlers from the other managers release it by clearing
 * waitingForBundle or waitingForItem. Any error sets isError, stops the run and raises OnError,
 * whose handler shows a message box and calls StartCaching again when it closes, so the sequence
 * restarts and already cached bundles are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[Prefab("Managers/BundleManager", true)]
public class BundleManager : MonoBehaviour
{
  /// <summary>
  /// Both events start with an empty delegate, so Invoke can be called without a null check even
  /// when nobody else has subscribed.
  /// </summary>
  public event Action OnSuccess = delegate { };
  public event Action<string> OnError = delegate { };

  public GameObject downloadPanel;
  public GameObject loadPanel;

  [SerializeField] private Image loadingFill;
  [SerializeField] private Image downloadingFill;
  [SerializeField] private TextMeshProUGUI loadingPercentage;
  [SerializeField] private TextMeshProUGUI downloadingPercentage;

  private bool isRunning = false;
  private bool isDone = false;
  private bool isError = false;

  /// <summary>
  /// waitingForBundle and requestId work as a pair: the coroutine waits while the flag is set, and
  /// only caching callbacks whose id equals requestId clear it.
  /// </summary>
  private bool waitingForBundle = false;
  private int requestId;

  /// <summary>
  /// waitingItemId filters success events so that only the boxer or stage currently requested
  /// releases the wait; int.MinValue is the value before any request.
  /// </summary>
  private bool waitingForItem = false;
  private int waitingItemId = int.MinValue;

  public bool IsRunning => isRunning;
  public bool IsDone => isDone;
  public bool IsError => isError;

  private void Awake()
  {
    GameManager.Get<BoxerManager>().OnBoxerDownloadSuccess += OnBoxerSuccess;
    GameManager.Get<StageManager>().OnStageLoadSuccess += OnStageSuccess;
    GameManager.Get<TrainingStageManager>().OnStageLoadSuccess += OnStageSuccess;

    OnError += Instance_OnError;
    OnSuccess += Instance_OnSuccess;
    
    GameManager.Get<BoxerManager>().OnBoxerDownloadError += OnBoxerError;
    GameManager.Get<StageManager>().OnStageLoadFail += OnStageError;
    GameManager.Get<TrainingStageManager>().OnStageLoadFail += OnStageError;

    StartCaching();
  }


  private void Instance_OnError(string obj)
  {
    var messageBox = PopupManager.Instance.ShowPopup<MessageBoxPopup>();
    messageBox.TitleText = "Error";
    messageBox.CaptionText = obj;
    messageBox.ButtonText = "OK";
    // Closing the error box retries the run; StartCaching ignores the call if a run is still
    // marked running.
    messageBox.OnPopupClose += () => StartCaching();
  }

  private void Instance_OnSuccess()
  {
    Debug.Log("All bundles were downloaded successfully!");
  }

  private void OnDestroy()
  {
    if (GameManager.Instance != null)
    {
      GameManager.Get<BoxerManager>().OnBoxerDownloadSuccess -= OnBoxerSuccess;
      GameManager.Get<StageManager>().OnStageLoadSuccess -= OnStageSuccess;
      GameManager.Get<TrainingStageManager>().OnStageLoadSuccess -= OnStageSuccess;

      GameManager.Get<BoxerManager>().OnBoxerDownloadError -= OnBoxerError;
      GameManager.Get<StageManager>().OnStageLoadFail -= OnStageError;
      GameManager.Get<TrainingStageManager>().OnStageLoadFail -= OnStageError;
    }
  }

  public void StartCaching()
  {
    // The isRunning guard keeps a second LoadBundles coroutine from running alongside the first.
    if (!isRunning) StartCoroutine(LoadBundles());
  }

  private IEnumerator LoadBundles()
  {
    isRunning = true;
    isError = false;

    var assetManager = GameManager.Get<DynamicAssetManager>();
    // Removing the handlers before adding them keeps retries from registering them twice, which
    // would otherwise run each callback once per earlier attempt.
    assetManager.OnBundleCachingSuccess -= DynamicAssetManager_OnBundleCachingSuccess;
    assetManager.OnBundleCachingError -= DynamicAssetManager_OnBundleCachingError;
    assetManager.OnBundleCachingSuccess += DynamicAssetManager_OnBundleCachingSuccess;
    assetManager.OnBundleCachingError += DynamicAssetManager_OnBundleCachingError;

    List<string> uriList = new List<string>();
    uriList.AddRange(GameManager.Get<BoxerManager>().GetAllURIs());
    uriList.AddRange(GameManager.Get<StageManager>().GetAllURIs());
    uriList.AddRange(GameManager.Get<TrainingStageManager>().GetAllURIs());

    var loadedAssets = 0;
    var loadedFraction = 0f;

    var downloadedAssets = 0;
    var downloadedFraction = 0f;

    foreach (string uri in uriList)
    {
      // Bundles already cached are not requested but still count toward the download progress
      // below.
      if (!assetManager.IsBundleCached(uri))
      {
        waitingForBundle = true;
        requestId = assetManager.CacheBundle(uri);
        yield return new WaitUntil(() => !waitingForBundle);
      }

      downloadedAssets++;
      // With 4 URIs, the third one gives 3 / 4 = 0.75, shown as a 75% fill and the text "75%".
      downloadedFraction = (float) downloadedAssets / uriList.Count;
      downloadingFill.fillAmount = downloadedFraction;
      downloadingPercentage.text = (downloadedFraction * 100f).ToString("0") + "%";

      // The error check comes after the progress update, so a failed bundle still moves the bar
      // before the loop stops.
      if (isError)
        break;
    }

    // isDone stays false on failure, so IsRunning and IsDone both read false until a retry starts.
    if (isError)
    {
      isRunning = false;
      isDone = false;

      yield break;
    }

    downloadPanel.SetActive(false);
    loadPanel.SetActive(true);
    
    // Items are requested strictly one after another; each waits for its own success event, while
    // any error event ends the wait regardless of id.
    foreach (int identifier in GameManager.Get<BoxerManager>().GetAllIdentifiers())
    {
      waitingForItem = true;
      waitingItemId = identifier;

      GameManager.Get<BoxerManager>().RequestCharacter(identifier);
      yield return new WaitUntil(() => !waitingForItem);

      // The error handlers have already cleared isRunning, so leaving here lets a later
      // StartCaching begin a new run.
      if (isError) yield break;
      
      loadedAssets++;
      loadedFraction = (float) loadedAssets / uriList.Count;
      loadingFill.fillAmount = loadedFraction;
      loadingPercentage.text = (loadedFraction * 100f).ToString("0") + "%";
    }

    foreach (int identifier in GameManager.Get<StageManager>().StageIdentifiers)
    {
      waitingForItem = true;
      waitingItemId = identifier;
      
      GameManager.Get<StageManager>().LoadStageDefinition(identifier);
      yield return new WaitUntil(() => !waitingForItem);
      
      if (isError) yield break;
      
      loadedAssets++;
      loadedFraction = (float) loadedAssets / uriList.Count;
      loadingFill.fillAmount = loadedFraction;
      loadingPercentage.text = (loadedFraction * 100f).ToString("0") + "%";
    }

    foreach (int identifier in GameManager.Get<TrainingStageManager>().StageIdentifiers)
    {
      waitingForItem = true;
      waitingItemId = identifier;
      
      GameManager.Get<TrainingStageManager>().LoadStageDefinition(identifier);
      yield return new WaitUntil(() => !waitingForItem);
      
      if (isError) yield break;
      
      loadedAssets++;
      loadedFraction = (float) loadedAssets / uriList.Count;
      loadingFill.fillAmount = loadedFraction;
      loadingPercentage.text = (loadedFraction * 100f).ToString("0") + " %";
    }

    isRunning = false;
    isDone = true;
    
    // Success listeners run before the MainMenu scene load is requested.
    OnSuccess.Invoke();
    SceneManager.LoadScene("MainMenu");
  }

  private void OnBoxerSuccess(int obj)
  {
    if (obj == waitingItemId)
      waitingForItem = false;
  }

  private void OnBoxerError(string obj)
  {
    waitingForItem = false;

    // isRunning is cleared here, because the coroutine returns straight after its wait without
    // touching it on this path.
    isRunning = false;
    isError = true;

    OnError.Invoke(obj);
  }

  private void OnStageSuccess(int obj)
  {
    if (obj == waitingItemId)
      waitingForItem = false;
  }

  private void OnStageError(string obj)
  {
    waitingForItem = false;
    
    isRunning = false;
    isError = true;

    OnError.Invoke(obj);
  }

  private void DynamicAssetManager_OnBundleCachingError(int requestId, string errorMessage)
  {
    // Failures for other request ids are ignored so that unrelated caching requests don't stop
    // this run.
    if (this.requestId == requestId)
    {
      waitingForBundle = false;
      isError = true;

      OnError.Invoke(errorMessage);
    }
  }

  private void DynamicAssetManager_OnBundleCachingSuccess(int requestId)
  {
    if (this.requestId == requestId)
    {
      waitingForBundle = false;
    }
  }
}
