using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The gym and its trainings (jobs 16-20), played by typed commands from the main menu of a named
/// player who skipped the tutorial.
/// </summary>
public class TrainingTests
{
	private static string template;

	private static string NewDataFolder()
	{
		return Path.Combine(Path.GetTempPath(), "boxing-training-" + Guid.NewGuid().ToString("N"));
	}

	/// <summary>
	/// Waits in steps of half a second until `show` prints the text; returns that output.
	/// </summary>
	private static string WaitFor(string text, float seconds = 30f)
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
	/// Runs frames until the condition holds (at most the given seconds).
	/// </summary>
	private static void Until(Func<bool> condition, float seconds = 60f)
	{
		for(float waited = 0f; !condition(); waited += 1f / 60f)
		{
			Assert.True(waited < seconds, "timed out");
			Engine.Frame();
		}
	}

	/// <summary>
	/// Starts on a copy of a data folder made once by a first start (English, device storage,
	/// tutorial skipped, named), at the main menu.
	/// </summary>
	private static void StartAtMainMenu()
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
			HostGame.Execute("type Rocky");
			HostGame.Execute("press CharacterNamePopup.OnClickStart");
			HostGame.Execute("wait 1");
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
		WaitFor("screen: MainScreen");
	}

	/// <summary>
	/// From the main menu through the gym's popup into the training of that kind.
	/// </summary>
	private static void StartTraining(string button)
	{
		HostGame.Execute("press MainScreen.GymButtonAction");
		WaitFor("screen: GymScreen");
		HostGame.Execute("press GymScreen." + button);
		WaitFor("GoTrainPopUp");
		HostGame.Execute("press GoTrainPopUp.Accept");
		WaitFor("scene: TrainingScene");
	}

	private static SavedData Saved => GameManager.Instance.SavedData;

	private static GameObject Find(string name)
	{
		return Engine.AllObjects().Last(o => o.name == name && o.activeInHierarchy);
	}

	[Fact]
	public void GymShowsTheTrainingsLeftAndStartSpendsOne()
	{
		StartAtMainMenu();
		HostGame.Execute("press MainScreen.GymButtonAction");
		WaitFor("screen: GymScreen");
		HostGame.Execute("press GymScreen.EnduranceButtonAction");
		WaitFor("You have 3 more endurance trainings");
		HostGame.Execute("press GoTrainPopUp.Accept");
		WaitFor("scene: TrainingScene");
		Assert.Equal(2, Saved.availableEnduranceTraining);
		Assert.Equal(3, Saved.availableSpeedTraining);
		Assert.True(Find("EnduranceCanvas").activeSelf);
		Assert.False(Find("TrainingCanvas").transform.Find("SpeedCanvas").gameObject.activeSelf);

		HostGame.Execute("press TrainingModeSelector.PauseGame");
		HostGame.Execute("press PausePopUp.GoMainMenu");
		WaitFor("scene: MainMenu");
		Saved.availableSpeedTraining = 0;
		HostGame.Execute("press MainScreen.GymButtonAction");
		WaitFor("screen: GymScreen");
		HostGame.Execute("press GymScreen.SpeedButtonAction");
		WaitFor("You have 0 more speed trainings");
		Assert.False(Engine.AllObjects().Select(o => o.GetComponent<GoTrainPopUp>()).Last(p => p != null).startButton.interactable);
	}

	[Fact]
	public void SitUpsCountTapsInTheGreenArea()
	{
		StartAtMainMenu();
		StartTraining("StrenghtButtonAction");
		GameObject tapScreen = Build.Get<GameObject>(SitupsSceneManager.me, "tapScreenAnimation");
		for(int rep = 0; rep < 15; rep++)
		{
			int total = SitupsSceneManager.me.totalSitups;
			Until(() => tapScreen.activeSelf);
			if(rep % 2 == 0)
				Until(() => SitupsSceneManager.me.isHandlerIn);
			else
				HostGame.Execute("wait 0.1");
			HostGame.Execute("tap 640 360");
			Until(() => SitupsSceneManager.me.totalSitups > total);
		}
		Assert.Equal(8, SitupsSceneManager.me.succesfullSitups);
		Assert.Equal(7, SitupsSceneManager.me.missedSitups);
		string shown = WaitFor("You earned 50 strength points.");
		Assert.Contains("TrainLevel: Medium", shown);
		Assert.Contains("You did 8.0 sit-ups.", shown);
		WaitFor("Label: Main menu");
		Assert.Equal(50, Saved.strenghtExpirience);
	}

	[Fact]
	public void BagCountsThePunchesThatLand()
	{
		StartAtMainMenu();
		StartTraining("EnduranceButtonAction");
		WaitFor("GO!");
		var bag = BoxingBagSceneManager.me;
		while(!Build.Get<bool>(bag, "finishedTraining"))
		{
			HostGame.Execute("tap 900 360");
			HostGame.Execute("wait 0.6");
		}
		string shown = WaitFor("You earned 100 endurance points.");
		Assert.Contains("TrainLevel: High", shown);
		int onTarget = Build.Get<int>(bag, "hitsOnTarget");
		Assert.InRange(onTarget, 40, 50);
		Assert.Equal(Build.Get<int>(bag, "totalHits"), onTarget + Build.Get<int>(bag, "missedHits"));
		Assert.InRange(Build.Get<int>(bag, "damageDone"), 4 * onTarget, 6 * onTarget);
		WaitFor("Label: Main menu");
		Assert.Equal(onTarget, Saved.boxingBagTotalHits);
	}

	[Fact]
	public void RunningCountsTheTapsOfThreeRounds()
	{
		StartAtMainMenu();
		StartTraining("SpeedButtonAction");
		var running = RunningSceneManager.me;
		int sent = 0;
		while(!running.finishTraining)
		{
			if(running.isCatching)
			{
				HostGame.Execute("tap 640 360");
				sent++;
			}
			else
				Engine.Frame();
		}
		Assert.Equal(3, running.trainStep);
		Assert.InRange(running.totaltaps, sent - 3, sent);
		Assert.InRange(running.totalAverageTaps, 19f, 20.5f);
		Assert.True(running.bestAverageTaps >= 19f);
		string shown = WaitFor("You earned 100 agility points.");
		Assert.Contains("TrainLevel: High", shown);
	}

	[Fact]
	public void ResultsAddExperienceCountTheTotalUpAndFlagANewBest()
	{
		StartAtMainMenu();
		Saved.boxingBagTotalHits = 100;
		Saved.boxingBagBestScore = 10;
		StartTraining("EnduranceButtonAction");
		GameObject summary = Find("TrainingCanvas").transform.Find("TrainingSummary").gameObject;
		summary.SetActive(true);
		summary.GetComponent<EndTrainPanelBehaviour>().SetPanel(25, 25, 50);
		Assert.Equal(50, Saved.enduranceExpirience);

		string shown = WaitFor("Label: Main menu", 15f);
		Assert.Contains("TotalBag: 125 HITS", shown);
		Assert.Contains("ScoreBag: 25 HITS", shown);
		Assert.True(Find("NewRecord").activeSelf);

		HostGame.Execute("press EndTrainPanelBehaviour.GoTrainMenu");
		Assert.Contains("screen: GymScreen", WaitFor("scene: MainMenu"));
		HostGame.Setup(new HostSettings { DataPath = Engine.PersistentDataPath });
		WaitFor("screen: MainScreen");
		Assert.Equal((125, 25, 50), (Saved.boxingBagTotalHits, Saved.boxingBagBestScore, Saved.enduranceExpirience));
	}

	/// <summary>
	/// The grades: sit-ups by the share of good reps, the bag by hits on target per second, the
	/// running by taps per second; Low, Medium and High give 0, 50 and 100 points.
	/// </summary>
	[Fact]
	public void GradingRules()
	{
		StartAtMainMenu();
		StartTraining("StrenghtButtonAction");
		var situps = SitupsSceneManager.me;
		foreach(var (good, level, points) in new[] { (5, "Low", 0), (6, "Medium", 50), (9, "Medium", 50), (10, "High", 100) })
		{
			situps.totalSitups = 15;
			situps.succesfullSitups = good;
			Check(situps, "CheckTrainLevel", "trainlevel", level, points);
		}

		HostGame.Execute("press TrainingModeSelector.PauseGame");
		HostGame.Execute("press PausePopUp.GoMainMenu");
		WaitFor("scene: MainMenu");
		StartTraining("EnduranceButtonAction");
		var bag = BoxingBagSceneManager.me;
		foreach(var (hits, level, points) in new[] { (15, "Low", 0), (16, "Medium", 50), (25, "High", 100) })
		{
			bag.elapsedTime = 30f;
			Build.Set(bag, "hitsOnTarget", hits);
			Check(bag, "CheckTrainLevel", "trainLevel", level, points);
		}

		HostGame.Execute("press TrainingModeSelector.PauseGame");
		HostGame.Execute("press PausePopUp.GoMainMenu");
		WaitFor("scene: MainMenu");
		StartTraining("SpeedButtonAction");
		var running = RunningSceneManager.me;
		foreach(var (taps, level) in new[] { (299, "Low"), (300, "Medium"), (359, "Medium"), (360, "High") })
		{
			running.trainStep = 3;
			running.elapsedTime = 10f;
			running.totaltaps = taps;
			Check(running, "CheckAverageTaps", "trainlevel", level, null);
		}
	}

	private static void Check(MonoBehaviour manager, string method, string levelField, string level, int? points)
	{
		manager.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, null);
		Assert.Equal(level, Build.Get<TrainLevel>(manager, levelField).ToString());
		if(points != null)
			Assert.Equal(points, Build.Get<int>(manager, "points"));
	}
}
