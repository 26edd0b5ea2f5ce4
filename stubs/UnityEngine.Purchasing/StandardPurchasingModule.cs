// Stand-in for UnityEngine.Purchasing.StandardPurchasingModule: the store module the builder is made from.
namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule
	{
		private static StandardPurchasingModule instance;

		public FakeStoreUIMode useFakeStoreUIMode { get; set; }

		public static StandardPurchasingModule Instance()
		{
			return instance ?? (instance = new StandardPurchasingModule());
		}
	}
}
