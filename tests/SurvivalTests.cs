using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Survival mode (job 15): the ladder of rounds, a won and a lost bout, the reset and the gates.
/// </summary>
public class SurvivalTests
{
	private static SavedData Saved => Play.Saved;

	/// <summary>
	/// The ladder's rows, top to bottom, as "round name won".
	/// </summary>
	private static string[] Rows()
	{
		Transform rows = Play.Find("Opponents").transform;
		return Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i))
			.Select(row => row.Find("RoundNumber").GetComponent<TMPro.TextMeshProUGUI>().text + " " + row.Find("BoxerName").GetComponent<TMPro.TextMeshProUGUI>().text
				+ (row.Find("WinIcon").gameObject.activeSelf ? " won" : "")).ToArray();
	}

	private static string OpenLadder()
	{
		Play.Press("MainScreen.VersusButtonAction");
		Play.Press("VersusModeScreen.SurvivalButtonAction");
		return Play.WaitFor("screen: SurvivalProgressScreen");
	}

	private static string Name(int boxer) => GameManager.Get<BoxerManager>().boxerSet.Boxers[boxer].CharacterInfo.Name;

	[Fact]
	public void LadderWinLossAndReset()
	{
		Play.StartReturning();
		string shown = OpenLadder();
		Assert.Contains("Next Round: 1", shown);
		Assert.Contains("(Best Score: 1)", shown);
		Fight first = Build.Get<Fight>(SurvivalProgressScreen.me, "currentFight");
		Assert.Equal(new[] { "Round1 " + Name(first.characterIdentifier2), "Round2 Unknown" }, Rows());

		// A won bout is added to the ladder, with the next round and the best one.
		Play.Press("SurvivalProgressScreen.ContinueButtonAction");
		Assert.Equal(FightType.Survival, FightManager.fightType);
		Assert.Equal(first.characterIdentifier2, FightManager.enemy.Identifier);
		Play.Fight(true, 30f);
		Assert.Equal(new[] { first }, Saved.currentSurvivalFights);
		Assert.Equal(1, Saved.currentSurvivalRound);
		Assert.Equal(1, Saved.bestSurvivalRound);
		Assert.Equal(70, Saved.survivalModeHealth);

		// Next fight goes on with the health left; a lost bout leaves none. The foe's bonus (its
		// level and twice the round) is its own, not the boxer set's.
		Play.Press("BattleStats.NextFight");
		Play.WaitFor("Round: 1");
		Fight second = FightManager.currentFight;
		Assert.Equal(GameManager.Get<BoxerManager>().boxerSet.Boxers[second.characterIdentifier2].CharacterInfo.Strength + second.championshipLeveL + 2, FightManager.enemy.Strength);
		Assert.Equal(70f, CharacterInstantiator.me.Player.Health.CurrentHealth);
		Play.Fight(false);
		Assert.Equal(0, Saved.survivalModeHealth);
		Assert.Equal(1, Saved.currentSurvivalRound);

		// The ladder shows the won bout, the lost one and "Unknown", and can only be reset.
		Play.Press("BattleStats.GoFightMenu");
		shown = Play.WaitFor("screen: SurvivalProgressScreen");
		Assert.Contains("Next Round: 2", shown);
		Assert.Contains("(Best Score: 2)", shown);
		Assert.Contains("SurvivalDefeatedPopUp", shown);
		Assert.Equal("Round1 " + Name(first.characterIdentifier2) + " won", Rows()[0]);
		Assert.Equal("Round3 Unknown", Rows()[2]);
		Assert.False(Build.Get<Button>(SurvivalProgressScreen.me, "continueButton").interactable);
		Play.Press("SurvivalDefeatedPopUp.OnClickContinue");
		Assert.Equal(0, Saved.currentSurvivalRound);
		Assert.Empty(Saved.currentSurvivalFights);
		Assert.Equal(Saved.MaxHP(), Saved.survivalModeHealth);
		Assert.Equal(1, Saved.bestSurvivalRound);
		Assert.Contains("Next Round: 1", HostGame.Execute("show"));
		Assert.Equal("Round2 Unknown", Rows()[1]);
	}

	[Fact]
	public void GatesHealAndOpponentLevels()
	{
		Play.StartReturning();
		Saved.currentEnergy = 0;
		Saved.currentSurvivalRound = 4;
		Saved.currentSurvivalFights = Enumerable.Range(0, 4).Select(i => new Fight { stageLeveL = i, characterIdentifier2 = i + 1 }).ToArray();
		OpenLadder();

		// The next opponent's level is drawn from round - 1 to round + 1, and shown as that many stars plus one.
		Fight next = Build.Get<Fight>(SurvivalProgressScreen.me, "currentFight");
		Assert.InRange(next.championshipLeveL, 3, 5);
		Transform stars = Play.Find("Opponents").transform.GetChild(4).Find("Star");
		Assert.Equal(next.championshipLeveL + 1, Enumerable.Range(0, stars.childCount).Count(i => stars.GetChild(i).gameObject.activeSelf));
		Assert.Equal("Round6 Unknown", Rows()[5]);

		Play.Press("SurvivalProgressScreen.ContinueButtonAction");
		Assert.Contains("NotEnoughtEnergyPopUp", HostGame.Execute("show"));
		Assert.Equal("MainMenu", Engine.ActiveScene);
		Play.Press("NotEnoughtEnergyPopUp.OnClickClose");

		// A medikit heals a third of the maximum, capped; none is spent at 0 health.
		Saved.medikits = 3;
		Saved.survivalModeHealth = 50;
		Play.Press("SurvivalProgressScreen.OnClickHeal");
		Assert.Equal(83, Saved.survivalModeHealth);
		Assert.Contains("Health: 83%", HostGame.Execute("show"));
		Play.Press("SurvivalProgressScreen.OnClickHeal");
		Assert.Equal(100, Saved.survivalModeHealth);
		Saved.survivalModeHealth = 0;
		Play.Press("SurvivalProgressScreen.OnClickHeal");
		Assert.Equal(0, Saved.survivalModeHealth);
		Assert.Equal(1, Saved.medikits);
	}
}
