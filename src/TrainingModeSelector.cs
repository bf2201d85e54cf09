/*
 * Sets up the training scene for the mode held in the static trainingType. Awake hides the banner
 * ad and picks the stage info by index: 0 for Strenght, 1 for Endurance, 2 for Speed. For Strenght
 * and Speed it also spawns the matching boxer at a named marker, calls it Boxer2, and enables that
 * mode's canvas. Endurance only enables its canvas. Start applies the saved sound and music
 * settings, and FixedUpdate keeps adding physics time to the ads manager's interstitial timer.
 */
using UnityEngine;

public class TrainingModeSelector : MonoBehaviour
{
    /// <summary>
    /// Static, so the chosen mode is kept across scene loads and read here in Awake.
    /// </summary>
    public static TrainingType trainingType;

    public GameObject strenghtCanvas;

    public GameObject enduranceCanvas;

    public GameObject speedCanvas;

    public GameObject runningBoxer;

    public GameObject strenghtBoxer;

    void Awake()
    {
        

        AdsManager.Instance.DestroyBanner();

        StageInfo stageInfo = null;
        if(trainingType == TrainingType.Strenght)
        {
            stageInfo = GameManager.Get<TrainingStageManager>().stageSet.Stages[0].StageInfo;
            var boxer = Instantiate(strenghtBoxer);
            boxer.transform.position = GameObject.Find("BoxerStrenghtPosition").transform.position;
            boxer.transform.rotation = GameObject.Find("BoxerStrenghtPosition").transform.rotation;
            boxer.name = "Boxer2";
            strenghtCanvas.SetActive(true);
        }
        if (trainingType == TrainingType.Endurance)
        {
            stageInfo = GameManager.Get<TrainingStageManager>().stageSet.Stages[1].StageInfo;
            enduranceCanvas.SetActive(true);
            Debug.Log("B");
        }
        if (trainingType == TrainingType.Speed)
        {
            stageInfo = GameManager.Get<TrainingStageManager>().stageSet.Stages[2].StageInfo;
            var boxer = Instantiate(runningBoxer);
            boxer.transform.position = GameObject.Find("BoxerRunningPosition").transform.position;
            boxer.transform.rotation = GameObject.Find("BoxerRunningPosition").transform.rotation;
            boxer.name = "Boxer2";
            speedCanvas.SetActive(true);
        }
        // Requires trainingType to match one of the three checks above; otherwise stageInfo is
        // still null at this point.
        Instantiate(stageInfo.prefab);

    }

    private void Start()
    {
        GameManager.Instance.TurnSound(GameManager.Instance.SavedData.soundOn);
        GameManager.Instance.TurnMusic(GameManager.Instance.SavedData.musicOn);
    }

    private void FixedUpdate()
    {
        // Adds the fixed timestep once per physics tick, so the timer tracks scene time in
        // seconds.
        AdsManager.Instance.timeForNextFightIntersticial += Time.fixedDeltaTime;
    }

    public void PauseGame()
    {
        Debug.Log("pause");
        PopupManager.Instance.ShowPopup<PausePopUp>();
    }
}
