using System.Reflection;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using VelviZa;

/// <summary>
/// The gym: the "TrainingScene" scene (one canvas per training, switched on by TrainingModeSelector)
/// and the training stage sets the content's StageInfos point at ("Stages/Training0..2").
/// </summary>
public static class TrainingScenes
{
	/// <summary>
	/// The player punches from here at the bag, which hangs at BagPosition: a jab's hand sphere
	/// (see FightScenes' hitboxes) reaches into the bag's box.
	/// </summary>
	static readonly Vector3 PlayerStart = new Vector3(0f, 0f, -0.5f);
	static readonly Vector3 BagPosition = new Vector3(0f, 0f, 0.5f);

	static GameObject sound1, sound2, sound3, winSound, loseSound, hitSound, hitEffect;
	static GameObject goodResult, badResult;
	static GameObject strenghtBoxer, runningBoxer;
	static Character bagBoxer;

	/// <summary>
	/// Registers the stage sets and the prefabs the scene uses (as assets), and the scene.
	/// </summary>
	public static void Register()
	{
		using(Engine.AssetScope())
		{
			sound1 = Build.Sound("Sound1");
			sound2 = Build.Sound("Sound2");
			sound3 = Build.Sound("Sound3");
			winSound = Build.Sound("WinSound");
			loseSound = Build.Sound("LoseSound");
			hitSound = Build.Sound("HitSound");
			hitEffect = Build.Obj("HitEffect");
			goodResult = Result("GoodResult", "GOOD!");
			badResult = Result("BadResult", "MISS");
			strenghtBoxer = Boxer("StrenghtBoxer", Controller("SitUps", "NextSitUp", "GetUp")
				.AddState("Win", Build.Clip("Win"), @bool: "Win").AddParameter("SitUpSpeed", 1f));
			runningBoxer = Boxer("RunningBoxer", Controller("Running", "Win", "Lose").AddParameter("speedMultiplier", 1f));
			bagBoxer = BagBoxer();
			Engine.RegisterResource("Stages/Training0", Stage("Training0", "Mat"));
			Engine.RegisterResource("Stages/Training1", BagStage());
			Engine.RegisterResource("Stages/Training2", Stage("Training2", "Track"));
		}
		Engine.RegisterScene("TrainingScene", BuildScene);
	}

	#region Templates
	/// <summary>
	/// A sit-up's verdict, shown under the result position for a second.
	/// </summary>
	static GameObject Result(string name, string text)
	{
		GameObject result = Build.Obj(name, null, "sound");
		result.AddComponent<RectTransform>();
		result.AddComponent<AudioSource>();
		Build.Label("Text", result, text);
		return result;
	}

	/// <summary>
	/// A boxer that only plays its training animation: its Animator is on the root, where the
	/// managers look for it.
	/// </summary>
	static GameObject Boxer(string name, RuntimeAnimatorController controller)
	{
		GameObject boxer = Build.Obj(name);
		Build.Add<Animator>(boxer, ("runtimeAnimatorController", controller));
		return boxer;
	}

	/// <summary>
	/// A controller with a state for each trigger, named after it.
	/// </summary>
	static RuntimeAnimatorController Controller(string name, params string[] triggers)
	{
		var controller = new RuntimeAnimatorController(name);
		foreach(string trigger in triggers)
			controller.AddState(trigger, Build.Clip(trigger), trigger);
		return controller;
	}

	/// <summary>
	/// The career boxer at the bag: the fight boxer's behaviours and hitboxes (see FightScenes)
	/// without a HealthBehaviour, which reports to a fight's rounds; boxingBagTraining sends its
	/// punches to BoxingBagSceneManager. characterInfo is set when the scene is built.
	/// </summary>
	static Character BagBoxer()
	{
		Character boxer = FightScenes.Boxer("BagBoxer", false, 0.35f, 0.4f);
		Build.Set(boxer, "boxingBagTraining", true);
		return boxer;
	}

