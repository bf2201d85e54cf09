/*
 * Builds the main-menu scene and the two Resources prefabs for the screen and popup managers
 * entirely in code. Each screen or popup method creates a parentless root, adds its script through
 * Screen<T> or Popup<T>, and adds child objects. It fills the script's serialized fields by name
 * with Build.Set and wires buttons to the script's methods as persistent listeners through
 * UnityEventTools, so the wiring is kept in the asset. Shared builders (Icons, WearMenu,
 * BoxerPanel, NotEnough) make the pieces several screens or popups repeat. The manager prefabs
 * receive the finished screens, decoration and popups as arrays of script references.
 */
using System;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// The menus: the "MainMenu" scene and the Resources prefabs "Managers/ScreenManager" (canvas, holders,
/// every screen and the upper bar) and "Managers/PopupManager" (every popup), with the children, names
/// and serialized fields their scripts read. Every screen, popup and decoration is an asset of its own,
/// instantiated by its manager.
/// </summary>
public static class MenuPrefabs
{
	/// <summary>
	/// Registers the scene and the two prefabs.
	/// </summary>
	public static void Register()
	{
		// MainMenu is passed as a method group, not called, so the scene's objects are made by
		// that callback rather than during Register.
		Engine.RegisterScene("MainMenu", MainMenu);
		// The scope from Engine.AssetScope is disposed when this block ends, after both prefabs
		// are registered. ScreenManagerPrefab runs before PopupManagerPrefab.
		using(Engine.AssetScope())
		{
			// ScreenManagerPrefab builds every screen and the upper bar eagerly before the
			// resource is registered.
			Engine.RegisterResource("Managers/ScreenManager", ScreenManagerPrefab());
			Engine.RegisterResource("Managers/PopupManager", PopupManagerPrefab());
		}
	}

	private static void MainMenu()
	{
		// These objects get no parent, so they sit at the scene root. The manager object is made
		// last, after the camera, music and sound objects.
		Build.Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
		Build.Obj("Music", null, "music").AddComponent<AudioSource>();
		Build.Sound("Sound");
		Build.Obj("MainMenuSceneManager").AddComponent<MainMenuSceneManager>();
	}

	#region Pieces

