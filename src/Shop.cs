/*
 * Sells in-app products through OpenIAB and keeps gold and the ad-free state in DataBase under the
 * "Gold" and "Ads" keys. Awake loads the ad state before Start reads it. Start maps three SKUs to
 * the Google store, subscribes handlers and initializes OpenIAB. When billing is supported, the
 * inventory is queried and the price labels are filled. Successful purchases, and owned ad-free
 * purchases found during a restore, are routed to the gold or ad-removal helpers.
 */
using System.Collections.Generic;
using OnePF;
using UnityEngine.UI;
using UnityEngine;

public class Shop : MonoBehaviour
{

    public GameObject ads_button;

    /// <summary>
    /// Each SKU id is both the mapped store id in Start and the value matched against Purchase.Sku.
    /// </summary>
    private const string SKU_ADS_FREE = "ads_free";
	private const string SKU_1000 = "gold_1000";
	private const string SKU_5000 = "gold_5000";
    public GameObject restoreButton;
	public GameObject freeCoinButton;

	private Inventory inventory;
	public tk2dTextMesh coins5k;
	public tk2dTextMesh coins1k;
	public tk2dTextMesh adsfree;
	
	/// <summary>
	/// Set by Restore and never cleared in this class, so every later inventory query also
	/// re-applies owned purchases.
	/// </summary>
	bool restore = false;
    public static Shop instance { get; private set; }
    public bool show_ads = true;

    private void Awake()
    {
        // show_ads keeps its default of true until FreeAdsBuyed has stored "false" under "Ads".
        if (DataBase.instance.Has("Ads"))
            show_ads = bool.Parse(DataBase.instance.Get("Ads"));

        instance = this;
    }

	/// <summary>
	/// Price labels are set only for SKUs the store returned details for; any others keep their
	/// scene text.
	/// </summary>
	void queryInventorySucceededEvent(Inventory inventory)
	{
		Debug.Log("queryInventorySucceededEvent: " + inventory);

		if (inventory != null) {
			if(inventory.HasDetails(SKU_5000)) 
			{
				coins5k.text = inventory.GetSkuDetails (SKU_5000).Price;
				
			}

			if(inventory.HasDetails(SKU_1000)) 
			{
				coins1k.text = inventory.GetSkuDetails (SKU_1000).Price;
				
			}
			if(inventory.HasDetails(SKU_ADS_FREE)) 
			{
				adsfree.text = inventory.GetSkuDetails (SKU_ADS_FREE).Price;
				
			}
			// Only the ad-free SKU is re-applied from owned purchases; gold SKUs are not credited
			// again here.
			if(restore)
			{
				if (inventory != null) {
					List<Purchase> purchases = inventory.GetAllPurchases();
					foreach(Purchase p in purchases)
					{
						if(p.Sku == SKU_ADS_FREE)
						{
							FreeAdsBuyed();
						}
					}
				}
				OpenIAB.restoreTransactions();
			}
		}
		OpenIAB.restoreTransactions();
	}

		


		/// <summary>
		/// Starts a query with the restore flag already set, so the success handler also scans
		/// owned purchases.
		/// </summary>
		public void Restore()
		{
			restore = true;
			OpenIAB.queryInventory(new string[]{SKU_ADS_FREE,SKU_1000,SKU_5000});
		}
		
		void Start()
		{
			// Ad-free buyers get neither the remove-ads button nor the restore button.
			if(!show_ads)
			{
				ads_button.SetActive(false);
				restoreButton.SetActive(false);

			}

				// Each local SKU maps to an identical Google Play id.
				OpenIAB.mapSku(SKU_ADS_FREE,OpenIAB_Android.STORE_GOOGLE, SKU_ADS_FREE);
				OpenIAB.mapSku (SKU_1000, OpenIAB_Android.STORE_GOOGLE, SKU_1000);
				OpenIAB.mapSku (SKU_5000, OpenIAB_Android.STORE_GOOGLE, SKU_5000);
				

			string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			Options opts = new Options();
			// The timeouts are 20000 ms (20 s) for the inventory check and 10000 ms (10 s) for
			// store discovery.
			opts.checkInventoryTimeoutMs = 20000;
			opts.discoveryTimeoutMs = 10000;
			opts.checkInventory = false;
			opts.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
			opts.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
			opts.availableStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
			opts.storeKeys = new Dictionary<string, string> {{ OpenIAB_Android.STORE_GOOGLE, key }};
			opts.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

		// Subscribing before OpenIAB.init means events raised once initialization finishes reach
		// these handlers.
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.billingSupportedEvent += Supported;
		OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceeded;


			OpenIAB.init(opts);
			
			
		}

