/*
 * Tests of the shop, gear, boxers and ads, each run on a fresh copy of a returning player's data,
 * starting from the main menu. Every step goes through the host's text commands: "press" calls a
 * screen method, "wait" runs game time, "show" prints the scene, screens, popups and texts, and
 * "ad skipped", "ad failed" or "ad finished" ends the ad named by AdStandIn.Showing. Results are
 * read back from Play.Saved, the running game's save, and from static fields such as
 * FightManager's equipped ids. Money, energy and flags are written into Play.Saved before the
 * screen that reads them is opened.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The economy (jobs 21-23): the shop, gear and boxers, and the ads, from the main menu of a
/// returning player.
/// </summary>
public class ShopTests
{
	/// <summary>
	/// A returning player with that money and energy in the open shop.
	/// </summary>
	private static void OpenShop(int money, int energy, RuntimePlatform platform = RuntimePlatform.Android)
	{
		// StartReturning builds its template folder once per process and then starts every call on
		// a new copy of it, so purchases in one test never reach another.
		Play.StartReturning(platform: platform);
		// These writes come after the start because Play.Saved is the save of the game that
		// StartReturning has just launched.
		Play.Saved.money = money;
		Play.Saved.currentEnergy = energy;
		HostGame.Execute("press MainScreen.ShopButtonAction");
		Play.WaitFor("screen: ShopScreen");
		// Gives the shop a second of frames after it is listed, as Play.Press does after each
		// press, before the tests press its buttons.
		HostGame.Execute("wait 1");
	}

	/// <summary>
	/// The text of the open message box.
	/// </summary>
	private static string Message()
	{
		// Returns the whole "show" output once the popup is listed, not only the message text, so
		// callers check it with Contains; WaitFor fails the test if the popup is not listed within
		// 30 seconds.
		return Play.WaitFor("popups: MessageBoxPopup");
	}

	/// <summary>
	/// Clicks the glove or pant button of that id in the open wear menu.
	/// </summary>
	private static WearButton Wear(int id, bool gloves)
	{
		// Only active WearButton components are kept, so buttons in hidden menus do not shift the
		// index that the press command uses.
		var shown = Engine.AllObjects().Where(o => o.activeInHierarchy).Select(o => o.GetComponent<WearButton>()).Where(b => b != null).ToList();
		// Both kinds of button can carry the same id, so isGloveItem picks the kind; First throws
		// if no shown button matches.
		WearButton button = shown.First(b => b.isGloveItem == gloves && Build.Get<int>(b, "id") == id);
		// If the matching button is third in the list, the command becomes "press
		// WearButton[2].OnButtonClick".
		HostGame.Execute("press WearButton[" + shown.IndexOf(button) + "].OnButtonClick");
		HostGame.Execute("wait 0.5");
		// The clicked button is returned so callers can still read its fields, such as lockIcon,
		// after a purchase changes them.
		return button;
	}

	/// <summary>
	/// Goes to that screen through those presses.
	/// </summary>
	private static void Go(string screen, params string[] presses)
	{
		Play.Press(presses);
		// Fails the test unless the screen is listed within 30 seconds of the last press.
		Play.WaitFor("screen: " + screen);
	}

	/// <summary>
	/// Energy and medikits are bought for money or for a finished video; the real-money packs and
	/// No Ads only report OnPurchaseFailed and leave money and the noAds flag as they were.
	/// </summary>
	[Fact]
	public void ShopSellsEnergyAndMedikitsForMoneyOrVideosAndBillingGrantsNothing()
	{
		OpenShop(1000, 4);
		HostGame.Execute("press ShopScreen.EnergyPackMediumButtonAction");
		// The medium pack costs 150 and gives 5 energy: 1000 − 150 = 850 and 4 + 5 = 9.
		Assert.Equal((850, 9), (Play.Saved.money, Play.Saved.currentEnergy));
		HostGame.Execute("press ShopScreen.EnergyPackBigButtonAction");
		// The big pack costs 250 (850 → 600), and energy ends at 10, the maximum named by the
		// message further down.
		Assert.Equal((600, 10), (Play.Saved.money, Play.Saved.currentEnergy));
		Assert.Contains("MoneyText: 600", HostGame.Execute("show"));

		Play.Press("ShopScreen.CategoryButtonClick 1");
		// Category 1 switches the shop's CanvasGroupSwitcher to page 1, the medikit page.
		Assert.Equal(1, Play.Live<CanvasGroupSwitcher>().ActiveIndex);
		HostGame.Execute("press ShopScreen.MedikitBigButtonAction");
		HostGame.Execute("press ShopScreen.MedikitSmallButtonAction");
		// The two medikit packs together spend all 600 and leave 11 medikits.
		Assert.Equal((0, 11), (Play.Saved.money, Play.Saved.medikits));
		HostGame.Execute("press ShopScreen.MedikitSmallButtonAction");
		Play.WaitFor("popups: NotEnoughtMoneyPopUp");
		// The refused purchase changes neither the money nor the medikits.
		Assert.Equal((0, 11), (Play.Saved.money, Play.Saved.medikits));
		HostGame.Execute("press NotEnoughtMoneyPopUp.OnClickClose");

		Play.Press("ShopScreen.CategoryButtonClick 2");
		HostGame.Execute("press ShopScreen.MoneyTinyButtonAction");
		// Finishing this video takes the money from 0 to the 100 that is checked after the billing
		// presses.
		HostGame.Execute("ad finished");
		Play.Press("ShopScreen.CategoryButtonClick 0");
		HostGame.Execute("press ShopScreen.EnergyPackSmallButtonAction");
		// At 10 energy the small pack is refused with this message, and AdStandIn.Showing stays
		// null, so no ad opens.
		Assert.Contains("The maximum amount of energy is 10.", Message());
		Assert.Null(AdStandIn.Showing);
		Play.Press("MessageBoxPopup.Accept", "ShopScreen.CategoryButtonClick 2");

		foreach(string pack in new[] { "MoneySmall", "MoneyMedium", "MoneyBig" })
			Assert.Contains("OnPurchaseFailed", HostGame.Execute("press ShopScreen." + pack + "ButtonAction"));
		Play.Press("ShopScreen.CategoryButtonClick 3");
		Assert.Contains("OnPurchaseFailed", HostGame.Execute("press ShopScreen.NoAdsButtonAction"));
		// The 100 earned from the video is still there: failed purchases take no money and grant
		// no pack.
		Assert.Equal((100, false), (Play.Saved.money, Play.Saved.noAds));
		// Restore shows on Apple devices only.
		Assert.Contains("error: no button shown is wired to ShopScreen.RestoreButtonAction", HostGame.Execute("press ShopScreen.RestoreButtonAction"));
	}

	/// <summary>
	/// A locked glove or pant is bought on its first click and worn on the second; a locked boxer
	/// is bought on the first pick and played on the second.
	/// </summary>
	[Fact]
	public void GearAndBoxersAreBoughtThenEquipped()
	{
		Play.StartReturning();
		Play.Saved.money = 5000;
		Go("StoryProgressScreen", "MainScreen.StoryButtonAction", "StorySelectionScreen.ChapterButtonAction 0", "StorySelectionScreen.ContinueButtonAction");
		HostGame.Execute("press StoryProgressScreen.ShowGloves true");
		// The first click on the locked glove with id 2 opens BuyItemPopup; the popup numbers this
		// glove 3.
		GameObject lockIcon = Build.Get<GameObject>(Wear(2, true), "lockIcon");
		Assert.True(lockIcon.activeSelf);
		string popup = Play.WaitFor("popups: BuyItemPopup");
		Assert.Contains("Price: 1000", popup);
		Assert.Contains("Content: GLOVES #3", popup);
		HostGame.Execute("press BuyItemPopup.OnclickBuy");
		// The gloves cost 1000: 5000 − 1000 = 4000.
		Assert.Equal(4000, Play.Saved.money);
		Assert.Contains(2, Play.Saved.unlockedGloves);
		Assert.False(lockIcon.activeSelf);
		Wear(2, true);
		Assert.Equal(2, FightManager.glovesPlayerID);
		Assert.True(Play.Find("PlayerGloves").activeSelf);
		// Wearing the gloves also closes the glove menu.
		Assert.DoesNotContain(Engine.AllObjects(), o => o.name == "GlovesWearMenu" && o.activeInHierarchy);

		Go("SurvivalProgressScreen", "StoryProgressScreen.BackButtonAction", "StorySelectionScreen.BackButtonAction", "MainScreen.VersusButtonAction", "VersusModeScreen.SurvivalButtonAction");
		HostGame.Execute("press SurvivalProgressScreen.ShowPants");
		Wear(3, false);
		HostGame.Execute("press BuyItemPopup.OnclickBuy");
		Assert.Contains(3, Play.Saved.unlockedPants);
		Wear(3, false);
		// The pants with id 3 also cost 1000: 4000 − 1000 = 3000.
		Assert.Equal((3000, 3), (Play.Saved.money, FightManager.pantsPlayerID));

		Go("ArcadeModeCharacterPickScreen", "SurvivalProgressScreen.BackButtonAction", "VersusModeScreen.ArcadeButtonAction");
		HostGame.Execute("press ArcadeModeCharacterPickScreen.PickBoxer 5");
		// The boxer's price is read from the loaded boxer set, so the test does not depend on the
		// content's prices.
		string price = GameManager.Get<BoxerManager>().boxerSet.Boxers[5].CharacterInfo.Price.ToString();
		Assert.Contains("Price: " + price, Play.WaitFor("popups: BuyBoxerPopup"));
		HostGame.Execute("press BuyBoxerPopup.OnclickBuy");
		Assert.Equal(3000 - int.Parse(price), Play.Saved.money);
		Assert.False(Build.Get<GameObject[]>(Play.Live<ArcadeModeCharacterPickScreen>(), "boxerLocks")[5].activeSelf);
		Assert.Contains(5, Play.Saved.unlockedCharacters);
		// The second pick of a bought boxer goes straight to the Arcade screen, and the buy popup
		// does not open again.
		HostGame.Execute("press ArcadeModeCharacterPickScreen.PickBoxer 5");
		Assert.Contains("PlayerName: " + GameManager.Get<BoxerManager>().boxerSet.Boxers[5].CharacterInfo.Name, Play.WaitFor("screen: Arcade"));
		Assert.DoesNotContain("BuyBoxerPopup", HostGame.Execute("show"));
	}

	/// <summary>
	/// A finished video pays, and the interstitial clock counts fight time, so a fight that ends
	/// after a minute shows a "video" interstitial.
	/// </summary>
	[Fact]
	public void VideosPayWhenFinishedAndAnInterstitialFollowsAFightAfterAMinute()
	{
		OpenShop(0, 5);
		Play.Press("ShopScreen.CategoryButtonClick 1");
		HostGame.Execute("press ShopScreen.MedikitForVideoButtonAction");
		HostGame.Execute("ad finished");
		Assert.Equal(1, Play.Saved.medikits);

		Go("StagePickScreen", "ShopScreen.BackButtonAction", "MainScreen.VersusButtonAction", "VersusModeScreen.ArcadeButtonAction",
			"ArcadeModeCharacterPickScreen.ContinueButtonAction");
		HostGame.Execute("press StagePickScreen.OnContinueButtonAction");
		Play.WaitFor("Round: 1");
		CharacterInstantiator.me.CpuInputs.GetComponent<CPUInputs>().StopCpu();
		float time = AdsManager.Instance.timeForNextFightIntersticial;
		HostGame.Execute("wait 2");
		// Two seconds of fight time advance the clock by about 2; the 0.1 margin allows for frame
		// steps.
		Assert.InRange(AdsManager.Instance.timeForNextFightIntersticial - time, 1.9f, 2.1f);
		// 61 is past the minute, so ending the fight must show the interstitial and reset the
		// clock to 0.
		AdsManager.Instance.timeForNextFightIntersticial = 61f;
		FightManager.me.EndFightByRounds();
		Assert.Equal("video", AdStandIn.Showing);
		Assert.Equal(0f, AdsManager.Instance.timeForNextFightIntersticial);
		HostGame.Execute("ad finished");

		Play.WaitFor("EXP. POINTS");
		EndFightReward reward = Play.Find("VideoButton").GetComponentInParent<EndFightReward>();
		int money = Play.Saved.money;
		Play.Find("VideoButton").GetComponent<Button>().onClick.Invoke();
		Assert.Equal("rewardedVideo", AdStandIn.Showing);
		HostGame.Execute("ad finished");
		// Finishing the reward video adds twice the reward's MoneyAmount to the money read just
		// before the click.
		Assert.Equal(money + 2 * reward.MoneyAmount, Play.Saved.money);
	}

	/// <summary>
	/// Each option is tried with all three endings, and only "finished" pays; skipped and failed
	/// leave the value unchanged.
	/// </summary>
	[Fact]
	public void RewardedVideosPayTheirOptionOnlyWhenFinished()
	{
		Play.StartReturning();
		// Energy starts at 9 because only the last ending, "finished", pays, and the single +1
		// then brings it exactly to the maximum of 10.
		Play.Saved.currentEnergy = 9;
		TrainingModeSelector.trainingType = TrainingType.Speed;
		// Speed training and 50 extra points make the training option's expected gain 50 in
		// speedExpirience.
		EndTrainPanelBehaviour.extraPoints = 50;
		var pays = new (string option, Func<int> value, int gain)[]
		{
			("money", () => Play.Saved.money, 100),
			("energy", () => Play.Saved.currentEnergy, 1),
			("medikits", () => Play.Saved.medikits, 1),
			("healthRecovery", () => Play.Saved.storyModeHealth, 33),
			("trainingExp", () => Play.Saved.speedExpirience, 50),
		};
		foreach(var (option, value, gain) in pays)
		{
			foreach(string end in new[] { "skipped", "failed", "finished" })
			{
				int before = value();
				GameManager.Instance.ShowRewardedVideoAd(option);
				Assert.Equal("rewardedVideo", AdStandIn.Showing);
				HostGame.Execute("ad " + end);
				Assert.Equal(before + (end == "finished" ? gain : 0), value());
			}
		}
	}

	/// <summary>
	/// A bag training from the gym whose results show with the interstitial clock at that time;
	/// returns the ad then on show.
	/// </summary>
	private static string TrainWithClockAt(float clock)
	{
		Go("GymScreen", "MainScreen.GymButtonAction");
		HostGame.Execute("press GymScreen.EnduranceButtonAction");
		Play.WaitFor("GoTrainPopUp");
		HostGame.Execute("press GoTrainPopUp.Accept");
		Play.WaitFor("scene: TrainingScene");
		// The summary panel is switched on by the test, and the clock is set before SetPanel, so
		// the results show with the clock at the chosen value.
		GameObject summary = Play.Find("TrainingCanvas").transform.Find("TrainingSummary").gameObject;
		summary.SetActive(true);
		AdsManager.Instance.timeForNextFightIntersticial = clock;
		summary.GetComponent<EndTrainPanelBehaviour>().SetPanel(25, 25, 50);
		Play.WaitFor("Main menu");
		string showing = AdStandIn.Showing;
		// The ad is ended even when none is showing, so the next training starts with no ad open.
		HostGame.Execute("ad finished");
		HostGame.Execute("press EndTrainPanelBehaviour.GoMainMenu");
		Play.WaitFor("screen: MainScreen");
		return showing;
	}

	/// <summary>
	/// Below a minute no interstitial follows the training; at 61 seconds a "video" shows and the
	/// clock drops back near 0; with noAds set, none shows even at 61.
	/// </summary>
	[Fact]
	public void InterstitialsWaitAMinuteAndNeverComeWithNoAds()
	{
		Play.StartReturning();
		Assert.Null(TrainWithClockAt(30f));
		Assert.Equal("video", TrainWithClockAt(61f));
		Assert.InRange(AdsManager.Instance.timeForNextFightIntersticial, 0f, 1f);
		Play.Saved.noAds = true;
		Assert.Null(TrainWithClockAt(61f));
	}

	[Fact]
	public void BannersShowOnTheScreensThatAskUnlessNoAds()
	{
		Play.StartReturning();
		Assert.Empty(GoogleMobileAd.BannerIds);
		foreach(var (button, screen) in new[] { ("Shop", "ShopScreen"), ("Gym", "GymScreen"), ("MoreGames", "MoreGamesScreen"), ("Versus", "VersusModeScreen") })
		{
			Go(screen, "MainScreen." + button + "ButtonAction");
			// Shop, Gym and MoreGames each show one banner, and Versus shows none.
			Assert.Equal(button == "Versus" ? 0 : 1, GoogleMobileAd.BannerIds.Count());
			Go("MainScreen", screen + ".BackButtonAction");
			Assert.Empty(GoogleMobileAd.BannerIds);
		}
		Play.Saved.noAds = true;
		Go("ShopScreen", "MainScreen.ShopButtonAction");
		Assert.Empty(GoogleMobileAd.BannerIds);
	}

	/// <summary>
	/// Purchases the player cannot pay for, and energy bought at a full bar, leave the money,
	/// energy, medikits, pants and boxers unchanged.
	/// </summary>
	[Fact]
	public void TooLittleMoneyOrAFullBarChangesNothing()
	{
		OpenShop(99, 10);
		Play.Press("ShopScreen.EnergyPackMediumButtonAction", "ShopScreen.EnergyPackBigButtonAction", "ShopScreen.CategoryButtonClick 1",
			"ShopScreen.MedikitSmallButtonAction");
		Play.WaitFor("popups: NotEnoughtMoneyPopUp");
		// At 10 energy both energy packs are refused; the 99 is below the medikit's price, so that
		// purchase brings the popup.
		Assert.Equal((99, 10, 0), (Play.Saved.money, Play.Saved.currentEnergy, Play.Saved.medikits));
		Play.Press("NotEnoughtMoneyPopUp.OnClickClose", "ShopScreen.CategoryButtonClick 0");
		Play.Saved.currentEnergy = 9;
		HostGame.Execute("press ShopScreen.EnergyPackMediumButtonAction");
		// At 9 energy the bar has room, so the 99 money is what stops the medium pack that costs
		// 150.
		Play.WaitFor("popups: NotEnoughtMoneyPopUp");
		// GoShop leaves the shop screen showing, which is why the next route starts with the
		// shop's back button.
		Play.Press("NotEnoughtMoneyPopUp.OnClickGoShop");

		Play.Saved.money = 999;
		Go("StoryProgressScreen", "ShopScreen.BackButtonAction", "MainScreen.StoryButtonAction", "StorySelectionScreen.ChapterButtonAction 0",
			"StorySelectionScreen.ContinueButtonAction");
		HostGame.Execute("press StoryProgressScreen.ShowPants true");
		GameObject lockIcon = Build.Get<GameObject>(Wear(1, false), "lockIcon");
		HostGame.Execute("press BuyItemPopup.OnclickBuy");
		Play.WaitFor("popups: NotEnoughtMoneyPopUp");
		Assert.True(lockIcon.activeSelf);
		// Only the pants with id 0 stay unlocked after the refused purchase at 999.
		Assert.Equal(new[] { 0 }, Play.Saved.unlockedPants);
		HostGame.Execute("press NotEnoughtMoneyPopUp.OnClickClose");

		Go("ArcadeModeCharacterPickScreen", "StoryProgressScreen.BackButtonAction", "StorySelectionScreen.BackButtonAction",
			"MainScreen.VersusButtonAction", "VersusModeScreen.ArcadeButtonAction");
		HostGame.Execute("press ArcadeModeCharacterPickScreen.PickBoxer 5");
		HostGame.Execute("press BuyBoxerPopup.OnclickBuy");
		Play.WaitFor("popups: NotEnoughtMoneyPopUp");
		Assert.Equal(999, Play.Saved.money);
		Assert.DoesNotContain(5, Play.Saved.unlockedCharacters);
	}

	/// <summary>
	/// Even approved billing grants nothing, because the receipt is rejected; Restore answers with
	/// its message while the shop is showing, but not once the player has left it.
	/// </summary>
	[Fact]
	public void PurchasesStayUnpaidAndRestoreAnswersOnlyWhileTheShopShows()
	{
		// This test does its own first start so that it can press No Ads on the ads panel, where
		// FirstStart presses AdsClick.
		HostGame.Setup(new HostSettings { DataPath = Play.NewDataFolder() });
		Play.WaitFor("Choose your language");
		HostGame.Execute("press LanguageMode.EngClick");
		Play.WaitFor("remove the ads");
		Assert.Contains("OnPurchaseFailed", HostGame.Execute("press AdsMode.NoAdsButtonAction"));
		HostGame.Execute("wait 1");
		Assert.False(Play.Saved.noAds);

		// The IPhonePlayer platform is needed here, since Restore is shown on Apple devices only.
		OpenShop(0, 10, RuntimePlatform.IPhonePlayer);
		BillingStandIn.ApprovePurchases = true;
		Play.Press("ShopScreen.CategoryButtonClick 2");
		Assert.Contains("Invalid receipt", HostGame.Execute("press ShopScreen.MoneyBigButtonAction"));
		Play.Press("ShopScreen.CategoryButtonClick 3");
		Assert.Contains("Invalid receipt", HostGame.Execute("press ShopScreen.NoAdsButtonAction"));
		Assert.Equal((0, false), (Play.Saved.money, Play.Saved.noAds));

		HostGame.Execute("press ShopScreen.RestoreButtonAction");
		Assert.Contains("Purchases were restored successfully.", Message());
		HostGame.Execute("press MessageBoxPopup.Accept");
		Play.Saved.noAds = true;
		// With noAds already set, the No Ads button prints nothing.
		Assert.Equal("", HostGame.Execute("press ShopScreen.NoAdsButtonAction"));
		Go("MainScreen", "ShopScreen.BackButtonAction");
		HostGame.Execute("wait 1");
		PurchaseManager.Instance.RestorePurchases();
		// Restoring from the main menu opens no message box.
		Assert.DoesNotContain("MessageBoxPopup", Play.WaitFor("screen: MainScreen"));
	}
}
