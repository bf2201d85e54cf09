/*
 * Runs the shop screen. Category buttons switch canvas groups through the switcher: at once when
 * the screen is shown, with a crossfade when clicked. Medkit and energy buttons spend saved money
 * directly. Money and no-ads buttons start store purchases, and some buttons request rewarded
 * videos. Restore results arrive as PurchaseManager events, handled only while the component is
 * enabled, and are shown in message boxes.
 */
using UnityEngine;
using UnityEngine.UI;
using Extensions.System;
using TMPro;
public class ShopScreen : BaseScreen {
    [SerializeField] private float crossfadeTime;
    [SerializeField] private CanvasGroupSwitcher canvasGroupSwitcher;

    [SerializeField] private Color[] rightPanelColorMap;

    /// <summary>
    /// The group OnShow opens. It is only written through CurrentScreen, so it starts at 0.
    /// </summary>
    private int currentScreen;

    public int CurrentScreen
    {
        get
        {
            return currentScreen;
        }
        set
        {
            currentScreen = value;
        }
    }
    protected override void Awake()
    {
        base.Awake();
        
    }

    /// <summary>
    /// The restore messages are listened to only while the shop exists, so a destroyed shop never
    /// answers them.
    /// </summary>
    private void OnEnable()
    {
        PurchaseManager.Instance.OnRestorePurchasesError += OnRestoredPurchasesError;
        PurchaseManager.Instance.OnRestorePurchasesSuccess += OnRestoredPurchasesSucceded;
    }

    private void OnDisable()
    {
        PurchaseManager.Instance.OnRestorePurchasesError -= OnRestoredPurchasesError;
        PurchaseManager.Instance.OnRestorePurchasesSuccess -= OnRestoredPurchasesSucceded;
    }

    public override void OnShow()
    {
        // A crossfade time of zero makes reopening the shop show the stored group at once.
        SwitchCanvasGroup(currentScreen);
    }
    
    public void CategoryButtonClick( int canvasGroupIndex )
    {
            SwitchCanvasGroup(canvasGroupIndex, crossfadeTime);
        
    }

    public void SwitchCanvasGroup(int canvasGroupIndex)
    {
        SwitchCanvasGroup(canvasGroupIndex, 0);
    }
    
    public void SwitchCanvasGroup(int canvasGroupIndex, float crossfadeTime)
    {
        // Nothing is asked of the switcher when the requested group is already active.
        if (canvasGroupIndex != canvasGroupSwitcher.ActiveIndex)
        {
            canvasGroupSwitcher.SwitchToCanvasGroup(canvasGroupIndex, crossfadeTime);
        }
    }

    /// <summary>
    /// Each event starts with an empty delegate, so raising it never needs a null check.
    /// </summary>
    public event System.Action OnVideoForMoneyequest = delegate { };
    public event System.Action OnVideoForHealthRequest = delegate { };
    public event System.Action OnVideoForEnergyRequest = delegate { };

    /// <summary>
    /// The cost is checked before anything changes, so a failed buy leaves saved data as it was. On
    /// success, energy is clamped to 0..10 while the full cost is still taken: 7 + 5 = 12 is stored
    /// as 10.
    /// </summary>
    static void ManageEnergyBuy(int moneyCost, int energyRecoverAmount)
    {
        moneyCost = moneyCost.ClampToPositive();
        energyRecoverAmount = energyRecoverAmount.ClampToPositive();
        if (GameManager.Instance.SavedData.money < moneyCost)
        {
            PopupManager.Instance.ShowPopup<NotEnoughtMoneyPopUp>();
        }
        else {
            GameManager.Instance.SavedData.money -= moneyCost;
            GameManager.Instance.SavedData.currentEnergy += energyRecoverAmount;
            GameManager.Instance.SavedData.currentEnergy = GameManager.Instance.SavedData.currentEnergy.ClampTo(0,10);
            IberianSystem.IdentityManager.Instance.Save(GameManager.Instance.SavedData);
            ScreenManager.Instance.GetDecorationOfType<UpperBarDecoration>().UpdateData();
        }
    }

