using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using VelviZa;
using Xunit;

/// <summary>
/// The fight (jobs 11-13): a versus fight from the start to its reward, the fight's rules, and the
/// tutorial.
/// </summary>
public class FightTests
{
	/// <summary>
	/// Past the tutorial (skipped) and named, then versus: boxer 1, the second stage, the fight.
	/// </summary>
	private static void StartVersusFight()
	{
		Play.StartReturning();
		Play.Press("MainScreen.VersusButtonAction", "VersusModeScreen.ArcadeButtonAction", "ArcadeModeCharacterPickScreen.PickBoxer 1",
			"ArcadeModeCharacterPickScreen.ContinueButtonAction", "StagePickScreen.NextStage 1", "StagePickScreen.OnContinueButtonAction");
		Play.WaitFor("Round: 1");
	}

	/// <summary>
	/// For the rules: a versus fight of boxer 1 (or another, with that endurance experience saved)
	/// against boxer 3 (or another) on stage 0, the player in that gear, set up as the pick screens
	/// do it, from the content bundles, once the Preloader has the save.
	/// </summary>
	private static void StartRulesFight(int boxer = 1, int enduranceExpirience = 0, int foe = 3, int gear = 0)
	{
		HostGame.Setup(new HostSettings { DataPath = Play.NewDataFolder() });
		HostGame.Execute("wait 2");
		GameManager.Instance.SavedData.enduranceExpirience = enduranceExpirience;
		FightManager.player = Content<CharacterInfo>("boxers/boxer" + boxer + ".bundle", "Boxer" + boxer);
		FightManager.enemy = Content<CharacterInfo>("boxers/boxer" + foe + ".bundle", "Boxer" + foe);
		FightManager.stage = Content<StageInfo>("stages/stage0.bundle", "Stage0");
		FightManager.fightType = FightType.Versus;
		(FightManager.glovesPlayerID, FightManager.pantsPlayerID, FightManager.glovesFoeID, FightManager.pantsFoeID) = (gear, gear, 0, 0);
		Engine.LoadScene("FightScene");
		HostGame.Execute("wait 0.1");
		Cpu.StopCpu();
	}

	private static T Content<T>(string file, string name) where T : UnityEngine.Object
	{
		string path = Path.Combine(new Uri(HostGame.DefaultContentUri()).LocalPath, file);
		return AssetBundle.LoadFromFileAsync(path).assetBundle.LoadAsset<T>(name);
	}

	private static Character Player => CharacterInstantiator.me.Player;

	private static Character Enemy => CharacterInstantiator.me.Enemy;

	private static CPUInputs Cpu => CharacterInstantiator.me.CpuInputs.GetComponent<CPUInputs>();

	private static GameObject Find(string name)
	{
		return Engine.AllObjects().First(o => o.name == name);
	}

	/// <summary>
	/// A move of the given damage.
	/// </summary>
	private static AttackMove Move(float damage)
	{
		AttackMove move = ScriptableObject.CreateInstance<AttackMove>();
		move.CurrentAttackType = new AttackTypeInfo(null, 0f, 0.1f, 0.1f, 0f, damage);
		return move;
	}

