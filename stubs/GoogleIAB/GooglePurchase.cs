// Stand-in for the Google Play billing plugin's purchase record (the billing service is not
// rebuilt).

/// <summary>
/// A purchase the store holds for the player.
/// </summary>
public class GooglePurchase
{
	public string productId { get; set; }

	public string orderId { get; set; }

	/// <summary>
	/// When it was bought, in milliseconds.
	/// </summary>
	public long purchaseTime { get; set; }
}
