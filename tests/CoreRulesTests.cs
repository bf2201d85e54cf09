/*
 * Calls the identity layer, Localization and the Extensions helpers directly, without starting the
 * game. xUnit builds a new instance per test, so the constructor gives each test a reset engine, a
 * fresh temporary persistent data path and sign-in allowed. Dispose puts English back, resets the
 * engine and deletes the folder. Loads turns each load ending into a string, so a whole sequence
 * of loads is compared in one assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Extensions.ObservedValue;
using Extensions.System;
using IberianSystem;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The identity layer, Localization and the Extensions rules.
/// </summary>
public class CoreRulesTests : IDisposable
{
	/// <summary>
	/// A new GUID per instance keeps each test's save files apart.
	/// </summary>
	private readonly string dataPath = Path.Combine(Path.GetTempPath(), "core-rules-" + Guid.NewGuid().ToString("N"));

	public CoreRulesTests()
	{
		Engine.Reset();
		Engine.PersistentDataPath = dataPath;
		Directory.CreateDirectory(dataPath);
		// The flag is static, so a value set by an earlier test must not carry over.
		UM_GameServiceManager.RefuseSignIn = false;
	}

	public void Dispose()
	{
		// CurrentLanguage is static; restoring English keeps later lookups as they expect.
		Localization.CurrentLanguage = "en";
		Engine.Reset();
		Directory.Delete(dataPath, true);
	}

	/// <summary>
	/// Records every ending of a load.
	/// </summary>
	private static List<string> Loads(IdentityManager identity)
	{
		var results = new List<string>();
		identity.OnEmptyGameLoad += () => results.Add("empty");
		identity.OnGameLoadFail += message => results.Add("fail");
		identity.OnGameLoadSuccess += data => results.Add("money " + ((SavedData)data).money);
		return results;
	}

	[Fact]
	public void GuestSavesOnTheDeviceAndLoadsItBack()
	{
		IdentityManager identity = IdentityManager.Instance;
		identity.InitializeAsGuest();
		bool loggedIn = false;
		identity.OnLogInSuccess += () => loggedIn = true;
		identity.LogIn();
		string guestId = identity.UserId;
		List<string> loads = Loads(identity);

		// The first load finds nothing (empty), the load after Save returns 1234, and a file that
		// is not a save ends in the failure event.
		identity.Load(typeof(SavedData));
		identity.Save(new SavedData { money = 1234 });
		identity.Load(typeof(SavedData));
		File.WriteAllText(Path.Combine(dataPath, "guest_save.xml"), "not a save");
		identity.Load(typeof(SavedData));

		Assert.True(loggedIn && identity.IsGuest);
		Assert.Equal(new[] { "empty", "money 1234", "fail" }, loads);

		// The guest id stays with the device across restarts.
		Engine.Reset();
		// After the reset the manager is a new instance, yet on the same data path it reads back
		// the same guest id.
		Engine.PersistentDataPath = dataPath;
		Assert.NotSame(identity, IdentityManager.Instance);
		IdentityManager.Instance.InitializeAsGuest();
		Assert.Equal(guestId, IdentityManager.Instance.UserId);
	}

	[Fact]
	public void AuthenticatedSavesInTheCloudAndFailsWhenSignInIsRefused()
	{
		IdentityManager identity = IdentityManager.Instance;
		identity.InitializeAsAuthenticated();
		string failure = null;
		identity.OnLogInFail += message => failure = message;
		List<string> loads = Loads(identity);

		// A refused sign-in makes the next load fail. Once sign-in is allowed, the cloud starts
		// empty and then returns what was saved.
		UM_GameServiceManager.RefuseSignIn = true;
		identity.LogIn();
		identity.Load(typeof(SavedData));
		UM_GameServiceManager.RefuseSignIn = false;
		identity.Load(typeof(SavedData));
		identity.Save(new SavedData { money = 77 });
		identity.Load(typeof(SavedData));

		Assert.NotNull(failure);
		Assert.Equal(new[] { "fail", "empty", "money 77" }, loads);
		Assert.False(identity.IsGuest);
	}

	[Fact]
	public void LocalizationSwitchesLanguageAndFallsBackToTheKey()
	{
		Localization.Initialize();
		var changes = new List<string>();
		Action<string> listener = changes.Add;
		Localization.OnLanguageChanged += listener;
		Localization.CurrentLanguage = "es";
		// Removed after one change, so exactly one "es" is recorded.
		Localization.OnLanguageChanged -= listener;

		Assert.Equal(new[] { "es" }, changes);
		Assert.Equal("Aceptar", Localization.GetString("UI.Button.OK"));
		Assert.Equal("OK", Localization.GetString("en", "UI.Button.OK"));
		Assert.Contains("Google Play", Localization.GetStringFormatted("en", "Popup.WantToConnectAuth.Caption", "Google Play"));
		// An unknown key comes back as itself.
		Assert.Equal("No.Such.Key", Localization.GetString("No.Such.Key"));
	}

	[Fact]
	public void ExtensionRules()
	{
		// Mod never returns a negative: -1 gives 4 and -5 gives 0.
		Assert.Equal(4, (-1).Mod(5));
		Assert.Equal(0, (-5).Mod(5));
		Assert.Equal(2, 7.Mod(5));
		Assert.Equal(10, 12.ClampTo(0, 10));
		Assert.Equal(0, (-3).ClampTo(0, 10));
		Assert.Equal(0, (-3).ClampToPositive());
		Assert.Equal("Rocky", "rOCKY".ToRegularCase());
		Assert.Equal(new[] { "Kid", "Rocky" }, "  Kid \t Rocky ".SplitWords());
		Assert.Empty("   ".SplitWords());
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", StringExtensions.MD5AsString("abc"));
		// The input is verbatim. \n, \t, \" and \\ become a newline, a tab, a quote and one
		// backslash, while the unknown \x keeps its backslash.
		Assert.Equal("a\nb\t\"c\\d\\x", @"a\nb\t\""c\\d\x".UnescapeBasic());
		Assert.Equal(new[] { 0, 1, 5 }, new[] { 0, 1 }.AppendAndReturn(5));
		// One day after the epoch is 86400000 milliseconds.
		Assert.Equal(86400000L, new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc).ToUnixMillisecs());
	}

	[Fact]
	public void ObservedValueRaisesOnlyOnChange()
	{
		var value = new ObservedValue<int>(3);
		int raised = 0;
		value.OnValueChanged += () => raised++;
		// Setting the value it already holds raises nothing; only the change from 3 to 4 counts.
		value.Value = 3;
		value.Value = 4;
		value.Value = 4;
		Assert.Equal(1, raised);
		Assert.Equal(4, value.Value);
	}
}
