// Stand-in for the Unibill store's PurchaseFailedEvent and PurchaseFailureReason, written from their callers in
// src/ (not that package's code). The stand-in fails every purchase as PaymentDeclined (it answers unpaid).
namespace Unibill
{
	public enum PurchaseFailureReason
	{
		UserCancelled,
		PaymentDeclined
	}

	public class PurchaseFailedEvent
	{
		public PurchasableItem PurchasedItem { get; private set; }
		public PurchaseFailureReason Reason { get; private set; }

		internal PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason)
		{
			PurchasedItem = item;
			Reason = reason;
		}
	}
}
