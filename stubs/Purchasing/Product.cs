// Stand-in for Unity IAP (not available): a store product. It has a receipt only when paid for;
// this store takes no payment, so only a test's call to SetReceiptForTest gives it one.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string receipt { get; private set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}

		/// <summary>For tests only: the product as if paid for, with this receipt.</summary>
		public void SetReceiptForTest(string receipt)
		{
			this.receipt = receipt;
		}
	}
}