	[Fact]
	public void VersusFightFromPickToReward()
	{
		StartVersusFight();
		Assert.Equal("FightScene", Engine.ActiveScene);
		Assert.Equal(9, GameManager.Instance.SavedData.currentEnergy);
		Assert.Equal(FightType.Versus, FightManager.fightType);
		Assert.Equal(1, Player.characterInfo.Identifier);
		Assert.Contains("CharacterName: " + Player.characterInfo.Name, HostGame.Execute("show"));
		Assert.NotEqual(1, Enemy.characterInfo.Identifier);

		// The joystick steps in, and taps throw jabs that land on the foe in front.
		Cpu.StopCpu();
		float distance = Vector3.Distance(Player.transform.position, Enemy.transform.position);
		HostGame.Execute("touch 5 100 200");
		HostGame.Execute("wait 0.1");
		HostGame.Execute("touch 5 100 260");
		HostGame.Execute("wait 0.3");
		HostGame.Execute("lift 5");
		Assert.True(Vector3.Distance(Player.transform.position, Enemy.transform.position) < distance);
		for(int i = 0; i < 4; i++)
		{
			HostGame.Execute("tap 900 300");
			HostGame.Execute("wait 0.5");
		}
		Assert.True(Enemy.Health.CurrentHealthRatio < 1f);
		Assert.True(FightManager.me.currentRound.playerSuccessHits >= 3);

		// The CPU fights back until a K.O. or the decision on points shows the result panel.
		Cpu.StartCpu();
		Play.WaitFor("EXP. POINTS", 140f);
		Assert.True(FightManager.me.roundsData.Where(r => r != null).Sum(r => r.enemySuccessHits) > 0);
		int money = GameManager.Instance.SavedData.money;
		int experience = GameManager.Instance.SavedData.strenghtExpirience;
		EndFightReward reward = Engine.AllObjects().Select(o => o.GetComponent<EndFightReward>()).First(r => r != null && r.gameObject.activeInHierarchy);

		// "Next fight": the reward, then the same boxer straight through the pickers into the next bout.
		Play.Press("BattleStats.NextFight");
		Assert.Equal(money + reward.MoneyAmount, GameManager.Instance.SavedData.money);
		Assert.Equal(experience + reward.ExpirienceAmount, GameManager.Instance.SavedData.strenghtExpirience);
		Play.WaitFor("scene: FightScene");
		Play.WaitFor("Round: 1");
		Assert.Equal(8, GameManager.Instance.SavedData.currentEnergy);
		Assert.Equal(1, Player.characterInfo.Identifier);

		// Without energy the next fight stops at the boxer picker; with energy again, the stage is
		// picked by hand.
		GameManager.Instance.SavedData.currentEnergy = 0;
		Play.Fight(true);
		Play.Press("BattleStats.NextFight");
		Assert.Contains("NotEnoughtEnergyPopUp", Play.WaitFor("screen: ArcadeModeCharacterPickScreen"));
		Play.Press("NotEnoughtEnergyPopUp.OnClickClose");
		GameManager.Instance.SavedData.currentEnergy = 5;
		Play.Press("ArcadeModeCharacterPickScreen.ContinueButtonAction");
		Assert.Contains("scene: MainMenu", Play.WaitFor("screen: StagePickScreen"));

		// Back to the main menu from the next bout: the reward again.
		Play.Press("StagePickScreen.OnContinueButtonAction");
		Play.Fight(true);
		money = GameManager.Instance.SavedData.money;
		experience = GameManager.Instance.SavedData.strenghtExpirience;
		reward = Engine.AllObjects().Select(o => o.GetComponent<EndFightReward>()).First(r => r != null && r.gameObject.activeInHierarchy);
		HostGame.Execute("press BattleStats.GoMainMenu");
		Play.WaitFor("scene: MainMenu");
		Assert.Equal(money + reward.MoneyAmount, GameManager.Instance.SavedData.money);
		Assert.Equal(experience + reward.ExpirienceAmount, GameManager.Instance.SavedData.strenghtExpirience);
		Assert.Equal(4, GameManager.Instance.SavedData.currentEnergy);
	}

	[Fact]
	public void HitsBlocksAndStamina()
	{
		StartRulesFight();
		HostGame.Execute("wait 0.5");
		int strength = Player.characterInfo.Strength;

		// A CPU defender takes the attacker's strength on top; the player takes the move alone.
		float before = Enemy.Health.CurrentHealth;
		Enemy.ReceiveHit(Move(5f));
		Assert.Equal(before - 5f - strength, Enemy.Health.CurrentHealth, 3);
		before = Player.Health.CurrentHealth;
		Player.ReceiveHit(Move(5f));
		Assert.Equal(before - 5f, Player.Health.CurrentHealth, 3);

		// A block lets 30 % through.
		HostGame.Execute("wait 1");
		Cpu.BlockStart();
		before = Enemy.Health.CurrentHealth;
		Enemy.ReceiveHit(Move(10f));
		Assert.Equal(before - (10f + strength) * 0.3f, Enemy.Health.CurrentHealth, 3);
		Assert.Contains("HIT BLOCKED !", HostGame.Execute("show"));
		Cpu.BlockEnd();

		// An attack costs its stamina, and waits for it.
		HostGame.Execute("wait 1");
		Player.Stamina.SetStamina(3f);
		HostGame.Execute("tap 900 300");
		Assert.False(Player.Attack.AttackInProgress);
		Player.Stamina.SetStamina(Player.Stamina.MaximumStamina);
		float stamina = Player.Stamina.CurrentStamina;
		int hits = FightManager.me.currentRound.playerSuccessHits;
		HostGame.Execute("tap 900 300");
		Assert.True(Player.Stamina.CurrentStamina < stamina);
		HostGame.Execute("wait 0.5");
		Assert.Equal(hits + 1, FightManager.me.currentRound.playerSuccessHits);

		// Out of reach, the same punch misses.
		Enemy.transform.position += new Vector3(0f, 0f, 3f);
		HostGame.Execute("wait 1");
		HostGame.Execute("tap 900 300");
		HostGame.Execute("wait 0.5");
		Assert.Equal(hits + 1, FightManager.me.currentRound.playerSuccessHits);

		// A punch inside the last one's combo window chains the combo, whose own window that
		// punch's does not cut short.
		HostGame.Execute("wait 1");
		HostGame.Execute("tap 900 300");
		HostGame.Execute("wait 0.5");
		HostGame.Execute("tap 900 300");
		HostGame.Execute("wait 0.5");
		Assert.Equal(3, Math.Max(Player.Attack.CurrentLeftAttack.ComboStep, Player.Attack.CurrentRightAttack.ComboStep));

		// A camera with no foe to look at waits without failing.
		var lines = new List<string>();
		Action<string> log = lines.Add;
		Engine.Log += log;
		Play.Live<CameraController>().Enemy = null;
		HostGame.Execute("wait 0.1");
		Engine.Log -= log;
		Assert.DoesNotContain(lines, line => line.Contains("Exception"));
	}

