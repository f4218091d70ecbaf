// Stand-in for Unity IAP (not available): initialization. The store answers at once with the
// registered products, none of them paid for.
namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			PurchasingManager manager = new PurchasingManager(listener, builder.products);
			listener.OnInitialized(manager, manager);
		}
	}
}
