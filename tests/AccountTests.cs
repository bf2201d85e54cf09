using System;
using System.IO;
using Extensions.System;
using IberianSystem;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The account (job 8), the pause popup (job 9), energy over time (job 24) and experience and
/// levels (job 25), from the start with typed commands; then the rules they rest on.
/// </summary>
public class AccountTests
{
	/// <summary>
	/// Wall-clock Unix milliseconds, the unit of the saved timestamps, so 60000 below is one minute
	/// and 3600000L one hour.
	/// </summary>
	private static long Now => DateTime.UtcNow.ToUnixMillisecs();

	private static UM_GameServiceManager Services => UM_GameServiceManager.Instance;

	#region Jobs

	[Fact]
	public void CloudChosenAtFirstStartSavesThereAndComesBackSignedIn()
	{
		string data = Play.NewDataFolder();
		Play.FirstStart(data, cloud: true);
		Assert.False(IdentityManager.Instance.IsGuest);
		Assert.True(Services.IsConnected);
		Play.Saved.money = 1234;
		GameManager.Instance.SaveGame();
		// The cloud save goes to the cloud folder under the data path, and no guest file is
		// written beside it.
		Assert.True(File.Exists(Path.Combine(data, "cloud", "savedgame")));
		Assert.False(File.Exists(Path.Combine(data, "guest_save.xml")));

		// Setup again on the same folder is a restart, which must read the cloud save back and
		// stay signed in.
		HostGame.Setup(new HostSettings { DataPath = data });
		Assert.Contains("MoneyText: 1234", Play.WaitFor("scene: MainMenu"));
		Assert.False(IdentityManager.Instance.IsGuest);
		Assert.True(Services.IsConnected);
	}

