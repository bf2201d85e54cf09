using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Story mode (job 14): the chapters, the bracket, the fights and what they carry to the next one.
/// </summary>
public class StoryTests
{
	/// <summary>
	/// From the main screen to the progress screen of the chapter.
	/// </summary>
	private static string OpenChapter(int chapter)
	{
		Play.Press("MainScreen.StoryButtonAction");
		Play.Press("StorySelectionScreen.ChapterButtonAction " + chapter);
		Play.Press("StorySelectionScreen.ContinueButtonAction");
		return Play.WaitFor("screen: StoryProgressScreen");
	}

	private static SavedData Saved => Play.Saved;

	private static bool Marked(string portrait) => Play.Find(portrait).transform.GetChild(0).gameObject.activeSelf;

	private static int DifferentBoxers(Fight[] fights) => fights.SelectMany(f => new[] { f.characterIdentifier1, f.characterIdentifier2 }).Distinct().Count();

	private static Sprite Portrait(int boxer) => GameManager.Get<BoxerManager>().boxerSet.Boxers[boxer].CharacterInfo.Portrait;

	[Fact]
	public void ChapterBracketFightsAndDefeat()
	{
		Play.StartReturning();
		Play.Press("MainScreen.StoryButtonAction");
		Assert.True(Play.Find("Chapter0").GetComponent<Button>().interactable);
		Assert.True(Play.Find("Chapter1").transform.Find("Locked").gameObject.activeSelf);
		Assert.False(Play.Find("Chapter1").GetComponent<Button>().interactable);
		Assert.Contains("ChampionshipLevel: Amateur", HostGame.Execute("show"));
		Play.Press("StorySelectionScreen.ChapterButtonAction 0");
		Play.Press("StorySelectionScreen.ContinueButtonAction");
		string shown = Play.WaitFor("screen: StoryProgressScreen");
		Assert.Contains("Health: 100%", shown);
		Assert.Contains("StageText: Stage 1", shown);

		// Eight different boxers in the quarter-finals, the player first.
		Fight[] quarters = Saved.currentCharacterIndexQuarters;
		Assert.Equal(4, quarters.Length);
		Assert.Equal(0, quarters[0].characterIdentifier1);
		Assert.Equal(8, DifferentBoxers(quarters));
		for(int i = 0; i < 8; i++)
		{
			int boxer = i % 2 == 0 ? quarters[i / 2].characterIdentifier1 : quarters[i / 2].characterIdentifier2;
			Assert.Same(Portrait(boxer), Play.Find("Quarter" + i).GetComponent<Image>().sprite);
		}

		// A won fight: the win is recorded, the health left is carried.
		Play.Press("StoryProgressScreen.ContinueButtonAction");
		Assert.Equal(FightType.Story, FightManager.fightType);
		Assert.Equal(quarters[0].characterIdentifier2, FightManager.enemy.Identifier);
		Play.Fight(true, 20f);
		Assert.Equal(2, Saved.currentCharacterIndexQuarters[0].winner);
		Assert.Equal(1, Saved.currentCombatIndex);
		Assert.Equal(80, Saved.storyModeHealth);
		Play.Press("BattleStats.GoMainMenu");

		// The bracket marks the beaten boxer and the player meets the winner of the next bout.
		OpenChapter(0);
		Assert.True(Marked("Quarter1"));
		Fight next = Saved.currentCharacterIndexQuarters[1];
		Fight semi = StoryFightTree.me.currentFight;
		Assert.Equal(0, semi.characterIdentifier1);
		Assert.Equal(next.winner == 1 ? next.characterIdentifier2 : next.characterIdentifier1, semi.characterIdentifier2);
		Assert.Same(Portrait(semi.characterIdentifier2), Play.Find("Semi1").GetComponent<Image>().sprite);
		Play.Press("StoryProgressScreen.ContinueButtonAction");
		Play.WaitFor("Round: 1");
		Assert.Equal(80f, CharacterInstantiator.me.Player.Health.CurrentHealth);
		Assert.Equal(8, Saved.currentEnergy);

		// A lost fight, counted out with health left: "Next fight" waits under the defeat popup, whose
		// Continue resets the bracket at full health.
		CharacterInstantiator.me.CpuInputs.GetComponent<CPUInputs>().StopCpu();
		CharacterInstantiator.me.Player.ForceKO();
		Play.WaitFor("EXP. POINTS", 40f);
		Assert.Equal(1, Saved.currentCharacterIndexSemis[0].winner);
		Assert.Equal(80, Saved.storyModeHealth);
		Play.Press("BattleStats.NextFight");
		Assert.Contains("YouDefeatedPopUp", Play.WaitFor("screen: StoryProgressScreen"));
		Assert.Equal(("MainMenu", 8), (Engine.ActiveScene, Saved.currentEnergy));
		Play.Press("YouDefeatedPopUp.OnClickContinue");
		Assert.Equal(0, Saved.currentCombatIndex);
		Assert.Equal(Saved.MaxHP(), Saved.storyModeHealth);
		Assert.Empty(Saved.currentCharacterIndexSemis);
		Assert.NotEqual(quarters, Saved.currentCharacterIndexQuarters);
		Assert.Equal(8, DifferentBoxers(Saved.currentCharacterIndexQuarters));
		Assert.Equal(0, StoryFightTree.me.currentFight.winner);
	}

