using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// What the tests share: data folders, waiting on what `show` prints or on a condition, and a
/// start from the main menu of a returning player.
/// </summary>
public static class Play
{
	private static string unnamed;
	private static string named;

	public static string NewDataFolder()
	{
		return Path.Combine(Path.GetTempPath(), "boxing-" + Guid.NewGuid().ToString("N"));
	}

	/// <summary>
	/// Waits in steps of half a second until `show` prints the text; returns that output.
	/// </summary>
	public static string WaitFor(string text, float seconds = 30f)
	{
		string shown = HostGame.Execute("show");
		for(float waited = 0f; !shown.Contains(text) && waited < seconds; waited += 0.5f)
		{
			HostGame.Execute("wait 0.5");
			shown = HostGame.Execute("show");
		}
		Assert.Contains(text, shown);
		return shown;
	}

	/// <summary>
	/// Runs frames until the condition holds (at most the given seconds).
	/// </summary>
	public static void Until(Func<bool> condition, float seconds = 60f)
	{
		for(float waited = 0f; !condition(); waited += 1f / 60f)
		{
			Assert.True(waited < seconds, "timed out");
			Engine.Frame();
		}
	}

	/// <summary>
	/// The last live object of that name that is active in the hierarchy.
	/// </summary>
	public static GameObject Find(string name)
	{
		return Engine.AllObjects().Last(o => o.name == name && o.activeInHierarchy);
	}

	/// <summary>
	/// The last live component of that type.
	/// </summary>
	public static T Live<T>() where T : Component
	{
		return Engine.AllObjects().Select(o => o.GetComponent<T>()).Last(c => c != null);
	}

	/// <summary>
	/// A first start on a new folder (English, device storage or the cloud), answered up to the main
	/// menu's tutorial offer.
	/// </summary>
	public static string FirstStart(string folder, bool cloud = false)
	{
		HostGame.Setup(new HostSettings { DataPath = folder });
		WaitFor("Choose your language");
		HostGame.Execute("press LanguageMode.EngClick");
		WaitFor("remove the ads");
		HostGame.Execute("press AdsMode.AdsClick");
		WaitFor("in the cloud");
		HostGame.Execute(cloud ? "press StorageMode.YesClick" : "press StorageMode.NoClick");
		return WaitFor("popups: GoTutorialPopUp");
	}

	/// <summary>
	/// Starts on a copy of a data folder made once by a first start with the tutorial skipped (and,
	/// when named, the boxer named "Rocky" and the game rated at the next start, so that the rate-me
	/// popup no longer opens), on that platform; returns the folder once the main menu shows, the
	/// guest's offer to connect to the cloud answered "Later".
	/// </summary>
	public static string StartReturning(bool name = true, RuntimePlatform platform = RuntimePlatform.Android)
	{
		if((name ? named : unnamed) == null)
		{
			string folder = NewDataFolder();
			FirstStart(folder);
			HostGame.Execute("press GoTutorialPopUp.OnClickDodge");
			HostGame.Execute("press GoTutorialPopUp.OnClickDodgeTutorialWarining");
			WaitFor("popups: CharacterNamePopup");
			if(name)
			{
				HostGame.Execute("type Rocky");
				HostGame.Execute("wait 0.1");
				HostGame.Execute("press CharacterNamePopup.OnClickStart");
				HostGame.Setup(new HostSettings { DataPath = folder });
				WaitFor("popups: RateMePopup, YesNoPopup");
				HostGame.Execute("press YesNoPopup.CancelButtonAction");
				HostGame.Execute("press RateMePopup.Accept");
				HostGame.Execute("wait 1");
				named = folder;
			}
			else
				unnamed = folder;
		}
		string template = name ? named : unnamed;
		string data = NewDataFolder();
		foreach(string file in Directory.GetFiles(template, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(data, Path.GetRelativePath(template, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		HostGame.Setup(new HostSettings { DataPath = data, Platform = platform });
		WaitFor("YesNoPopup");
		HostGame.Execute("press YesNoPopup.CancelButtonAction");
		WaitFor("screen: MainScreen");
		return data;
	}

	/// <summary>
	/// Presses each button in turn as the player does, waiting a second after each for the screen
	/// change it may start; returns what the last press printed.
	/// </summary>
	public static string Press(params string[] commands)
	{
		string printed = "";
		foreach(string command in commands)
		{
			printed = HostGame.Execute("press " + command);
			HostGame.Execute("wait 1");
		}
		return printed;
	}

	/// <summary>
	/// Plays the fight that is starting to its end: the player takes the given damage, then the loser's
	/// health goes to 0 through the game's own damage call and the count runs out.
	/// </summary>
	public static void Fight(bool win, float damage = 0f)
	{
		WaitFor("scene: FightScene");
		WaitFor("Round: 1");
		CharacterInstantiator.me.CpuInputs.GetComponent<CPUInputs>().StopCpu();
		HealthBehaviour loser = (win ? CharacterInstantiator.me.Enemy : CharacterInstantiator.me.Player).Health;
		CharacterInstantiator.me.Player.Health.SubtractHealth(damage);
		loser.SubtractHealth(loser.CurrentHealth);
		WaitFor("EXP. POINTS", 40f);
	}

	/// <summary>
	/// Changes the save of the running game (before a screen reads it), as a saved game with those
	/// values would.
	/// </summary>
	public static SavedData Saved => GameManager.Instance.SavedData;
}
