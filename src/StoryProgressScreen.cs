/*
 * Hub screen between story fights. On Start, if the story tree reports a finished championship
 * level, it refills health and advances the chapter. Reaching chapter 5 resets the chapter, raises
 * prestige and may unlock an achievement. Otherwise it may continue straight into the next fight.
 * The panel shows stats derived from experience, the health percentage, and the championship name
 * and stars from prestige. Continue checks energy and health, fills FightManager's static fields
 * with the player, a boosted copy of the enemy and the chapter's stage, then loads FightScene.
 * Medkits heal a third of max HP, and gear menus set the gloves and pants IDs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;



public class StoryProgressScreen : BaseScreen {

    [SerializeField] private GameObject glovesWearMenu;
    [SerializeField] private GameObject pantsWearMenu;

    [SerializeField] private Button continueButton;

    [SerializeField] private TextMeshProUGUI characterName;

    [SerializeField] private TextMeshProUGUI strenght;
    [SerializeField] private TextMeshProUGUI endurance;
    [SerializeField] private TextMeshProUGUI agility;

    [SerializeField] private TextMeshProUGUI health;

    [SerializeField] private Image healthBarFill;

    [SerializeField] private TextMeshProUGUI championshipName;

    [SerializeField] private GameObject[] stars;

    public Image playerGloves;
    public Image playerPants;

    /// <summary>
    /// Set in Start, so it refers to the most recently started instance.
    /// </summary>
    public static StoryProgressScreen me;


    void SetUpPanel(bool updatePrestige)
    {
        characterName.text = GameManager.Instance.SavedData.characterName;
        strenght.text = GameManager.Instance.ExpirienceToStats(GameManager.Instance.SavedData.strenghtExpirience).ToString();
        endurance.text = GameManager.Instance.ExpirienceToStats(GameManager.Instance.SavedData.enduranceExpirience).ToString();
        agility.text = GameManager.Instance.ExpirienceToStats(GameManager.Instance.SavedData.speedExpirience).ToString();

        int current = GameManager.Instance.SavedData.storyModeHealth;
        int max = GameManager.Instance.SavedData.MaxHP();

        // Integer math truncates: 47 of 120 gives 4700 / 120 = 39%. A MaxHP of 0 throws
        // DivideByZeroException.
        int healthPercent = current * 100 / max;
        health.text = healthPercent.ToString() + "%";

        // The fill follows the truncated percent, so 39 becomes 0.39.
        healthBarFill.fillAmount = healthPercent * 0.01f;
        if (updatePrestige) { 
            // Any language other than "en" uses the Spanish names. Prestige indexes both name
            // arrays.
            championshipName.text = GameManager.Instance.SavedData.language == "en" ? GameManager.Instance.engChampionshipNames[GameManager.Instance.SavedData.prestige] : GameManager.Instance.espChampionshipNames[GameManager.Instance.SavedData.prestige];

            for (int i = 0; i < stars.Length; i++)
            {
                // Stars up to and including the prestige index are shown, so prestige 0 lights one
                // star.
                stars[i].SetActive(i <= GameManager.Instance.SavedData.prestige);
            }
        }
    }

    void Start()
    {
        me = this;
        if (StoryFightTree.me.championshipLevelEnded)
        {
            GameManager.Instance.SavedData.storyModeHealth = GameManager.Instance.SavedData.MaxHP();
            // Continue stays disabled on this path; nothing here enables it again.
            continueButton.interactable = false;
            GameManager.Instance.SavedData.currentStoryModeChapter += 1;
            // Chapters run from 0 to 4, and reaching 5 completes the championship.
            if (GameManager.Instance.SavedData.currentStoryModeChapter == 5)
            {
                PopupManager.Instance.ShowPopup<WinChampionshipPopUp>();
                GameManager.Instance.SavedData.currentStoryModeChapter = 0;
                GameManager.Instance.SavedData.prestige += 1;

                // The flag is read at the new prestige but not set here. Prestige 8 unlocks the
                // world champion achievement; otherwise prestige + 1 is used, so prestige 2
                // unlocks level 3.
                if (!GameManager.Instance.SavedData.achievements[GameManager.Instance.SavedData.prestige])
                {
                    if (GameManager.Instance.SavedData.prestige == 8)
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("achievement_world_champion");
                    }
                    else
                    {
                        UM_GameServiceManager.Instance.UnlockAchievement("achievement_championship_level_" + (GameManager.Instance.SavedData.prestige + 1));
                    }
                }
            }
            else
            {
                PopupManager.Instance.ShowPopup<WinStagePopUp>();
            }
            // The prestige text and stars are refreshed, as prestige may just have changed.
            SetUpPanel(true);
        }
        else
        {
            SetUpPanel(true);
            continueButton.interactable = true;
            // The next fight waits while the defeat popup is open.
            if (GameManager.Instance.nextFight && !PopupManager.Instance.HasPopup<YouDefeatedPopUp>())
            {
                ContinueButtonAction();
            }
        }
        // Both branches clear the flag and save, after any continue request.
        GameManager.Instance.nextFight = false;
        GameManager.Instance.SaveGame();

    }

    public void BackButtonAction()
    {
        ScreenManager.Instance.ShowScreen<StorySelectionScreen>();
    }

    public void ContinueButtonAction()
    {
        // Both popups can show at once. The fight starts only when energy and health are both
        // nonzero.
        if(GameManager.Instance.SavedData.currentEnergy == 0)
            PopupManager.Instance.ShowPopup<NotEnoughtEnergyPopUp>();
        
        if(GameManager.Instance.SavedData.storyModeHealth == 0)
            PopupManager.Instance.ShowPopup<NotEnoughtHealPopUp>();

        if (GameManager.Instance.SavedData.storyModeHealth != 0 && GameManager.Instance.SavedData.currentEnergy != 0)
        {
            FightSetUp();
            SceneManager.LoadScene("FightScene");
        }    
    }

    public void ShowPants(bool isPlayable){
        // Opens the pants menu; PickPants hides it again.
        pantsWearMenu.SetActive(true);
    }
    public void ShowGloves(bool isPlayable){
        glovesWearMenu.SetActive(true);
    }

    public void PickGloves(int id){
        // The ID is kept statically for the next fight and also indexes the icon array, so it must
        // be a valid icon index.
        FightManager.glovesPlayerID = id;
        playerGloves.sprite = GameManager.Instance.glovesIcons[id];
        playerGloves.gameObject.SetActive(true);
        glovesWearMenu.SetActive(false);

    }
    public void PickPants(int id){
        FightManager.pantsPlayerID = id;
        playerPants.sprite = GameManager.Instance.pantsIcons[id];
        playerPants.gameObject.SetActive(true);
        pantsWearMenu.SetActive(false);
    }

    void FightSetUp()
    {
        // Boxer 0's info is used directly, not copied.
        FightManager.player = GameManager.Get<BoxerManager>().boxerSet.Boxers[0].CharacterInfo;
        // The player is always boxer 0; the enemy comes from the current fight in the story tree.
        // A copy, so the bonus below stays with this fight and not with the boxer set.
        FightManager.enemy = Instantiate(GameManager.Get<BoxerManager>().boxerSet.Boxers[StoryFightTree.me.currentFight.characterIdentifier2].CharacterInfo);

        // The stage is picked by chapter index, so chapters 0 to 4 need at least five stages in
        // the set.
        FightManager.stage = GameManager.Get<StageManager>().stageSet.Stages[GameManager.Instance.SavedData.currentStoryModeChapter].StageInfo;

        FightManager.playerHealth = GameManager.Instance.SavedData.storyModeHealth;
        FightManager.fightType = FightType.Story;

        // The foe always wears gear 0.
        FightManager.glovesFoeID = 0;
        FightManager.pantsFoeID = 0;

        // The bonus is prestige + chapter + combat index, so prestige 1, chapter 2 and combat 3
        // add 6 to each stat.
        FightManager.enemy.Agility += GameManager.Instance.SavedData.prestige + GameManager.Instance.SavedData.currentStoryModeChapter + GameManager.Instance.SavedData.currentCombatIndex;
        FightManager.enemy.Endurance += GameManager.Instance.SavedData.prestige + GameManager.Instance.SavedData.currentStoryModeChapter + GameManager.Instance.SavedData.currentCombatIndex;
        FightManager.enemy.Strength += GameManager.Instance.SavedData.prestige + GameManager.Instance.SavedData.currentStoryModeChapter + GameManager.Instance.SavedData.currentCombatIndex;

        // The player info is not a copy, so this zero is written into boxer 0's info in the set
        // itself.
        FightManager.player.HealthRegeneration = 0f;
    }

    public void OnClickHeal()
    {
        // At full health only a debug line is printed; the heal below is skipped.
        if (GameManager.Instance.SavedData.storyModeHealth == GameManager.Instance.SavedData.MaxHP())
        {
            print("Ya estas lleno de vida Popup!");
        }
        if(GameManager.Instance.SavedData.medikits == 0)
            PopupManager.Instance.ShowPopup<NotEnoughtMedikitsPopUp>();

        if (GameManager.Instance.SavedData.storyModeHealth != GameManager.Instance.SavedData.MaxHP() && GameManager.Instance.SavedData.medikits != 0)
        {
            GameManager.Instance.SavedData.medikits -= 1;
            // Integer division: with a max of 100, a medkit heals 33, and 80 + 33 = 113 is then
            // capped to 100.
            GameManager.Instance.SavedData.storyModeHealth += GameManager.Instance.SavedData.MaxHP() / 3;
            if (GameManager.Instance.SavedData.storyModeHealth > GameManager.Instance.SavedData.MaxHP())
            {
                GameManager.Instance.SavedData.storyModeHealth = GameManager.Instance.SavedData.MaxHP();
            }
            // Passing false leaves the championship name and stars unchanged.
            SetUpPanel(false);
            GameManager.Instance.SaveGame();
        }
    }
}
