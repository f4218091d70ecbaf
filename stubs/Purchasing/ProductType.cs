// Stand-in for Unity IAP (not available): the kind of product.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable = 0,
	}
}
