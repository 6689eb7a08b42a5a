// Stand-in for the Unibill store's PurchasableItem, written from its callers in src/ (not that package's code).
namespace Unibill
{
	public class PurchasableItem
	{
		public string Id { get; private set; }
		public string localizedTitle { get; private set; }
		public string localizedPriceString { get; private set; }
		public string receipt { get; internal set; }

		internal PurchasableItem(string id, string title, string price)
		{
			Id = id;
			localizedTitle = title;
			localizedPriceString = price;
		}
	}
}
