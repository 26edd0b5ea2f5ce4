using System.Collections.Generic;
using System.Reflection;
using Purchase;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	public class IAPManagerTests
	{
		private readonly IAPManager manager;
		private readonly List<ErrorType> errors = new List<ErrorType>();
		private readonly List<string> payloads = new List<string>();
		private Product[] products;

		public IAPManagerTests()
		{
			EngineLoop.Reset();
			manager = new GameObject("IAP").AddComponent<IAPManager>();
			typeof(IAPManager).GetField("config", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, ScriptableObject.CreateInstance<IAPConfig>());
			// The purchase callback records the payload and confirms at once. Products and errors
			// are collected for the asserts.
			manager.SetEvent((item, payload, ok, failed) => { payloads.Add(payload); ok(); }, items => products = items, errors.Add);
			manager.Initialize(new[] { new ProductData("pack_1"), new ProductData("item_2") });
		}

		[Fact]
		public void TheStoreDeclinesAPurchaseUnlessTheTestApprovesIt()
		{
			Assert.Equal(new[] { "pack_1", "item_2" }, System.Array.ConvertAll(products, p => p.definition.id));

			// No approval is queued, so the store declines with PurchaseFailed and no payload
			// arrives.
			manager.ExecPurchase(products[0]);
			EngineLoop.Run(2);
			Assert.Equal(new[] { ErrorType.PurchaseFailed }, errors);
			Assert.Empty(payloads);

			// The approval covers the next purchase only. Its string arrives unchanged as the
			// payload.
			UnityPurchasing.ApproveNextPurchase("signed-order");
			manager.ExecPurchase(products[0]);
			EngineLoop.Run(2);
			Assert.Equal(new[] { "signed-order" }, payloads);
			// Still just the one error from the declined purchase.
			Assert.Single(errors);
		}

		[Fact]
		public void WithoutANetworkNothingReachesTheStore()
		{
			// With no network the purchase fails as NotNetworkReachable before the queued approval
			// is used.
			Application.internetReachability = NetworkReachability.NotReachable;
			UnityPurchasing.ApproveNextPurchase("signed-order");
			manager.ExecPurchase(products[1]);
			EngineLoop.Run(2);
			Assert.Equal(new[] { ErrorType.NotNetworkReachable }, errors);
			Assert.Empty(payloads);
		}
	}
}
