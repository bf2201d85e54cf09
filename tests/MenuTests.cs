using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menus (jobs 4-7 and 10), walked with typed commands from the main menu of a returning
/// player who skipped the tutorial and has no name yet.
/// </summary>
public class MenuTests
{
	private static string template;

	private static string NewDataFolder()
	{
		return Path.Combine(Path.GetTempPath(), "boxing-menus-" + Guid.NewGuid().ToString("N"));
	}

	/// <summary>
	/// Waits in steps of half a second until `show` prints the text; returns that output.
	/// </summary>
	private static string WaitFor(string text, float seconds = 20f)
	{
		string shown = HostGame.Execute("show");
		for(float waited = 0f; !shown.Contains(text) && waited < seconds; waited += 0.5f)
		{
			HostGame.Execute("wait 0.5");
			shown = HostGame.Execute("show");
		}
		Assert.Contains(text, shown);
		return shown;
	}

	/// <summary>
	/// Starts on a copy of a data folder made once by a first start (English, device storage,
	/// tutorial skipped); returns the folder once the main menu asks for the name.
	/// </summary>
	private static string StartReturning()
	{
		if(template == null)
		{
			string folder = NewDataFolder();
			HostGame.Setup(new HostSettings { DataPath = folder });
			WaitFor("Choose your language");
			HostGame.Execute("press LanguageMode.EngClick");
			WaitFor("remove the ads");
			HostGame.Execute("press AdsMode.AdsClick");
			WaitFor("in the cloud");
			HostGame.Execute("press StorageMode.NoClick");
			WaitFor("popups: GoTutorialPopUp");
			HostGame.Execute("press GoTutorialPopUp.OnClickDodgeTutorialWarining");
			WaitFor("popups: CharacterNamePopup");
			template = folder;
		}
		string data = NewDataFolder();
		foreach(string file in Directory.GetFiles(template, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(data, Path.GetRelativePath(template, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		HostGame.Setup(new HostSettings { DataPath = data });
		WaitFor("popups: CharacterNamePopup");
		return data;
	}

	private static T Live<T>() where T : Component
	{
		return Engine.AllObjects().Select(o => o.GetComponent<T>()).Last(c => c != null);
	}

	[Fact]
	public void ScreensAreReachedFromTheMainScreenAndBackWithTheUpperBar()
	{
		StartReturning();
		foreach(string screen in new[] { "StorySelection", "VersusMode", "Gym", "Shop", "MoreGames", "DailyReward" })
		{
			string button = screen.Replace("Selection", "").Replace("Mode", "");
			HostGame.Execute("press MainScreen." + button + "ButtonAction");
			string shown = WaitFor("screen: " + screen + "Screen");
			Assert.Contains("EnergyText: 10/10", shown);
			Assert.Contains("MoneyText: 0", shown);
			HostGame.Execute("press " + screen + "Screen.BackButtonAction");
			WaitFor("screen: MainScreen");
		}
	}

	[Fact]
	public void NamePopupTakesOneOrTwoWordsOfThreeToNineLettersTitleCased()
	{
		string data = StartReturning();
		Button start = Build.Get<Button>(Live<CharacterNamePopup>(), "startButton");
		foreach(var (name, valid) in new[] { ("Al", false), ("Kid Rocky Jr", false), ("Rockybalboa", false), ("Al Bundy", false), ("rOCKY", true), ("rocky balboa", true) })
		{
			HostGame.Execute("type " + name);
			HostGame.Execute("wait 0.1");
			Assert.Equal(valid, start.interactable);
		}
		HostGame.Execute("press CharacterNamePopup.OnClickStart");
		Assert.Equal("Rocky Balboa", GameManager.Get<BoxerManager>().boxerSet.Boxers[0].CharacterInfo.Name);

		HostGame.Setup(new HostSettings { DataPath = data });
		WaitFor("scene: MainMenu");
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
		WaitFor("popups: RateMePopup");

		HostGame.Execute("press RateMePopup.SetActiveStarCount 3");
		Assert.DoesNotContain("OpenURL", HostGame.Execute("press RateMePopup.Accept"));
		Assert.True(GameManager.Instance.SavedData.rated);

		PopupManager.Instance.ShowPopup<RateMePopup>();
		HostGame.Execute("press RateMePopup.SetActiveStarCount 4");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", HostGame.Execute("press RateMePopup.Accept"));

		HostGame.Setup(new HostSettings { DataPath = data });
		Assert.DoesNotContain("RateMePopup", WaitFor("screen: MainScreen"));
	}

	[Fact]
	public void SettingsChangeLanguageMusicAndSoundAndStartTheTutorial()
	{
		StartReturning();
		HostGame.Execute("press UpperBarDecoration.GoSettings");
		Assert.Contains("Label: Story", WaitFor("SettingsPopUp"));

		HostGame.Execute("press SettingsPopUp.EspLanguageValueChange true");
		Assert.Contains("Label: Historia", HostGame.Execute("show"));
		Assert.Equal("es", GameManager.Instance.SavedData.language);
		Assert.False(Build.Get<Toggle>(Live<SettingsPopUp>(), "engLang").isOn);

		HostGame.Execute("press SettingsPopUp.MusicValueChange false");
		HostGame.Execute("press SettingsPopUp.SoundValueChange false");
		Assert.True(GameObject.FindGameObjectsWithTag("music")[0].GetComponent<AudioSource>().mute);
		Assert.True(GameObject.FindGameObjectsWithTag("sound")[0].GetComponent<AudioSource>().mute);
		Assert.False(GameManager.Instance.SavedData.musicOn);

		HostGame.Execute("press SettingsPopUp.GoTutorial");
		WaitFor("scene: Tutorial");
	}

	[Fact]
	public void ExitScreenshotMoreGamesAndDailyReward()
	{
		StartReturning();
		HostGame.Execute("press GameManager.TakeScreenshot");
		HostGame.Execute("wait 0.1");
		Assert.Single(Directory.GetFiles(Engine.PicturesPath, "Screenshot 1280x720 *.png"));

		HostGame.Execute("press MainScreen.MoreGamesButtonAction");
		WaitFor("screen: MoreGamesScreen");
		Assert.Contains("OpenURL: https://", HostGame.Execute("press MoreGamesScreen.GamButtonAction 0"));

		HostGame.Execute("press MoreGamesScreen.BackButtonAction");
		WaitFor("screen: MainScreen");
		HostGame.Execute("press MainScreen.DailyRewardButtonAction");
		Assert.DoesNotContain("CountDownText", WaitFor("Claim"));
		HostGame.Execute("press DailyRewardScreen.ClaimButtonAction");
		Assert.NotNull(UnityEngine.Advertisements.AdStandIn.Showing);
		HostGame.Execute("ad finished");
		Assert.Contains("CountDownText: 23:59", WaitFor("CountDownText"));

		HostGame.Execute("press GameManager.ExitApplication");
		Assert.True(Engine.QuitRequested);
	}
}