		/// <summary>
		/// Any exception from the query is swallowed, so the price labels keep their scene text.
		/// </summary>
		void Supported()
		{
			try {
			OpenIAB.queryInventory (new string[]{SKU_ADS_FREE, SKU_1000, SKU_5000});
			}
			catch {
				
			}
		}
	
		
		public void BuyFreeAds()
		{
			GameSounds.instance.Click();
			// An empty developer payload is sent; the result arrives through OnPurchaseSucceded or
			// purchaseFailedEvent.
			OpenIAB.purchaseProduct(SKU_ADS_FREE, string.Empty);
		}
		
		public void Buy1000()
		{
			GameSounds.instance.Click();
			OpenIAB.purchaseProduct(SKU_1000, string.Empty);
		}
	
		public void Buy5000()
		{
			GameSounds.instance.Click();
			OpenIAB.purchaseProduct(SKU_5000, string.Empty);
		}
		
		/// <summary>
		/// Dispatches on the SKU id. An unrecognized SKU is only logged but still sets er to
		/// "success".
		/// </summary>
		public void OnPurchaseSucceded(Purchase purchase)
		{
			print("SKU " + purchase.Sku);
			switch(purchase.Sku)
			{
			case SKU_ADS_FREE:
			{
				FreeAdsBuyed();
				break;
			}
			case SKU_1000:
			{
				Add1000();
				break;
			}
			case SKU_5000:
			{
				Add5000();
				break;
			}
			default: {Debug.Log("undefined SKU");
				break;
			}
			}
			er = "success";
		}
		
		void OnRestoreSucceeded()
		{
		}
		
		/// <summary>
		/// Persists "false" under "Ads" and hides both ad buttons. The free-coin button then slides
		/// to local y = -2 over 1 s to take their place.
		/// </summary>
		void FreeAdsBuyed()
		{
			DataBase.instance.Set ("Ads", "false");
			show_ads = false;
			ads_button.SetActive (false);
			restoreButton.SetActive (false);
			iTween.MoveTo (freeCoinButton, iTween.Hash ("y", -2, "time", 1, "islocal", true));
		}
		string er = string.Empty;
		void purchaseFailedEvent(int errorCode, string errorMessage)
		{
			Debug.Log ("purchaseFailedEvent: " + errorMessage);
			er = "Purchase Failed: " + errorMessage;
		}

    /// <summary>
    /// Deducts 500 gold. For example, a stored "1200" becomes "700". Events.OnGoldCounters is
    /// raised afterwards so listeners can refresh.
    /// </summary>
    public void Buy3Steps()
    {
        int gold = int.Parse(DataBase.instance.Get("Gold"));
        gold -= 500;
        DataBase.instance.Set("Gold", gold.ToString());

        Events.OnGoldCounters();
    }

	void Add1000()
	{
		int gold = int.Parse(DataBase.instance.Get("Gold"));
		gold += 1000;
		DataBase.instance.Set("Gold", gold.ToString());
		
		Events.OnGoldCounters();
	}

	void Add5000()
	{
		int gold = int.Parse(DataBase.instance.Get("Gold"));
		gold += 5000;
		DataBase.instance.Set("Gold", gold.ToString());
		
		Events.OnGoldCounters();
	}

	/// <summary>
	/// Adds 75 gold per rewarded video, using the same read-modify-write as the purchase helpers.
	/// </summary>
	public void AddVideoReward()
	{
		int gold = int.Parse(DataBase.instance.Get("Gold"));
		gold += 75;
		DataBase.instance.Set("Gold", gold.ToString());
		
		Events.OnGoldCounters();
	}
}
