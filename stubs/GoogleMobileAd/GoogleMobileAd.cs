// Stand-in for the GoogleMobileAd (AdMob) plugin: interstitials load and show, banners load,
// show and hide; nothing is drawn. Loads finish at a later frame (Engine.Post).
// LoadInterstitialAd -> OnInterstitialLoaded; ShowInterstitialAd on a loaded interstitial counts
// it ("interstitial shown") and at a later frame calls OnInterstitialClosed (the ad is used up;
// showing with none loaded only records "interstitial not ready").
// Test-facing: GoogleMobileAd.Calls (every call, in order), GoogleMobileAd.InterstitialsShown,
// GoogleMobileAd.Banners (every banner created), GoogleMobileAd.BannerShown (any banner shown now),
// GoogleMobileAdBanner.IsShown / ShowCount. Everything resets on Engine.Cleared.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize
{
	SMART_BANNER
}

public static class GoogleMobileAd
{
	public static Action OnInterstitialLoaded;
	public static Action OnInterstitialClosed;
	public static Action OnInterstitialFailedLoading;

	public static List<string> Calls = new List<string>();
	public static int InterstitialsShown;
	public static List<GoogleMobileAdBanner> Banners = new List<GoogleMobileAdBanner>();

	static bool inited;
	static bool interstitialReady;

	static GoogleMobileAd()
	{
		Engine.Cleared += Reset;
	}

	static void Reset()
	{
		OnInterstitialLoaded = null;
		OnInterstitialClosed = null;
		OnInterstitialFailedLoading = null;
		Calls = new List<string>();
		InterstitialsShown = 0;
		Banners = new List<GoogleMobileAdBanner>();
		inited = false;
		interstitialReady = false;
	}

	internal static void Record(string call)
	{
		Calls.Add(call);
		Debug.Log("GoogleMobileAd: " + call);
	}

	public static bool IsInited
	{
		get { return inited; }
	}

	/// <summary>Whether any created banner is on screen now.</summary>
	public static bool BannerShown
	{
		get { return Banners.Exists(b => b.IsShown); }
	}

	public static void SetBannersUnitID(string androidUnitId, string iosUnitId, string wp8UnitId)
	{
		Record("SetBannersUnitID " + androidUnitId);
	}

	public static void SetInterstisialsUnitID(string androidUnitId, string iosUnitId, string wp8UnitId)
	{
		Record("SetInterstisialsUnitID " + androidUnitId);
	}

	public static void Init()
	{
		inited = true;
		Record("Init");
	}

	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner(Banners.Count + 1, anchor, size);
		Banners.Add(banner);
		Record("CreateAdBanner " + banner.id + " " + anchor + " " + size);
		Engine.Post(banner.FinishLoading);
		return banner;
	}

	public static void LoadInterstitialAd()
	{
		Record("LoadInterstitialAd");
		Engine.Post(() =>
		{
			interstitialReady = true;
			Record("interstitial loaded");
			OnInterstitialLoaded?.Invoke();
		});
	}

	public static void ShowInterstitialAd()
	{
		if (!interstitialReady)
		{
			Record("interstitial not ready");
			return;
		}
		interstitialReady = false;
		InterstitialsShown++;
		Record("interstitial shown");
		Engine.Post(() =>
		{
			Record("interstitial closed");
			OnInterstitialClosed?.Invoke();
		});
	}
}

public class GoogleMobileAdBanner
{
	public Action<GoogleMobileAdBanner> OnFailedLoadingAction;
	public Action<GoogleMobileAdBanner> OnLoadedAction;

	/// <summary>Show at once when loaded (default true, as the SDK does).</summary>
	public bool ShowOnLoad = true;

	public readonly int id;
	public readonly TextAnchor anchor;
	public readonly GADBannerSize size;

	bool loaded;
	bool shown;
	/// <summary>How many times Show() put this banner on screen.</summary>
	public int ShowCount;

	internal GoogleMobileAdBanner(int id, TextAnchor anchor, GADBannerSize size)
	{
		this.id = id;
		this.anchor = anchor;
		this.size = size;
	}

	public bool IsLoaded
	{
		get { return loaded; }
	}

	public bool IsShown
	{
		get { return shown; }
	}

	internal void FinishLoading()
	{
		loaded = true;
		GoogleMobileAd.Record("banner " + id + " loaded");
		if (ShowOnLoad)
			Show();
		OnLoadedAction?.Invoke(this);
	}

	public void Show()
	{
		shown = true;
		ShowCount++;
		GoogleMobileAd.Record("banner " + id + " shown");
	}

	public void Hide()
	{
		shown = false;
		GoogleMobileAd.Record("banner " + id + " hidden");
	}
}
