// Stand-in for Unity IAP (not available): the store module a configuration is built for.
namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}
}
