using System.Collections.Generic;
using System.Reflection;
using Purchase;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	/// <summary>Paid purchase (IAP) through IAPManager and the store stand-in.</summary>
	public class CardsPurchaseTests
	{
		private readonly IAPManager manager;
		private readonly List<ErrorType> errors = new List<ErrorType>();
		private readonly List<string> payloads = new List<string>();
		private Product[] products;

		public CardsPurchaseTests()
		{
			EngineLoop.Reset();
			manager = new GameObject("IAPManager").AddComponent<IAPManager>();
			typeof(IAPManager).GetField("config", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(manager, ScriptableObject.CreateInstance<IAPConfig>());
			manager.SetEvent((item, payload, ok, ng) => { payloads.Add(payload); ok(); }, items => products = items, errors.Add);
			EngineLoop.Step();
		}

		[Fact]
		public void StoreAnswersUnpaidSoNoReceiptIsSent()
		{
			manager.Initialize(new[] { new ProductData("gem_120") });
			Assert.Single(products);
			manager.ExecPurchase(products[0]);
			EngineLoop.Run(2);
			Assert.Equal(new[] { ErrorType.PurchaseFailed }, errors);
			Assert.Empty(payloads);
		}

		[Fact]
		public void ApprovedPurchaseSendsItsPayloadNextFrame()
		{
			manager.Initialize(new[] { new ProductData("gem_120") });
			UnityPurchasing.ApproveNextPurchase("order-1");
			manager.ExecPurchase(products[0]);
			Assert.Empty(payloads);
			EngineLoop.Run(2);
			Assert.Equal(new[] { "order-1" }, payloads);
			Assert.Empty(errors);
		}

		[Fact]
		public void NoNetworkOrNoProductsReportErrors()
		{
			manager.Initialize(new ProductData[0]);
			Application.internetReachability = NetworkReachability.NotReachable;
			manager.Initialize(new[] { new ProductData("gem_120") });
			Assert.Equal(new[] { ErrorType.NoProductsAvailable, ErrorType.NotNetworkReachable }, errors);
			Assert.Null(products);
		}
	}
}
