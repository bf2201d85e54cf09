using System.Collections.Generic;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using VelviZa;

/// <summary>
/// The fight: the "FightScene" and "Tutorial" scenes, and the templates the content's boxers and
/// stages are copied from ("Boxers/Boxer", "Boxers/BoxerMesh", "Stages/Stage").
/// </summary>
public static class FightScenes
{
	/// <summary>
	/// The boxers start 1.5 apart, facing each other: a punch reaches (up to 1.6), and the CPU sees a
	/// medium distance, so its first command only moves (the boxers' Start has not run yet).
	/// </summary>
	static readonly Vector3 PlayerStart = new Vector3(0f, 0f, -0.75f);
	static readonly Vector3 EnemyStart = new Vector3(0f, 0f, 0.75f);

	static GameObject koSound;
	static GameObject winSound;
	static GameObject loseSound;
	static GameObject footPrintSound;

	/// <summary>
	/// Registers the templates (as assets) and the two fight scenes.
	/// </summary>
	public static void Register()
	{
		using(Engine.AssetScope())
		{
			koSound = Build.Sound("KOSound");
			winSound = Build.Sound("WinSound");
			loseSound = Build.Sound("LoseSound");
			footPrintSound = Build.Sound("FootPrintSound");
			Engine.RegisterResource("Boxers/Boxer", BoxerTemplate());
			Engine.RegisterResource("Boxers/BoxerMesh", MeshTemplate());
			Engine.RegisterResource("Stages/Stage", StageTemplate());
		}
		Engine.RegisterScene("FightScene", () => BuildFight());
		Engine.RegisterScene("Tutorial", () => BuildTutorial(BuildFight()));
	}

	#region Templates
	/// <summary>
	/// The boxer: every behaviour on the root (the scripts look them up there) and its two hitboxes,
	/// whose holders are the mesh's hands, found at Start.
	/// </summary>
	static GameObject BoxerTemplate()
	{
		return Boxer("Boxer", true, 0.45f, 0.6f).gameObject;
	}

	/// <summary>
	/// A boxer's body: a Rigidbody, movement, the fight's behaviours (health only where a fight's
	/// rounds are there to take it) and the two hand hitboxes of that radius, that far ahead.
	/// </summary>
	internal static Character Boxer(string name, bool health, float radius, float reach)
	{
		GameObject boxer = Build.Obj(name);
		Rigidbody body = boxer.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.drag = 20f;
		Build.Add<MovementBehaviour>(boxer, ("moveSpeed", 0.5f), ("dodgeSpeed", 1f));
		if(health)
			Build.Add<HealthBehaviour>(boxer);
		Build.Add<StaminaBehaviour>(boxer);
		Build.Add<AttackBehaviour>(boxer);
		Build.Add<BlockBehaviour>(boxer, ("absorbDamagePercentage", 70f));
		Build.Add<DodgeBehaviour>(boxer);
		return Build.Add<Character>(boxer, ("hitboxesList", new[]
		{
			new Hitbox { attackSide = AttackSide.Left, radius = radius, offSet = new Vector3(0f, 0f, reach) },
			new Hitbox { attackSide = AttackSide.Right, radius = radius, offSet = new Vector3(0f, 0f, reach) }
		}));
	}