	[Fact]
	public void BracketRunsThroughQuarterSemiAndFinalToTheNextChapter()
	{
		Play.StartReturning();
		OpenChapter(0);
		Play.Press("StoryProgressScreen.ContinueButtonAction");
		foreach(string round in new[] { "Quarters", "Semis", "Final" })
		{
			// NextFight goes back through the progress screen straight into the next fight.
			Play.Fight(true);
			Play.Press("BattleStats.NextFight");
			if(round == "Final")
				break;
			Fight[] done = round == "Quarters" ? Saved.currentCharacterIndexQuarters : Saved.currentCharacterIndexSemis;
			Fight next = round == "Quarters" ? Saved.currentCharacterIndexSemis[0] : Saved.currentCharacterIndexFinal[0];
			Assert.Equal(2, done[0].winner);
			Assert.NotEqual(0, done[1].winner);
			Assert.Equal(0, next.characterIdentifier1);
			Assert.Equal(done[1].winner == 1 ? done[1].characterIdentifier2 : done[1].characterIdentifier1, next.characterIdentifier2);
			// The foe's bonus (the bout's index) is its own, not the boxer set's.
			Assert.Equal(next.characterIdentifier2, FightManager.enemy.Identifier);
			Assert.Equal(GameManager.Get<BoxerManager>().boxerSet.Boxers[next.characterIdentifier2].CharacterInfo.Strength + Saved.currentCombatIndex, FightManager.enemy.Strength);
		}

		// The final won: the next chapter, at full health, with a cleared bracket.
		string shown = Play.WaitFor("WinStagePopUp");
		Assert.Equal("MainMenu", Engine.ActiveScene);
		Assert.Same(Portrait(0), Play.Find("Winner").GetComponent<Image>().sprite);
		Assert.Equal(1, Saved.currentStoryModeChapter);
		Assert.Equal(0, Saved.currentCombatIndex);
		Assert.Empty(Saved.currentCharacterIndexQuarters);
		Assert.Equal(Saved.MaxHP(), Saved.storyModeHealth);
		Assert.False(Build.Get<Button>(StoryProgressScreen.me, "continueButton").interactable);
		Play.Press("WinStagePopUp.Accept");
		Play.Press("StoryProgressScreen.BackButtonAction");
		Assert.True(Play.Find("Chapter0").transform.Find("Won").gameObject.activeSelf);
		Assert.True(Play.Find("Chapter1").GetComponent<Button>().interactable);
	}

