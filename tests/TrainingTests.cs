/*
 * Drives the gym's trainings end to end by typing host commands (press, tap, wait) and reading
 * back the shown text that Play.WaitFor returns, then checks the saved counters. Each test starts
 * from Play.StartReturning and enters a training through the gym screen and its confirm popup. It
 * then either plays the training with timed taps or sets a manager's fields and calls its private
 * grading method by reflection. Build.Get and Build.Set reach fields by their string names, so
 * renaming those fields in the scene managers breaks these tests at run time, not at compile time.
 */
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
	/// <summary>
	/// From the main menu through the gym's popup into the training of that kind.
	/// </summary>
	private static void StartTraining(string button)
	{
		HostGame.Execute("press MainScreen.GymButtonAction");
		// Each press waits first for the screen, popup or scene that the previous step opened.
		Play.WaitFor("screen: GymScreen");
		HostGame.Execute("press GymScreen." + button);
		Play.WaitFor("GoTrainPopUp");
		HostGame.Execute("press GoTrainPopUp.Accept");
		Play.WaitFor("scene: TrainingScene");
	}


	[Fact]
	public void GymShowsTheTrainingsLeftAndStartSpendsOne()
	{
		Play.StartReturning();
		HostGame.Execute("press MainScreen.GymButtonAction");
		Play.WaitFor("screen: GymScreen");
		HostGame.Execute("press GymScreen.EnduranceButtonAction");
		// The popup shows the count before one is spent: 3 here, then 2 after Accept, while speed
		// stays at 3.
		Play.WaitFor("You have 3 more endurance trainings");
		HostGame.Execute("press GoTrainPopUp.Accept");
		Play.WaitFor("scene: TrainingScene");
		Assert.Equal(2, Play.Saved.availableEnduranceTraining);
		Assert.Equal(3, Play.Saved.availableSpeedTraining);
		Assert.True(Play.Find("EnduranceCanvas").activeSelf);
		Assert.False(Play.Find("TrainingCanvas").transform.Find("SpeedCanvas").gameObject.activeSelf);

		// Back to the main menu so the gym can be opened again with no speed trainings left.
		HostGame.Execute("press TrainingModeSelector.PauseGame");
		HostGame.Execute("press PausePopUp.GoMainMenu");
		Play.WaitFor("scene: MainMenu");
		Play.Saved.availableSpeedTraining = 0;
		HostGame.Execute("press MainScreen.GymButtonAction");
		Play.WaitFor("screen: GymScreen");
		HostGame.Execute("press GymScreen.SpeedButtonAction");
		Play.WaitFor("You have 0 more speed trainings");
		// With none left the popup still opens, but its start button is disabled; Last takes the
		// final GoTrainPopUp among all objects.
		Assert.False(Engine.AllObjects().Select(o => o.GetComponent<GoTrainPopUp>()).Last(p => p != null).startButton.interactable);
	}

	[Fact]
	public void SitUpsCountTapsInTheGreenArea()
	{
		Play.StartReturning();
		StartTraining("StrenghtButtonAction");
		GameObject tapScreen = Build.Get<GameObject>(SitupsSceneManager.me, "tapScreenAnimation");
		// Even reps wait for the handler to be in the green area and count as good, while odd reps
		// tap after 0.1 s and miss. So 15 reps give 8 good and 7 missed, which grades Medium for
		// 50 strength points.
		for(int rep = 0; rep < 15; rep++)
		{
			// Taken before the tap, so the wait at the end of the rep ends only once that rep has
			// been counted.
			int total = SitupsSceneManager.me.totalSitups;
			Play.Until(() => tapScreen.activeSelf);
			if(rep % 2 == 0)
				Play.Until(() => SitupsSceneManager.me.isHandlerIn);
			else
				HostGame.Execute("wait 0.1");
			HostGame.Execute("tap 640 360");
			Play.Until(() => SitupsSceneManager.me.totalSitups > total);
		}
		Assert.Equal(8, SitupsSceneManager.me.succesfullSitups);
		Assert.Equal(7, SitupsSceneManager.me.missedSitups);
		string shown = Play.WaitFor("You earned 50 strength points.");
		Assert.Contains("TrainLevel: Medium", shown);
		Assert.Contains("You did 8.0 sit-ups.", shown);
		Play.WaitFor("MainMenuButton: Main menu");
		Assert.Equal(50, Play.Saved.strenghtExpirience);
	}

	[Fact]
	public void BagCountsThePunchesThatLand()
	{
		Play.StartReturning();
		StartTraining("EnduranceButtonAction");
		Play.WaitFor("GO!");
		var bag = BoxingBagSceneManager.me;
		// Taps one point every 0.3 s until the manager's private finished flag is set; how many
		// land varies, hence the ranges below.
		while(!Build.Get<bool>(bag, "finishedTraining"))
		{
			HostGame.Execute("tap 900 360");
			HostGame.Execute("wait 0.3");
		}
		string shown = Play.WaitFor("You earned 100 endurance points.");
		Assert.Contains("TrainLevel: High", shown);
		int onTarget = Build.Get<int>(bag, "hitsOnTarget");
		int total = Build.Get<int>(bag, "totalHits");
		Assert.InRange(onTarget, 45, 60);
		Assert.True(total > onTarget);
		Assert.Equal(total, onTarget + Build.Get<int>(bag, "missedHits"));
		// Each hit on target must do between 4 and 6 damage.
		Assert.InRange(Build.Get<int>(bag, "damageDone"), 4 * onTarget, 6 * onTarget);
		Assert.Contains($"You did {onTarget}.0 hits to the bag.", shown);
		// The lifetime total counts every punch thrown, the best score the ones on target.
		Play.WaitFor("MainMenuButton: Main menu");
		Assert.Equal((total, onTarget), (Play.Saved.boxingBagTotalHits, Play.Saved.boxingBagBestScore));
	}

	[Fact]
	public void RunningCountsTheTapsOfThreeRounds()
	{
		Play.StartReturning();
		StartTraining("SpeedButtonAction");
		var running = RunningSceneManager.me;
		int sent = 0;
		// Taps go in only while the manager is catching; otherwise one frame is advanced so the
		// game moves on.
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
		// The counted taps may trail the sent ones by up to three.
		Assert.InRange(running.totaltaps, sent - 3, sent);
		Assert.InRange(running.totalAverageTaps, 19f, 20.5f);
		Assert.True(running.bestAverageTaps >= 19f);
		string shown = Play.WaitFor("You earned 100 agility points.");
		Assert.Contains("TrainLevel: High", shown);
	}

	[Fact]
	public void ResultsAddExperienceCountTheTotalUpAndFlagANewBest()
	{
		Play.StartReturning();
		// From a total of 100 and a best of 10, SetPanel(25, 25, 50) should give a total of 125
		// and a best of 25, since 25 beats 10. It should also add 50 endurance experience at once.
		Play.Saved.boxingBagTotalHits = 100;
		Play.Saved.boxingBagBestScore = 10;
		StartTraining("EnduranceButtonAction");
		// The summary is activated and filled by hand, so the results path is tested without
		// playing the bag.
		GameObject summary = Play.Find("TrainingCanvas").transform.Find("TrainingSummary").gameObject;
		summary.SetActive(true);
		summary.GetComponent<EndTrainPanelBehaviour>().SetPanel(25, 25, 50);
		Assert.Equal(50, Play.Saved.enduranceExpirience);

		string shown = Play.WaitFor("MainMenuButton: Main menu", 15f);
		Assert.Contains("TotalBag: 125 HITS", shown);
		Assert.Contains("ScoreBag: 25 HITS", shown);
		Assert.True(Play.Find("NewRecord").activeSelf);

		HostGame.Execute("press EndTrainPanelBehaviour.GoTrainMenu");
		Assert.Contains("screen: GymScreen", Play.WaitFor("scene: MainMenu"));
		// Setup over the same persistent data path reloads the game, so the last check shows the
		// values were stored and not only held in memory.
		HostGame.Setup(new HostSettings { DataPath = Engine.PersistentDataPath });
		Play.WaitFor("screen: MainScreen");
		Assert.Equal((125, 25, 50), (Play.Saved.boxingBagTotalHits, Play.Saved.boxingBagBestScore, Play.Saved.enduranceExpirience));
	}

	/// <summary>
	/// The grades: sit-ups by the share of good reps, the bag by hits on target per second, the
	/// running by taps per second; Low, Medium and High give 0, 50 and 100 points.
	/// </summary>
	[Fact]
	public void GradingRules()
	{
		Play.StartReturning();
		StartTraining("StrenghtButtonAction");
		var situps = SitupsSceneManager.me;
		// Out of 15 sit-ups, 5 good is Low, 6 and 9 are Medium and 10 is High, pinning both edges.
		foreach(var (good, level, points) in new[] { (5, "Low", 0), (6, "Medium", 50), (9, "Medium", 50), (10, "High", 100) })
		{
			situps.totalSitups = 15;
			situps.succesfullSitups = good;
			Check(situps, "CheckTrainLevel", "trainlevel", level, points);
		}

		HostGame.Execute("press TrainingModeSelector.PauseGame");
		HostGame.Execute("press PausePopUp.GoMainMenu");
		Play.WaitFor("scene: MainMenu");
		StartTraining("EnduranceButtonAction");
		var bag = BoxingBagSceneManager.me;
		// Over 30 s, 15 hits on target is Low, 16 is Medium and 25 is High.
		foreach(var (hits, level, points) in new[] { (15, "Low", 0), (16, "Medium", 50), (25, "High", 100) })
		{
			bag.elapsedTime = 30f;
			Build.Set(bag, "hitsOnTarget", hits);
			Check(bag, "CheckTrainLevel", "trainLevel", level, points);
		}

		HostGame.Execute("press TrainingModeSelector.PauseGame");
		HostGame.Execute("press PausePopUp.GoMainMenu");
		Play.WaitFor("scene: MainMenu");
		StartTraining("SpeedButtonAction");
		var running = RunningSceneManager.me;
		// With three steps done over 10 s, 299 taps is Low, 300 and 359 are Medium and 360 is
		// High. No points are passed, so Check skips that field.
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
		// Calls the private instance method with no arguments, then reads the level field as text
		// and, when points are given, the field named points.
		manager.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, null);
		Assert.Equal(level, Build.Get<TrainLevel>(manager, levelField).ToString());
		if(points != null)
			Assert.Equal(points, Build.Get<int>(manager, "points"));
	}
}
