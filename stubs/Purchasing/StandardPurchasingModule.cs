// Stand-in for Unity IAP (not available): the standard store module. There is one store on this
// machine, and it takes no payment.
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule : IPurchasingModule
	{
		static StandardPurchasingModule instance;

		public static StandardPurchasingModule Instance()
		{
			if (instance == null)
			{
				instance = new StandardPurchasingModule();
			}
			return instance;
		}
	}
}
