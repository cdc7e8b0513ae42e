/*
 * Wraps Google Play in-app billing for a fixed set of products that all share the productIds
 * table, which maps each product to its store SKU and back. Initialize starts the plugin and
 * subscribes the handlers. Once billing is reported as supported, the inventory is queried: store
 * details are cached for each product and purchases the player already owns are applied. Buy
 * queues a callback, and when the purchase succeeds the first queued callback for that product
 * runs. Star packs are then consumed, and stars are credited only when the consume succeeds.
 */
using System.Collections.Generic;

public static class IAPManager
{
	/// <summary>
	/// Pairs a product with the action to run when its purchase succeeds. Entries wait in the
	/// callbacks list until OnPurchaseCompleted matches them by product.
	/// </summary>
	public class CallbackData
	{
		public Products Product;
		
		public System.Action<Products> Callback;

		public CallbackData(Products product, System.Action<Products> callback)
		{
			Product = product;
			Callback = callback;
		}
	}

	/// <summary>
	/// Holds one product's store details, built from the inventory result and handed out by
	/// GetProductData. Only the constructor sets the properties.
	/// </summary>
	public class ProductData
	{
		public ProductData(GoogleSkuInfo info)
		{
			Title = info.title;
			Price = info.price;
			Type = info.type;
			Description = info.description;
		}

		public string Title { get; private set; }
		public string Price { get; private set; }
		public string Type { get; private set; }
		public string Description { get; private set; }
	}

	/// <summary>
	/// None (0) is what an unknown SKU maps to and is the idle value of currentlyConsumedProduct.
	/// It has no SKU in productIds, so productIds[None] throws KeyNotFoundException.
	/// </summary>
	public enum Products
	{
		None = 0,
		AdFreeVersion = 1,
		OneHundredStars = 2,
		TwoHundredStars = 3,
		FiveHundredStars = 4
	}

	#region Private



	private static string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	/// <summary>
	/// Holds pending purchase callbacks in the order Buy added them. Several entries for one
	/// product can coexist, and a successful purchase removes only the first match.
	/// </summary>
	private static List<CallbackData> callbacks = new List<CallbackData>();

	/// <summary>
	/// Filled from inventory results, where the first SkuInfo seen for a product wins.
	/// </summary>
	private static Dictionary<Products, ProductData> productDatas = new Dictionary<Products, ProductData>();

	/// <summary>
	/// The reverse lookup in GetProductFromSku scans these values, so each SKU must appear only
	/// once.
	/// </summary>
	private static readonly Dictionary<Products, string> productIds = new Dictionary<Products, string>()
	{
		{ Products.AdFreeVersion, "ad_free_version" },
		{ Products.OneHundredStars, "one_hundred_stars" },
		{ Products.TwoHundredStars, "two_hundred_stars" },
		{ Products.FiveHundredStars, "five_hundred_stars" }
	};

	/// <summary>
	/// Remembers the product of the last Consume call so that OnConsumeFailed can retry it.
	/// </summary>
	private static Products currentlyConsumedProduct = Products.None;
	
	#endregion

	#region Public

	/// <summary>
	/// Initializes the plugin
	/// </summary>
	public static void Initialize()
	{
		if (Settings.DevMode)
		{
			GoogleIAB.enableLogging(true);
		}

		GoogleIAB.init (publicKey);

		// Each call to Initialize adds another subscription for every handler, and each
		// subscription runs when its event fires.
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent += OnInventoryReturned;
		GoogleIABManager.queryInventoryFailedEvent += OnInventoryNotReturned;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseCompleted;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumeSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent += OnConsumeFailed;
	}

	/// <summary>
	/// Buys a product from the store
	/// </summary>
	/// <param name="product">Product to buy</param>
	/// <param name="callback">The callback method to be invoked when purchase was successfully completed</param>
	public static void Buy(Products product, System.Action<Products> callback)
	{
		// The callback is queued before the store request, so it is already in place when the
		// purchase event arrives.
		callbacks.Add(new CallbackData(product, callback));

		AnalyticsManager.ReportPurchaseStarted(productIds[product], product.ToString());

		GoogleIAB.purchaseProduct (productIds [product]);
	}