	[Fact]
	public void FifthChapterWonRaisesThePrestigeAndReportsTheAchievement()
	{
		Play.StartReturning();
		HostGame.Execute("press UpperBarDecoration.GoSettings");
		Play.WaitFor("SettingsPopUp");
		HostGame.Execute("press SettingsPopUp.GameServicesValueChange true");
		HostGame.Execute("press SettingsPopUp.CloseButton");
		Fight won = new Fight { characterIdentifier1 = 0, characterIdentifier2 = 3, winner = 2 };
		Fight other = new Fight { characterIdentifier1 = 5, characterIdentifier2 = 7, winner = 1 };

		// The progress screen wraps a won fifth chapter: its popup, chapter 0, prestige + 1 and its stars.
		Saved.currentStoryModeChapter = 4;
		Saved.currentCombatIndex = 3;
		Saved.currentCharacterIndexQuarters = new[] { won, other, other, other };
		Saved.currentCharacterIndexSemis = new[] { won, other };
		Saved.currentCharacterIndexFinal = new[] { won };
		Assert.Contains("WinChampionshipPopUp", OpenChapter(4));
		Assert.Equal(0, Saved.currentStoryModeChapter);
		Assert.Equal(1, Saved.prestige);
		Play.Press("WinChampionshipPopUp.Accept");
		Play.Press("StoryProgressScreen.BackButtonAction");
		Assert.Contains("ChampionshipLevel: " + GameManager.Instance.engChampionshipNames[1], HostGame.Execute("show"));
		Transform stars = Play.Live<StorySelectionScreen>().transform.Find("Header/Star");
		Assert.Equal(2, Enumerable.Range(0, stars.childCount).Count(i => stars.GetChild(i).gameObject.activeSelf));
		Play.Press("StorySelectionScreen.BackButtonAction");

		// The final is the player against the other semi-final's winner. Won, and back at the chapter:
		// prestige + 1 and the new level's achievement at the game services.
		Saved.currentStoryModeChapter = 4;
		Saved.currentCombatIndex = 2;
		Saved.currentCharacterIndexQuarters = new[] { won, other, other, other };
		Saved.currentCharacterIndexSemis = new[] { won, other };
		OpenChapter(4);
		Assert.Equal(7, StoryFightTree.me.currentFight.characterIdentifier2);
		Play.Press("StoryProgressScreen.ContinueButtonAction");
		Play.Fight(true);
		Play.Press("BattleStats.GoMainMenu");
		Assert.Equal(4, Saved.currentStoryModeChapter);
		Assert.Contains("WinChampionshipPopUp", OpenChapter(4));
		Assert.Equal(0, Saved.currentStoryModeChapter);
		Assert.Equal(2, Saved.prestige);
		Assert.Single(UM_GameServiceManager.Instance.UnlockedAchievements, "achievement_championship_level_3");
	}

	[Fact]
	public void EnergyAndHealthGatesAndTheMedikit()
	{
		Play.StartReturning();
		Saved.currentEnergy = 0;
		OpenChapter(0);
		Play.Press("StoryProgressScreen.ContinueButtonAction");
		Assert.Contains("NotEnoughtEnergyPopUp", HostGame.Execute("show"));
		Play.Press("NotEnoughtEnergyPopUp.OnClickVideo");
		Assert.Equal(("rewardedVideo", 0), (AdStandIn.Showing, Saved.currentEnergy));
		HostGame.Execute("ad finished");
		Assert.Equal(2, Saved.currentEnergy);
		Saved.storyModeHealth = 0;
		Play.Press("StoryProgressScreen.ContinueButtonAction");
		Assert.Contains("NotEnoughtHealPopUp", HostGame.Execute("show"));
		Play.Press("NotEnoughtHealPopUp.OnClickVideo");
		Assert.Equal("rewardedVideo", AdStandIn.Showing);
		HostGame.Execute("ad finished");
		Assert.Equal(("MainMenu", 33), (Engine.ActiveScene, Saved.storyModeHealth));

		// No medikit: its popup, whose video gives one. One heals a third of the maximum, never past it, and none is
		// spent at full health.
		Play.Press("StoryProgressScreen.OnClickHeal");
		Assert.Contains("NotEnoughtMedikitsPopUp", HostGame.Execute("show"));
		Play.Press("NotEnoughtMedikitsPopUp.OnClickVideo");
		Assert.Equal("rewardedVideo", AdStandIn.Showing);
		HostGame.Execute("ad finished");
		Assert.Equal(1, Saved.medikits);
		Saved.medikits = 3;
		Saved.storyModeHealth = 10;
		Play.Press("StoryProgressScreen.OnClickHeal");
		Assert.Equal(43, Saved.storyModeHealth);
		Assert.Contains("Health: 43%", HostGame.Execute("show"));
		Saved.storyModeHealth = 90;
		Play.Press("StoryProgressScreen.OnClickHeal");
		Assert.Equal(100, Saved.storyModeHealth);
		Play.Press("StoryProgressScreen.OnClickHeal");
		Assert.Equal(1, Saved.medikits);

		// Back from a lost fight by "Fight menu", the heal popup's medikit heals and shows the progress screen.
		Play.Press("StoryProgressScreen.ContinueButtonAction");
		Play.Fight(false);
		Play.Press("BattleStats.GoFightMenu", "StoryProgressScreen.ContinueButtonAction", "NotEnoughtHealPopUp.OnClickHealByMedikit");
		Assert.Contains("screen: StoryProgressScreen", HostGame.Execute("show"));
		Assert.Equal((0, Saved.MaxHP() / 3), (Saved.medikits, Saved.storyModeHealth));
		Play.Press("StoryProgressScreen.BackButtonAction");
		Assert.Contains("screen: StorySelectionScreen", HostGame.Execute("show"));
	}
}
