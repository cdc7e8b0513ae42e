// Part of the stand-in for the Google Play billing plugin (the billing service is not rebuilt):
// the store behind it, with the products and purchases it holds. Not in the plugin: only tests
// call it; the game never does.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Test-only: what the store stand-in holds. Empty and unpaid until a test fills it; cleared when
/// the host resets.
/// </summary>
public static class GoogleIABStore
{
	private static readonly List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
	private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
	private static int orders;

	static GoogleIABStore()
	{
		Host.OnReset += () =>
		{
			products.Clear();
			owned.Clear();
			orders = 0;
			PayPurchases = false;
		};
	}

	/// <summary>
	/// Test-only: whether purchases are paid (and so succeed). False by default.
	/// </summary>
	public static bool PayPurchases { get; set; }

	/// <summary>
	/// The product details the store holds.
	/// </summary>
	public static IReadOnlyList<GoogleSkuInfo> Products
	{
		get { return products; }
	}

	/// <summary>
	/// The player's purchases not yet consumed.
	/// </summary>
	public static IReadOnlyList<GooglePurchase> Owned
	{
		get { return owned; }
	}

	/// <summary>
	/// Test-only: puts a product's details in the store.
	/// </summary>
	public static void AddProduct(GoogleSkuInfo product)
	{
		products.Add(product);
	}

	/// <summary>
	/// Test-only: gives the player a purchase of the product, as if bought before.
	/// </summary>
	public static GooglePurchase AddOwned(string sku)
	{
		GooglePurchase purchase = NewPurchase(sku);
		owned.Add(purchase);
		return purchase;
	}

	internal static GooglePurchase FindOwned(string sku)
	{
		return owned.Find(p => p.productId == sku);
	}

	private static GooglePurchase NewPurchase(string sku)
	{
		orders++;
		return new GooglePurchase
		{
			productId = sku,
			orderId = "order." + orders,
			// Game time: the stand-in has no clock of its own, so runs repeat exactly.
			purchaseTime = (long)(Time.time * 1000f)
		};
	}

	internal static void Remove(GooglePurchase purchase)
	{
		owned.Remove(purchase);
	}
}
