// Stand-in for the OpenIAB (OnePF) billing SDK: a store that answers "unpaid".
// init raises billingSupportedEvent; queryInventory answers with the prices in OpenIAB.Catalogue
// (empty unless a test fills it) and the purchases in OpenIAB.Owned; purchaseProduct answers
// purchaseFailedEvent (unpaid). Only a test's own OpenIAB.CompletePurchase(sku) raises
// purchaseSucceededEvent. Every answer arrives at a later frame (Engine.Post).
// Test-facing: OpenIAB.Catalogue, OpenIAB.Owned, OpenIAB.CompletePurchase, OpenIAB.Calls
// ("init", "mapSku SKU STORE STORESKU", "queryInventory A,B", "purchaseProduct SKU",
// "restoreTransactions", "completePurchase SKU"). Everything resets on Engine.Cleared.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public static class OpenIAB
	{
		/// <summary>Error code sent with purchaseFailedEvent when a purchase is not paid.</summary>
		public const int UnpaidErrorCode = 1;

		/// <summary>sku -> price text the store lists (empty by default).</summary>
		public static Dictionary<string, string> Catalogue = new Dictionary<string, string>();
		/// <summary>skus the store lists as already bought (returned by queryInventory).</summary>
		public static List<string> Owned = new List<string>();
		/// <summary>Every call the game made, in order.</summary>
		public static List<string> Calls = new List<string>();

		static OpenIAB()
		{
			Engine.Cleared += Reset;
		}

		static void Reset()
		{
			Catalogue = new Dictionary<string, string>();
			Owned = new List<string>();
			Calls = new List<string>();
		}

		static void Record(string call)
		{
			Calls.Add(call);
			Debug.Log("OpenIAB: " + call);
		}

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			Record("mapSku " + sku + " " + storeName + " " + storeSku);
		}

		public static void init(Options options)
		{
			Record("init");
			Engine.Post(() => OpenIABEventManager.RaiseBillingSupported());
		}

		public static void queryInventory(string[] skus)
		{
			Record("queryInventory " + string.Join(",", skus ?? new string[0]));
			Inventory inventory = new Inventory();
			if (skus != null)
				foreach (string sku in skus)
					if (sku != null && Catalogue.ContainsKey(sku))
						inventory.AddSkuDetails(new SkuDetails { Sku = sku, Price = Catalogue[sku] });
			foreach (string sku in Owned)
				inventory.AddPurchase(new Purchase { Sku = sku });
			Engine.Post(() => OpenIABEventManager.RaiseQueryInventorySucceeded(inventory));
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			Record("purchaseProduct " + sku);
			Engine.Post(() => OpenIABEventManager.RaisePurchaseFailed(UnpaidErrorCode, "unpaid: " + sku + " was not paid for"));
		}

		public static void restoreTransactions()
		{
			Record("restoreTransactions");
			Engine.Post(() => OpenIABEventManager.RaiseRestoreSucceeded());
		}

		/// <summary>A test's own call: the store reports a paid purchase of sku (at the next frame).</summary>
		public static void CompletePurchase(string sku)
		{
			Record("completePurchase " + sku);
			Purchase purchase = new Purchase { Sku = sku };
			Engine.Post(() => OpenIABEventManager.RaisePurchaseSucceeded(purchase));
		}
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public enum OptionsVerifyMode
	{
		VERIFY_EVERYTHING
	}

	public enum SearchStrategy
	{
		INSTALLER_THEN_BEST_FIT
	}

	public class Options
	{
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public string[] prefferedStoreNames = new string[0];
		public string[] availableStoreNames = new string[0];
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
		public SearchStrategy storeSearchStrategy;
	}

	public class SkuDetails
	{
		public string Sku { get; set; }
		public string Price { get; set; }

		public override string ToString()
		{
			return "SkuDetails(" + Sku + ", " + Price + ")";
		}
	}

	public class Purchase
	{
		public string Sku { get; set; }

		public override string ToString()
		{
			return "Purchase(" + Sku + ")";
		}
	}

	public class Inventory
	{
		readonly Dictionary<string, SkuDetails> details = new Dictionary<string, SkuDetails>();
		readonly List<Purchase> purchases = new List<Purchase>();

		public void AddSkuDetails(SkuDetails d)
		{
			details[d.Sku] = d;
		}

		public void AddPurchase(Purchase p)
		{
			purchases.Add(p);
		}

		public bool HasDetails(string sku)
		{
			return sku != null && details.ContainsKey(sku);
		}

		public SkuDetails GetSkuDetails(string sku)
		{
			SkuDetails d;
			return sku != null && details.TryGetValue(sku, out d) ? d : null;
		}

		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>(purchases);
		}

		public override string ToString()
		{
			return "Inventory(details: " + string.Join(", ", details.Keys) + "; purchases: " +
				string.Join(", ", purchases.ConvertAll(p => p.Sku)) + ")";
		}
	}

	public static class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action restoreSucceededEvent;

		static OpenIABEventManager()
		{
			Engine.Cleared += Reset;
		}

		static void Reset()
		{
			billingSupportedEvent = null;
			queryInventorySucceededEvent = null;
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
			restoreSucceededEvent = null;
		}

		internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void RaiseQueryInventorySucceeded(Inventory i) { queryInventorySucceededEvent?.Invoke(i); }
		internal static void RaisePurchaseSucceeded(Purchase p) { purchaseSucceededEvent?.Invoke(p); }
		internal static void RaisePurchaseFailed(int code, string message) { purchaseFailedEvent?.Invoke(code, message); }
		internal static void RaiseRestoreSucceeded() { restoreSucceededEvent?.Invoke(); }
	}
}
