// Stands in for the ad networks: Unity Ads (UnityEngine.Advertisements) and the Google Mobile Ads plug-in
// (GoogleMobileAd). No network is reached and nothing is paid; an ad stays on show until the host says how it
// ended through AdStandIn.End.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.StandIn;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	/// <summary>
	/// Unity Ads: every named placement is ready once initialized (an empty name is no placement).
	/// </summary>
	public static class Advertisement
	{
		internal static bool initialized;
		internal static ShowOptions showing;

		static Advertisement()
		{
			Engine.OnReset(() =>
			{
				initialized = false;
				showing = null;
			});
		}

		public static void Initialize(string gameId)
		{
			initialized = true;
		}

		public static bool isShowing
		{
			get { return AdStandIn.Showing != null && !AdStandIn.Showing.StartsWith(AdStandIn.GooglePrefix); }
		}

		public static bool IsReady(string placementId)
		{
			return initialized && !string.IsNullOrEmpty(placementId);
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			if(!initialized || AdStandIn.Showing != null)
			{
				showOptions?.resultCallback?.Invoke(ShowResult.Failed);
				return;
			}
			showing = showOptions;
			AdStandIn.Begin(placementId);
		}
	}

	/// <summary>
	/// The host's side of the ads: which ad is on show, and how it ends.
	/// </summary>
	public static class AdStandIn
	{
		internal const string GooglePrefix = "google:";

		/// <summary>
		/// The placement on show: a Unity Ads placement, or "google:interstitial" / "google:rewarded"; null
		/// when none.
		/// </summary>
		public static string Showing { get; private set; }

		static AdStandIn()
		{
			Engine.OnReset(() => Showing = null);
		}

		internal static void Begin(string placement)
		{
			Showing = placement;
			Debug.Log("Ad on show: " + placement);
		}

		/// <summary>
		/// Ends the ad on show: Unity Ads gets the result; a Google rewarded video that finished pays
		/// OnRewarded, then closes.
		/// </summary>
		public static void End(ShowResult result)
		{
			string placement = Showing;
			if(placement == null)
				return;
			Showing = null;
			Debug.Log("Ad ended: " + placement + " " + result);
			if(placement == GooglePrefix + "rewarded")
			{
				if(result == ShowResult.Finished)
					GoogleMobileAd.Rewarded();
				GoogleMobileAd.Closed();
			}
			else if(!placement.StartsWith(GooglePrefix))
			{
				ShowOptions options = Advertisement.showing;
				Advertisement.showing = null;
				options?.resultCallback?.Invoke(result);
			}
		}
	}
}

public enum GADBannerSize
{
	SMART_BANNER
}

public interface GoogleMobileAdBanner
{
	int id { get; }
}

/// <summary>
/// The Google Mobile Ads plug-in: loads succeed at once; shown ads wait for AdStandIn.End; banners are kept by id.
/// </summary>
public static class GoogleMobileAd
{
	private class Banner : GoogleMobileAdBanner
	{
		public int id { get; set; }
	}

	private static readonly Dictionary<int, GoogleMobileAdBanner> banners = new Dictionary<int, GoogleMobileAdBanner>();
	private static int nextBannerId;

	static GoogleMobileAd()
	{
		Engine.OnReset(Clear);
	}

	/// <summary>
	/// The ids of the banners that exist now (for the tests).
	/// </summary>
	public static IEnumerable<int> BannerIds
	{
		get { return banners.Keys; }
	}

	public static event Action<string, int> OnRewarded = (type, amount) => { };
	public static event Action OnRewardedVideoAdClosed = () => { };
	public static event Action OnRewardedVideoLoaded = () => { };

	public static void Init()
	{
	}

	public static void LoadInterstitialAd()
	{
	}

	public static void ShowInterstitialAd()
	{
		if(AdStandIn.Showing == null)
			AdStandIn.Begin(AdStandIn.GooglePrefix + "interstitial");
	}

	public static void LoadRewardedVideo()
	{
		OnRewardedVideoLoaded();
	}

	public static void ShowRewardedVideo()
	{
		if(AdStandIn.Showing == null)
			AdStandIn.Begin(AdStandIn.GooglePrefix + "rewarded");
	}

	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		var banner = new Banner { id = ++nextBannerId };
		banners[banner.id] = banner;
		Debug.Log("Banner shown: " + banner.id);
		return banner;
	}

	public static void DestroyBanner(int id)
	{
		if(banners.Remove(id))
			Debug.Log("Banner hidden: " + id);
	}

	internal static void Rewarded()
	{
		OnRewarded("reward", 1);
	}

	internal static void Closed()
	{
		OnRewardedVideoAdClosed();
	}

	private static void Clear()
	{
		banners.Clear();
		nextBannerId = 0;
		OnRewarded = (type, amount) => { };
		OnRewardedVideoAdClosed = () => { };
		OnRewardedVideoLoaded = () => { };
	}
}
