/*
 * Drives the game from a returning player's main menu with typed commands. HostGame.Execute
 * presses, types, waits or shows, and returns the resulting text. Play.WaitFor blocks until a
 * given text appears and returns the screen. Assertions read that text and the live saved data and
 * managers. Calling HostGame.Setup again with the same data folder relaunches the game on the
 * saves written so far, which is how the tests check what persists.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menus (jobs 4-7 and 10), walked with typed commands from the main menu of a returning
/// player who skipped the tutorial.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// A returning player at the main menu, tutorial skipped and no name yet, once the name popup
	/// shows.
	/// </summary>
	private static string StartReturning()
	{
		// The data folder is returned so a test can relaunch on the same saves, and waiting for
		// the name popup first means later typing goes into its field.
		string data = Play.StartReturning(false);
		Play.WaitFor("popups: CharacterNamePopup");
		return data;
	}

	[Fact]
	public void ScreensAreReachedFromTheMainScreenAndBackWithTheUpperBar()
	{
		Play.StartReturning();
		// Back before a second screen was shown does nothing, and stops no later change.
		Singleton<ScreenManager>.Instance.ShowPreviousScreen();
		foreach(string screen in new[] { "StorySelection", "VersusMode", "Gym", "Shop", "MoreGames", "DailyReward" })
		{
			// The button name drops the screen's suffix: StorySelection presses
			// MainScreen.StoryButtonAction and VersusMode presses VersusButtonAction, while Gym,
			// Shop, MoreGames and DailyReward stay as they are.
			string button = screen.Replace("Selection", "").Replace("Mode", "");
			HostGame.Execute("press MainScreen." + button + "ButtonAction");
			string shown = Play.WaitFor("screen: " + screen + "Screen");
			// Every screen's upper bar shows this player's full energy of 10/10 and no money.
			Assert.Contains("EnergyText: 10/10", shown);
			Assert.Contains("MoneyText: 0", shown);
			HostGame.Execute("press " + screen + "Screen.BackButtonAction");
			Play.WaitFor("screen: MainScreen");
		}
	}

	[Fact]
	public void NamePopupTakesOneOrTwoWordsOfThreeToNineLettersTitleCased()
	{
		string data = StartReturning();
		Button start = Build.Get<Button>(Play.Live<CharacterNamePopup>(), "startButton");
		HostGame.Execute("type Al");
		HostGame.Execute("wait 0.1");
		Assert.Contains("StartButton: Start (disabled)", HostGame.Execute("show"));
		// A press on a disabled button returns an error text instead of acting, so no name is
		// saved.
		Assert.Contains("error: StartButton (CharacterNamePopup.OnClickStart) is disabled", HostGame.Execute("press CharacterNamePopup.OnClickStart"));
		Assert.Null(GameManager.Instance.SavedData.characterName);
		// In order: two letters, three words, one eleven-letter word and a two-letter first word
		// are refused, while letter case does not matter; the last one typed, rocky balboa, stays
		// in the field for the press below.
		foreach(var (name, valid) in new[] { ("Al", false), ("Kid Rocky Jr", false), ("Rockybalboa", false), ("Al Bundy", false), ("rOCKY", true), ("rocky balboa", true) })
		{
			HostGame.Execute("type " + name);
			HostGame.Execute("wait 0.1");
			Assert.Equal(valid, start.interactable);
		}
		HostGame.Execute("press CharacterNamePopup.OnClickStart");
		// Each word comes out title-cased, and the first boxer takes the name at once.
		Assert.Equal("Rocky Balboa", GameManager.Get<BoxerManager>().boxerSet.Boxers[0].CharacterInfo.Name);

		// Relaunching on the same folder shows the name was saved, not only held in memory.
		HostGame.Setup(new HostSettings { DataPath = data });
		Play.WaitFor("scene: MainMenu");
		Assert.Equal("Rocky Balboa", GameManager.Instance.SavedData.characterName);
		Assert.Equal("Rocky Balboa", GameManager.Get<BoxerManager>().boxerSet.Boxers[0].CharacterInfo.Name);
	}

	[Fact]
	public void RateMeMarksTheGameRatedAndOpensTheStoreForFourStarsOrMore()
	{
		string data = StartReturning();
		HostGame.Execute("type Rocky");
		HostGame.Execute("wait 0.1");
		HostGame.Execute("press CharacterNamePopup.OnClickStart");
		HostGame.Setup(new HostSettings { DataPath = data });
		// With a name saved, the relaunch opens the rating popup with a YesNoPopup over it.
		Play.WaitFor("popups: RateMePopup, YesNoPopup");
		// The popup on top blocks presses below it until it is cancelled.
		Assert.Contains("error: Star3 (RateMePopup.SetActiveStarCount) is covered by YesNoPopup", HostGame.Execute("press RateMePopup.SetActiveStarCount 3"));
		HostGame.Execute("press YesNoPopup.CancelButtonAction");

		HostGame.Execute("press RateMePopup.SetActiveStarCount 3");
		// Three stars still mark the game rated but open no store page.
		Assert.DoesNotContain("OpenURL", HostGame.Execute("press RateMePopup.Accept"));
		Assert.True(GameManager.Instance.SavedData.rated);

		PopupManager.Instance.ShowPopup<RateMePopup>();
		HostGame.Execute("press RateMePopup.SetActiveStarCount 4");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", HostGame.Execute("press RateMePopup.Accept"));

		HostGame.Setup(new HostSettings { DataPath = data });
		// Once rated, the relaunch reaches the main screen with no rating popup.
		Assert.DoesNotContain("RateMePopup", Play.WaitFor("screen: MainScreen"));
	}

	[Fact]
	public void SettingsChangeLanguageMusicAndSoundAndStartTheTutorial()
	{
		Play.StartReturning();
		HostGame.Execute("press UpperBarDecoration.GoSettings");
		Assert.Contains("StoryButton: Story", Play.WaitFor("SettingsPopUp"));

		// Spanish takes effect on the shown labels at once and is saved, and the English toggle
		// turns off with it.
		HostGame.Execute("press SettingsPopUp.EspLanguageValueChange true");
		Assert.Contains("StoryButton: Historia", HostGame.Execute("show"));
		Assert.Equal("es", GameManager.Instance.SavedData.language);
		Assert.False(Build.Get<Toggle>(Play.Live<SettingsPopUp>(), "engLang").isOn);

		HostGame.Execute("press SettingsPopUp.MusicValueChange false");
		HostGame.Execute("press SettingsPopUp.SoundValueChange false");
		// Music and sound each mute the first AudioSource under their tag; only the music choice
		// is checked in the saves.
		Assert.True(GameObject.FindGameObjectsWithTag("music")[0].GetComponent<AudioSource>().mute);
		Assert.True(GameObject.FindGameObjectsWithTag("sound")[0].GetComponent<AudioSource>().mute);
		Assert.False(GameManager.Instance.SavedData.musicOn);

		HostGame.Execute("press SettingsPopUp.GoTutorial");
		Play.WaitFor("scene: Tutorial");
	}

	[Fact]
	public void ExitScreenshotMoreGamesAndDailyReward()
	{
		Play.StartReturning();
		HostGame.Execute("press GameManager.TakeScreenshot");
		HostGame.Execute("wait 0.1");
		// Exactly one screenshot, named with its 1280x720 size, must be in the Pictures folder
		// afterwards.
		Assert.Single(Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Screenshot 1280x720 *.png"));

		HostGame.Execute("press MainScreen.MoreGamesButtonAction");
		Play.WaitFor("screen: MoreGamesScreen");
		Assert.Contains("OpenURL: https://", HostGame.Execute("press MoreGamesScreen.GamButtonAction 0"));

		HostGame.Execute("press MoreGamesScreen.BackButtonAction");
		Play.WaitFor("screen: MainScreen");
		HostGame.Execute("press MainScreen.DailyRewardButtonAction");
		// A reward not yet claimed shows its Claim button and no countdown.
		Assert.DoesNotContain("CountDownText", Play.WaitFor("Claim"));
		HostGame.Execute("press DailyRewardScreen.ClaimButtonAction");
		// Claiming first shows an ad; the countdown starts at 23:59 only when the ad finishes.
		Assert.NotNull(UnityEngine.Advertisements.AdStandIn.Showing);
		HostGame.Execute("ad finished");
		Assert.Contains("CountDownText: 23:59", Play.WaitFor("CountDownText"));

		HostGame.Execute("press DailyRewardScreen.BackButtonAction");
		Play.WaitFor("screen: MainScreen");
		HostGame.Execute("press GameManager.ExitApplication");
		// Exit asks the engine to quit, and the test process carries on to check it.
		Assert.True(Engine.QuitRequested);
	}
}
