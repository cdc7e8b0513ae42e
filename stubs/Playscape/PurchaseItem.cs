// Stand-in for the Playscape purchase-report item (the analytics service is not rebuilt).

namespace Playscape.Purchase
{
	/// <summary>
	/// An item named in a purchase report.
	/// </summary>
	public class PurchaseItem
	{
		public PurchaseItem(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public string GooglePlayId { get; set; }

		public bool Consumable { get; set; }

		public override string ToString()
		{
			return "PurchaseItem " + Name + " " + GooglePlayId + (Consumable ? " consumable" : string.Empty);
		}
	}
}
