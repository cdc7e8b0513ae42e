// Stand-in for the Google Play billing plugin (the billing service is not rebuilt): records each
// call and answers through GoogleIABManager's events on a later frame, from what GoogleIABStore
// holds. The store answers unpaid unless a test made it pay.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app billing calls.
/// </summary>
public static class GoogleIAB
{
	private static readonly List<string> calls = new List<string>();
	private static bool initialized;
	private static bool logging;

	static GoogleIAB()
	{
		Host.OnReset += () =>
		{
			calls.Clear();
			initialized = false;
			logging = false;
		};
	}

	/// <summary>
	/// Every call, in order, as "method argument" (e.g. "purchaseProduct one_hundred_stars").
	/// </summary>
	public static IReadOnlyList<string> Calls
	{
		get { return calls; }
	}

	/// <summary>
	/// Whether logging was switched on.
	/// </summary>
	public static bool LoggingEnabled
	{
		get { return logging; }
	}

	public static void enableLogging(bool shouldEnable)
	{
		calls.Add("enableLogging " + shouldEnable);
		logging = shouldEnable;
	}

	/// <summary>
	/// Starts billing: billingSupportedEvent on a later frame.
	/// </summary>
	public static void init(string publicKey)
	{
		calls.Add("init " + publicKey);
		initialized = true;
		Host.Later(GoogleIABManager.RaiseBillingSupported);
	}

	/// <summary>
	/// queryInventorySucceededEvent on a later frame, with the owned purchases and product details
	/// of these skus.
	/// </summary>
	public static void queryInventory(string[] skus)
	{
		calls.Add("queryInventory " + string.Join(",", skus));
		bool ready = initialized;
		List<string> wanted = new List<string>(skus);
		Host.Later(() =>
		{
			if (!ready)
			{
				GoogleIABManager.RaiseQueryInventoryFailed("Billing is not initialized");
				return;
			}

			List<GooglePurchase> purchases = new List<GooglePurchase>();
			foreach (GooglePurchase purchase in GoogleIABStore.Owned)
			{
				if (wanted.Contains(purchase.productId))
					purchases.Add(purchase);
			}

			List<GoogleSkuInfo> details = new List<GoogleSkuInfo>();
			foreach (GoogleSkuInfo product in GoogleIABStore.Products)
			{
				if (wanted.Contains(product.productId))
					details.Add(product);
			}

			GoogleIABManager.RaiseQueryInventorySucceeded(purchases, details);
		});
	}

	/// <summary>
	/// purchaseFailedEvent on a later frame, unless the store is paid: then the purchase is owned
	/// and purchaseSucceededEvent follows.
	/// </summary>
	public static void purchaseProduct(string sku)
	{
		calls.Add("purchaseProduct " + sku);
		bool ready = initialized;
		Host.Later(() =>
		{
			if (!ready)
				GoogleIABManager.RaisePurchaseFailed("Billing is not initialized", 3);
			else if (GoogleIABStore.FindOwned(sku) != null)
				GoogleIABManager.RaisePurchaseFailed("Item already owned", 7);
			else if (!GoogleIABStore.PayPurchases)
				GoogleIABManager.RaisePurchaseFailed("Purchase not paid", 1);
			else
				GoogleIABManager.RaisePurchaseSucceeded(GoogleIABStore.AddOwned(sku));
		});
	}

	/// <summary>
	/// consumePurchaseSucceededEvent on a later frame for an owned purchase (then no longer
	/// owned), else consumePurchaseFailedEvent.
	/// </summary>
	public static void consumeProduct(string sku)
	{
		calls.Add("consumeProduct " + sku);
		Host.Later(() =>
		{
			GooglePurchase purchase = GoogleIABStore.FindOwned(sku);
			if (purchase == null)
			{
				GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku);
				return;
			}

			GoogleIABStore.Remove(purchase);
			GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase);
		});
	}
}