	/// <summary>
	/// Consumes a product
	/// </summary>
	/// <param name="product">Product to consume</param>
	public static void Consume(Products product)
	{
		// Stored before the request so that a failure event knows which product to retry.
		currentlyConsumedProduct = product;

		GoogleIAB.consumeProduct (productIds [product]);
	}

	public static ProductData GetProductData(Products product)
	{
		// Returns null until OnInventoryReturned has cached the product, for example while billing
		// is unsupported.
		if (productDatas.ContainsKey(product))
		{
			return productDatas[product];
		}

		return null;
	}

	/// <summary>
	/// Requests all updated inventory
	/// </summary>
	private static void QueryInventory()
	{
		// Collects every SKU so that a single query covers all products.
		List<string> productList = new List<string>();

		foreach (KeyValuePair<Products, string> productIdPair in productIds)
		{
			productList.Add(productIdPair.Value);
		}

		GoogleIAB.queryInventory(productList.ToArray());
	}

	/// <summary>
	/// Adds Googles SkuInfo to current product list
	/// </summary>
	private static void AddSkuInfoToProductData(Products product, GoogleSkuInfo info)
	{
		if (productDatas.ContainsKey(product))
		{
			// Don't add it again
			return;
		}

		productDatas.Add(product, new ProductData(info));
	}

	/// <summary>
	/// Gets the enum from string Id
	/// </summary>
	/// <returns>Enum/Product type</returns>
	/// <param name="sku">String Id</param>
	private static Products GetProductFromSku(string sku)
	{
		// Example: "two_hundred_stars" returns TwoHundredStars. An unknown SKU is logged and
		// returns None, which every caller checks for and skips.
		foreach (KeyValuePair<Products, string> productIdPair in productIds)
		{
			if (sku == productIdPair.Value)
			{
				return productIdPair.Key;
			}
		}
		
		UnityEngine.Debug.Log("Could not find the product enum for " + sku);
		return Products.None;
	}

	/// <summary>
	/// Handles what happens when the user receives Ad Free version
	/// </summary>
	private static void HandleAdFreeVersion()
	{
		Settings.AdMode = false;
	}

	/// <summary>
	/// Handles what happens when the user receives stars.
	/// </summary>
	/// <param name="product">Product bought</param>
	private static void HandleStars(Products product)
	{
		// Example: TwoHundredStars with a wallet of 50 gives newStars 250, which is stored, shown
		// and reported as a 200-star gain.
		int starsToGain = 0;

		if (product == Products.OneHundredStars)
		{
			starsToGain = 100;
		}
		else if (product == Products.TwoHundredStars)
		{
			starsToGain = 200;
		}
		else if (product == Products.FiveHundredStars)
		{
			starsToGain = 500;
		}
		else
		{
			UnityEngine.Debug.Log("Product not handled in HandleStars() " + product.ToString());
		}

		if (starsToGain > 0)
		{
			int newStars = ProgressManager.GetStars() + starsToGain;

			ProgressManager.SetStars(newStars);

			StarBoosterGui.Instance.SetStars (newStars);
			AnalyticsManager.ReportWalletIncrease(starsToGain, "StarsBought");

			// When the player is not signed in, the gain is also recorded as unsaved.
			// ProgressManager.LoadExternalData later adds those stars to the wallet it reads and
			// then resets the unsaved count to 0.
			if (!GooglePlay.IsSignedIn)
			{
				ProgressManager.AddUnsavedStars(starsToGain);
			}
		}

		// Runs even when no stars were gained.
		GooglePlay.SaveDataToCloud ();
	}

	#endregion

	#region Event Handlers

	/// <summary>
	/// Called when Billing is supported
	/// </summary>
	private static void OnBillingSupported()
	{
		UnityEngine.Debug.Log("IAP have been initialized");

		// The inventory is queried only after billing is confirmed, so productDatas stays empty
		// when billing is unsupported.
		QueryInventory();
	}
	