	static GameObject Stage(string name, string floor)
	{
		GameObject stage = Build.Obj(name);
		Build.Obj(floor, stage);
		return stage;
	}

	/// <summary>
	/// The bag stage: "BoxerBag" is the player's target (a Character, left disabled: it has no
	/// enemy to face) and the bag itself: a trigger box tagged "Bag" whose kinematic body takes
	/// the punches' pushes without leaving its place.
	/// </summary>
	static GameObject BagStage()
	{
		GameObject stage = Stage("Training1", "Floor");
		GameObject bag = Build.Obj("BoxerBag", stage, "Bag");
		bag.transform.localPosition = BagPosition;
		Build.Add<Character>(bag).enabled = false;
		bag.GetComponent<Rigidbody>().isKinematic = true;
		BoxCollider box = bag.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0f, 1.2f, 0f);
		box.size = new Vector3(0.6f, 1.6f, 0.6f);
		return stage;
	}
	#endregion

	#region Scene
	/// <summary>
	/// The camera (its Animator ends the sit-ups), the boxers' spots, the music, the three canvases,
	/// the summary panel and TrainingModeSelector, which switches one canvas on.
	/// </summary>
	static void BuildScene()
	{
		GameObject camera = Build.Obj("Main Camera", null, "MainCamera");
		camera.AddComponent<Camera>();
		Build.Add<Animator>(camera, ("runtimeAnimatorController", Controller("TrainingCamera", "finishTraining")));
		camera.transform.localPosition = new Vector3(0f, 1.5f, -3f);
		Build.Obj("BoxerStrenghtPosition");
		Build.Obj("BoxerRunningPosition");
		Build.Obj("Music", null, "music").AddComponent<AudioSource>();

		GameObject canvas = Build.Obj("TrainingCanvas");
		canvas.AddComponent<Canvas>();
		GameObject summary = Summary(canvas);
		GameObject strenght = Build.Obj("StrenghtCanvas", canvas, null, false);
		GameObject endurance = Build.Obj("EnduranceCanvas", canvas, null, false);
		GameObject speed = Build.Obj("SpeedCanvas", canvas, null, false);
		Situps(strenght, summary);
		BoxingBag(endurance, summary);
		Running(speed, summary);

		TrainingModeSelector selector = Build.Child<TrainingModeSelector>("TrainingModeSelector", null,
			("strenghtCanvas", strenght), ("enduranceCanvas", endurance), ("speedCanvas", speed),
			("strenghtBoxer", strenghtBoxer), ("runningBoxer", runningBoxer));
		foreach(GameObject mode in new[] { strenght, endurance, speed })
			Build.Button("PauseButton", mode, null, selector.PauseGame);
	}

	/// <summary>
	/// Sit-ups: the labels, the tap catcher (on the object shown during each rep), and the bar
	/// whose handle runs from the left to the right limit through the green area.
	/// </summary>
	static void Situps(GameObject root, GameObject summary)
	{
		GameObject bar = Build.Obj("SitUpBar", root);
		bar.AddComponent<RectTransform>();
		RectTransform handle = Build.Placed("Handle", bar, -300f);
		handle.gameObject.AddComponent<BoxCollider>().size = new Vector3(20f, 100f, 10f);
		handle.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		RectTransform green = Build.Placed("GreenArea", bar, 120f);
		BoxCollider area = green.gameObject.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = new Vector3(120f, 100f, 10f);
		green.gameObject.AddComponent<HandleDetection>();

		GameObject tapScreen = Build.Obj("TapScreen", root, null, false);
		tapScreen.AddComponent<SitUpsInput>();
		Build.Localized("TapText", tapScreen, "Training.Tap");

		Build.Child<SitupsSceneManager>("SitupsSceneManager", root,
			("trainingSummary", summary),
			("winSound", winSound), ("loseSound", loseSound),
			("sound1", sound1), ("sound2", sound2), ("sound3", sound3),
			("totalSitupsValue", Build.Label("TotalSitups", root, "0")),
			("succesfullSitupsValue", Build.Label("SuccesfullSitups", root, "0")),
			("missedSitupsValue", Build.Label("MissedSitups", root, "0")),
			("trainLevelValue", Build.Label("TrainLevel", root, "Low")),
			("startCountDown", Build.Label("StartCountDown", root)),
			("nextTrainLevel", Hidden(Build.Localized("NextTrainLevel", root, "Training.Faster"))),
			("tapScreenAnimation", tapScreen),
			("resultPosition", Build.Placed("ResultPosition", root, 0f).gameObject),
			("goodResult", goodResult), ("badResult", badResult),
			("handler", handle.gameObject),
			("leftLimit", Build.Placed("LeftLimit", bar, -300f).gameObject),
			("rightLimit", Build.Placed("RightLimit", bar, 300f).gameObject),
			("greenArea", green.gameObject),
			("animationCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f))));
	}

	/// <summary>
	/// The bag: the labels, the player's inputs (switched on at "GO!"), a camera that follows the
	/// player, and the career boxer as a boxer whose prefab trains at the bag.
	/// </summary>
	static void BoxingBag(GameObject root, GameObject summary)
	{
		GameObject camera = Build.Obj("TrainingCamera", root);
		camera.AddComponent<Camera>();
		Build.Add<CameraController>(camera,
			("cameraOffset", new[] { new Vector3(0.6f, 1.7f, -1.6f), new Vector3(0f, 1.5f, -2.2f), new Vector3(1.2f, 2f, -1.2f) }),
			("targetOffset", new[] { new Vector3(0f, 1.2f, 0f), new Vector3(0f, 1.2f, 0f), new Vector3(0f, 1.4f, 0f) }),
			("smoothness", 5f));
		PlayerInputs inputs = Build.Obj("PlayerInputs", root, null, false).AddComponent<PlayerInputs>();

		Build.Child<BoxingBagSceneManager>("BoxingBagSceneManager", root,
			("trainingSummary", summary),
			("sound1", sound1), ("sound2", sound2), ("sound3", sound3),
			("winSound", winSound), ("loseSound", loseSound),
			("hitEffect", hitEffect), ("hitSound", hitSound),
			("totalHitsValue", Build.Label("TotalHits", root, "0")),
			("hitsOnTargetValue", Build.Label("HitsOnTarget", root, "0")),
			("missedHitsValue", Build.Label("MissedHits", root, "0")),
			("damageDoneValue", Build.Label("DamageDone", root, "0")),
			("trainLevelValue", Build.Label("TrainLevel", root, "Low")),
			("timerValue", Build.Label("Timer", root, "30.0 ''")),
			("startCountDown", Build.Label("StartCountDown", root)),
			("playerInputs", inputs),
			("playerInfo", BagPlayerInfo()),
			("playerStartPosition", PlayerStart));
	}

	/// <summary>
	/// A copy of the career boxer's CharacterInfo whose prefab is the bag boxer (which points
	/// back at it, as Character.Awake reads it from the prefab).
	/// </summary>
	static CharacterInfo BagPlayerInfo()
	{
		CharacterInfo career = GameManager.Get<BoxerManager>().boxerSet.Boxers[0].CharacterInfo;
		CharacterInfo info = ScriptableObject.CreateInstance<CharacterInfo>();
		foreach(FieldInfo field in typeof(CharacterInfo).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			field.SetValue(info, field.GetValue(career));
		Build.Set(info, "characterPrefab", bagBoxer);
		bagBoxer.characterInfo = info;
		return info;
	}

	/// <summary>
	/// Running: the labels, the tap counter (on the object shown during each round) and the track
	/// with the two rivals' icons and the player's between its margins.
	/// </summary>
	static void Running(GameObject root, GameObject summary)
	{
		GameObject tapScreen = Build.Obj("TapScreen", root, null, false);
		tapScreen.AddComponent<TapDetection>();
		Build.Localized("TapText", tapScreen, "Training.TapFast");

		GameObject track = Build.Obj("Track", root);
		track.AddComponent<RectTransform>();
		Build.Child<RunningSceneManager>("RunningSceneManager", root,
			("trainingSummary", summary),
			("sound1", sound1), ("sound2", sound2), ("sound3", sound3),
			("winSound", winSound), ("loseSound", loseSound),
			("totalTapsValue", Build.Label("TotalTaps", root, "0")),
			("totalAverageTapsValue", Build.Label("TotalAverageTaps", root, "0.0 tps")),
			("bestAverageTapsValue", Build.Label("BestAverageTaps", root, "0 tps")),
			("trainLevelValue", Build.Label("TrainLevel", root, "Low")),
			("startCountDown", Build.Label("StartCountDown", root)),
			("nextTrainLevel", Hidden(Build.Localized("NextTrainLevel", root, "Training.NextRound"))),
			("timerValue", Build.Label("Timer", root, "10.0 ''")),
			("cpuIcon1", Build.Placed("CpuIcon1", track, -400f)),
			("cpuIcon2", Build.Placed("CpuIcon2", track, -400f)),
			("playerIcon", Build.Placed("PlayerIcon", track, -400f)),
			("leftMargin", Build.Placed("LeftMargin", track, -400f)),
			("rightMargin", Build.Placed("RightMargin", track, 400f)),
			("tapScreenAnimation", tapScreen));
	}

	/// <summary>
	/// The summary: the two sentences, a row per training (total and best; the new-record badge
	/// moves to the row's height), and the buttons shown at the end. Hidden until a training ends.
	/// </summary>
	static GameObject Summary(GameObject canvas)
	{
		GameObject panel = Build.Obj("TrainingSummary", canvas, null, false);
		panel.AddComponent<RectTransform>();
		panel.AddComponent<Animation>();
		GameObject bag = Build.Placed("BagRow", panel, 0f, 100f).gameObject;
		GameObject situps = Build.Placed("SitUpsRow", panel, 0f, 0f).gameObject;
		GameObject running = Build.Placed("RunningRow", panel, 0f, -100f).gameObject;
		GameObject record = Build.Obj("NewRecord", panel, null, false);
		record.AddComponent<RectTransform>();
		record.AddComponent<Animation>();
		Build.Localized("Text", record, "Training.NewRecord");
		GameObject buttons = Build.Obj("MenuButtons", panel, null, false);

		EndTrainPanelBehaviour behaviour = Build.Add<EndTrainPanelBehaviour>(panel,
			("youDidText", Animated(Build.Label("YouDid", panel))),
			("youEarnedText", Animated(Build.Label("YouEarned", panel))),
			("totalBag", Build.Label("TotalBag", bag)), ("scoreBag", Build.Label("ScoreBag", bag)),
			("totalSitUps", Build.Label("TotalSitUps", situps)), ("scoreSitUps", Build.Label("ScoreSitUps", situps)),
			("totalRunning", Build.Label("TotalRunning", running)), ("scoreRunning", Build.Label("ScoreRunning", running)),
			("newRecord", record), ("menuButtons", buttons));
		Build.Button("MainMenuButton", buttons, "Popup.Pause.MainMenu", behaviour.GoMainMenu);
		Build.Button("GymButton", buttons, "Screen.Gym.Title", behaviour.GoTrainMenu);
		Button video = Build.Button("ExtraExperienceButton", buttons, "Training.ExtraExperience");
		UnityEventTools.AddObjectPersistentListener(video.onClick, behaviour.GetExtraExpirienceByAd, video.gameObject);
		return panel;
	}

	/// <summary>
	/// A label that plays an Animation when shown, hidden until then.
	/// </summary>
	static TextMeshProUGUI Animated(TextMeshProUGUI label)
	{
		label.gameObject.AddComponent<Animation>();
		return Hidden(label);
	}

	static TextMeshProUGUI Hidden(TextMeshProUGUI label)
	{
		label.gameObject.SetActive(false);
		return label;
	}
	#endregion
}
