// Stand-in for the UnityEngine.Purchasing enums the game uses.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum FakeStoreUIMode
	{
		StandardUser
	}
}