	/// <summary>
	/// Pausing sets the time scale to 0, so Time.time stays put over two seconds of waiting. Each
	/// sound or music button flips its saved flag, the mute of the tagged AudioSource and its
	/// crossed-out icon.
	/// </summary>
	[Fact]
	public void PauseStopsTheFightTogglesSoundAndMusicResumesAndGoesToTheMainMenu()
	{
		Play.StartReturning();
		Play.Press("MainScreen.VersusButtonAction", "VersusModeScreen.ArcadeButtonAction", "ArcadeModeCharacterPickScreen.PickBoxer 1",
			"ArcadeModeCharacterPickScreen.ContinueButtonAction", "StagePickScreen.OnContinueButtonAction");
		Play.WaitFor("Round: 1");
		HostGame.Execute("press CustomBattleGUI.PauseGame");
		HostGame.Execute("wait 0.5");
		Assert.Equal(0f, Time.timeScale);
		float fightTime = Time.time;
		HostGame.Execute("wait 2");
		Assert.Equal(fightTime, Time.time);

		HostGame.Execute("press PausePopUp.SoundClick");
		HostGame.Execute("press PausePopUp.MusicClick");
		Assert.False(Play.Saved.soundOn || Play.Saved.musicOn);
		Assert.True(GameObject.FindGameObjectsWithTag("sound")[0].GetComponent<AudioSource>().mute);
		Assert.True(GameObject.FindGameObjectsWithTag("music")[0].GetComponent<AudioSource>().mute);
		Assert.True(Play.Find("NoSound").activeSelf && Play.Find("NoMusic").activeSelf);
		HostGame.Execute("press PausePopUp.SoundClick");
		Assert.False(GameObject.FindGameObjectsWithTag("sound")[0].GetComponent<AudioSource>().mute);

		Play.Press("PausePopUp.Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Time.time > fightTime);
		Assert.DoesNotContain("PausePopUp", HostGame.Execute("show"));

		// Leaving for the main menu from the pause must put the time scale back to 1, since the
		// pause left it at 0.
		HostGame.Execute("press CustomBattleGUI.PauseGame");
		HostGame.Execute("wait 0.5");
		HostGame.Execute("press PausePopUp.GoMainMenu");
		Play.WaitFor("screen: MainScreen");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void EnergyRefillsTwoEveryTenMinutesWithTheClockAndComesOfflineAtStart()
	{
		string data = Play.StartReturning();
		// The countdown counts milliseconds: 3000 runs out within the five seconds allowed, giving
		// 5 + 2 = 7. It then restarts near 600000, ten minutes.
		Play.Saved.currentEnergy = 5;
		Play.Saved.remainingSecondsForEnergyRefill = 3000;
		HostGame.Execute("wait 1");
		Assert.True(Play.Find("Clock").activeSelf);
		Assert.DoesNotContain(Engine.AllObjects(), o => o.name == "RefillAnim" && o.activeInHierarchy);
		Assert.Contains("EnergyText: 7/10", Play.WaitFor("EnergyText: 7/10", 5f));
		Assert.True(Play.Find("RefillAnim").activeSelf);
		// The low bound of 590000 allows for the frames that ran since the refill.
		Assert.InRange(Play.Saved.remainingSecondsForEnergyRefill, 590000, 600000);

		// 25 minutes away: two periods (4 energy), the 5 minutes left taken from the clock.
		Play.Saved.currentEnergy = 2;
		// Worked through: the 10 minutes on the clock end at minute 10, and a full period ends at
		// minute 20, giving 2 + 2 + 2 = 6. The 5 minutes spent in the third period leave about
		// 300000.
		Play.Saved.remainingSecondsForEnergyRefill = 600000;
		Play.Saved.timestampLast = Now - 25 * 60000;
		// Saved before the restart so that the new start reads the back-dated timestamp.
		IdentityManager.Instance.Save(Play.Saved);
		HostGame.Setup(new HostSettings { DataPath = data });
		Assert.Contains("EnergyText: 6/10", Play.WaitFor("screen: MainScreen"));
		Assert.InRange(Play.Saved.remainingSecondsForEnergyRefill, 280000, 300000);
	}

	[Fact]
	public void LevelFifteenShowsOnTheStoryScreenAndUnlocksTheAchievementWhenSignedIn()
	{
		Play.StartReturning();
		HostGame.Execute("press UpperBarDecoration.GoSettings");
		Play.WaitFor("SettingsPopUp");
		HostGame.Execute("press SettingsPopUp.GameServicesValueChange true");
		HostGame.Execute("press SettingsPopUp.CloseButton");
		// By the level table checked below, endurance 3000 is level 15 and strength 80 is level 2.
		// The achievement appears only because the settings toggle signed the player in first.
		Play.Saved.enduranceExpirience = 3000;
		Play.Saved.strenghtExpirience = 80;
		Play.Press("MainScreen.StoryButtonAction");
		HostGame.Execute("press StorySelectionScreen.ChapterButtonAction 0");
		HostGame.Execute("press StorySelectionScreen.ContinueButtonAction");
		Assert.Contains("Strength: 2", Play.WaitFor("Endurance: 15"));
		// 475 is 100 + 25 * 15, the same rule that gives 150 for level 2 below.
		Assert.Equal(475, Play.Saved.MaxHP());
		Assert.Contains("achievement_iron_fist", Services.UnlockedAchievements);
	}

	#endregion

	#region Rules

	[Fact]
	public void SwitchToAuthAsksAGuestKeepsTheMoreValuableSaveAndTellsTheOutcome()
	{
		// A guest past the tutorial is asked on the main menu at each start.
		string data = Play.StartReturning();
		Play.Saved.money = 300;
		GameManager.Instance.SaveGame();
		// The cloud copy is written by hand with 5000 money against the guest's 300, so an
		// accepted sign-in must pick it.
		SavedData cloud = new SavedData { money = 5000 };
		Directory.CreateDirectory(Path.Combine(data, "cloud"));
		File.WriteAllBytes(Path.Combine(data, "cloud", "savedgame"), IberianUtils.SerializeObject(cloud, typeof(SavedData)));

		// Refused: the failure message, still a guest with the same save.
		HostGame.Setup(new HostSettings { DataPath = data, RefuseSignIn = true });
		Assert.Contains("Caption: Connect with Google Play", Play.WaitFor("popups: YesNoPopup"));
		HostGame.Execute("press YesNoPopup.AcceptButtonAction");
		Assert.Contains("Caption: Could not connect.", Play.WaitFor("Connection failed"));
		Assert.True(IdentityManager.Instance.IsGuest);
		Assert.Equal(300, Play.Saved.money);
		HostGame.Execute("press MessageBoxPopup.Accept");

		// Later, at the next start: nothing happens, and the main menu does not ask again in that run.
		HostGame.Setup(new HostSettings { DataPath = data });
		Play.WaitFor("YesNoPopup");
		Play.Press("YesNoPopup.CancelButtonAction");
		// Reloading the main menu in the same run must not raise the question again.
		Engine.LoadScene("MainMenu");
		Assert.DoesNotContain("Popup", Play.WaitFor("screen: MainScreen"));
		Assert.True(IdentityManager.Instance.IsGuest);

		// Accepted: the waiting popup, then success with the cloud save, worth more, kept.
		HostGame.Setup(new HostSettings { DataPath = data });
		Play.WaitFor("YesNoPopup");
		HostGame.Execute("press YesNoPopup.AcceptButtonAction");
		Assert.Contains("Connecting.", HostGame.Execute("show"));
		Assert.Contains("Caption: Your progress is now saved in the cloud.", Play.WaitFor("Connected"));
		Assert.False(IdentityManager.Instance.IsGuest);
		Assert.Equal(5000, Play.Saved.money);
		// authmode is 1 while signed in and 0 as a guest, as the toggle test also checks.
		Assert.Equal(1, PlayerPrefs.GetInt("authmode"));
		Play.Press("MessageBoxPopup.Accept");

		// A signed-in player is not asked.
		HostGame.Setup(new HostSettings { DataPath = data });
		Assert.DoesNotContain("YesNoPopup", Play.WaitFor("screen: MainScreen"));

		// With a richer guest save, the current one is kept (and goes to the cloud).
		data = Play.StartReturning();
		// Here the guest's 9000 is worth more, so it stays in play and is also written to the
		// cloud file.
		Play.Saved.money = 9000;
		GameManager.Instance.SaveGame();
		HostGame.Setup(new HostSettings { DataPath = data });
		Play.WaitFor("YesNoPopup");
		HostGame.Execute("press YesNoPopup.AcceptButtonAction");
		Play.WaitFor("Connected");
		Assert.Equal(9000, Play.Saved.money);
		Assert.Equal(9000, ((SavedData)IberianUtils.DeserializeObject(File.ReadAllBytes(Path.Combine(data, "cloud", "savedgame")), typeof(SavedData))).money);
	}

	[Fact]
	public void GameServicesToggleSignsInOrGoesGuestAndReloadsTheSave()
	{
		Play.StartReturning();
		HostGame.Execute("press UpperBarDecoration.GoSettings");
		Play.WaitFor("SettingsPopUp");
		HostGame.Execute("press SettingsPopUp.GameServicesValueChange true");
		Assert.False(IdentityManager.Instance.IsGuest);
		Assert.True(Services.IsConnected);
		Play.Saved.money = 700;

		// Going guest loads the device save, which holds 0 money here. Going back brings the 700
		// set while signed in, so that value was kept across the switch.
		HostGame.Execute("press SettingsPopUp.GameServicesValueChange false");
		Assert.True(IdentityManager.Instance.IsGuest);
		Assert.Equal(0, PlayerPrefs.GetInt("authmode"));
		Assert.Equal(0, Play.Saved.money);

		HostGame.Execute("press SettingsPopUp.GameServicesValueChange true");
		Assert.Equal(1, PlayerPrefs.GetInt("authmode"));
		Assert.Equal(700, Play.Saved.money);
	}

	[Fact]
	public void EnergyOfflineAndCountdownRules()
	{
		Play.StartReturning();
		GameManager game = GameManager.Instance;

		// The remainder beyond the clock gives one more refill; the gain stops at 10.
		Play.Saved.currentEnergy = 3;
		// Worked through: 200000 ms on the clock and 300000 away. One refill at 200000 gives 3 + 2
		// = 5, and the 100000 left over comes off a fresh 600000, leaving about 500000.
		Play.Saved.remainingSecondsForEnergyRefill = 200000;
		Play.Saved.timestampLast = Now - 5 * 60000;
		game.StartTimeTracking();
		Assert.Equal(5, Play.Saved.currentEnergy);
		Assert.InRange(Play.Saved.remainingSecondsForEnergyRefill, 499000, 500000);
		// An hour away would be worth six refills, far past 10.
		Play.Saved.timestampLast = Now - 60 * 60000;
		game.StartTimeTracking();
		Assert.Equal(10, Play.Saved.currentEnergy);

		// At 10 the clock is hidden and stays full: nothing is added.
		Play.Saved.remainingSecondsForEnergyRefill = 1000;
		// Even so, the countdown goes back to the full 600000.
		HostGame.Execute("wait 2");
		Assert.Equal(10, Play.Saved.currentEnergy);
		Assert.Equal(600000, Play.Saved.remainingSecondsForEnergyRefill);
		Assert.DoesNotContain(Engine.AllObjects(), o => o.name == "Clock" && o.activeInHierarchy);
	}

	[Fact]
	public void LevelTableDailyRefillDecayAndRewardWindow()
	{
		Play.StartReturning();
		GameManager game = GameManager.Instance;
		// Each tuple is experience, level and experience into that level. The thresholds fit 25 *
		// n * (n + 1) / 2, so level 2 starts at 75 (80 is 5 in), level 14 at 2625 (2999 is 374 in)
		// and level 30 at 11625.
		foreach(var (exp, level, into) in new[] { (0, 0, 0), (24, 0, 24), (25, 1, 0), (80, 2, 5), (2999, 14, 374), (3000, 15, 0), (11625, 30, 0) })
		{
			Assert.Equal(level, game.ExpirienceToStats(exp));
			Assert.Equal(into, game.ExpirienceToNextLevel(exp));
		}
		Play.Saved.enduranceExpirience = 80;
		// Endurance 80 is level 2, and 100 + 25 * 2 gives 150 max HP.
		Assert.Equal(150, Play.Saved.MaxHP());
		Assert.DoesNotContain("achievement_iron_fist", Services.UnlockedAchievements);

		// The daily update, on entering the gym: trainings back up to 3 (never down), 10 experience
		// off each stat, once.
		SavedData saved = Play.Saved;
		(saved.availableStrengthTrainings, saved.availableEnduranceTraining, saved.availableSpeedTraining) = (0, 5, 1);
		(saved.strenghtExpirience, saved.enduranceExpirience, saved.speedExpirience) = (25, 5, 0);
		// At 23 hours it is too soon, so strength trainings stay at 0. At 50 hours the update
		// still runs once: 25 becomes 15, 5 stops at 0, and endurance trainings at 5 stay 5.
		saved.timestampOfLastExpiriencePenalty = Now - 23 * 3600000L;
		HostGame.Execute("press MainScreen.GymButtonAction");
		Play.WaitFor("screen: GymScreen");
		Assert.Equal(0, saved.availableStrengthTrainings);
		saved.timestampOfLastExpiriencePenalty = Now - 50 * 3600000L;
		HostGame.Execute("press GymScreen.BackButtonAction");
		Play.WaitFor("screen: MainScreen");
		HostGame.Execute("press MainScreen.GymButtonAction");
		Play.WaitFor("screen: GymScreen");
		Assert.Equal((3, 5, 3), (saved.availableStrengthTrainings, saved.availableEnduranceTraining, saved.availableSpeedTraining));
		Assert.Equal((15, 0, 0), (saved.strenghtExpirience, saved.enduranceExpirience, saved.speedExpirience));

		// The daily reward: after 24 hours; asking does not take it, claiming does.
		saved.timestampOfLastDailyReward = Now - 23 * 3600000L;
		// The argument true claims and false only asks. At 23 hours neither holds and about an
		// hour is left on the countdown. At 25 hours the claim resets the window, so the next ask
		// is false.
		Assert.False(saved.CheckTimeForDailyReward(true));
		Assert.InRange(saved.DailyRewardCountDown().TotalMinutes, 59, 60);
		saved.timestampOfLastDailyReward = Now - 25 * 3600000L;
		Assert.True(saved.CheckTimeForDailyReward(false));
		Assert.True(saved.CheckTimeForDailyReward(true));
		Assert.False(saved.CheckTimeForDailyReward(false));
	}

	#endregion
}
