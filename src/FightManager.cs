/*
 * Runs one fight scene from static settings that other code fills in before the scene loads: the
 * stage, both characters, clothing ids, the fight type and the player's carried-over health. Awake
 * builds the stage and characters and turns on both input sources; Start then spends energy, sets
 * the player's starting health, rings the bell, opens the first round and sends an analytics event
 * naming the mode. Rounds are recorded in a fixed three-slot array, and the static me field gives
 * other code the running instance.
 */
using IberianIdentity;
using SA.Common.Pattern;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;


/// <summary>
/// Per-round counters; StartNewRound creates one instance for each round it opens.
/// </summary>
public class RoundData
{
    public int enemyHeal;
    public int playerHeal;
    public int enemyTotalHits;
    public int playerTotalHits;
    public int enemySuccessHits;
    public int playerSuccessHits;
    public int enemyKOnumber;
    public int playerKOnumber;
}

public class FightManager : MonoBehaviour
{

    public static Fight currentFight;
    public static int playerHealth;
    /// <summary>
    /// Each slot is filled by the first StartNewRound call that finds it null; slots no round has
    /// reached stay null.
    /// </summary>
    public RoundData[] roundsData = new RoundData[3];
    public static FightManager me;
    public int roundNumber = 0;
    public RoundData currentRound;


    [SerializeField] private CharacterInstantiator fightSetup;
    [SerializeField] private CPUInputs cpuInputs;
    [SerializeField] private PlayerInputs playerInputs;
    [SerializeField] private CustomBattleGUI customBattleGUI;

    [SerializeField] private GameObject peopleSound;
    [SerializeField] private GameObject applauseSound;
    [SerializeField] private GameObject bellSound;

    public static CharacterInfo player;
    public static CharacterInfo enemy;
    public static StageInfo stage;

    public static int glovesPlayerID;
    public static int pantsPlayerID;
    public static int glovesFoeID;
    public static int pantsFoeID;

    public static FightType fightType;

    /// <summary>
    /// Awake runs before Start, so fightSetup.SetUp has already run when Start sets the player's
    /// health through CharacterInstantiator.me.
    /// </summary>
    void Awake()
    {
        AdsManager.Instance.DestroyBanner();

        me = this;
        Instantiate(stage.prefab);
        if (stage.skybox != null)
            RenderSettings.skybox = stage.skybox;
        fightSetup.gameObject.SetActive(true);
        fightSetup.SetUp();
        playerInputs.gameObject.SetActive(true);
        cpuInputs.gameObject.SetActive(true);
    }

    public void PlayBell()
    {
        bellSound.GetComponent<AudioSource>().Play();
    }

    void Start()
    {

        // Story, Survival and Versus each cost one energy point, saved at once; Tutorial costs
        // nothing.
        if (fightType == FightType.Story || fightType == FightType.Survival || fightType == FightType.Versus)
        {
            GameManager.Instance.SavedData.currentEnergy -= 1;
            GameManager.Instance.SaveGame();
        }

        // Story and Survival start from the static playerHealth; every other mode starts at the
        // player's maximum health.
        if ((fightType == FightType.Story) || (fightType == FightType.Survival))
        {
            CharacterInstantiator.me.Player.Health.CurrentHealth = playerHealth;
        }
        else
        {
            CharacterInstantiator.me.Player.Health.CurrentHealth = CharacterInstantiator.me.Player.Health.MaximumHealth;
        }

        PlayBell();

        // Tutorial fights open no round here, so roundNumber stays 0 and currentRound stays null
        // until something calls StartNewRound.
        if (fightType != FightType.Tutorial)
        {
            StartNewRound();
        }


        if (fightType == FightType.Story)
        {
            var atts = new Dictionary<string, object>();
            atts.Add("FightMode", "Story");
            Analytics.CustomEvent("FightStarted", atts);
        }


        if (fightType == FightType.Survival)
        {
            var atts = new Dictionary<string, object>();
            atts.Add("FightMode", "Survival");
            Analytics.CustomEvent("FightStarted", atts);
        }

        if (fightType == FightType.Versus)
        {
            var atts = new Dictionary<string, object>();
            atts.Add("FightMode", "Versus");
            Analytics.CustomEvent("FightStarted", atts);
        }

        if (fightType == FightType.Tutorial)
        {
            var atts = new Dictionary<string, object>();
            atts.Add("FightMode", "Tutorial");
            Analytics.CustomEvent("FightStarted", atts);
        }
    }

    /// <summary>
    /// Sound enablement is re-read from the saved settings every physics step, and the ad timer
    /// grows by fixedDeltaTime only while this scene runs.
    /// </summary>
    void FixedUpdate()
    {
        CheckSounds();
        AdsManager.Instance.timeForNextFightIntersticial += Time.fixedDeltaTime;
    }

    private void CheckSounds()
    {
        if (!GameManager.Instance.SavedData.soundOn)
        {
            peopleSound.GetComponent<AudioSource>().enabled = false;
            applauseSound.GetComponent<AudioSource>().enabled = false;
            bellSound.GetComponent<AudioSource>().enabled = false;
        }
        else
        {
            peopleSound.GetComponent<AudioSource>().enabled = true;
            applauseSound.GetComponent<AudioSource>().enabled = true;
            bellSound.GetComponent<AudioSource>().enabled = true;
        }
    }

    public void StartNewRound()
    {

        roundNumber++;

        // Takes the first null slot as the new round. Once all three are filled, later calls still
        // raise roundNumber but leave currentRound on the third round's data: a fourth call gives
        // roundNumber 4 with currentRound still roundsData[2].
        for (int i = 0; i < roundsData.Length; i++)
        {
            if (roundsData[i] == null)
            {
                roundsData[i] = new RoundData();
                currentRound = roundsData[i];
                break;
            }
        }

        StartCoroutine(customBattleGUI.ShowCheerLeader(roundNumber));

    }

    public void EndFightByRounds()
    {
        PlayBell();

        customBattleGUI.BattleStats.SetActive(true);
        customBattleGUI.BattleStats.GetComponent<BattleStats>().FillData(null);
    }


}