    /// <summary>
    /// Medkits cost money; like energy, the purchase is saved and the upper bar refreshed.
    /// </summary>
    static void ManageMedikitBuy(int moneyCost,int medikitAmount){
        // Medkits have no upper clamp here. A successful buy takes the money, adds the medkits,
        // saves and refreshes the upper bar.
        moneyCost = moneyCost.ClampToPositive();
        medikitAmount = medikitAmount.ClampToPositive();
        if (GameManager.Instance.SavedData.money < moneyCost)
        {
            PopupManager.Instance.ShowPopup<NotEnoughtMoneyPopUp>();
        }
        else {
            GameManager.Instance.SavedData.money -= moneyCost;
            GameManager.Instance.SavedData.medikits += medikitAmount;
            IberianSystem.IdentityManager.Instance.Save(GameManager.Instance.SavedData);
            ScreenManager.Instance.GetDecorationOfType<UpperBarDecoration>().UpdateData();
        }
    }

    public void MoneyTinyButtonAction(){
        // This only requests a rewarded ad tagged "money"; no saved data changes in this method.
        AdsManager.Instance.ShowAd("rewarded_video","money");
    }

    public void MoneySmallButtonAction()
    {
        // Real-money packs go straight to PurchaseManager, with no money check or save here.
        PurchaseManager.Instance.Purchase_MONEY_FEW();
    }
    public void MoneyMediumButtonAction()
    {
        PurchaseManager.Instance.Purchase_MONEY_MEDIUM();
    }
    public void MoneyBigButtonAction()
    {
        PurchaseManager.Instance.Purchase_MONEY_MANY();
    }




    public void MedikitForVideoButtonAction(){
        AdsManager.Instance.ShowAd("rewarded_video","medikits");
    }
    public void MedikitSmallButtonAction(){
        // Medkit prices are 100 for 1, 300 for 5 and 500 for 10.
        ManageMedikitBuy(100,1);
    }
    public void MedikitMediumButtonAction(){
        ManageMedikitBuy(300,5);
    }
    public void MedikitBigButtonAction(){
        ManageMedikitBuy(500,10);
    }
    public void EnergyPackSmallButtonAction(){
        // The video is offered only below the energy cap of 10. At 10, a message box explains the
        // maximum instead.
        if(GameManager.Instance.SavedData.currentEnergy < 10)
        {
            AdsManager.Instance.ShowAd("rewarded_video", "energy");
        }
        else{
            MessageBoxPopup maximizedPopUp = PopupManager.Instance.ShowPopup<MessageBoxPopup>();
            // The Spanish text is used when the current language is "es", and English otherwise.
            maximizedPopUp.TitleText = Localization.CurrentLanguage == "es" ? "Maximizado" : "Maximized";
            maximizedPopUp.CaptionText = Localization.CurrentLanguage == "es" ? "No se puede tener más de 10 unidades de energía." : "The maximum amount of energy is 10.";
            maximizedPopUp.ButtonText = Localization.GetString("PopUp.YouDefeated.Button");
        }
    }
    public void EnergyPackMediumButtonAction(){
        // At 10 energy the medium and big packs do nothing, with no popup.
        if(GameManager.Instance.SavedData.currentEnergy < 10)
        {
            ManageEnergyBuy(150, 5);
        }
    }
    public void EnergyPackBigButtonAction(){
        if(GameManager.Instance.SavedData.currentEnergy < 10)
        {
            ManageEnergyBuy(250, 10);
        }
    }
    public void NoAdsButtonAction(){
        // The purchase starts only while the saved no-ads flag is false.
        if(!GameManager.Instance.SavedData.noAds)
        {
            PurchaseManager.Instance.Purchase_DISABLE_ADS();
        }
    }
    public void RestoreButtonAction()
    {
        PurchaseManager.Instance.RestorePurchases();
    }

    public void BackButtonAction(){
        ScreenManager.Instance.ShowScreen<MainScreen>();
    }

    private void OnRestoredPurchasesError(string message)
    {
        // The restore error message is shown as given, as the caption.
        MessageBoxPopup error = PopupManager.Instance.ShowPopup<MessageBoxPopup>();
        error.TitleText = "Error";
        error.CaptionText = message;
        error.ButtonText = Localization.GetString("PopUp.YouDefeated.Button");
    }
    private void OnRestoredPurchasesSucceded()
    {
        MessageBoxPopup ok = PopupManager.Instance.ShowPopup<MessageBoxPopup>();
        // The title is a fixed literal; only the caption depends on the language.
        ok.TitleText = "RestorePurchases";
        ok.CaptionText = Localization.CurrentLanguage == "es" ? "Las compras han sido restauradas con éxito" : "Purchases were restored successfully.";
        ok.ButtonText = Localization.GetString("PopUp.YouDefeated.Button");
    }
}
