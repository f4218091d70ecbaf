// Stand-in for Unity IAP (not available): the scene component that receives purchases made
// outside a button. No purchase completes here, so it receives nothing.
namespace UnityEngine.Purchasing
{
	public class IAPListener : MonoBehaviour
	{
	}
}
