// Stand-in for Unity IAP (not available): a completed purchase (never sent here: no payment is taken).
namespace UnityEngine.Purchasing
{
	public class PurchaseEventArgs
	{
	}
}
