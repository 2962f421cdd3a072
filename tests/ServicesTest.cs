// Shop and purchases, rewarded video, ads and the remote ad settings.
using OnePF;
using UnityEngine;
using Xunit;

public class ServicesTest : GameTest
{
	/// <summary>
	/// Read from the save on every access, so it reflects each purchase as it happens.
	/// </summary>
	static string Gold => DataBase.instance.Get("Gold");

	[Fact]
	public void ShopShowsStorePricesAndUnpaidPurchasesGrantNothing()
	{
		// Starting with zero seconds lets prices go into OpenIAB.Catalogue before any time runs.
		// Engine.Run(2) then lets the shop read them.
		Start(seconds: 0);
		OpenIAB.Catalogue["gold_1000"] = "0.99 USD";
		OpenIAB.Catalogue["gold_5000"] = "3.99 USD";
		Engine.Run(2);
		Send("Main", "OpenShop");
		Assert.Equal("0.99 USD", Scene.Text("coins1k"));
		Assert.Equal("3.99 USD", Scene.Text("coins5k"));

		// None of these purchases is completed. There are three purchaseFailedEvent log lines, the
		// gold and the Ads flag stay the same, and the ads button remains.
		Tap("BuyFreeAds");
		Tap("Buy1000");
		Tap("Buy5000");
		Assert.Equal("750", Gold);
		Assert.Equal("750", Scene.Text("gold"));
		Assert.Equal("true", DataBase.instance.Get("Ads"));
		Assert.True(Scene.Find("BuyFreeAds").activeSelf);
		Assert.Equal(3, Engine.Log.FindAll(l => l.StartsWith("purchaseFailedEvent")).Count);
	}

	[Theory]
	[InlineData("gold_1000", "1750")]
	[InlineData("gold_5000", "5750")]
	public void CompletedGoldPurchaseGrantsGold(string sku, string gold)
	{
		Start();
		Send("Main", "OpenShop");
		// A completed purchase adds its amount to the starting 750, e.g. 750 + 1000 = 1750.
		OpenIAB.CompletePurchase(sku);
		Engine.Run(1);
		Assert.Equal(gold, Gold);
		Assert.Equal(gold, Scene.Text("gold"));
	}

	/// <summary>Bought now, or restored because the store lists the purchase: no ads afterwards,
	/// nor at the next start.</summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AdsFreeRemovesAdsAndTheirButtons(bool restore)
	{
		Start();
		Send("Main", "OpenShop");
		if (restore)
		{
			// Restore grants ads_free only because the store now lists it as owned.
			OpenIAB.Owned.Add("ads_free");
			Tap("Restore");
		}
		else
		{
			OpenIAB.CompletePurchase("ads_free");
			Engine.Run(1);
		}
		Assert.Equal("false", DataBase.instance.Get("Ads"));
		Assert.False(Scene.Find("BuyFreeAds").activeSelf);
		Assert.False(Scene.Find("Restore").activeSelf);

		Send("Main", "CloseShop");
		// Level 7 with argument 2 is where InterstitialsFollowTheRemoteCadence shows ads. After
		// ads_free, none of the seven calls shows an interstitial and no banner appears.
		Send("Main", "Request", 7, 2);
		foreach (string method in new[] { "SuccessNext", "SuccessNext", "SuccessReplay", "FailureReplay", "Reload", "Reload", "Reload" })
			Send("Main", method);
		Assert.Equal(0, GoogleMobileAd.InterstitialsShown);
		Assert.False(GoogleMobileAd.BannerShown);

		// After a restart, the saved flag keeps the button hidden and the interstitial is never
		// loaded.
		Restart();
		Assert.True(Logged("Куплено"));
		Assert.False(Scene.Find("BuyFreeAds").activeSelf);
		Assert.DoesNotContain("LoadInterstitialAd", GoogleMobileAd.Calls);
	}

	[Fact]
	public void ReadyVideoShowsCoinButtonsAndPaysSeventyFive()
	{
		Start();
		Assert.True(Scene.Find("VideoMenu").activeSelf);
		Assert.True(Scene.Find("VideoShop").activeSelf);
		// A ready video pays 75 gold (750 to 825), and its button stays available afterwards.
		Tap("VideoMenu");
		Assert.Equal("825", Gold);
		Assert.Equal("825", Scene.Text("gold"));
		Assert.True(Scene.Find("VideoMenu").activeSelf);
	}

	[Fact]
	public void OnlineSettingsComeFromTheRemoteFileAndAreSaved()
	{
		Start(online: true);
		Assert.True(Logged("refresh 2, fail 2,level 2,start 0,refreshBattle 2,finishBattle 2,timemodeRetry 2,timemodeRefresh 2"));
		Assert.True(Logged("Cкачалось"));
		// Each value from the remote file is saved under these keys as "2".
		foreach (string key in new[] { "refresh", "fail", "level", "refreshBattle", "finishBattle", "timeModeRetry", "timeModeRefresh" })
			Assert.Equal("2", DataBase.instance.Get(key));
	}

	[Fact]
	public void OfflineSettingsAreTheSavedOnes()
	{
		Start(seconds: 0);
		// When the download fails, the saved refresh value of 1 is used, so each of the two
		// reloads on level 7 shows an interstitial.
		DataBase.instance.Set("refresh", "1");
		Engine.Run(2);
		Assert.True(Logged("Не скачалось"));
		Send("Main", "Request", 7, 2);
		Send("Main", "Reload");
		Send("Main", "Reload");
		Assert.Equal(2, GoogleMobileAd.InterstitialsShown);
	}

	/// <summary>
	/// Ads.xml gives every counter 2: of two replays, next levels or reloads the second shows an
	/// interstitial, except on levels 1-5 and the tutorial (-20); the banner shows likewise.
	/// </summary>
	[Theory]
	[InlineData("SuccessNext", 7, true)]
	[InlineData("SuccessNext", 2, false)]
	[InlineData("SuccessReplay", 7, true)]
	[InlineData("FailureReplay", 8, true)]
	[InlineData("Reload", 9, true)]
	[InlineData("Reload", -20, false)]
	[InlineData("SuccessAdditionalModesReplay", -1, true)]
	public void InterstitialsFollowTheRemoteCadence(string method, int level, bool ads)
	{
		// Every counter is 2 here, so the first of two calls shows nothing and the second shows an
		// interstitial. Levels 2 and -20 show neither ads nor a banner, while the free-game level
		// -1 does.
		Start(online: true);
		Send("Main", "Request", level, 2);
		Assert.Equal(ads, GoogleMobileAd.BannerShown);
		Send("Main", method);
		Send("Main", method);
		Assert.Equal(ads ? 1 : 0, GoogleMobileAd.InterstitialsShown);
	}
}
