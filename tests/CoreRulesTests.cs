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
/// The identity layer, Localization, the Extensions rules and the managers' Singleton base.
/// </summary>
public class CoreRulesTests : IDisposable
{
	private readonly string dataPath = Path.Combine(Path.GetTempPath(), "core-rules-" + Guid.NewGuid().ToString("N"));

	public CoreRulesTests()
	{
		Engine.Reset();
		Engine.PersistentDataPath = dataPath;
		Directory.CreateDirectory(dataPath);
		UM_GameServiceManager.RefuseSignIn = false;
	}

	public void Dispose()
	{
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

		identity.Load(typeof(SavedData));
		identity.Save(new SavedData { money = 1234 });
		identity.Load(typeof(SavedData));
		File.WriteAllText(Path.Combine(dataPath, "guest_save.xml"), "not a save");
		identity.Load(typeof(SavedData));

		Assert.True(loggedIn && identity.IsGuest && identity.IsLoggedIn());
		Assert.Equal(new[] { "empty", "money 1234", "fail" }, loads);

		// The guest id stays with the device across restarts.
		Engine.Reset();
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
	public void SwitchToAuthenticatedKeepsTheMoreValuableSave()
	{
		IdentityManager identity = IdentityManager.Instance;
		identity.InitializeAsAuthenticated();
		identity.Save(new SavedData { money = 500 });
		identity.InitializeAsGuest();
		identity.Save(new SavedData { money = 100 });
		var results = new List<object>();
		identity.OnSwitchComplete += data => results.Add(data == null ? "current" : "cloud " + ((SavedData)data).money);
		identity.OnSwitchFail += message => results.Add("fail");

		identity.SwitchToAuthenticated(typeof(SavedData));
		identity.calculateGameValue = data => ((SavedData)data).money;
		Engine.Run(0.1f);
		Assert.Equal(new object[] { "cloud 500" }, results);
		Assert.False(identity.IsGuest);

		identity.InitializeAsGuest();
		identity.Save(new SavedData { money = 900 });
		identity.SwitchToAuthenticated(typeof(SavedData));
		Engine.Run(0.1f);
		Assert.Equal(new object[] { "cloud 500", "current" }, results);

		identity.InitializeAsGuest();
		UM_GameServiceManager.Instance.Disconnect();
		UM_GameServiceManager.RefuseSignIn = true;
		identity.SwitchToAuthenticated(typeof(SavedData));
		Engine.Run(0.1f);
		Assert.Equal("fail", results[2]);
		Assert.True(identity.IsGuest);
	}

	[Fact]
	public void LocalizationSwitchesLanguageAndFallsBackToTheKey()
	{
		Localization.Initialize();
		var changes = new List<string>();
		Action<string> listener = changes.Add;
		Localization.OnLanguageChanged += listener;
		Localization.CurrentLanguage = "es";
		Localization.OnLanguageChanged -= listener;

		Assert.Equal(new[] { "es" }, changes);
		Assert.Equal("Aceptar", Localization.GetString("UI.Button.OK"));
		Assert.Equal("OK", Localization.GetString("en", "UI.Button.OK"));
		Assert.Contains("Google Play", Localization.GetStringFormatted("en", "Popup.WantToConnectAuth.Caption", "Google Play"));
		Assert.Equal("No.Such.Key", Localization.GetString("No.Such.Key"));
	}

	[Fact]
	public void ExtensionRules()
	{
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
		Assert.Equal("a\nb\t\"c\\d\\x", @"a\nb\t\""c\\d\x".UnescapeBasic());
		Assert.Equal(new[] { 0, 1, 5 }, new[] { 0, 1 }.AppendAndReturn(5));
		Assert.Equal(86400000L, new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc).ToUnixMillisecs());
	}

	[Fact]
	public void ObservedValueRaisesOnlyOnChange()
	{
		var value = new ObservedValue<int>(3);
		int raised = 0;
		value.OnValueChanged += () => raised++;
		value.Value = 3;
		value.Value = 4;
		value.Value = 4;
		Assert.Equal(1, raised);
		Assert.Equal(4, value.Value);
	}

	[Prefab("Test/PrefabbedManager", true)]
	public class PrefabbedManager : Singleton<PrefabbedManager>
	{
		public int marker;
	}

	public class PlainManager : Singleton<PlainManager>
	{
	}

	[Fact]
	public void SingletonComesFromItsPrefabAndForgetsADestroyedInstance()
	{
		using (Engine.AssetScope())
		{
			GameObject asset = new GameObject("PrefabbedManager");
			asset.AddComponent<PrefabbedManager>().marker = 7;
			Engine.RegisterResource("Test/PrefabbedManager", asset);
		}
		Engine.RegisterScene("Empty", () => { });

		PrefabbedManager first = PrefabbedManager.Instance;
		Engine.LoadScene("Empty");
		Assert.Same(first, PrefabbedManager.Instance);
		Assert.Equal(7, first.marker);
		Assert.Equal("PrefabbedManager(Clone)", first.name);

		UnityEngine.Object.Destroy(first.gameObject);
		Engine.Frame();
		PrefabbedManager second = PrefabbedManager.Instance;
		Assert.True(first == null);
		Assert.NotSame(first, second);
		Assert.Equal(7, second.marker);

		Assert.Equal("PlainManager", PlainManager.Instance.gameObject.name);
	}
}
