/*
 * Drives the Preloader from the logo through the language, ads and storage panels to the main
 * menu, each test on a new data folder. AnswerPanels waits for each prompt in the chosen language
 * and returns the live BundleManager, so its progress labels can be read once loading ends. The
 * returning-player test restarts on the same folder and compares cache write times to show that
 * nothing is downloaded again. The last test points the content at a missing folder, then repoints
 * the three managers before retrying.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The start (jobs 1-3): a new player through the Preloader's panels to the main menu, a
/// returning player, and an unreachable content folder.
/// </summary>
public class StartTests
{
	/// <summary>
	/// Logo, then the language, ads and storage panels answered; returns the bundle manager once
	/// the download has started.
	/// </summary>
	private static BundleManager AnswerPanels(string languageMethod)
	{
		Assert.Contains("scene: Logo", HostGame.Execute("show"));
		Play.WaitFor("Choose your language");
		HostGame.Execute("press LanguageMode." + languageMethod);
		// Only "EspClick" switches the awaited prompts to Spanish; any other method waits for the
		// English ones.
		bool spanish = languageMethod == "EspClick";
		Play.WaitFor(spanish ? "quita los anuncios" : "remove the ads");
		HostGame.Execute("press AdsMode.AdsClick");
		Play.WaitFor(spanish ? "en la nube" : "in the cloud");
		HostGame.Execute("press StorageMode.NoClick");
		Play.WaitFor(spanish ? "Descargando" : "Downloading");
		// The first live BundleManager is kept so its labels can still be read after the download
		// finishes.
		return Engine.AllObjects().Select(o => o.GetComponent<BundleManager>()).First(m => m != null);
	}

	[Fact]
	public void FirstStartReachesTheMainMenu()
	{
		HostGame.Setup(new HostSettings { DataPath = Play.NewDataFolder() });
		BundleManager bundles = AnswerPanels("EngClick");

		string shown = Play.WaitFor("scene: MainMenu");
		Assert.Equal("100%", Build.Get<TextMeshProUGUI>(bundles, "downloadingPercentage").text);
		// The two labels use different formats: "100%" with no space, "100 %" with one.
		Assert.Equal("100 %", Build.Get<TextMeshProUGUI>(bundles, "loadingPercentage").text);
		Assert.Contains("screen: MainScreen", shown);
		Assert.Contains("GoTutorialPopUp", shown);
		Assert.Contains("10/10", shown);
		Assert.Equal("Ivan", GameManager.Get<BoxerManager>().boxerSet.Boxers[3].CharacterInfo.Name);
	}

	[Fact]
	public void ReturningPlayerGetsTheSaveBackWithoutDownloading()
	{
		string data = Play.NewDataFolder();
		HostGame.Setup(new HostSettings { DataPath = data });
		AnswerPanels("EspClick");
		Play.WaitFor("scene: MainMenu");
		GameManager.Instance.SavedData.money = 1234;
		GameManager.Instance.SavedData.characterName = "Rocky";
		GameManager.Instance.SaveGame();
		HostGame.Execute("quit");
		// Cache write times are recorded after quitting, before the second start.
		var cached = Directory.GetFiles(Path.Combine(data, "cache")).ToDictionary(f => f, File.GetLastWriteTimeUtc);

		HostGame.Setup(new HostSettings { DataPath = data });
		Assert.DoesNotContain("Choose your language", Play.WaitFor("scene: MainMenu"));
		Assert.Equal("es", GameManager.Instance.SavedData.language);
		Assert.Equal(1234, GameManager.Instance.SavedData.money);
		Assert.Equal("Rocky", GameManager.Get<BoxerManager>().boxerSet.Boxers[0].CharacterInfo.Name);
		// The second start leaves all 20 cached files with their old write times, so nothing is
		// downloaded again.
		Assert.Equal(20, cached.Count);
		Assert.All(cached, f => Assert.Equal(f.Value, File.GetLastWriteTimeUtc(f.Key)));
	}

	[Fact]
	public void MissingContentShowsTheErrorAndRetries()
	{
		// The URI ends in "/" so that the bundle path is appended under this folder, which is
		// never created.
		string missing = new Uri(Path.Combine(Play.NewDataFolder(), "content") + "/").AbsoluteUri;
		HostGame.Setup(new HostSettings { DataPath = Play.NewDataFolder(), ContentUri = missing });
		AnswerPanels("EngClick");
		string shown = Play.WaitFor("popups: MessageBoxPopup");
		Assert.Contains("The bundle at uri '" + missing + "boxers/boxer0.bundle' was not cached", shown);

		foreach(UnityEngine.MonoBehaviour manager in new UnityEngine.MonoBehaviour[] { GameManager.Get<BoxerManager>(), GameManager.Get<StageManager>(), GameManager.Get<TrainingStageManager>() })
			Build.Set(manager, "contentBaseUri", HostGame.DefaultContentUri());
		HostGame.Execute("press MessageBoxPopup.Accept");
		Assert.Contains("screen: MainScreen", Play.WaitFor("scene: MainMenu"));
	}
}
