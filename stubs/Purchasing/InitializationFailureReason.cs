// Stand-in for Unity IAP (not available): why initialization failed (it does not fail here).
namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
	}
}
