// Stand-in for Unity IAP (not available): what a listener answers for a completed purchase.
namespace UnityEngine.Purchasing
{
	public enum PurchaseProcessingResult
	{
		Complete,
	}
}
