/*
 * Drives the survival mode hub. Start fills the stats panel from saved data, then adds a row for
 * each won fight, a row for a freshly rolled next fight, and an "Unknown" placeholder row.
 * Continue checks energy and health, writes the next fight into FightManager's static fields with
 * the enemy's stats raised, and loads FightScene. The heal button spends a medikit for a third of
 * max HP, refreshes the panel and saves. If GameManager's nextFight flag is set and Continue is
 * usable, Start continues at once and clears the flag.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SurvivalProgressScreen : BaseScreen
{
    [SerializeField]
    private GameObject glovesWearMenu;
    [SerializeField]
    private GameObject pantsWearMenu;
    public Image playerGloves;
    public Image playerPants;
    [SerializeField]
    private Button continueButton;

    [SerializeField]
    private TextMeshProUGUI characterName;
    [SerializeField]
    private TextMeshProUGUI strenght;
    [SerializeField]
    private TextMeshProUGUI endurance;
    [SerializeField]
    private TextMeshProUGUI agility;
    [SerializeField]
    private TextMeshProUGUI health;
    [SerializeField]
    private Image healthBarFill;
    [SerializeField]
    private TextMeshProUGUI nextRound;
    [SerializeField]
    private TextMeshProUGUI bestScore;

    [SerializeField]
    private GameObject opponentPrefab;
    [SerializeField]
    private Transform opponentContainer;

    [SerializeField]
    private Fight currentFight;

    /// <summary>
    /// WearButton reaches this screen through this handle to equip gloves and pants.
    /// </summary>
    public static SurvivalProgressScreen me;
    void SetUpPanel()
    {
        characterName.text = GameManager.Instance.SavedData.characterName;
        // Stats are shown as values derived from the saved experience by ExpirienceToStats.
        strenght.text = GameManager.Instance.ExpirienceToStats(GameManager.Instance.SavedData.strenghtExpirience).ToString();
        endurance.text = GameManager.Instance.ExpirienceToStats(GameManager.Instance.SavedData.enduranceExpirience).ToString();
        agility.text = GameManager.Instance.ExpirienceToStats(GameManager.Instance.SavedData.speedExpirience).ToString();

        int hp = GameManager.Instance.SavedData.survivalModeHealth;
        int maxHP = GameManager.Instance.SavedData.MaxHP();
        // Integer percent, truncated: 70 of 120 HP gives 7000 / 120 = 58, shown as "58%" with a
        // fill of 0.58.
        int healthPCT = (hp * 100) / maxHP;
        health.text = healthPCT + "%";

        healthBarFill.fillAmount = healthPCT * 0.01f;

        // Rounds are zero-based, so the next round and the best score are both shown plus one.
        nextRound.text = GameManager.Instance.SavedData.language == "en" ? "Next Round: " + (GameManager.Instance.SavedData.currentSurvivalRound + 1) :
            "Siguiente Ronda: " + (GameManager.Instance.SavedData.currentSurvivalRound + 1);
        bestScore.text = GameManager.Instance.SavedData.language == "en" ? "(Best Score: " + (GameManager.Instance.SavedData.bestSurvivalRound + 1) + ")" :
            "(Mejor Puntuación: " + (GameManager.Instance.SavedData.bestSurvivalRound + 1) + ")";

        // At zero health, Continue is disabled, which also stops the automatic continue in Start.
        if (GameManager.Instance.SavedData.survivalModeHealth == 0)
        {
            continueButton.interactable = false;
            PopupManager.Instance.ShowPopup<SurvivalDefeatedPopUp>();
        }

    }

    void Start()
    {


        me = this;

        SetUpPanel();
        // Each saved fight becomes a row marked won, with portrait and name taken from the boxer
        // set at characterIdentifier2.
        foreach (Fight wonFight in GameManager.Instance.SavedData.currentSurvivalFights)
        {
            GameObject row = Instantiate(opponentPrefab);
            row.GetComponent<SurvivalOpponentPrefab>().SetUp(wonFight.stageLeveL, GameManager.Get<BoxerManager>().boxerSet.Boxers[wonFight.characterIdentifier2].CharacterInfo.Portrait
                , GameManager.Get<BoxerManager>().boxerSet.Boxers[wonFight.characterIdentifier2].CharacterInfo.Name, true, wonFight.championshipLeveL);
            // Setting parent this way keeps world transforms, so the scale is reset to one
            // afterwards.
            row.transform.parent = opponentContainer;
            row.transform.localScale = Vector3.one;
        }
        // The next opponent is rolled again every time Start runs and kept only in currentFight.
        Fight nextFight = CreateFight();
        GameObject nextOpponent = Instantiate(opponentPrefab);
        nextOpponent.GetComponent<SurvivalOpponentPrefab>().SetUp(nextFight.stageLeveL, GameManager.Get<BoxerManager>().boxerSet.Boxers[nextFight.characterIdentifier2].CharacterInfo.Portrait
                , GameManager.Get<BoxerManager>().boxerSet.Boxers[nextFight.characterIdentifier2].CharacterInfo.Name, false,nextFight.championshipLeveL);
        currentFight = nextFight;
        nextOpponent.transform.parent = opponentContainer;
        nextOpponent.transform.localScale = Vector3.one;

        GameObject unknownOpponent = Instantiate(opponentPrefab);
        string unknownName = GameManager.Instance.SavedData.language == "en" ? "Unknown" : "Desconocido";
        // The placeholder has no portrait, so the prefab sprite stays; a star value of 9 lights
        // ten stars, capped at the row's star count.
        unknownOpponent.GetComponent<SurvivalOpponentPrefab>().SetUp(GameManager.Instance.SavedData.currentSurvivalRound + 1, null
                , unknownName, false, 9);
        unknownOpponent.transform.parent = opponentContainer;
        unknownOpponent.transform.localScale = Vector3.one;
        // When the flag is set, the fight starts straight away without waiting for a button press.
        if(GameManager.Instance.nextFight && continueButton.interactable)
        {
            ContinueButtonAction();
            GameManager.Instance.nextFight = false;
        }
    }

    Fight CreateFight()
    {

        {
            Fight fight = new Fight();
            // Random.Range with ints excludes the max: round 0 gives levels 0 or 1, round 4 gives
            // 3 to 5, and from round 9 on gives 8.
            int championshipLevelMin = GameManager.Instance.SavedData.currentSurvivalRound == 0 ? 0 : (GameManager.Instance.SavedData.currentSurvivalRound > 8 ? 8 : GameManager.Instance.SavedData.currentSurvivalRound - 1);
            int championshipLevelMax = GameManager.Instance.SavedData.currentSurvivalRound > 8 ? 9 : GameManager.Instance.SavedData.currentSurvivalRound + 2;
            fight.championshipLeveL = Random.Range(championshipLevelMin, championshipLevelMax);
            // The stage level records the zero-based round, which FightSetUp doubles into the
            // enemy's stat bonus.
            fight.stageLeveL = GameManager.Instance.SavedData.currentSurvivalRound;
            // The integer Range excludes 12, giving boxer indices 1 to 11 and skipping index 0,
            // which FightSetUp uses as the player.
            fight.characterIdentifier2 = Random.Range(1, 12);
            return fight;
        }
    }

    public void BackButtonAction()
    {
        ScreenManager.Instance.ShowScreen<VersusModeScreen>();
    }

    public void ContinueButtonAction()
    {
        // If both energy and health are zero, both popups are shown; the fight starts only when
        // both are nonzero, and no energy is spent here.
        if (GameManager.Instance.SavedData.currentEnergy == 0)
        {
            PopupManager.Instance.ShowPopup<NotEnoughtEnergyPopUp>();

        }
        if (GameManager.Instance.SavedData.survivalModeHealth == 0)
        {
            PopupManager.Instance.ShowPopup<NotEnoughtHealPopUp>();

        }
        if (GameManager.Instance.SavedData.survivalModeHealth != 0 && GameManager.Instance.SavedData.currentEnergy != 0)
        {
            FightSetUp();
            SceneManager.LoadScene("FightScene");
         
        }
    }

    public void ShowPants()
    {
        pantsWearMenu.SetActive(true);
    }

    public void ShowGloves()
    {
        glovesWearMenu.SetActive(true);
    }

    public void PickGloves(int id)
    {
        // The id goes to a static field that FightSetUp leaves alone, and the same id indexes the
        // icon array.
        FightManager.glovesPlayerID = id;
        playerGloves.sprite = GameManager.Instance.glovesIcons[id];
        playerGloves.gameObject.SetActive(true);
        glovesWearMenu.SetActive(false);
    }

    public void PickPants(int id)
    {
        FightManager.pantsPlayerID = id;
        playerPants.sprite = GameManager.Instance.pantsIcons[id];
        playerPants.gameObject.SetActive(true);
        pantsWearMenu.SetActive(false);
    }

    void FightSetUp()
    {
        // The player entry is assigned by reference, not copied, so setting HealthRegeneration
        // below writes into the boxer set's own CharacterInfo.
        FightManager.player = GameManager.Get<BoxerManager>().boxerSet.Boxers[0].CharacterInfo;
        // A copy, so the bonus below stays with this fight and not with the boxer set.
        FightManager.enemy = Instantiate(GameManager.Get<BoxerManager>().boxerSet.Boxers[currentFight.characterIdentifier2].CharacterInfo);
        // The stage is picked at random from indices 0 to 4.
        FightManager.stage = GameManager.Get<StageManager>().stageSet.Stages[Random.Range(0,5)].StageInfo;
        // The fight starts from the saved survival health rather than from full health.
        FightManager.playerHealth = GameManager.Instance.SavedData.survivalModeHealth;
        FightManager.fightType = FightType.Survival;
        FightManager.glovesFoeID = 0;
        FightManager.pantsFoeID = 0;
        FightManager.currentFight = currentFight;
        // Each stat rises by championship level plus twice the round: level 3 in round 4 adds 11.
        FightManager.enemy.Agility += currentFight.championshipLeveL + (currentFight.stageLeveL*2);
        FightManager.enemy.Endurance += currentFight.championshipLeveL + (currentFight.stageLeveL * 2);
        FightManager.enemy.Strength += currentFight.championshipLeveL + (currentFight.stageLeveL * 2);
        FightManager.player.HealthRegeneration = 0;
    }

    public void OnClickHeal()
    {
        // At full health the method only logs, and with no medikits it only shows the popup;
        // healing needs health below max, at least one medikit and health above zero, so a
        // defeated boxer cannot heal here.
        if (GameManager.Instance.SavedData.survivalModeHealth == GameManager.Instance.SavedData.MaxHP())
        {
            Debug.Log("Ya estas lleno de vida Popup!");
        }
        if (GameManager.Instance.SavedData.medikits == 0)
        {
            PopupManager.Instance.ShowPopup<NotEnoughtMedikitsPopUp>();
        }
        if (GameManager.Instance.SavedData.survivalModeHealth != GameManager.Instance.SavedData.MaxHP() && GameManager.Instance.SavedData.medikits != 0 && GameManager.Instance.SavedData.survivalModeHealth != 0)
        {
            GameManager.Instance.SavedData.medikits--;
            // Integer third of max HP, clamped: with max 120 and health 100, it adds 40 to reach
            // 140, which is then set back to 120.
            GameManager.Instance.SavedData.survivalModeHealth += GameManager.Instance.SavedData.MaxHP() / 3;
            if (GameManager.Instance.SavedData.survivalModeHealth > GameManager.Instance.SavedData.MaxHP())
            {
                GameManager.Instance.SavedData.survivalModeHealth = GameManager.Instance.SavedData.MaxHP();
            }
            SetUpPanel();
            // The medikit use and the new health are saved immediately.
            GameManager.Instance.SaveGame();
        }
    }
}