	[Fact]
	public void EnduranceRaisesThePlayersStaminaAndTheFightStartsWithItFull()
	{
		// The career boxer (the playable prefab), trained to endurance 10, against himself in other
		// gear: each wears his own.
		StartRulesFight(0, 1375, 0, 1);
		Assert.Equal(100f + 5 * 10, Player.Stamina.MaximumStamina);
		Assert.Equal(Player.Stamina.MaximumStamina, Player.Stamina.CurrentStamina);
		CharacterAnimator player = Player.GetComponentInChildren<CharacterAnimator>(), foe = Enemy.GetComponentInChildren<CharacterAnimator>();
		Assert.Same(GameManager.Instance.glovesTextures[1], player.gloves.sharedMaterial.GetTexture("_MainTex"));
		Assert.Same(GameManager.Instance.pantsTextures[1], player.pants.sharedMaterial.GetTexture("_MainTex"));
		Assert.Same(GameManager.Instance.glovesTextures[0], foe.gloves.sharedMaterial.GetTexture("_MainTex"));
	}

	/// <summary>
	/// How many times the CPU checks its stance in that many seconds (each check changes the stance
	/// or counts one more repeat).
	/// </summary>
	private static int StanceChecks(float seconds)
	{
		int checks = 0;
		var last = (Build.Get<CPUInputs.CpuStance>(Cpu, "currentStance"), Build.Get<float>(Cpu, "repeatingStancesOffset"));
		for(float waited = 0f; waited < seconds; waited += 1f / 60f)
		{
			Engine.Frame();
			var now = (Build.Get<CPUInputs.CpuStance>(Cpu, "currentStance"), Build.Get<float>(Cpu, "repeatingStancesOffset"));
			checks += now.Equals(last) ? 0 : 1;
			last = now;
		}
		return checks;
	}

	[Fact]
	public void CpuChecksItsStanceOnItsClockAndStartsAgainAfterBeingDisabled()
	{
		// Passes every 0.3 s or so, and a check once 0.3 s have passed: about one a second at least.
		StartRulesFight();
		Cpu.StartCpu();
		Assert.InRange(StanceChecks(6f), 5, 20);

		Cpu.gameObject.SetActive(false);
		Cpu.gameObject.SetActive(true);
		Cpu.StartCpu();
		Assert.InRange(StanceChecks(6f), 5, 20);
	}

	[Fact]
	public void KnockDownsAndTheCount()
	{
		StartRulesFight();
		int threshold = Player.maxKODamage;

		// Damage past the threshold spread over more than six seconds does not knock down.
		Player.ReceiveHit(Move(threshold / 2 + 1));
		HostGame.Execute("wait 6.5");
		Player.ReceiveHit(Move(threshold / 2 + 1));
		Assert.False(Player.IsKO);

		// Inside one window it does; the player rises by tapping: 15 taps in the first second.
		HostGame.Execute("wait 6.5");
		Player.ReceiveHit(Move(threshold / 2 + 1));
		Player.ReceiveHit(Move(threshold / 2 + 1));
		Assert.True(Player.IsKO);
		Assert.Equal(1, FightManager.me.currentRound.playerKOnumber);
		for(int i = 0; i < 14; i++)
			HostGame.Execute("tap 900 300");
		Assert.True(Player.IsKO);
		HostGame.Execute("tap 900 300");
		HostGame.Execute("wait 0.1");
		Assert.False(Player.IsKO);

		// A foe left down for the full count loses by K.O.
		Enemy.ForceKO();
		Find("FoeBehaviourKO").SetActive(false);
		Play.WaitFor("K.O.", 15f);
		HostGame.Execute("wait 1");
		Assert.True(Find("Win").activeSelf);

		// Without regeneration (as in story and survival fights), health left at zero raises the
		// fall once, not at every step.
		Player.Health.RegenerationPerSecond = 0f;
		int falls = 0;
		Player.Health.OnDie += () => falls++;
		Player.Health.SubtractHealth(Player.Health.CurrentHealth);
		HostGame.Execute("wait 1");
		Assert.Equal(1, falls);
	}

