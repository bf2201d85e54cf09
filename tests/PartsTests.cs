/*
 * Exercises components that other game code relies on, each built in a bare engine: the
 * asynchronous asset loader and its cache, localized labels, touch gestures read through a test
 * screen, the material rebuilders, the canvas group switcher and the identity mode buttons. Each
 * test gets fresh data and content folders. The persistent data path points at the first, so
 * cached bundles land there, and bundle URIs point into the second. Dispose restores the static
 * language and swipe thresholds, which outlive any one test, then resets the engine and deletes
 * both folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Extensions.System;
using IberianSystem;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The parts other code calls: content loading, localized labels, touch gestures, the material
/// set-up scripts and the identity mode buttons.
/// </summary>
public class PartsTests : IDisposable
{
	/// <summary>
	/// xUnit builds one instance per test, so each test makes its own folders and no two tests
	/// share files.
	/// </summary>
	private readonly string dataPath = Play.NewDataFolder();
	private readonly string contentPath = Play.NewDataFolder();

	public PartsTests()
	{
		Engine.Reset();
		Engine.PersistentDataPath = dataPath;
		Directory.CreateDirectory(contentPath);
	}

	public void Dispose()
	{
		Localization.CurrentLanguage = "en";
		// The gesture tests and the settings bundle change these statics, which would otherwise
		// carry over to later tests.
		PriledexInput.swipeMinimumTime = 0.2f;
		PriledexInput.swipeMinimumDistance = 80f;
		Engine.Reset();
		foreach (string folder in new[] { dataPath, contentPath })
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
	}

	#region DynamicAssetManager

	/// <summary>
	/// Writes a file into the content folder and returns its file:// URI.
	/// </summary>
	private string Content(string file, string text)
	{
		string path = Path.Combine(contentPath, file);
		File.WriteAllText(path, text);
		return new Uri(path).AbsoluteUri;
	}

	/// <summary>
	/// One StageInfo asset named Ring, so loading it by name reports Ring.
	/// </summary>
	private const string RingBundle = "{ \"assets\": [ { \"name\": \"Ring\", \"type\": \"StageInfo\", \"fields\": { \"stageName\": \"Ring\" } } ] }";

	/// <summary>
	/// A live manager whose results are written as "ok id name" or "error id".
	/// </summary>
	private static DynamicAssetManager Manager(List<string> results)
	{
		var manager = new GameObject("DynamicAssetManager").AddComponent<DynamicAssetManager>();
		// Each result is tagged with its request id, so a test can match each outcome to the call
		// that started it, whatever order they finish in.
		manager.OnAssetLoadSuccess += (id, asset) => results.Add("ok " + id + " " + asset.name);
		manager.OnAssetLoadError += (id, message) => results.Add("error " + id);
		manager.OnBundleCachingSuccess += id => results.Add("cached " + id);
		manager.OnBundleCachingError += (id, message) => results.Add("not cached " + id);
		return manager;
	}

	[Fact]
	public void DynamicAssetManagerLoadsFromResourcesAndFromABundleItCaches()
	{
		var results = new List<string>();
		DynamicAssetManager manager = Manager(results);
		var texture = new Texture2D(4, 4) { name = "Tex" };
		Engine.RegisterResource("Art/Tex", texture);
		string uri = Content("ring.bundle", RingBundle);
		string other = Content("other.bundle", RingBundle);

		Assert.False(manager.IsBundleCached(uri));
		int fromResources = manager.LoadAssetAsync<Texture2D>(new ResourcePath(ResourceLocation.Resources, "Art/Tex"));
		int fromBundle = manager.LoadAssetAsync<StageInfo>(new ResourcePath(ResourceLocation.AssetBundle, uri, "Ring"));
		int caching = manager.CacheBundle(other);
		// The three requests finish asynchronously, so the test waits until all three have
		// reported.
		Play.Until(() => results.Count == 3);

		// Completion order is not fixed, so both lists are sorted before comparing.
		Assert.Equal(new[] { "cached " + caching, "ok " + fromBundle + " Ring", "ok " + fromResources + " Tex" }.OrderBy(r => r), results.OrderBy(r => r));
		// Loading from a bundle also caches it, just as CacheBundle cached other.
		Assert.True(manager.IsBundleCached(uri) && manager.IsBundleCached(other));
		// The cached copy sits in a cache folder under the persistent data path, named by the MD5
		// of its URI.
		Assert.True(File.Exists(Path.Combine(dataPath, "cache", StringExtensions.MD5AsString(uri))));

		// Once cached, the bundle is read from the device even when the server no longer has it,
		// and caching it again succeeds at once.
		File.Delete(Path.Combine(contentPath, "ring.bundle"));
		results.Clear();
		int again = manager.LoadAssetFromBundleAsync<StageInfo>(uri, "Ring");
		int cachedAgain = manager.CacheBundle(uri);
		Engine.Run(1f);
		Assert.Equal(new[] { "cached " + cachedAgain, "ok " + again + " Ring" }.OrderBy(r => r), results.OrderBy(r => r));
	}

	[Fact]
	public void DynamicAssetManagerReportsEachFailureByItsRequestId()
	{
		var results = new List<string>();
		DynamicAssetManager manager = Manager(results);
		Engine.RegisterResource("Art/Tex", new Texture2D(4, 4));
		string missing = new Uri(Path.Combine(contentPath, "missing.bundle")).AbsoluteUri;
		string notABundle = Content("text.bundle", "just some text");
		string ring = Content("ring.bundle", RingBundle);

		// Each id is taken when its call is made, so each line pairs an id with the failure it
		// must cause: no file, a file that is not a bundle, no such asset, the wrong type in a
		// bundle or in Resources, no such resource, and caching a missing file.
		var expected = new List<string>
		{
			"error " + manager.LoadAssetFromBundleAsync<StageInfo>(missing, "Ring"),
			"error " + manager.LoadAssetFromBundleAsync<StageInfo>(notABundle, "Ring"),
			"error " + manager.LoadAssetFromBundleAsync<StageInfo>(ring, "NoSuchAsset"),
			"error " + manager.LoadAssetFromBundleAsync<Material>(ring, "Ring"),
			"error " + manager.LoadAssetFromResourcesAsync<Material>("Art/Tex"),
			"error " + manager.LoadAssetFromResourcesAsync<Texture2D>("Art/Missing"),
			"not cached " + manager.CacheBundle(missing),
		};
		Play.Until(() => results.Count == expected.Count);

		Assert.Equal(expected.OrderBy(r => r), results.OrderBy(r => r));
		// No two requests share an id; otherwise the sorted comparison could pair the wrong
		// outcomes.
		Assert.Equal(expected.Count, expected.Distinct().Count());
		// A failed download leaves nothing in the cache.
		Assert.False(manager.IsBundleCached(missing));
		// A location the enum does not name throws at once instead of reporting through an event.
		Assert.Throws<InvalidOperationException>(() => manager.LoadAssetAsync<StageInfo>(new ResourcePath { location = (ResourceLocation)99 }));
	}

	#endregion

	[Fact]
	public void LocalizedTextFollowsTheLanguage()
	{
		Localization.CurrentLanguage = "en";
		TextMeshProUGUI ok = null, escaped = null;
		Engine.RegisterScene("Labels", () =>
		{
			GameObject canvas = Build.Obj("Canvas");
			ok = Build.Label("Ok", canvas);
			Build.Add<LocalizedText>(ok.gameObject, ("originalKey", "UI.Button.OK"));
			escaped = Build.Label("Escaped", canvas);
			Build.Add<LocalizedText>(escaped.gameObject, ("originalKey", @"No\tKey"), ("unescape", true));
		});
		Engine.LoadScene("Labels");
		// The English text is in place as soon as the scene has loaded.
		Assert.Equal("OK", ok.text);

		Localization.CurrentLanguage = "es";
		// Changing the current language updates live labels straight away.
		Assert.Equal("Aceptar", ok.text);
		// A key with no text shows the key, unescaped when the label asks for it.
		Assert.Equal("No\tKey", escaped.text);

		ok.GetComponent<LocalizedText>().SetKey("PopUp.YouDefeated.Button");
		Localization.CurrentLanguage = "en";
		// After SetKey, the label follows its new key, matching Localization.GetString for that
		// key.
		Assert.Equal(Localization.GetString("en", "PopUp.YouDefeated.Button"), ok.text);
		Assert.NotEqual("PopUp.YouDefeated.Button", ok.text);
	}

	#region Gestures

	/// <summary>
	/// GestureScreen sets this and Frames reads it, so GestureScreen must run first in each gesture
	/// test.
	/// </summary>
	private List<Text> labels;

	/// <summary>
	/// The test screen: a TestUpdate with its ten labels, and the gesture state cleared.
	/// </summary>
	private void GestureScreen()
	{
		PriledexInput.tap = PriledexInput.doubleTap = PriledexInput.joystick = false;
		PriledexInput.swipeLeft = PriledexInput.swipeRight = PriledexInput.swipeUp = PriledexInput.swipeDown = false;
		PriledexInput.swipeMinimumTime = 0.2f;
		PriledexInput.swipeMinimumDistance = 80f;
		// Touches left of x = 350 fall on the joystick side; GestureRules shows a stroke from x =
		// 100 showing nothing.
		PriledexInput.screenHorizontalDivision = 350f;
		GameObject screen = Build.Obj("TestScreen");
		string[] names = { "tapDown", "tapUp", "tap", "doubleTapDown", "doubleTapUp", "doubleTap", "swipeLeft", "swipeRight", "swipeUp", "swipeDown" };
		labels = names.Select(name => Build.Text(name, screen)).ToList();
		// Each label is handed to TestUpdate under its own name, so label i shows the gesture
		// names[i].
		Build.Add<TestUpdate>(screen, names.Select((name, i) => (name, (object)labels[i])).ToArray());
	}

	/// <summary>
	/// Runs frames and returns every label that read true on any of them.
	/// </summary>
	private List<string> Frames(int count)
	{
		var seen = new List<string>();
		for (int i = 0; i < count; i++)
		{
			Engine.Frame();
			// A label counts once however many frames it reads true, and labels are kept in the
			// order they first turned true.
			seen.AddRange(labels.Select(l => l.text).Where(t => t.EndsWith("true") && !seen.Contains(t)));
		}
		return seen;
	}

	/// <summary>
	/// One finger from one point to another, held for the given frames; what its release shows.
	/// </summary>
	private List<string> Stroke(float x0, float y0, float x1, float y1, int heldFrames = 20)
	{
		Engine.Touch(0, new Vector2(x0, y0));
		// The frame between the two touches lets the start point be recorded before the finger
		// moves.
		Frames(1);
		Engine.Touch(0, new Vector2(x1, y1));
		Frames(heldFrames);
		Engine.Lift(0);
		// The lifted finger is still reported (ended) for one frame.
		Frames(1);
		// Only the two frames after release are returned, so the gesture decided on lifting is
		// reported and what showed while holding is not.
		return Frames(2);
	}

	[Fact]
	public void GesturesShowAsTheTestScreenReadsThem()
	{
		GestureScreen();
		Engine.Touch(0, new Vector2(900, 360));
		// A finger held down reads as tap down and then a tap within three frames.
		Assert.Equal(new[] { "Tap Down: true", "Tap: true" }, Frames(3));
		Engine.Lift(0);
		Frames(1);
		Assert.Equal(new[] { "Tap Up: true" }, Frames(2));

		// Each stroke moves more than 80 px, mostly along one axis, and that axis and its sign
		// pick the swipe; y grows upwards, so 200 to 500 is Up.
		Assert.Equal(new[] { "Swipe Right: true" }, Stroke(700, 300, 950, 330));
		Assert.Equal(new[] { "Swipe Left: true" }, Stroke(1000, 300, 700, 280));
		Assert.Equal(new[] { "Swipe Up: true" }, Stroke(900, 200, 920, 500));
		Assert.Equal(new[] { "Swipe Down: true" }, Stroke(900, 500, 880, 200));

		Engine.Touch(0, new Vector2(800, 300));
		Engine.Touch(1, new Vector2(1000, 300));
		// Two fingers down together give the double-tap sequence instead of single taps.
		Assert.Equal(new[] { "Double Tap Down: true", "Double Tap: true" }, Frames(3));
		Engine.Lift(0);
		Engine.Lift(1);
		Frames(1);
		Assert.Equal(new[] { "Double Tap Up: true" }, Frames(2));
	}

	[Fact]
	public void GestureRules()
	{
		GestureScreen();
		// A quick flick and a long but short stroke are taps; the joystick side is no tap at all.
		Assert.Equal(new[] { "Tap Up: true" }, Stroke(700, 300, 1000, 300, 5));
		// This stroke moves 50 px, below the 80 px minimum; the next one starts at x = 100, left
		// of the 350 px division.
		Assert.Equal(new[] { "Tap Up: true" }, Stroke(700, 300, 750, 300));
		Assert.Empty(Stroke(100, 300, 300, 300));
		// A swipe is read once.
		Stroke(700, 300, 950, 300);
		// The test screen already read this swipe during the stroke, so a later read gives false.
		Assert.False(PriledexInput.SwipeRight);

		// Settings loaded from content set the thresholds: 150 px is then too short for a swipe.
		string settings = Content("input.bundle", "{ \"assets\": [ { \"name\": \"Input\", \"type\": \"PriledexInputSettings\", \"fields\": { \"swipeMinimumTime\": 0.1, \"swipeMinimumDistance\": 200 } } ] }");
		// Loading the bundle applies its thresholds: a minimum time of 0.1 and a minimum distance
		// of 200.
		AssetBundle.LoadFromFileAsync(new Uri(settings).LocalPath);
		Assert.Equal(new[] { "Tap Up: true" }, Stroke(700, 300, 850, 300));
		// 250 px clears the new 200 px minimum.
		Assert.Equal(new[] { "Swipe Right: true" }, Stroke(700, 300, 950, 300, 10));
	}

	#endregion

	#region Materials

	[Fact]
	public void TextureExporterImporterRebuildsTheMaterialsOnTheShadowMaskShader()
	{
		// The target shader is registered with every property the rebuilt materials are checked
		// for.
		Shader.Register("Mobile/DiffuseShadowMask", "_MainTex", "_ShadowTex", "_BumpMap", "_EmissionTex", "_ShadowOffset", "_ShadowPower", "_ShadowIntensity");
		Shader source = Shader.Register("Legacy/Bumped", "_MainTex", "_BumpMap");
		var lightMap = new Texture2D(8, 8) { name = "LightMap" };
		var normals = new Texture2D(8, 8);
		// The light map is looked up by the path field and lightmapIndex, here Maps/ and index 2.
		Engine.RegisterResource("Maps/Lightmap-2_comp_light", lightMap);
		var first = new Material(source) { mainTexture = new Texture2D(2, 2) };
		first.SetTexture("_BumpMap", normals);
		first.SetTextureScale("_MainTex", new Vector2(2, 3));
		var second = new Material(source) { mainTexture = new Texture2D(2, 2) };
		second.SetTextureOffset("_MainTex", new Vector2(0.5f, 0.25f));
		GameObject prefab;
		using (Engine.AssetScope())
		{
			prefab = Build.Obj("Wall");
			MeshRenderer renderer = Build.Add<MeshRenderer>(prefab);
			renderer.sharedMaterials = new[] { first, second };
			renderer.lightmapIndex = 2;
			// x and y become the shadow texture's scale, and z and w its offset.
			renderer.lightmapScaleOffset = new Vector4(0.5f, 0.5f, 0.1f, 0.2f);
			Build.Add<TextureExporterImporter>(prefab, ("path", "Maps/"), ("shadowIntensity", 1.5f), ("renderQueue", true));
		}
		// Captured in the editor, then rebuilt when the object wakes.
		prefab.GetComponent<TextureExporterImporter>().GetMyLightMapData();
		GameObject wall = UnityEngine.Object.Instantiate(prefab);

		Material[] built = wall.GetComponent<MeshRenderer>().sharedMaterials;
		Assert.Equal(2, built.Length);
		// Each source material gets a replacement on the shadow mask shader that keeps its main
		// texture, normal map, scales and offsets.
		Assert.All(built, m => Assert.Equal("Mobile/DiffuseShadowMask", m.shader.name));
		Assert.All(built, m => Assert.Same(lightMap, m.GetTexture("_ShadowTex")));
		Assert.Equal(new Vector2(0.5f, 0.5f), built[0].GetTextureScale("_ShadowTex"));
		Assert.Equal(new Vector2(0.1f, 0.2f), built[1].GetTextureOffset("_ShadowTex"));
		Assert.Same(first.mainTexture, built[0].mainTexture);
		Assert.Same(normals, built[0].GetTexture("_BumpMap"));
		Assert.Equal(new Vector2(2, 3), built[0].GetTextureScale("_BumpMap"));
		Assert.Equal(new Vector2(0.5f, 0.25f), built[1].GetTextureOffset("_MainTex"));
		Assert.Equal(1.5f, built[1].GetFloat("_ShadowIntensity"));
		// With renderQueue true the rebuilt materials draw at 3000, and ChangeRenderQueue below
		// puts them back to 2000.
		Assert.Equal(3000, built[1].renderQueue);

		wall.GetComponent<TextureExporterImporter>().ChangeRenderQueue();
		Assert.Equal(2000, built[1].renderQueue);
		// The prefab keeps its own materials, so the rebuild touched only the copy.
		Assert.Same(first, prefab.GetComponent<MeshRenderer>().sharedMaterials[0]);

		// With no light map kept, the object loads it by its name when it wakes.
		prefab.GetComponent<TextureExporterImporter>().myLightMap = null;
		Assert.Same(lightMap, UnityEngine.Object.Instantiate(prefab).GetComponent<MeshRenderer>().sharedMaterials[0].GetTexture("_ShadowTex"));
	}

	[Fact]
	public void ReassignShaderGivesEachRendererItsOwnMaterialOnTheBuildsShader()
	{
		Shader old = Shader.Register("Custom/Ring", "_MainTex");
		var shared = new Material(old) { name = "Ring" };
		GameObject ring = Build.Obj("Ring");
		Build.Add<MeshRenderer>(ring).sharedMaterial = shared;
		GameObject boxer = Build.Obj("Boxer");
		Build.Add<SkinnedMeshRenderer>(boxer).sharedMaterial = shared;
		// Registering the same name again gives a newer shader object for it, so old is now out of
		// date.
		Shader current = Shader.Register("Custom/Ring", "_MainTex", "_Color");

		Build.Add<ReassignShader>(ring);
		Build.Add<ReassignShader>(boxer);

		Assert.Same(current, ring.GetComponent<MeshRenderer>().sharedMaterial.shader);
		Assert.Same(current, boxer.GetComponent<SkinnedMeshRenderer>().sharedMaterial.shader);
		// Each renderer gets its own new material on the current shader, while the shared one
		// keeps the old shader for any other users.
		Assert.NotSame(shared, ring.GetComponent<MeshRenderer>().sharedMaterial);
		Assert.Same(old, shared.shader);
	}

	#endregion

	[Fact]
	public void CanvasGroupSwitcherCountsTheGroupsAndEndsAFadeStoppedByDisabling()
	{
		GameObject panels = Build.Obj("Panels");
		Build.Obj("Title", panels);
		CanvasGroup energy = Build.Add<CanvasGroup>(Build.Obj("Energy", panels));
		CanvasGroup money = Build.Add<CanvasGroup>(Build.Obj("Money", panels));
		var switcher = panels.AddComponent<CanvasGroupSwitcher>();
		// Title has no CanvasGroup, so only Energy and Money count, as indices 0 and 1; the first
		// starts shown and the other hidden.
		Assert.Equal((1f, 0f), (energy.alpha, money.alpha));
		switcher.SwitchToCanvasGroup(1);
		// With no duration the switch is immediate and makes the shown group interactable.
		Assert.Equal((0f, 1f, true), (energy.alpha, money.alpha, money.interactable));

		// Disabled halfway through a fade, the switch ends at once, and the next one is taken.
		switcher.SwitchToCanvasGroup(0, 1f);
		Engine.Run(0.5f);
		panels.SetActive(false);
		panels.SetActive(true);
		// Re-enabling finishes the stopped fade at its target, with group 0 fully shown and
		// interactable.
		Assert.Equal((0, 1f, true), (switcher.ActiveIndex, energy.alpha, energy.interactable));
		switcher.SwitchToCanvasGroup(1);
		Assert.Equal((0f, 1f, true), (energy.alpha, money.alpha, money.interactable));
	}

	[Fact]
	public void IdentityModeSelectorSetsTheModeThenLoadsTheNextScene()
	{
		Engine.RegisterScene("Next", () => { });
		Engine.RegisterScene("Other", () => { });
		var selector = Build.Add<IdentityModeSelector>(Build.Obj("Selector"), ("nextSceneName", "Next"));
		selector.OnAuthenticatedClick();
		Engine.Frame();
		// After one frame the next scene is active and the player is not a guest.
		Assert.Equal("Next", Engine.ActiveScene);
		Assert.False(IdentityManager.Instance.IsGuest);

		selector = Build.Add<IdentityModeSelector>(Build.Obj("Selector"), ("nextSceneName", "Other"));
		// A second selector's guest click sets guest mode and loads that selector's own scene.
		selector.OnGuestClick();
		Engine.Frame();
		Assert.True(IdentityManager.Instance.IsGuest);
		Assert.Equal("Other", Engine.ActiveScene);
	}
}
