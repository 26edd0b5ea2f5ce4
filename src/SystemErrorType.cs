/// <summary>
/// Errors found on the client. Each name matches a TextType.SystemError member, which holds its message.
/// </summary>
public enum SystemErrorType
{
	None,
	Null,
	AlreadyMigration,
	DownloadAsset,
	EventScenarioZero,
	FailedBind,
	IAPAppNotKnown,
	IAPNoProductsAvailable,
	IAPPurchaseFailed,
	IAPPurchasingUnavailable,
	IAPUserCancelled,
	IAPValidationFailed,
	InvalidCardCount,
	InvalidItemCount,
	MovieDownload,
	NotNetworkReachable,
	WebViewTimeOut,
}