	/// <summary>
	/// A blank sprite.
	/// </summary>
	private static Sprite Art()
	{
		// Each call makes a new 4 by 4 texture and a sprite covering all of it with a centred
		// pivot, so no two fields filled with Art() share one sprite.
		return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// An object holding the given number of blank images, each named after its index, inactive
	/// when asked.
	/// </summary>
	private static GameObject[] Icons(string name, GameObject parent, int count, bool active = true)
	{
		// The holder is made but not returned; callers get only its children. For example,
		// Icons("Star", header, 5) makes "Star" holding "Star0" to "Star4". A count of zero still
		// makes the empty holder.
		var holder = Build.Obj(name, parent);
		var icons = new GameObject[count];
		for(int i = 0; i < count; i++)
		{
			icons[i] = Build.Obj(name + i, holder, null, active);
			icons[i].AddComponent<Image>();
		}
		return icons;
	}

	/// <summary>
	/// A screen asset: the root with its CanvasGroup and T, a title label.
	/// </summary>
	private static T Screen<T>(string name, string titleKey, bool showBanner = false) where T : BaseScreen
	{
		// The root has no parent; the screen becomes part of the manager prefab only through the
		// "screens" array.
		var root = Build.Obj(name);
		root.AddComponent<CanvasGroup>();
		// The tuple writes the script's "showBanner" field. GymScreen, ShopScreen and
		// MoreGamesScreen pass true; every other screen keeps false.
		var screen = Build.Add<T>(root, ("showBanner", showBanner));
		// MainScreen and StoryProgressScreen pass null and get no "Title" child.
		if(titleKey != null)
			Build.Localized("Title", root, titleKey);
		return screen;
	}

	/// <summary>
	/// A popup asset: the root with its CanvasGroup and T, a "Panel" child with the animator that
	/// holds the "Shown" bool, a title, and the accept and close buttons when their keys are given.
	/// </summary>
	private static T Popup<T>(string name, string titleKey, string acceptKey, string closeKey, out GameObject panel) where T : Popup
	{
		var root = Build.Obj(name);
		root.AddComponent<CanvasGroup>();
		// Callers receive the panel through the out parameter and add their own children to it,
		// not to the root, so the panel's animator covers them.
		panel = Build.Obj("Panel", root);
		// The animator goes on the panel, while the Popup script stays on the root.
		var popup = Build.Add<T>(root, ("popupPanelAnimator", ShownAnimator(panel)));
		if(titleKey != null)
			Build.Localized("Title", panel, titleKey);
		// When a key is null the field stays unset here. MessageBox and GoTrain then assign
		// "acceptButton" themselves to a button they build.
		if(acceptKey != null)
			Build.Set(popup, "acceptButton", Build.Button("AcceptButton", panel, acceptKey));
		if(closeKey != null)
			Build.Set(popup, "closeButton", Build.Button("CloseButton", panel, closeKey));
		return popup;
	}

	/// <summary>
	/// An animator whose controller has the "Shown" bool, true while the popup is open.
	/// </summary>
	private static Animator ShownAnimator(GameObject gameObject)
	{
		var animator = gameObject.AddComponent<Animator>();
		// Each call creates its own controller, so no two popups share one.
		animator.runtimeAnimatorController = new RuntimeAnimatorController("Popup")
			.AddState("Shown", new AnimationClip { name = "Shown", length = 0.25f }, null, "Shown").AddParameter("Shown", true);
		return animator;
	}

	/// <summary>
	/// A wear menu (inactive) of twelve glove or pant buttons, every one named holderName, which
	/// WearButton reads to pick the screen the item goes to.
	/// </summary>
	private static GameObject WearMenu(string name, GameObject parent, string holderName, bool gloves)
	{
		// The menu object is created inactive, so it starts hidden.
		var menu = Build.Obj(name, parent, null, false);
		// The ids run 0 to 11, one per button, and every button has the price 1000.
		for(int id = 0; id < 12; id++)
		{
			// All twelve buttons share the same name, holderName, instead of being numbered.
			var button = Build.Button(holderName, menu);
			var lockIcon = Build.Image("Lock", button.gameObject).gameObject;
			// isGloveItem and isPantItem are always opposite, so each button is exactly one kind.
			// wearImage is the button's own Image, and lockIcon is its "Lock" child.
			var wear = Build.Add<WearButton>(button.gameObject, ("price", 1000), ("id", id), ("isGloveItem", gloves), ("isPantItem", !gloves),
				("lockIcon", lockIcon), ("itemIcon", Art()), ("wearImage", button.GetComponent<Image>()));
			// The listener is persistent, so it stays in the built asset. WearButton.OnButtonClick
			// is called with no argument; the button's id is its own field.
			UnityEventTools.AddPersistentListener(button.onClick, wear.OnButtonClick);
		}
		return menu;
	}

	/// <summary>
	/// The boxer's panel of the story and survival screens: name, stats, health, gear, with the heal,
	/// continue and back buttons; the screen wires its own gear buttons.
	/// </summary>
	private static GameObject BoxerPanel(BaseScreen screen, string holderName, UnityAction heal, UnityAction next, UnityAction back)
	{
		// Every field below is written on the screen, not on the panel; the panel is only the
		// parent object.
		var panel = Build.Obj("BoxerPanel", screen.gameObject);
		Build.Set(screen, "characterName", Build.Label("CharacterName", panel));
		Build.Localized("StrengthTitle", panel, "Screen.Gym.Strength");
		// The field names "strenght" and "agility" are written as they stand. The Speed label goes
		// into "agility".
		Build.Set(screen, "strenght", Build.Label("Strength", panel));
		Build.Localized("EnduranceTitle", panel, "Screen.Gym.Endurance");
		Build.Set(screen, "endurance", Build.Label("Endurance", panel));
		Build.Localized("SpeedTitle", panel, "Screen.Gym.Speed");
		Build.Set(screen, "agility", Build.Label("Speed", panel));
		Build.Set(screen, "health", Build.Label("Health", panel));
		Build.Set(screen, "healthBarFill", Build.Image("HealthBarFill", panel));
		// The heal button is wired to the given action but stored in no field.
		Build.Button("HealButton", panel, "UI.Button.Heal", heal);
		Build.Set(screen, "playerGloves", Build.Image("PlayerGloves", panel));
		Build.Set(screen, "playerPants", Build.Image("PlayerPants", panel));
		Build.Set(screen, "glovesWearMenu", WearMenu("GlovesWearMenu", panel, holderName, true));
		Build.Set(screen, "pantsWearMenu", WearMenu("PantsWearMenu", panel, holderName, false));
		// Continue and Back are children of the screen root, not of the panel. Only the continue
		// button is kept in a field.
		Build.Set(screen, "continueButton", Build.Button("ContinueButton", screen.gameObject, "UI.Button.Continue", next));
		Build.Button("BackButton", screen.gameObject, "UI.Button.Back", back);
		// The panel is returned so the caller can add its own gloves and pants buttons there.
		return panel;
	}

	#endregion

	#region Screens

	private static GameObject ScreenManagerPrefab()
	{
		// The Canvas holds the background and both holders. The ScreenManager script sits on the
		// root, above the canvas.
		var root = Build.Obj("ScreenManager");
		var canvas = Build.Obj("Canvas", root);
		canvas.AddComponent<Canvas>();
		var background = Build.Image("SecondaryBackground", canvas);
		// Alpha 0 makes the secondary background fully transparent at the start.
		background.color = new Color(1, 1, 1, 0);
		var screenHolder = Build.Obj("ScreenHolder", canvas);
		var decorationHolder = Build.Obj("DecorationHolder", canvas);
		// The eleven screens and the single decoration are parentless objects built by the methods
		// below. The arrays hold only references to their scripts.
		Build.Add<ScreenManager>(root, ("secondaryBackgroundImage", background), ("screenHolder", screenHolder.transform),
			("decorationHolder", decorationHolder.transform),
			("screens", new BaseScreen[] { MainScreen(), StorySelectionScreen(), StoryProgressScreen(), VersusModeScreen(),
				ArcadeModeCharacterPickScreen(), SurvivalProgressScreen(), StagePickScreen(), GymScreen(), ShopScreen(),
				MoreGamesScreen(), DailyRewardScreen() }),
			("decorations", new BaseDecoration[] { UpperBar() }));
		return root;
	}

	private static BaseDecoration UpperBar()
	{
		// The CanvasGroup is on the bar's root, as it is on every screen root built by Screen<T>.
		var root = Build.Obj("UpperBarDecoration");
		root.AddComponent<CanvasGroup>();
		var energy = Build.Obj("Energy", root);
		// Clock is nested under Energy, and ClockFill under Clock.
		var clock = Build.Obj("Clock", energy);
		// RefillAnim is created inactive, with only an Image.
		var refill = Build.Obj("RefillAnim", energy, null, false);
		refill.AddComponent<Image>();
		// The shader is registered once. The three materials below are separate instances made
		// from it, so changing one leaves the others alone.
		var shine = Shader.Register("UI/Shine", "_MainTex", "_Color", "_ShineTex");
		var bar = Build.Add<UpperBarDecoration>(root, ("energyText", Build.Label("EnergyText", energy)),
			("energyFill", Build.Image("EnergyFill", energy)), ("clock", clock), ("clockFill", Build.Image("ClockFill", clock)),
			("refillAnim", refill), ("moneyText", Build.Label("MoneyText", root)), ("medikitText", Build.Label("MedikitText", root)),
			("pulseMaterial", new Material(shine)), ("moneyMaterial", new Material(shine)),
			("medikitMaterial", new Material(shine)));
		// The settings button has no text key and calls the bar's own GoSettings.
		Build.Button("SettingsButton", root, null, bar.GoSettings);
		return bar;
	}

	private static BaseScreen MainScreen()
	{
		var screen = Screen<MainScreen>("MainScreen", null);
		// Exit and Screenshot call the GameManager prefab, whose methods act on the live one.
		var game = Resources.Load<GameObject>("Managers/GameManager").GetComponent<GameManager>();
		// Each pair becomes a button named name + "Button" with the key "Screen.Main." + name. For
		// example, "Story" gives "StoryButton" labelled "Screen.Main.Story".
		foreach(var (name, click) in new (string, UnityAction)[] { ("Story", screen.StoryButtonAction), ("Versus", screen.VersusButtonAction),
			("Gym", screen.GymButtonAction), ("Shop", screen.ShopButtonAction), ("MoreGames", screen.MoreGamesButtonAction),
			("DailyReward", screen.DailyRewardButtonAction), ("Exit", game.ExitApplication), ("Screenshot", game.TakeScreenshot) })
			Build.Button(name + "Button", screen.gameObject, "Screen.Main." + name, click);
		return screen;
	}

	private static BaseScreen StorySelectionScreen()
	{
		// ChapterButtonAction walks the screen's children with the buttons' indexes: five children.
		var screen = Screen<StorySelectionScreen>("StorySelectionScreen", "Screen.Story.Title");
		var header = Build.Obj("Header", screen.gameObject);
		var stars = Icons("Star", header, 5);
		var chapters = new StoryChapter[5];
		var buttons = new AutoSineScale_Rect[5];
		var holder = Build.Obj("Chapters", screen.gameObject);
		// The chapters, buttons and listener indexes share i, so chapters[i] pairs with buttons[i]
		// and ChapterButtonAction(i).
		for(int i = 0; i < 5; i++)
		{
			// The chapters are ScriptableObject instances created here, each given identifier and
			// stageIdentifier equal to i.
			chapters[i] = ScriptableObject.CreateInstance<StoryChapter>();
			chapters[i].name = "Chapter" + i;
			Build.Set(chapters[i], "identifier", i);
			Build.Set(chapters[i], "stageIdentifier", i);
			var button = Build.Button("Chapter" + i, holder);
			UnityEventTools.AddIntPersistentListener(button.onClick, screen.ChapterButtonAction, i);
			// Each button gets an AutoSineScale_Rect holding its "Won" and "Locked" images, with
			// the offset set to Vector3.one.
			buttons[i] = Build.Add<AutoSineScale_Rect>(button.gameObject, ("offset", Vector3.one),
				("won", Build.Image("Won", button.gameObject).gameObject), ("locked", Build.Image("Locked", button.gameObject).gameObject));
		}
		Build.Set(screen, "stars", stars);
		Build.Set(screen, "championshipLevel", Build.Label("ChampionshipLevel", header));
		Build.Set(screen, "chapters", chapters);
		Build.Set(screen, "buttons", buttons);
		Build.Set(screen, "continueButton", Build.Button("ContinueButton", screen.gameObject, "UI.Button.Continue", screen.ContinueButtonAction));
		Build.Button("BackButton", screen.gameObject, "UI.Button.Back", screen.BackButtonAction);
		return screen;
	}

	private static BaseScreen StoryProgressScreen()
	{
		var screen = Screen<StoryProgressScreen>("StoryProgressScreen", null);
		var panel = BoxerPanel(screen, "StoryHolder", screen.OnClickHeal, screen.ContinueButtonAction, screen.BackButtonAction);
		// These listeners pass true to ShowGloves and ShowPants. SurvivalProgressScreen instead
		// wires its gloves and pants buttons through Build.Button with a plain action.
		UnityEventTools.AddBoolPersistentListener(Build.Button("GlovesButton", panel).onClick, screen.ShowGloves, true);
		UnityEventTools.AddBoolPersistentListener(Build.Button("PantsButton", panel).onClick, screen.ShowPants, true);
		Build.Set(screen, "championshipName", Build.Label("ChampionshipName", screen.gameObject));
		Build.Set(screen, "stars", Icons("Star", screen.gameObject, 5));
		var tree = Build.Obj("StoryFightTree", screen.gameObject);
		// Each portrait from Icons gets an inactive "Win" image child.
		Func<string, int, GameObject[]> portraits = (name, count) =>
		{
			var list = Icons(name, tree, count);
			foreach(var portrait in list)
				Build.Obj("Win", portrait, null, false).AddComponent<Image>();
			return list;
		};
		// The portrait counts run 8, 4 and 2, then one "Winner" image, each round half the one
		// before. "portraitCuartos" is the field name as the script declares it.
		Build.Add<StoryFightTree>(tree, ("portraitCuartos", portraits("Quarter", 8)), ("portraitSemis", portraits("Semi", 4)),
			("portraitFinal", portraits("Final", 2)), ("portraitWinner", Build.Image("Winner", tree).gameObject),
			("storyChapterPreview", Build.Image("ChapterPreview", tree)), ("stageText", Build.Label("StageText", tree)));
		return screen;
	}

	private static BaseScreen VersusModeScreen()
	{
		var screen = Screen<VersusModeScreen>("VersusModeScreen", "Screen.Main.Versus");
		Build.Button("ArcadeButton", screen.gameObject, "Screen.Versus.Arcade", screen.ArcadeButtonAction);
		Build.Button("SurvivalButton", screen.gameObject, "Screen.Survival.Title", screen.SurvivalButtonAction);
		Build.Button("BackButton", screen.gameObject, "UI.Button.Back", screen.BackButtonAction);
		return screen;
	}

	private static BaseScreen ArcadeModeCharacterPickScreen()
	{
		var screen = Screen<ArcadeModeCharacterPickScreen>("ArcadeModeCharacterPickScreen", "Screen.Versus.Title");
		var boxers = Build.Obj("Boxers", screen.gameObject);
		// The locks are indexed like the buttons, so boxerLocks[id] is the lock on the button that
		// calls PickBoxer(id).
		var locks = new GameObject[12];
		for(int id = 0; id < locks.Length; id++)
		{
			var button = Build.Button("Boxer" + id, boxers);
			UnityEventTools.AddIntPersistentListener(button.onClick, screen.PickBoxer, id);
			locks[id] = Build.Image("Lock", button.gameObject).gameObject;
		}
		Build.Set(screen, "boxerLocks", locks);
		Build.Set(screen, "playerPortrait", Build.Image("PlayerPortrait", screen.gameObject));
		Build.Set(screen, "playerName", Build.Label("PlayerName", screen.gameObject));
		Build.Set(screen, "playerGloves", Build.Image("PlayerGloves", screen.gameObject));
		Build.Set(screen, "playerPants", Build.Image("PlayerPants", screen.gameObject));
		Build.Button("GlovesButton", screen.gameObject, null, screen.ShowGloves);
		Build.Button("PantsButton", screen.gameObject, null, screen.ShowPants);
		// Both wear menus use "ArcadeHolder" as the button name, where the story and survival
		// panels pass their own holder names.
		Build.Set(screen, "glovesWearMenu", WearMenu("GlovesWearMenu", screen.gameObject, "ArcadeHolder", true));
		Build.Set(screen, "pantsWearMenu", WearMenu("PantsWearMenu", screen.gameObject, "ArcadeHolder", false));
		Build.Button("ContinueButton", screen.gameObject, "UI.Button.Continue", screen.ContinueButtonAction);
		Build.Button("BackButton", screen.gameObject, "UI.Button.Back", screen.BackButtonAction);
		return screen;
	}

	private static BaseScreen SurvivalProgressScreen()
	{
		var screen = Screen<SurvivalProgressScreen>("SurvivalProgressScreen", "Screen.Survival.Title");
		var panel = BoxerPanel(screen, "SurvivalHolder", screen.OnClickHeal, screen.ContinueButtonAction, screen.BackButtonAction);
		Build.Button("GlovesButton", panel, null, screen.ShowGloves);
		Build.Button("PantsButton", panel, null, screen.ShowPants);
		Build.Set(screen, "nextRound", Build.Label("NextRound", screen.gameObject));
		Build.Set(screen, "bestScore", Build.Label("BestScore", screen.gameObject));
		// Opponents is an empty transform; the screen's opponent rows are meant to go under it.
		Build.Set(screen, "opponentContainer", Build.Obj("Opponents", screen.gameObject).transform);
		// The row is an asset of its own: the screen instantiates one per bout.
		var row = Build.Obj("SurvivalOpponent");
		Build.Add<SurvivalOpponentPrefab>(row, ("roundNumber", Build.Label("RoundNumber", row)), ("boxerPortrait", Build.Image("Portrait", row)),
			("boxerName", Build.Label("BoxerName", row)), ("winIcon", Build.Image("WinIcon", row).gameObject),
			("stars", Icons("Star", row, 10, false)));
		Build.Set(screen, "opponentPrefab", row);
		return screen;
	}

	private static BaseScreen StagePickScreen()
	{
		var screen = Screen<StagePickScreen>("StagePickScreen", "Screen.StagePick.Title");
		Build.Set(screen, "stageName", Build.Label("StageName", screen.gameObject));
		Build.Set(screen, "stagePreview", Build.Image("StagePreview", screen.gameObject));
		// Both buttons call the same NextStage, with -1 for previous and 1 for next.
		UnityEventTools.AddIntPersistentListener(Build.Button("PreviousButton", screen.gameObject).onClick, screen.NextStage, -1);
		UnityEventTools.AddIntPersistentListener(Build.Button("NextButton", screen.gameObject).onClick, screen.NextStage, 1);
		Build.Button("ContinueButton", screen.gameObject, "UI.Button.Continue", screen.OnContinueButtonAction);
		Build.Button("BackButton", screen.gameObject, "UI.Button.Back", screen.BackButtonAction);
		return screen;
	}

	private static BaseScreen GymScreen()
	{
		var screen = Screen<GymScreen>("GymScreen", "Screen.Gym.Title", true);
		// "Strength" is wired to StrenghtButtonAction, with the name as the script spells it.
		foreach(var (name, click) in new (string, UnityAction)[] { ("Strength", screen.StrenghtButtonAction), ("Endurance", screen.EnduranceButtonAction),
			("Speed", screen.SpeedButtonAction) })
			Build.Button(name + "Button", screen.gameObject, "Screen.Gym." + name, click);
		Build.Button("BackButton", screen.gameObject, "UI.Button.Back", screen.BackButtonAction);
		return screen;
	}

	private static BaseScreen ShopScreen()
	{
		var screen = Screen<ShopScreen>("ShopScreen", "Screen.Shop.Title", true);
		var tabs = Build.Obj("Categories", screen.gameObject);
		var panels = Build.Obj("CategoryPanels", screen.gameObject);
		string[] categories = { "Energy", "Medikits", "Money", "NoAds" };
		var groups = new GameObject[categories.Length];
		// Tab i calls CategoryButtonClick(i), and groups[i] is its panel. The order is 0 Energy, 1
		// Medikits, 2 Money, 3 NoAds, and the hard-coded group indexes below rely on it.
		for(int i = 0; i < categories.Length; i++)
		{
			UnityEventTools.AddIntPersistentListener(Build.Button(categories[i] + "Tab", tabs, "Screen.Shop." + categories[i]).onClick, screen.CategoryButtonClick, i);
			groups[i] = Build.Obj(categories[i], panels);
			// Each category panel gets a CanvasGroup for the CanvasGroupSwitcher added to their
			// parent.
			groups[i].AddComponent<CanvasGroup>();
		}
		Build.Button("EnergyPackSmall", groups[0], "Screen.Shop.Videos", screen.EnergyPackSmallButtonAction);
		// These labels hold literal text written straight into the Label, not localization keys.
		Build.Label("Label", Build.Button("EnergyPackMedium", groups[0], null, screen.EnergyPackMediumButtonAction).gameObject, "+5  150");
		Build.Label("Label", Build.Button("EnergyPackBig", groups[0], null, screen.EnergyPackBigButtonAction).gameObject, "+10  250");
		Build.Button("MedikitForVideo", groups[1], "Screen.Shop.Videos", screen.MedikitForVideoButtonAction);
		Build.Label("Label", Build.Button("MedikitSmall", groups[1], null, screen.MedikitSmallButtonAction).gameObject, "x1  100");
		Build.Label("Label", Build.Button("MedikitMedium", groups[1], null, screen.MedikitMediumButtonAction).gameObject, "x5  300");
		Build.Label("Label", Build.Button("MedikitBig", groups[1], null, screen.MedikitBigButtonAction).gameObject, "x10  500");
		Build.Button("MoneyTiny", groups[2], "Screen.Shop.Videos", screen.MoneyTinyButtonAction);
		Build.Button("MoneySmall", groups[2], "Screen.Shop.Money", screen.MoneySmallButtonAction);
		Build.Button("MoneyMedium", groups[2], "Screen.Shop.Money", screen.MoneyMediumButtonAction);
		Build.Button("MoneyBig", groups[2], "Screen.Shop.Money", screen.MoneyBigButtonAction);
		Build.Button("NoAds", groups[3], "Screen.Shop.NoAds", screen.NoAdsButtonAction);
		// Only the Restore button gets ShowInAppleDevices.
		Build.Button("Restore", groups[3], "Screen.Shop.Restore", screen.RestoreButtonAction).gameObject.AddComponent<ShowInAppleDevices>();
		Build.Button("BackButton", screen.gameObject, "UI.Button.Back", screen.BackButtonAction);
		Build.Set(screen, "crossfadeTime", 0.3f);
		Build.Set(screen, "canvasGroupSwitcher", panels.AddComponent<CanvasGroupSwitcher>());
		// There are four colours, one per category in the same order as the tabs.
		Build.Set(screen, "rightPanelColorMap", new[] { Color.yellow, Color.red, Color.green, Color.blue });
		return screen;
	}

	private static BaseScreen MoreGamesScreen()
	{
		var screen = Screen<MoreGamesScreen>("MoreGamesScreen", "Screen.MoreGames.Title", true);
		string[] urls = { "https://play.google.com/store/search?q=boxing&c=apps", "https://play.google.com/store/search?q=sports&c=apps" };
		// Button i calls GamButtonAction(i), with the index matching the androidURL and iosURL
		// arrays, which both have two entries.
		for(int i = 0; i < urls.Length; i++)
			UnityEventTools.AddIntPersistentListener(Build.Button("Game" + i, screen.gameObject).onClick, screen.GamButtonAction, i);
		Build.Set(screen, "androidURL", urls);
		Build.Set(screen, "iosURL", new[] { "https://apps.apple.com/search?term=boxing", "https://apps.apple.com/search?term=sports" });
		Build.Button("BackButton", screen.gameObject, "UI.Button.Back", screen.BackButtonAction);
		return screen;
	}

	private static BaseScreen DailyRewardScreen()
	{
		var screen = Screen<DailyRewardScreen>("DailyRewardScreen", "Screen.DailyReward.Title");
		var claim = Build.Obj("ClaimPanel", screen.gameObject);
		Build.Button("ClaimButton", claim, "UI.Button.Claim", screen.ClaimButtonAction);
		var countDown = Build.Label("CountDownText", screen.gameObject);
		// The "NextIn" label is a child of the countdown label's own object.
		Build.Localized("NextIn", countDown.gameObject, "Screen.DailyReward.NextIn");
		Build.Set(screen, "claimPanel", claim);
		Build.Set(screen, "countDownText", countDown);
		Build.Button("BackButton", screen.gameObject, "UI.Button.Back", screen.BackButtonAction);
		return screen;
	}

	#endregion

	#region Popups

	private static GameObject PopupManagerPrefab()
	{
		var root = Build.Obj("PopupManager");
		// The Canvas component, not its object, is stored as childCanvas.
		var canvas = Build.Obj("Canvas", root).AddComponent<Canvas>();
		// Each entry is a parentless popup root built by the methods below. WinStagePopUp and
		// WinChampionshipPopUp are plain messages.
		Build.Add<PopupManager>(root, ("childCanvas", canvas), ("popupWindowPrefabs", new Popup[] { MessageBox(), YesNo(), Waiting(),
			CharacterName(), RateMe(), Settings(), GoTutorial(), GoTrain(), BuyBoxer(), BuyItem(), NotEnoughEnergy(),
			NotEnoughHeal(), NotEnoughMedikits(), NotEnoughMoney(), Pause(), SurvivalDefeated(), YouDefeated(),
			Message<WinStagePopUp>("WinStagePopUp", "Popup.WinStage.Title"), Message<WinChampionshipPopUp>("WinChampionshipPopUp", "Popup.WinChampionship.Title") }));
		return root;
	}

	/// <summary>
	/// A popup that only tells something: its title and the OK button closing it.
	/// </summary>
	private static Popup Message<T>(string name, string key) where T : Popup
	{
		// Only the accept button is made, with the OK key. The panel is discarded because nothing
		// else is added.
		return Popup<T>(name, key, "UI.Button.OK", null, out GameObject panel);
	}

	private static Popup MessageBox()
	{
		var popup = Popup<MessageBoxPopup>("MessageBoxPopup", null, null, null, out GameObject panel);
		// The accept button is built here rather than through acceptKey, so its "Label" child can
		// be stored as buttonLabel.
		var button = Build.Button("AcceptButton", panel);
		Build.Set(popup, "acceptButton", button);
		// Title and caption are plain labels with no localization key.
		Build.Set(popup, "title", Build.Label("Title", panel));
		Build.Set(popup, "caption", Build.Label("Caption", panel));
		Build.Set(popup, "buttonLabel", Build.Label("Label", button.gameObject));
		return popup;
	}

	private static Popup YesNo()
	{
		// Its own button actions respond and close; the base buttons stay unset.
		var popup = Popup<YesNoPopup>("YesNoPopup", null, null, null, out GameObject panel);
		Build.Set(popup, "title", Build.Label("Title", panel));
		Build.Set(popup, "caption", Build.Label("Caption", panel));
		// Each label is a child of its button. The Yes and No buttons call the popup's
		// AcceptButtonAction and CancelButtonAction directly.
		Build.Set(popup, "acceptLabel", Build.Label("Label", Build.Button("YesButton", panel, null, popup.AcceptButtonAction).gameObject));
		Build.Set(popup, "cancelLabel", Build.Label("Label", Build.Button("NoButton", panel, null, popup.CancelButtonAction).gameObject));
		return popup;
	}

	private static Popup Waiting()
	{
		// The popup has only a caption and no buttons.
		var popup = Popup<WaitingPopup>("WaitingPopup", null, null, null, out GameObject panel);
		Build.Set(popup, "caption", Build.Label("Caption", panel));
		return popup;
	}

	private static Popup CharacterName()
	{
		var popup = Popup<CharacterNamePopup>("CharacterNamePopup", "Popup.CharacterName.Title", null, null, out GameObject panel);
		// InputField is a plain object with a "Text" label, which is stored as inputFieldText.
		var input = Build.Obj("InputField", panel);
		Build.Set(popup, "inputFieldText", Build.Label("Text", input));
		Build.Set(popup, "startButton", Build.Button("StartButton", panel, "UI.Button.Start", popup.OnClickStart));
		return popup;
	}

	private static Popup RateMe()
	{
		// The base helper adds both buttons: accept with the OK key, and close with the
		// "Popup.WantToConnectAuth.Later" key.
		var popup = Popup<RateMePopup>("RateMePopup", "Popup.RateMe.Title", "UI.Button.OK", "Popup.WantToConnectAuth.Later", out GameObject panel);
		Build.Localized("Caption", panel, "Popup.RateMe.Caption");
		var stars = Build.Obj("Stars", panel);
		// The stars count from 1, so pressing "Star3" calls SetActiveStarCount(3).
		for(int i = 1; i <= 5; i++)
			UnityEventTools.AddIntPersistentListener(Build.Button("Star" + i, stars).onClick, popup.SetActiveStarCount, i);
		Build.Set(popup, "starHolder", stars.transform);
		// The enabled and disabled graphics are two separate blank sprites.
		Build.Set(popup, "enabledStarGraphic", Art());
		Build.Set(popup, "disabledStarGraphic", Art());
		Build.Set(popup, "iosGameURI", "https://apps.apple.com/");
		return popup;
	}

	private static Popup Settings()
	{
		var popup = Popup<SettingsPopUp>("SettingsPopUp", "Popup.Settings.Title", null, null, out GameObject panel);
		// The toggles start as an English guest with music and sound has them; Start sets them from the save.
		foreach(var (field, key, isOn, change) in new (string, string, bool, UnityAction<bool>)[] {
			("engLang", "Preloader.Language.English", true, popup.EngLanguageValueChange), ("esLang", "Preloader.Language.Spanish", false, popup.EspLanguageValueChange),
			("gameServices", "Popup.Settings.GameServices", false, popup.GameServicesValueChange), ("music", "Popup.Settings.Music", true, popup.MusicValueChange),
			("sound", "Popup.Settings.Sound", true, popup.SoundValueChange) })
		{
			// The tuple's field name is also used as the toggle's object name, so the "engLang"
			// object is stored in the "engLang" field.
			var toggle = Build.Toggle(field, panel, isOn, change);
			Build.Localized("Label", toggle.gameObject, key);
			Build.Set(popup, field, toggle);
		}
		Build.Button("TutorialButton", panel, "Popup.Settings.Tutorial", popup.GoTutorial);
		Build.Button("CloseButton", panel, "UI.Button.Close", popup.CloseButton);
		return popup;
	}

	private static Popup GoTutorial()
	{
		var popup = Popup<GoTutorialPopUp>("GoTutorialPopUp", "Popup.GoTutorial.Title", null, null, out GameObject panel);
		Build.Localized("Caption", panel, "Popup.GoTutorial.Caption");
		Build.Button("GoTutorialButton", panel, "UI.Button.Start", popup.OnClickGoTutorial);
		Build.Button("DodgeButton", panel, "Popup.GoTutorial.Skip", popup.OnClickDodge);
		// The warning starts inactive and holds its own caption and confirm button.
		var warning = Build.Obj("DodgeWarning", panel, null, false);
		Build.Localized("Caption", warning, "Popup.GoTutorial.Warning");
		Build.Button("ConfirmButton", warning, "UI.Button.OK", popup.OnClickDodgeTutorialWarining);
		// dodgeWarning is assigned directly rather than through Build.Set, as are GoTrainPopUp's
		// fields below.
		popup.dodgeWarning = warning;
		return popup;
	}

	private static Popup GoTrain()
	{
		var popup = Popup<GoTrainPopUp>("GoTrainPopUp", null, null, "UI.Button.Close", out GameObject panel);
		// The start button accepts: the gym screen listens to the accept.
		var start = Build.Button("StartButton", panel, "UI.Button.Start");
		Build.Set(popup, "acceptButton", start);
		popup.startButton = start;
		// The three stat images are separate blank sprites, and the title and content labels carry
		// no key.
		popup.trainIcon = Build.Image("TrainIcon", panel).gameObject;
		popup.strenghtImage = Art();
		popup.enduranceImage = Art();
		popup.speedImage = Art();
		popup.title = Build.Label("Title", panel);
		popup.content = Build.Label("Content", panel);
		return popup;
	}

	private static Popup BuyBoxer()
	{
		// No base accept or close buttons are made. Its own Close and Buy buttons call
		// OnClickClose and OnclickBuy.
		var popup = Popup<BuyBoxerPopup>("BuyBoxerPopup", "Popup.BuyBoxer.Title", null, null, out GameObject panel);
		Build.Set(popup, "boxerPortrait", Build.Image("Portrait", panel));
		Build.Set(popup, "boxerName", Build.Label("BoxerName", panel));
		Build.Set(popup, "priceLabel", Build.Label("Price", panel));
		Build.Button("BuyButton", panel, "UI.Button.Buy", popup.OnclickBuy);
		Build.Button("CloseButton", panel, "UI.Button.Close", popup.OnClickClose);
		return popup;
	}

	private static Popup BuyItem()
	{
		// Closing comes from the base closeKey, and buying from the popup's own OnclickBuy button.
		var popup = Popup<BuyItemPopup>("BuyItemPopup", "Popup.BuyItem.Title", null, "UI.Button.Close", out GameObject panel);
		Build.Set(popup, "contentIcon", Build.Image("ContentIcon", panel));
		Build.Set(popup, "contentLabel", Build.Label("Content", panel));
		Build.Set(popup, "priceLabel", Build.Label("Price", panel));
		Build.Set(popup, "currencyIcon", Build.Image("CurrencyIcon", panel));
		Build.Set(popup, "hardCurrencyIcon", Art());
		Build.Set(popup, "softCurrencyIcon", Art());
		Build.Button("BuyButton", panel, "UI.Button.Buy", popup.OnclickBuy);
		return popup;
	}

	/// <summary>
	/// The "not enough" popups: a caption, their own buttons (shop and video when given, close).
	/// </summary>
	private static T NotEnough<T>(string name, string key, Func<T, UnityAction> video, Func<T, UnityAction> shop, Func<T, UnityAction> close) where T : Popup
	{
		// key is a prefix. For example, "Popup.NotEnoughEnergy" gives
		// "Popup.NotEnoughEnergy.Title" and "Popup.NotEnoughEnergy.Caption".
		var popup = Popup<T>(name, key + ".Title", null, null, out GameObject panel);
		Build.Localized("Caption", panel, key + ".Caption");
		// The actions are passed as functions of the popup because the popup only exists once
		// Popup<T> returns. The button order is shop, video, then close.
		if(shop != null)
			Build.Button("ShopButton", panel, "Screen.Main.Shop", shop(popup));
		if(video != null)
			Build.Button("VideoButton", panel, "Screen.Shop.Videos", video(popup));
		// close is called unconditionally, so every caller must pass it; only video and shop may
		// be null.
		Build.Button("CloseButton", panel, "UI.Button.Close", close(popup));
		return popup;
	}

	private static Popup NotEnoughEnergy()
	{
		return NotEnough<NotEnoughtEnergyPopUp>("NotEnoughtEnergyPopUp", "Popup.NotEnoughEnergy", p => p.OnClickVideo, p => p.OnClickGoShop, p => p.OnClickClose);
	}

	private static Popup NotEnoughHeal()
	{
		var popup = NotEnough<NotEnoughtHealPopUp>("NotEnoughtHealPopUp", "Popup.NotEnoughHealth", p => p.OnClickVideo, null, p => p.OnClickClose);
		// Child 0 of the root is the "Panel" made by Popup<T>, so the medikit button joins the
		// other buttons after Close.
		Build.Button("MedikitButton", popup.transform.GetChild(0).gameObject, "UI.Button.Heal", popup.OnClickHealByMedikit);
		return popup;
	}

	private static Popup NotEnoughMedikits()
	{
		return NotEnough<NotEnoughtMedikitsPopUp>("NotEnoughtMedikitsPopUp", "Popup.NotEnoughMedikits", p => p.OnClickVideo, p => p.OnClickGoShop, p => p.OnClickClose);
	}

	private static Popup NotEnoughMoney()
	{
		// A null video gives this popup only the shop and close buttons.
		return NotEnough<NotEnoughtMoneyPopUp>("NotEnoughtMoneyPopUp", "Popup.NotEnoughMoney", null, p => p.OnClickGoShop, p => p.OnClickClose);
	}

	private static Popup Pause()
	{
		var popup = Popup<PausePopUp>("PausePopUp", "Popup.Pause.Title", null, null, out GameObject panel);
		// NoSound and NoMusic are images inside their buttons and are stored as noSound and
		// noMusic.
		popup.noSound = Build.Image("NoSound", Build.Button("SoundButton", panel, null, popup.SoundClick).gameObject).gameObject;
		popup.noMusic = Build.Image("NoMusic", Build.Button("MusicButton", panel, null, popup.MusicClick).gameObject).gameObject;
		Build.Button("ResumeButton", panel, "Popup.Pause.Resume", popup.Resume);
		Build.Button("MainMenuButton", panel, "Popup.Pause.MainMenu", popup.GoMainMenu);
		return popup;
	}

	private static Popup SurvivalDefeated()
	{
		var popup = Popup<SurvivalDefeatedPopUp>("SurvivalDefeatedPopUp", "Popup.SurvivalDefeated.Title", null, null, out GameObject panel);
		// This popup and YouDefeatedPopUp use the same button key, "PopUp.YouDefeated.Button".
		Build.Button("ContinueButton", panel, "PopUp.YouDefeated.Button", popup.OnClickContinue);
		return popup;
	}

	private static Popup YouDefeated()
	{
		var popup = Popup<YouDefeatedPopUp>("YouDefeatedPopUp", "Popup.YouDefeated.Title", null, null, out GameObject panel);
		Build.Button("ContinueButton", panel, "PopUp.YouDefeated.Button", popup.OnClickContinue);
		return popup;
	}

	#endregion
}