	[Fact]
	public void BothDownKeepOneCountAndTheKOCameraTurnsToItsAngle()
	{
		// Both down, the player up again and down once more: the count that runs goes on alone. The
		// KO camera turns to its angle, a negative one too.
		StartRulesFight();
		CustomBattleGUI gui = Play.Live<CustomBattleGUI>();
		CameraKOController camera = Play.Live<CameraKOController>();
		var angle = new Vector3(-20f, 215f, 0f);
		Build.Set(camera, "rotationEuler", angle);
		Enemy.ForceKO();
		Player.ForceKO();
		for(int i = 0; i < 15; i++)
			HostGame.Execute("tap 900 300");
		HostGame.Execute("wait 0.1");
		Assert.False(Player.IsKO);
		Player.ForceKO();
		int timer = Build.Get<int>(gui, "timer");
		HostGame.Execute("wait 2");
		Assert.InRange(Build.Get<int>(gui, "timer"), timer - 2, timer - 1);
		Assert.True(Math.Abs(Quaternion.Dot(camera.transform.localRotation, Quaternion.Euler(angle))) > 0.999f);
	}

	[Fact]
	public void RoundsAndThePointsDecision()
	{
		StartRulesFight();
		Player.transform.position += new Vector3(1f, 0f, 1f);
		HostGame.Execute("wait 39");
		Assert.Contains("Round: 1", HostGame.Execute("show"));

		// After 40 s and the fade, round 2 starts with the boxers back at their start.
		Play.WaitFor("Round: 2", 3f);
		Assert.Equal(2, FightManager.me.roundNumber);
		Assert.Equal(Build.Get<Vector3>(CharacterInstantiator.me, "playerStartPosition"), Player.transform.position);

		// A tie on points goes to the CPU.
		foreach(RoundData round in FightManager.me.roundsData.Where(r => r != null))
		{
			round.playerHeal = round.enemyHeal = 50;
			round.playerSuccessHits = round.enemySuccessHits = 3;
		}
		FightManager.me.EndFightByRounds();
		HostGame.Execute("wait 1");
		Assert.True(Find("Lose").activeSelf);
		Assert.Contains("3 / 3", HostGame.Execute("show"));
	}

	[Fact]
	public void TutorialStepsOnThePlayersOwnMoves()
	{
		Play.FirstStart(Play.NewDataFolder());
		// As a tutorial played before in the same run leaves its count of taps.
		TutorialManager.tapsInKO = TutorialManager.totalTapsForKO;
		HostGame.Execute("press GoTutorialPopUp.OnClickGoTutorial");
		Play.WaitFor("Step 1: Movement.");
		Assert.Equal("Tutorial", Engine.ActiveScene);
		HostGame.Execute("touch 5 100 200");
		HostGame.Execute("wait 0.1");
		HostGame.Execute("touch 5 100 260");
		Play.WaitFor("Step 2: Launch 2 Jabs.");
		HostGame.Execute("lift 5");
		foreach(string move in new[] { "tap 900 300", "swipe 700 300 950 300", "swipe 950 300 700 300", "swipe 900 200 900 450" })
		{
			Assert.Contains("(0/2)", HostGame.Execute("show"));
			HostGame.Execute(move);
			HostGame.Execute("wait 0.6");
			HostGame.Execute(move);
			HostGame.Execute("wait 0.6");
		}
		Play.WaitFor("Step 6: How to block.");
		HostGame.Execute("touch 1 900 300");
		HostGame.Execute("touch 2 1000 300");
		Play.WaitFor("Step 7: Block an enemy hit.");
		Play.WaitFor("Step 8: How to dodge.", 60f);
		HostGame.Execute("lift 1");
		HostGame.Execute("lift 2");
		HostGame.Execute("wait 0.2");
		HostGame.Execute("swipe 900 450 900 200");
		Play.WaitFor("Step 9: How K.O. works.");
		Play.WaitFor("scene: Tutorial", 1f);
		for(float waited = 0f; !CharacterInstantiator.me.Player.IsKO && waited < 60f; waited += 0.5f)
			HostGame.Execute("wait 0.5");
		HostGame.Execute("wait 1");
		Assert.DoesNotContain("Congratulations", HostGame.Execute("show"));
		for(int i = 0; i < TutorialManager.totalTapsForKO; i++)
			HostGame.Execute("tap 900 300");
		Play.WaitFor("Congratulations !");

		string shown = Play.WaitFor("scene: MainMenu");
		Assert.True(GameManager.Instance.SavedData.isTutorialDone);
		Assert.DoesNotContain("GoTutorialPopUp", shown);
		Play.WaitFor("popups: CharacterNamePopup");
	}
}
