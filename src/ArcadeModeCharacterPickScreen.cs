using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Versus (arcade) picker: the player chooses an unlocked boxer and gear, the opponent is drawn from
/// the other boxers, and Continue goes on to the stage picker.
/// </summary>
public class ArcadeModeCharacterPickScreen : BaseScreen
{
    [SerializeField]
    private GameObject glovesWearMenu;
    [SerializeField]
    private GameObject pantsWearMenu;
    [SerializeField]
    private Image playerGloves;
    [SerializeField]
    private Image playerPants;

    [SerializeField]
    private Image playerPortrait;
    [SerializeField]
    private TextMeshProUGUI playerName;

    /// <summary>
    /// The lock shown over each boxer's button while that boxer is locked, by boxer identifier;
    /// buying the boxer hides it.
    /// </summary>
    [SerializeField]
    private GameObject[] boxerLocks;

    private int playerIdentifier;

    /// <summary>
    /// Static handle used by WearButton to route glove and shorts picks to this screen.
    /// </summary>
    public static ArcadeModeCharacterPickScreen me;

    void Start()
    {
        me = this;

        for (int i = 0; i < boxerLocks.Length; i++)
        {
            boxerLocks[i].SetActive(!GameManager.Instance.SavedData.IsCharacterUnlocked(i));
        }

        // A follow-up fight keeps the boxer of the last one; the stage picker then starts the fight
        // and clears the flag.
        if (GameManager.Instance.nextFight)
        {
            PickBoxer(FightManager.player.Identifier);
            ContinueButtonAction();
        }
        else
        {
            PickBoxer(0);
        }
    }

    /// <summary>
    /// An unlocked boxer becomes the player's; a locked one opens the buy popup.
    /// </summary>
    public void PickBoxer(int identifier)
    {
        CharacterInfo info = GameManager.Instance.SavedData.GetCharacterData(identifier);

        if (info == null)
        {
            PopupManager.Instance.ShowPopup<BuyBoxerPopup>().SetUpPanel(identifier, boxerLocks[identifier]);
            return;
        }

        playerIdentifier = identifier;
        playerPortrait.sprite = info.Portrait;
        playerName.text = info.Name;
    }

    public void ShowGloves()
    {
        glovesWearMenu.SetActive(true);
    }

    public void ShowPants()
    {
        pantsWearMenu.SetActive(true);
    }

    public void PickGloves(int id)
    {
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

    public void BackButtonAction()
    {
        ScreenManager.Instance.ShowScreen<VersusModeScreen>();
    }

    public void ContinueButtonAction()
    {
        if (GameManager.Instance.SavedData.currentEnergy == 0)
        {
            // Without energy a follow-up fight stops here instead of starting from the stage picker.
            GameManager.Instance.nextFight = false;
            PopupManager.Instance.ShowPopup<NotEnoughtEnergyPopUp>();
            return;
        }

        FightSetUp();
        ScreenManager.Instance.ShowScreen<StagePickScreen>();
    }

    void FightSetUp()
    {
        var boxers = GameManager.Get<BoxerManager>().boxerSet.Boxers;

        // Like the other modes, the opponent is never boxer 0, the career boxer, nor the player's
        // own pick.
        int enemyIdentifier;
        do
        {
            enemyIdentifier = Random.Range(1, boxers.Count);
        }
        while (enemyIdentifier == playerIdentifier);

        FightManager.player = boxers[playerIdentifier].CharacterInfo;
        FightManager.enemy = boxers[enemyIdentifier].CharacterInfo;
        FightManager.fightType = FightType.Versus;
        FightManager.glovesFoeID = 0;
        FightManager.pantsFoeID = 0;
    }
}
