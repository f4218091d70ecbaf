// Stand-in for Unity IAP (not available): the codeless store listener. On first use it registers
// the products of the codeless catalogue (IAPProductCatalog.json in the engine's data folder:
// "products": [{"id": ..., "type": ...}]; no file, no products) and initializes the store; it
// passes a button's purchase to the store and the store's answer back to the button.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public class CodelessIAPStoreListener : IStoreListener
	{
		/// <summary>The network error message, one per language (Japanese, traditional and simplified Chinese).</summary>
		public static string[] ErrorMessages = new string[]
		{
			"ネットワークに接続できません。通信環境をご確認のうえ、もう一度お試しください。",
			"無法連接網路。請確認網路環境後再試一次。",
			"无法连接网络。请确认网络环境后再试一次。",
		};

		static CodelessIAPStoreListener instance;
		static CodelessIAPStoreListener() { Host.Resetting += () => instance = null; }

		readonly List<IAPButton> activeButtons = new List<IAPButton>();

		public static CodelessIAPStoreListener Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new CodelessIAPStoreListener();
					instance.InitializePurchasing();
				}
				return instance;
			}
		}

		/// <summary>Null until the store has initialized.</summary>
		public IStoreController StoreController { get; private set; }

		void InitializePurchasing()
		{
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			string path = Path.Combine(Host.DataPath, "IAPProductCatalog.json");
			if (File.Exists(path))
			{
				using (JsonDocument catalog = JsonDocument.Parse(File.ReadAllText(path)))
				{
					foreach (JsonElement product in catalog.RootElement.GetProperty("products").EnumerateArray())
					{
						JsonElement type;
						builder.AddProduct(product.GetProperty("id").GetString(),
							product.TryGetProperty("type", out type) ? (ProductType)type.GetInt32() : ProductType.Consumable);
					}
				}
			}
			UnityPurchasing.Initialize(this, builder);
		}

		internal void AddButton(IAPButton button)
		{
			activeButtons.Add(button);
		}

		internal void RemoveButton(IAPButton button)
		{
			activeButtons.Remove(button);
		}

		internal void InitiatePurchase(string productId)
		{
			Product product = StoreController.products.WithID(productId);
			if (product == null)
			{
				Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
				foreach (IAPButton button in activeButtons.ToArray())
				{
					if (button.productId == productId)
					{
						button.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
					}
				}
				return;
			}
			StoreController.InitiatePurchase(product);
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			StoreController = controller;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.LogError("Purchasing failed to initialize. Reason: " + error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			foreach (IAPButton button in activeButtons.ToArray())
			{
				if (button.productId == product.definition.id)
				{
					button.OnPurchaseFailed(product, reason);
				}
			}
		}
	}
}
