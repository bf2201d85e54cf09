/*
 * Builds the startup content: Register adds scene builders for "Logo" and "Preloader" and, inside
 * an asset scope, four manager prefabs under their Resources paths. The GameManager prefab carries
 * placeholder sounds, twelve glove and pants textures with sprites, the championship names in two
 * languages, and child managers whose boxer and stage lists name bundle files fetched under the
 * content URI. The Preloader scene builds a canvas with three choice panels and a bundle manager
 * of its own, then passes those objects to Preloader by field name.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// The scenes of the start ("Logo", "Preloader") and the manager prefabs the scripts load from
/// Resources: "Managers/GameManager" with its child managers, "Managers/BundleManager",
/// "Managers/PurchaseManager" and "Managers/SwitchToAuthManager".
/// </summary>
public static class StartScenes
{
	/// <summary>
	/// Ten names each, kept in the same order as spanishChampionships, so one index picks the same
	/// championship in either language.
	/// </summary>
	private static readonly string[] englishChampionships = { "Amateur", "Regional", "National", "Continental", "Intercontinental", "World", "World Elite", "Legend", "Hall of Fame", "Immortal" };
	private static readonly string[] spanishChampionships = { "Aficionado", "Regional", "Nacional", "Continental", "Intercontinental", "Mundial", "Élite Mundial", "Leyenda", "Salón de la Fama", "Inmortal" };

	/// <summary>
	/// Registers the scenes and prefabs; the content managers fetch their bundles under contentUri.
	/// </summary>
	public static void Register(string contentUri)
	{
		Engine.RegisterScene("Logo", () => Build.Add<LogoScene>(Build.Obj("Logo")));
		Engine.RegisterScene("Preloader", BuildPreloader);

		using(Engine.AssetScope())
		{
			Engine.RegisterResource("Managers/GameManager", GameManagerPrefab(contentUri));
			// With a null parent this BundleManager is a root object; the Preloader scene builds a
			// second one under its canvas.
			Engine.RegisterResource("Managers/BundleManager", BundleManagerObject(null));
			Engine.RegisterResource("Managers/PurchaseManager", Build.Obj("PurchaseManager").AddComponent<PurchaseManager>().gameObject);
			Engine.RegisterResource("Managers/SwitchToAuthManager", Build.Obj("SwitchToAuthManager").AddComponent<SwitchToAuthManager>().gameObject);
		}
	}

	private static GameObject GameManagerPrefab(string contentUri)
	{
		GameObject root = Build.Obj("GameManager");
		var numbers = new GameObject[10];
		for(int i = 0; i < numbers.Length; i++)
		{
			// Index i holds "Number" + (i + 1), so numbers[0] is Number1 and numbers[9] is
			// Number10.
			numbers[i] = Build.Sound("Number" + (i + 1));
		}
		GameObject hitSound = Build.Sound("HitSound");
		var gloveIcons = new Sprite[12];
		var pantIcons = new Sprite[12];
		var gloveTextures = new Texture[12];
		var pantTextures = new Texture[12];
		// Index i of the four arrays describes one item: for i = 3, gloveTextures[3] is named
		// "Gloves3" and gloveIcons[3] is a sprite over all 64x64 of it, pivoted at its centre.
		for(int i = 0; i < 12; i++)
		{
			gloveTextures[i] = new Texture2D(64, 64) { name = "Gloves" + i };
			pantTextures[i] = new Texture2D(64, 64) { name = "Pants" + i };
			gloveIcons[i] = Sprite.Create((Texture2D)gloveTextures[i], new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
			pantIcons[i] = Sprite.Create((Texture2D)pantTextures[i], new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
		}
		// Each pair names a GameManager field and the value it gets.
		Build.Add<GameManager>(root, ("numbers", numbers), ("hitEffect", Build.Obj("HitEffect")), ("hitSound", hitSound),
			("glovesIcons", gloveIcons), ("pantsIcons", pantIcons), ("glovesTextures", gloveTextures), ("pantsTextures", pantTextures),
			("engChampionshipNames", englishChampionships), ("espChampionshipNames", spanishChampionships));

		BoxerManager boxers = Build.Child<BoxerManager>("BoxerManager", root, ("contentBaseUri", contentUri));
		// The identifier equals the list index, which RequestCharacter relies on because it reads
		// Boxers[identifier]; for i = 3 the entry points at "boxer3.bundle" and asset "Boxer3".
		for(int i = 0; i < 12; i++)
			boxers.boxerSet.Boxers.Add(new GameBoxer { identifier = i, bundleName = "boxer" + i + ".bundle", assetName = "Boxer" + i });
		// Five stages, stage0.bundle to stage4.bundle with assets Stage0 to Stage4; the training
		// set below gets training0.bundle to training2.bundle.
		AddStages(Build.Child<StageManager>("StageManager", root, ("contentBaseUri", contentUri)), 5, "stage", "Stage");
		AddStages(Build.Child<TrainingStageManager>("TrainingStageManager", root, ("contentBaseUri", contentUri)), 3, "training", "Training");
		Build.Child<DynamicAssetManager>("DynamicAssetManager", root);
		Build.Child<StoryModeManager>("StoryModeManager", root);
		return root;
	}

	private static void AddStages(StageSetManager manager, int count, string bundle, string asset)
	{
		for(int i = 0; i < count; i++)
			manager.stageSet.Stages.Add(new GameStage { identifier = i, bundleName = bundle + i + ".bundle", assetName = asset + i });
	}

	/// <summary>
	/// The bundle manager object, off until the Preloader turns it on, with the download and load
	/// panels (each off, with its bar and percentage label) under it.
	/// </summary>
	private static GameObject BundleManagerObject(GameObject parent)
	{
		// Created inactive; the panels under it are created inactive too.
		GameObject gameObject = Build.Obj("BundleManager", parent, null, false);
		GameObject download = Progress("DownloadPanel", gameObject, "Preloader.Downloading");
		GameObject load = Progress("LoadingPanel", gameObject, "Preloader.Loading");
		// The bar and label are looked up by the child names "Bar" and "Percentage" that Progress
		// creates, so renaming one there leaves Find returning null here.
		Build.Add<BundleManager>(gameObject, ("downloadPanel", download), ("loadPanel", load),
			("downloadingFill", download.transform.Find("Bar")), ("downloadingPercentage", download.transform.Find("Percentage")),
			("loadingFill", load.transform.Find("Bar")), ("loadingPercentage", load.transform.Find("Percentage")));
		return gameObject;
	}

	private static void BuildPreloader()
	{
		GameObject canvas = Build.Obj("Canvas");
		canvas.AddComponent<Canvas>();

		GameObject language = Panel("LanguagePanel", canvas, "Preloader.Language.Caption");
		LanguageMode languageMode = language.AddComponent<LanguageMode>();
		Choice(language, "English", "Preloader.Language.English", languageMode.EngClick);
		Choice(language, "Español", "Preloader.Language.Spanish", languageMode.EspClick);

		GameObject ads = Panel("AdsPanel", canvas, "Preloader.Ads.Caption");
		AdsMode adsMode = ads.AddComponent<AdsMode>();
		Choice(ads, "Play with ads", "Preloader.Ads.Play", adsMode.AdsClick);
		Choice(ads, "Remove ads", "Preloader.Ads.Remove", adsMode.NoAdsButtonAction);

		GameObject storage = Panel("StoragePanel", canvas, "Preloader.Storage.Caption");
		StorageMode storageMode = storage.AddComponent<StorageMode>();
		Choice(storage, "Yes", "UI.Button.Yes", storageMode.YesClick);
		Choice(storage, "No", "UI.Button.No", storageMode.NoClick);

		// The panels Preloader gets are read back from this BundleManager's fields, so both
		// components drive the same panel objects.
		BundleManager bundleManager = BundleManagerObject(canvas).GetComponent<BundleManager>();
		Build.Add<Preloader>(Build.Obj("Preloader"), ("userCanChooseMode", true), ("languagePanel", language), ("adspanel", ads),
			("storePanel", storage), ("downloadPanel", bundleManager.downloadPanel), ("loadingPanel", bundleManager.loadPanel),
			("bundleManager", bundleManager.gameObject));
	}

	/// <summary>
	/// A panel, off, with its caption from Localization under the key (in the language chosen so far).
	/// </summary>
	private static GameObject Panel(string name, GameObject canvas, string key)
	{
		// Built inactive, so nothing shows until code activates the panel.
		GameObject panel = Build.Obj(name, canvas, null, false);
		Build.Localized("Caption", panel, key);
		return panel;
	}

	private static void Choice(GameObject panel, string name, string key, UnityEngine.Events.UnityAction action)
	{
		Build.Button(name, panel, key, action);
	}

	/// <summary>
	/// A panel with a caption, the animated dots, a fill bar "Bar" and a label "Percentage".
	/// </summary>
	private static GameObject Progress(string name, GameObject canvas, string key)
	{
		GameObject panel = Panel(name, canvas, key);
		// The dots label animates through LoadingAnim while the panel is shown.
		Build.Label("Dots", panel).gameObject.AddComponent<LoadingAnim>();
		// Starts empty, matching the "0%" label below.
		Build.Image("Bar", panel).fillAmount = 0f;
		Build.Label("Percentage", panel, "0%");
		return panel;
	}
}
