// Stand-in for Unity IAP (not available): the store controller handed to a listener. No payment
// can be taken here: every purchase fails with PurchasingUnavailable. It knows no prices: a
// product's price string is null, as a store's without a price for it.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	internal class PurchasingManager : IStoreController, IExtensionProvider
	{
		readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		internal PurchasingManager(IStoreListener listener, List<ProductDefinition> definitions)
		{
			this.listener = listener;
			List<Product> list = new List<Product>();
			foreach (ProductDefinition definition in definitions)
			{
				list.Add(new Product(definition, new ProductMetadata(null)));
			}
			products = new ProductCollection(list.ToArray());
		}

		public void InitiatePurchase(Product product)
		{
			listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
		}
	}
}
