// Stand-in for Unity IAP (not available): why a purchase failed.
namespace UnityEngine.Purchasing
{
	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ProductUnavailable,
	}
}