	/// <summary>
	/// The boxer's body: animator, gear renderers, and the parts that hit and are hit. The hands'
	/// spheres are off until an attack turns them on; the body parts are always on.
	/// </summary>
	static GameObject MeshTemplate()
	{
		GameObject mesh = Build.Obj("BoxerMesh");
		Build.Add<Animator>(mesh, ("runtimeAnimatorController", BoxerController()));
		Build.Add<CharacterAnimator>(mesh,
			("gloves", Renderer("Gloves", mesh)),
			("pants", Renderer("Pants", mesh)));
		Build.Add<FootPrints>(mesh, ("footPrintSound", footPrintSound));

		Part("HandLeft", mesh, BodyPart.HandLeft, new Vector3(-0.2f, 1.3f, 0.3f)).AddComponent<SphereCollider>().enabled = false;
		Part("HandRight", mesh, BodyPart.HandRight, new Vector3(0.2f, 1.3f, 0.3f)).AddComponent<SphereCollider>().enabled = false;
		Part("Head", mesh, BodyPart.Head, new Vector3(0f, 1.65f, 0f)).AddComponent<SphereCollider>().radius = 0.15f;
		Part("Torso", mesh, BodyPart.Torso, new Vector3(0f, 1.3f, 0f)).AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.5f, 0.5f);
		Part("Abdomen", mesh, BodyPart.Abdomen, new Vector3(0f, 0.95f, 0f)).AddComponent<SphereCollider>().radius = 0.2f;
		return mesh;
	}

	/// <summary>
	/// A body part that hits or is hit, at its place on the body.
	/// </summary>
	static GameObject Part(string name, GameObject mesh, BodyPart part, Vector3 position)
	{
		GameObject gameObject = Build.Child<AttackHitDetector>(name, mesh, ("bodyPart", part)).gameObject;
		gameObject.transform.localPosition = position;
		return gameObject;
	}

	/// <summary>
	/// A gear renderer with its own material (the career boxer's gear textures go on it).
	/// </summary>
	static SkinnedMeshRenderer Renderer(string name, GameObject parent)
	{
		SkinnedMeshRenderer renderer = Build.Child<SkinnedMeshRenderer>(name, parent);
		renderer.sharedMaterial = new Material(Shader.Find("Standard"));
		return renderer;
	}

	/// <summary>
	/// The states CharacterAnimator triggers. Every punch plays through the "UppercutR" slot.
	/// </summary>
	static RuntimeAnimatorController BoxerController()
	{
		return new RuntimeAnimatorController("Boxer")
			.AddState("Attack", Build.Clip("UppercutR", 0.5f), "Attack")
			.AddState("Hitted", Build.Clip("Hitted", 0.5f), "Hitted", null, ScriptableObject.CreateInstance<HitReactEnterExit>())
			.AddState("Dodge", Build.Clip("Dodge", 0.4f), "Dodge")
			.AddState("Knock out", Build.Clip("KnockOut", 1f), null, "Knock out")
			.AddState("Block", Build.Clip("Block", 0.3f), null, "Block")
			.AddParameter("HorizontalAxis", 0f)
			.AddParameter("VerticalAxis", 0f);
	}

	/// <summary>
	/// A stage set: a ring and a crowd that starts its loop at a random moment.
	/// </summary>
	static GameObject StageTemplate()
	{
		GameObject stage = Build.Obj("Stage");
		Build.Obj("Ring", stage);
		GameObject crowd = Build.Obj("Crowd", stage);
		crowd.AddComponent<Animation>();
		crowd.AddComponent<RandomAnimationStart>();
		return stage;
	}
	#endregion

	#region Scenes
	/// <summary>
	/// The fight: camera, sounds, the battle GUI, the inputs, the boxers' instantiator and the
	/// FightManager that starts it all. Returns the GUI's canvas for the tutorial's additions.
	/// </summary>
	static GameObject BuildFight()
	{
		GameObject camera = Build.Obj("Main Camera", null, "MainCamera");
		camera.AddComponent<Camera>();
		CameraController cameraController = Build.Add<CameraController>(camera,
			("cameraOffset", new[] { new Vector3(0.6f, 1.7f, -1.6f), new Vector3(0f, 1.5f, -2.2f), new Vector3(1.2f, 2f, -1.2f) }),
			("targetOffset", new[] { new Vector3(0f, 1.2f, 0f), new Vector3(0f, 1.2f, 0f), new Vector3(0f, 1.4f, 0f) }),
			("smoothness", 5f));
		Build.Add<CameraKOController>(camera,
			("position", new Vector3(1.2f, 1.5f, 1.8f)),
			("rotationEuler", new Vector3(25f, 215f, 0f)),
			("cameraController", cameraController)).enabled = false;

		Build.Sound("Music").tag = "music";
		GameObject people = Build.Sound("PeopleSound");
		GameObject applause = Build.Sound("ApplauseSound");
		GameObject bell = Build.Sound("BellSound");

		GameObject canvas = Build.Obj("BattleCanvas");
		canvas.AddComponent<Canvas>();
		CustomBattleGUI gui = BattleGUI(canvas, cameraController);

		PlayerInputs playerInputs = Build.Child<PlayerInputs>("PlayerInputs", null);
		CPUInputs cpuInputs = Build.Child<CPUInputs>("CpuInputs", null,
			("nearDistanceThreshold", 1.25f), ("farDistanceThreshold", 2.5f),
			("lowHealthThreshold", 0.25f), ("highHealthThreshold", 0.75f),
			("lowStaminaThreshold", 0.25f), ("highStaminaThreshold", 0.75f),
			("timeBetweenStateChange", 0.3f), ("timeBetweenActions", 0.3f),
			("aggresivityLevel", 0.5f), ("blockWeight", 0.6f), ("competitiveness", 0.5f), ("stubbornness", 0.5f));
		CharacterInstantiator instantiator = Build.Child<CharacterInstantiator>("CharacterInstantiator", null,
			("playerStartPosition", PlayerStart), ("enemyStartPosition", EnemyStart),
			("customBattleGUI", gui.gameObject), ("playerInputs", playerInputs), ("cpuInputs", cpuInputs));
		Build.Child<FightManager>("FightManager", null,
			("fightSetup", instantiator), ("cpuInputs", cpuInputs), ("playerInputs", playerInputs),
			("customBattleGUI", gui), ("peopleSound", people), ("applauseSound", applause), ("bellSound", bell));
		return canvas;
	}

	/// <summary>
	/// CustomBattleGUI and everything it shows: both sides' bars and labels, the round clock and
	/// cheer leaders, the KO panel with the tap (player) and wake-up (foe) behaviours, the result
	/// panel, the fade between rounds and the joystick.
	/// </summary>
	static CustomBattleGUI BattleGUI(GameObject canvas, CameraController cameraController)
	{
		GameObject root = Build.Obj("CustomBattleGUI", canvas);
		CustomBattleGUI gui = root.AddComponent<CustomBattleGUI>();
		Side(gui, root, "player1", "LeftSide", "leftSidePanel");
		Side(gui, root, "player2", "RightSide", "rightSidePanel");

		var cheerLeaders = new CheerLeader[3];
		for(int i = 0; i < cheerLeaders.Length; i++)
		{
			GameObject cheer = Build.Obj("CheerLeader" + i, root, null, false);
			cheer.AddComponent<Animator>();
			cheerLeaders[i] = Build.Add<CheerLeader>(cheer, ("roundNumber", Build.Label("RoundNumber", cheer)));
		}
		Build.Set(gui, "roundCountDownPanel", Build.Image("RoundCountDownPanel", root));
		Build.Set(gui, "roundTitle", Build.Label("RoundTitle", root));
		Build.Set(gui, "roundCountDown", Build.Label("RoundCountDown", root));
		Build.Set(gui, "cheerLeaders", cheerLeaders);

		GameObject panelKO = Build.Obj("PanelKO", root, null, false);
		panelKO.AddComponent<Image>();
		panelKO.AddComponent<Animation>();
		GameObject handlerKO = Build.Obj("HandlerKO", panelKO, null, false);
		GameObject playerKO = Build.Obj("PlayerBehaviourKO", root, null, false);
		Build.Add<PlayerKO>(playerKO, ("customBattleGUI", gui));
		playerKO.AddComponent<TapDetection>();
		GameObject foeKO = Build.Obj("FoeBehaviourKO", root, null, false);
		Build.Add<FoeKO>(foeKO, ("customBattleGUI", gui));
		Build.Set(gui, "panelKO", panelKO);
		Build.Set(gui, "playerBehaviourKO", playerKO);
		Build.Set(gui, "foeBehaviourKO", foeKO);
		Build.Set(gui, "handlerKO", handlerKO);
		Build.Set(gui, "countdownKO", Build.Label("CountdownKO", panelKO));
		Build.Set(gui, "leftMargin", Build.Placed("LeftMargin", handlerKO, -200f));
		Build.Set(gui, "rightMargin", Build.Placed("RightMargin", handlerKO, 200f));
		Build.Set(gui, "handler", Build.Placed("Handler", handlerKO, -200f));

		Button cameraView = Build.Button("CameraViewButton", root, null, gui.OnCameraViewClick);
		Button pause = Build.Button("PauseButton", root, null, gui.PauseGame);
		Build.Set(gui, "cameraViewButton", cameraView);
		Build.Set(gui, "pauseButton", pause);
		Build.Set(gui, "koSound", koSound);
		Build.Set(gui, "cam", cameraController);
		Build.Set(gui, "battleStats", Stats(root));
		Build.Set(gui, "fadeTransition", Fade(root));
		gui.joystick = Joystick(root);
		return gui;
	}

	/// <summary>
	/// One side's panel: health and stamina bars, portrait, KO portrait, name, combo and block
	/// labels (these two play an Animation when shown).
	/// </summary>
	static void Side(CustomBattleGUI gui, GameObject root, string prefix, string name, string panelField)
	{
		Image panel = Build.Image(name, root);
		Build.Set(gui, panelField, panel);
		Build.Set(gui, prefix + "HealthBar", Build.Image("HealthBar", panel.gameObject));
		Build.Set(gui, prefix + "StaminaBar", Build.Image("StaminaBar", panel.gameObject));
		Build.Set(gui, prefix + "Portrait", Build.Image("Portrait", panel.gameObject));
		Build.Set(gui, prefix + "PortraitKO", Build.Obj("PortraitKO", panel.gameObject));
		Build.Set(gui, prefix + "CharacterName", Build.Label("CharacterName", panel.gameObject));
		foreach(string label in new[] { "ComboAttack", "Block" })
		{
			TextMeshProUGUI text = Build.Label(label, panel.gameObject);
			text.gameObject.AddComponent<Animation>();
			Build.Set(gui, prefix + label, text);
		}
	}

	/// <summary>
	/// The result panel: per-round labels and the win and lose panels with their rewards and
	/// buttons.
	/// </summary>
	static GameObject Stats(GameObject root)
	{
		GameObject stats = Build.Obj("BattleStats", root, null, false);
		BattleStats battleStats = stats.AddComponent<BattleStats>();
		foreach(string field in new[] { "healPoints", "totalHits", "hitsToTarget", "KOTimes" })
		{
			var labels = new TextMeshProUGUI[3];
			for(int i = 0; i < labels.Length; i++)
				labels[i] = Build.Label(field + (i + 1), stats);
			Build.Set(battleStats, field, labels);
		}
		Build.Set(battleStats, "win", Reward("Win", stats, battleStats, 100, 300));
		Build.Set(battleStats, "lose", Reward("Lose", stats, battleStats, 30, 100));
		Build.Set(battleStats, "winSound", winSound);
		Build.Set(battleStats, "loseSound", loseSound);
		return stats;
	}

	/// <summary>
	/// A win or lose panel: its EndFightReward amounts and labels, and the buttons that leave.
	/// </summary>
	static GameObject Reward(string name, GameObject stats, BattleStats battleStats, int experience, int money)
	{
		GameObject panel = Build.Obj(name, stats, null, false);
		Build.Add<EndFightReward>(panel,
			("expirience", Build.Label("Experience", panel)), ("money", Build.Label("Money", panel)),
			("expirienceAmount", experience), ("moneyAmount", money));
		Build.Button("MainMenuButton", panel, null, battleStats.GoMainMenu);
		Build.Button("NextFightButton", panel, null, battleStats.NextFight);
		Build.Button("FightMenuButton", panel, null, battleStats.GoFightMenu);
		Button video = Build.Button("VideoButton", panel);
		UnityEventTools.AddObjectPersistentListener(video.onClick, battleStats.OnClickVideo, video.gameObject);
		return panel;
	}

	/// <summary>
	/// The fade shown between rounds; its component starts the next round when the fade ends.
	/// </summary>
	static GameObject Fade(GameObject root)
	{
		GameObject fade = Build.Obj("FadeTransition", root, null, false);
		fade.AddComponent<Image>();
		Build.Add<RoundTransition>(fade, ("fadeTime", 1f));
		return fade;
	}

	/// <summary>
	/// The floating joystick: its own Image is the base (TutorialManager waits for it to show), the
	/// handle a child; both hidden until a finger lands on the left.
	/// </summary>
	static JoystickController Joystick(GameObject root)
	{
		GameObject joystick = Build.Obj("Joystick", root);
		joystick.AddComponent<RectTransform>();
		joystick.AddComponent<Image>().enabled = false;
		GameObject handler = Build.Obj("Handler", joystick);
		handler.AddComponent<RectTransform>();
		handler.AddComponent<Image>().enabled = false;
		return Build.Add<JoystickController>(joystick,
			("handlerJoystic", handler), ("baseJoystic", joystick),
			("maxHandlerDisplacement", 50f), ("joystickSensitivity", 30f));
	}

	/// <summary>
	/// The fight scene plus TutorialManager: its side panels, the centre panel with title and
	/// text, and the gesture hints it shows one step at a time.
	/// </summary>
	static void BuildTutorial(GameObject canvas)
	{
		GameObject root = Build.Obj("Tutorial", canvas);
		GameObject centerPanel = Build.Obj("CenterPanel", root, null, false);
		var fields = new List<(string, object)>
		{
			("leftSidePanel", Build.Image("LeftSidePanel", root)),
			("rightSidePanel", Build.Image("RightSidePanel", root)),
			("centerPanel", centerPanel),
			("centerPanelTitle", Build.Label("Title", centerPanel)),
			("centerPanelContent", Build.Label("Content", centerPanel)),
			("leftGUI", Build.Obj("LeftGUI", root)),
			("rightGUI", Build.Obj("RightGUI", root))
		};
		foreach(string hint in new[] { "rightTap", "leftTap", "swipeUp", "swipeLeft", "swipeRight", "swipeDown", "doubleTap" })
			fields.Add((hint, Build.Obj(char.ToUpper(hint[0]) + hint.Substring(1), root, null, false)));
		Build.Child<TutorialManager>("TutorialManager", null, fields.ToArray());
	}
	#endregion
}
