// Stand-in for UnityEngine.Purchasing.UnityPurchasing and the store behind it. The store answers
// unpaid: it lists the products (price 0) and every purchase fails as PaymentDeclined. Only a test's
// own call to ApproveNextPurchase lets the next purchase succeed with that receipt payload.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		private static readonly Queue<string> approvedPayloads = new Queue<string>();
		private static int transactionCount;

		static UnityPurchasing()
		{
			EngineLoop.OnReset += () => approvedPayloads.Clear();
		}

		/// <summary>Test hook: the next purchase succeeds, its receipt carrying the given payload.</summary>
		public static void ApproveNextPurchase(string payload)
		{
			approvedPayloads.Enqueue(payload);
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in builder.Products)
			{
				products.Add(new Product(definition, new ProductMetadata("0", definition.id, string.Empty, "JPY", 0m)));
			}
			if (products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			listener.OnInitialized(new StoreController(listener, new ProductCollection(products.ToArray())), new ExtensionProvider());
		}

		private class ExtensionProvider : IExtensionProvider
		{
		}

		private class StoreController : IStoreController
		{
			private readonly IStoreListener listener;

			public StoreController(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(Product product)
			{
				if (product == null || !product.availableToPurchase)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (approvedPayloads.Count == 0)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				string payload = approvedPayloads.Dequeue();
				product.transactionID = "T" + (++transactionCount);
				product.receipt = JsonUtility.ToJson(new Receipt { Store = "StandIn", TransactionID = product.transactionID, Payload = payload });
				if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
				{
					ConfirmPendingPurchase(product);
				}
			}

			public void ConfirmPendingPurchase(Product product)
			{
			}
		}

		[System.Serializable]
		private class Receipt
		{
			public string Store;
			public string TransactionID;
			public string Payload;
		}
	}
}
