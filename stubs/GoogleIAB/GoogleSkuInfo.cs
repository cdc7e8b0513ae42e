// Stand-in for the Google Play billing plugin's product details (the billing service is not
// rebuilt).

/// <summary>
/// A product as the store describes it.
/// </summary>
public class GoogleSkuInfo
{
	public string title { get; set; }

	public string price { get; set; }

	public string type { get; set; }

	public string description { get; set; }

	public string productId { get; set; }
}
