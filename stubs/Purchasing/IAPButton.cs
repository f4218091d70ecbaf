// Stand-in for Unity IAP (not available): the game's own copy of the codeless purchase button.
// A click runs onPreClicked (or buys at once); PurchaseProductCore asks the store for productId;
// once SetupCompleteHooks has run, the store's answer goes to actPurchaseCompleted or
// actPurchaseFailed until CleanCompleteHooks.
using System;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
	public class IAPButton : MonoBehaviour
	{
		public string productId;

		public Action<IAPButton> onPreClicked;
		public Action<Product, IAPButton> actPurchaseCompleted;
		public Action<Product, PurchaseFailureReason, IAPButton> actPurchaseFailed;

		bool hooksSet;

		void Start()
		{
			Button button = GetComponent<Button>();
			if (button != null)
			{
				button.onClick.AddListener(PurchaseProduct);
			}
		}

		void OnEnable()
		{
			CodelessIAPStoreListener.Instance.AddButton(this);
		}

		void OnDisable()
		{
			CodelessIAPStoreListener.Instance.RemoveButton(this);
		}

		void PurchaseProduct()
		{
			if (onPreClicked != null)
			{
				onPreClicked(this);
			}
			else
			{
				PurchaseProductCore();
			}
		}

		public void PurchaseProductCore()
		{
			CodelessIAPStoreListener.Instance.InitiatePurchase(productId);
		}

		public void SetupCompleteHooks()
		{
			hooksSet = true;
		}

		public void CleanCompleteHooks()
		{
			hooksSet = false;
			actPurchaseCompleted = null;
			actPurchaseFailed = null;
		}

		internal void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			if (hooksSet && actPurchaseFailed != null)
			{
				actPurchaseFailed(product, reason, this);
			}
		}
	}
}
