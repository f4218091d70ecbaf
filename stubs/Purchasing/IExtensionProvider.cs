// Stand-in for Unity IAP (not available): the store-specific extensions (none here).
namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
	}
}
