/*
 * Drives AdMob banner and interstitial ads through the GoogleMobileAd plugin. Awake registers the
 * ad units and interstitial callbacks and creates a hidden banner. AdController later calls
 * Initialization to request the first interstitial, and each closed interstitial requests the next
 * one. Failed loads are retried when the app regains focus, and ads are skipped when Shop turns
 * them off or on levels 1 to 5 and -20.
 */
using UnityEngine;

public class AdmobController : Listener
{
	public static AdmobController instance{get; private set;}
	
	private GoogleMobileAdBanner banner;
	private bool interstitialLoaded;
	private bool bannerFailed;
	public Shop shop;
	private bool interstitialFailed;
	private string eventLog = string.Empty;
	public override void Awake()
	{
		base.Awake();
		instance = this;
		
		GoogleMobileAd.SetBannersUnitID("ca-app-pub-0000000000000000/0000000000", "ca-app-pub-0000000000000000/0000000001",string.Empty);
		GoogleMobileAd.SetInterstisialsUnitID("ca-app-pub-0000000000000000/0000000002","ca-app-pub-0000000000000000/0000000003",string.Empty);
		GoogleMobileAd.Init();
		GoogleMobileAd.OnInterstitialLoaded = OnInterstitialLoaded;
		GoogleMobileAd.OnInterstitialClosed = OnInterstitialClosed;
		GoogleMobileAd.OnInterstitialFailedLoading = OnInterstitialFailedLoading;
		CreateBanner();
	}
	public void Initialization()
	{
		LoadNext();
	}
	private void CreateBanner()
	{
		print("CreateBanner");
		banner = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter,GADBannerSize.SMART_BANNER);
		banner.OnFailedLoadingAction = OnBannerFailedLoading;
		banner.OnLoadedAction = OnBannerLoaded;
		// The banner stays hidden after loading until ShowBanner calls Show.
		banner.ShowOnLoad = false;
	}
	private void OnInterstitialFailedLoading()
	{
		print("OnInterstitialFailedLoading");
		interstitialLoaded = false;
		interstitialFailed = true;
	}
	private void OnBannerFailedLoading(GoogleMobileAdBanner b)
	{
		print("OnBannerFailedLoading");
		bannerFailed = true;
		eventLog += " OnBannerFailedLoading";
	}
	private void OnBannerLoaded(GoogleMobileAdBanner b)
	{
		print("OnBannerLoaded");
		bannerFailed = false;
		eventLog += " OnBannerLoaded";
	}
	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	private void OnInterstitialLoaded()
	{
		interstitialFailed = false;
		// When start is at least 1, the game has not started and the first move is pending, the ad
		// is shown at once. Both flags are then flipped so this happens only once.
		if(AdController.instance.info.start >= 1 && !GUIController.instance.started && GUIController.instance.firstMove)
		{		
			GUIController.instance.started = true;
			GUIController.instance.firstMove = false;
			// Returning here leaves interstitialLoaded false, so WithDelay will not show this ad.
			if(!shop.show_ads) return;
			GoogleMobileAd.ShowInterstitialAd();
		}
		interstitialLoaded = true;
	}
	private void OnInterstitialClosed()
	{
		// A fresh interstitial is requested as soon as one closes.
		LoadNext();
		eventLog += " OnBannerClosed";
	}
	private void OnApplicationFocus(bool focusStatus) 
	{
		if(focusStatus && shop.show_ads)
		{
			if(interstitialFailed && GoogleMobileAd.IsInited)
				LoadNext();
			if(bannerFailed)
			{
				banner.Hide();
				banner.OnFailedLoadingAction = null;
				banner.OnLoadedAction = null;
				banner = null;
				bannerFailed = false;
				// Callbacks are detached before the failed banner is dropped, so its late events
				// no longer reach this class. A new banner is built one second later, invoked by
				// name, so the string must match CreateBanner.
				Invoke("CreateBanner",1.0f);
			}
		}
	}
	private void LoadNext()
	{
		print("LoadNext()");
		if(!Shop.instance.show_ads)	return;
		GoogleMobileAd.LoadInterstitialAd();
	}
	
	public void ShowInterstitial()
	{
		Invoke("WithDelay",0.2f);
	}
	private void WithDelay()
	{
		print("ShowInterstitialAd");
		if(!shop.show_ads) return;
		// && binds tighter than ||, so levels 1 to 5 and level -20 skip the ad. Levels 6 and 0 go
		// on to the loaded check.
		if(GameController.instance.current_level < 6 && GameController.instance.current_level > 0 || GameController.instance.current_level == -20)
			return ;
		Debug.Log("ADMOB");
		if(interstitialLoaded)
		{
			eventLog += " Show";
			GoogleMobileAd.ShowInterstitialAd();
		}
	}
	public void ShowBanner()
	{
		if(!shop.show_ads) return;
		if(GameController.instance.current_level < 6 && GameController.instance.current_level > 0 || GameController.instance.current_level == -20)
			return ;
		try
		{
		if (banner != null)
			if(banner.IsLoaded)
			{
				print("banner.Show()");
				banner.Show();
			}
		}
		catch{}
	}
	public void HideBanner()
	{
		print("banner.Hide()");
		try
		{
			if (banner != null)
				banner.Hide();
		}
		catch{}
	}
	public void DestroyAdmobBanner()
	{
		if (banner != null)
			banner.Hide();
	}
}
