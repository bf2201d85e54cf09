/*
 * Runs the startup sequence in the preloader scene. Awake reads the stored auth mode, initializes
 * localization and starts a coroutine. The coroutine logs in to the identity system, then loads
 * the save game, then starts time tracking. Each step waits on a flag that an identity event
 * handler sets. A failed login still lets loading go ahead, and a failed load is handled like an
 * empty save. Both load outcomes set the current language and, in the Preloader scene, open the
 * next panels.
 */
using IberianIdentity;
using IberianSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Preloader : MonoBehaviour
{
    public bool userCanChooseMode;

    /// <summary>
    /// Set in Awake; StorageMode reaches the panels and bundle manager through it.
    /// </summary>
    public static Preloader me;

    private bool authMode;

    private bool identityPicked;
    private bool identityLoginAttempted;
    private bool identityLoginSuccess;
    private bool identityLoginLock;
    private bool isIdentityGameLoaded;

    private int lastRequestId = int.MinValue;
    private string lastStageName = string.Empty;

    public GameObject languagePanel;
    public GameObject adspanel;
    public GameObject storePanel;
    public GameObject downloadPanel;
    public GameObject loadingPanel;
    public GameObject bundleManager;

    public static string authModeKey = "authmode";

    private void Awake()
    {
        me = this;

        // Any nonzero stored value selects authenticated mode; StorageMode.YesClick writes 1 under
        // this key.
        if (PlayerPrefs.GetInt(authModeKey, 0) == 0)
        {
            authMode = false;
        }
        else 
        {
            authMode = true;
        }

        Localization.Initialize();

        PurchaseManager purchaseManagerInstance = PurchaseManager.Instance;

        StartCoroutine(StartSceneChangeChecking());
    }

    public IEnumerator StartSceneChangeChecking()
    {
        // The login must report success or failure before the save game is requested.
        yield return StartIdentityLogin();
        yield return StartIdentitySavegameManagement();

        // Time tracking starts only after SavedData has been replaced or defaulted by the load
        // handlers.
        GameManager.Instance.StartTimeTracking();
    }

    private IEnumerator StartIdentityLogin()
    { 
        if (authMode)
            IdentityManager.Instance.InitializeAsAuthenticated();
        else
            IdentityManager.Instance.InitializeAsGuest();

        IdentityManager.Instance.OnLogInFail += OnLogInFailed;
        IdentityManager.Instance.OnLogInSuccess += OnLogInSucceded;

        IdentityManager.Instance.LogIn();

        // Either login handler ends this wait, so a failed login does not block loading.
        while(!identityLoginAttempted)
        {
            yield return null;
        }
    }

    private void BoxerLoad(int id)
    {
        lastRequestId = id;
    }

    private void StageLoad(int id)
    {
        lastRequestId = id;
    }

    private IEnumerator StartIdentitySavegameManagement()
    {
        IdentityManager.Instance.OnEmptyGameLoad += OnEmptyGameLoaded;
        IdentityManager.Instance.OnGameLoadFail += OnGameLoadFailed;
        IdentityManager.Instance.OnGameLoadSuccess += OnGameLoadSucceded;

        IdentityManager.Instance.Load(typeof(SavedData));

        while (!isIdentityGameLoaded)
        {
            yield return null;
        }
    }

    private void OnLogInFailed(string message)
    {
        // Both handlers are removed, so only the first login outcome sets the flags here.
        IdentityManager.Instance.OnLogInFail -= OnLogInFailed;
        IdentityManager.Instance.OnLogInSuccess -= OnLogInSucceded;

        Debug.LogFormat("Could not log in to identity system: {0}", message);

        identityLoginAttempted = true;
        identityLoginSuccess= false;
    }
    private void OnLogInSucceded()
    {
        IdentityManager.Instance.OnLogInFail -= OnLogInFailed;
        IdentityManager.Instance.OnLogInSuccess -= OnLogInSucceded;

        Debug.Log("Logged in to identity system!");
        Debug.LogFormat("User identifier: {0}", IdentityManager.Instance.UserId);

        identityLoginAttempted = true;
        identityLoginSuccess= true;
    }

    private void OnEmptyGameLoaded()
    {
        Debug.Log("No saved game data found.");
        // Spanish system language gives "es"; every other language gives "en".
        GameManager.Instance.SavedData.language = (Application.systemLanguage == SystemLanguage.Spanish) ? "es" : "en";

        Localization.CurrentLanguage = GameManager.Instance.SavedData.language;

        // Panels are only touched in the Preloader scene. If userCanChooseMode is set, the
        // language panel opens instead of the download panel and bundle manager.
        if (SceneManager.GetActiveScene().name == "Preloader")
        {
            if (userCanChooseMode)
            {
                languagePanel.SetActive(true);
            }
            else
            {
                downloadPanel.SetActive(true);
                bundleManager.SetActive(true);
            }
        }

        // Set last, so the waiting coroutine resumes only after the language and panels are set.
        isIdentityGameLoaded = true;
    }
    private void OnGameLoadFailed(string message)
    {
        Debug.LogFormat("Could not load the saved game data: {0}", message);
        // A failed load falls through to the empty-save path, keeping the existing SavedData and
        // picking the language from the system.
        OnEmptyGameLoaded();
    }
    private void OnGameLoadSucceded(object data)
    {
        Debug.Log("Saved game data was loaded successfully.");
        // Replaces the whole SavedData object; the payload must be a SavedData, because the cast
        // throws otherwise.
        GameManager.Instance.SavedData = (SavedData)data;

        Localization.CurrentLanguage = GameManager.Instance.SavedData.language;

        if (SceneManager.GetActiveScene().name == "Preloader")
        {
            // A returning player skips the language panel whatever userCanChooseMode says.
            downloadPanel.SetActive(true);
            bundleManager.SetActive(true);
        }

        isIdentityGameLoaded = true;
    }
}
