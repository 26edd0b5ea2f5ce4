// Stand-in for UnityEngine.Purchasing.ConfigurationBuilder: collects the products and store settings.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		private class StoreConfiguration : IMicrosoftConfiguration, IGooglePlayConfiguration
		{
			public bool useMockBillingSystem { get; set; }

			public void SetPublicKey(string key)
			{
			}
		}

		private readonly StoreConfiguration configuration = new StoreConfiguration();
		private readonly List<ProductDefinition> products = new List<ProductDefinition>();

		internal List<ProductDefinition> Products { get { return products; } }

		/// <summary>
		/// The modules are ignored here; Unity IAP configures from them.
		/// </summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule first, params object[] rest)
		{
			return new ConfigurationBuilder();
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			return (T)(object)configuration;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}
}
