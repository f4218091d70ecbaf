// Stand-in for Unity IAP (not available): the store's products.
namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		public Product[] all { get; private set; }

		internal ProductCollection(Product[] all)
		{
			this.all = all;
		}

		/// <summary>The product with this id, or null.</summary>
		public Product WithID(string id)
		{
			foreach (Product product in all)
			{
				if (product.definition.id == id)
				{
					return product;
				}
			}
			return null;
		}
	}
}