	/// <summary>
	/// Called when Billing is not supported
	/// </summary>
	/// <param name="error">The error.</param>
	private static void OnBillingNotSupported(string error)
	{
		UnityEngine.Debug.Log("IAP have failed to initialize. Error: " + error);
	}

	/// <summary>
	/// Called when inventory is returned
	/// </summary>
	/// <param name="purchases">Currently owned purchases</param>
	/// <param name="skuInfo">Info about each item in store</param>
	private static void OnInventoryReturned(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfo)
	{
		for (int i = 0; i < skuInfo.Count; i++)
		{
			Products product = GetProductFromSku(skuInfo[i].productId);

			if (product == Products.None)
			{
				continue;
			}

			AddSkuInfoToProductData(product, skuInfo[i]);
		}

		// Owned purchases are applied on every query. Ad-free is reapplied, and star packs that
		// are still owned are consumed, which credits them in OnConsumeSucceeded.
		for (int i = 0; i < purchases.Count; i++)
		{
			Products product = GetProductFromSku(purchases[i].productId);

			if (product == Products.None)
			{
				continue;
			}

			if (product == Products.AdFreeVersion)
			{
				HandleAdFreeVersion ();
			}
			else if (product == Products.OneHundredStars || product == Products.TwoHundredStars || product == Products.FiveHundredStars)
			{
				Consume (product);
			}
		}
	}

	/// <summary>
	/// Called when Inventory was not returned
	/// </summary>
	/// <param name="error">The error.</param>
	private static void OnInventoryNotReturned(string error)
	{
		UnityEngine.Debug.Log("Billing inventory could not be returned! error: " + error);
	}

	/// <summary>
	/// Called when purchase is completed
	/// </summary>
	/// <param name="purchase">Purchase info</param>
	private static void OnPurchaseCompleted(GooglePurchase purchase)
	{
		Products productType = GetProductFromSku(purchase.productId);

		if (productType == Products.None)
		{
			return;
		}

		AnalyticsManager.ReportPurchaseSuccess(purchase.productId, productType.ToString(), purchase.purchaseTime, purchase.orderId);

		CallbackData cb = callbacks.Find(e => e.Product == productType);

		// Without a queued callback the method returns early, so neither the ad-free handling nor
		// the consume step runs.
		if (cb == null)
		{
			UnityEngine.Debug.Log("Could not find the callback for " + productType.ToString());
			return;
		}

		// Ad-free is applied before the callback, so the callback already sees AdMode turned off.
		if (productType == Products.AdFreeVersion)
		{
			HandleAdFreeVersion();
		}

		cb.Callback(cb.Product);
		callbacks.Remove(cb);

		// Consumed after the callback has run; the stars arrive only in OnConsumeSucceeded.
		if (productType == Products.OneHundredStars || productType == Products.TwoHundredStars || productType == Products.FiveHundredStars)
		{
			Consume (productType);
		}
	}

	private static void OnPurchaseFailed(string error, int errorCode)
	{
		UnityEngine.Debug.Log("Purchase have failed! error: " + error + " code: " + errorCode);
		AnalyticsManager.ReportPurchaseFailed(error);
	}

	/// <summary>
	/// Called when Consume has succeeded
	/// </summary>
	/// <param name="purchase">Purchase info</param>
	private static void OnConsumeSucceeded(GooglePurchase purchase)
	{
		Products product = GetProductFromSku(purchase.productId);

		if (product == Products.None)
		{
			return;
		}

		if (product == Products.OneHundredStars || product == Products.TwoHundredStars || product == Products.FiveHundredStars)
		{
			HandleStars(product);
		}

		currentlyConsumedProduct = Products.None;
	}

	private static void OnConsumeFailed(string error)
	{
		// Retries the stored product once. Consume sets the field and the next line clears it, so
		// a second failure in a row finds None and stops retrying.
		if (currentlyConsumedProduct != Products.None && currentlyConsumedProduct != Products.AdFreeVersion)
		{
			Consume (currentlyConsumedProduct);
			currentlyConsumedProduct = Products.None;
		}

		UnityEngine.Debug.Log("Consume product have failed! error: " + error);
	}

	#endregion
}
