/*
 * Wraps Unity IAP: Initialize registers the products and starts UnityPurchasing with this object
 * as its IStoreListener, ExecPurchase starts a purchase, and the listener callbacks report through
 * three delegates installed by SetEvent. A successful purchase is left pending and its receipt
 * payload is handed to the send-receipt delegate. The purchase is confirmed to the store once that
 * delegate calls either of its two callbacks. enableOperation is false during initialization and
 * from ExecPurchase until the purchase fails or its receipt is sent, and the static
 * OnPurchaseObservable publishes its negation.
 */
using Icon;

using VELBEVEX;

using MonoBehaviourExtension;

using MsgPack;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UniRx;


namespace Purchase
{
  public class IAPManager : SingletonMonoBehaviour<IAPManager>, IStoreListener
  {
    public delegate void GetProductDelegate(Product[] items);
    public delegate void SendReceiptDelegate(Product item, string payload, Action succeededEvent, Action failedEvent);
    public delegate void ErrorDelegate(ErrorType errorType);

    [SerializeField]
    private IAPConfig config;

    private IStoreController storeController;

    private StringBuilder purchaseLog;

    private bool isPurchasing;

    private bool enableOperation = true;

    /// <summary>
    /// Empty defaults let the callbacks run before SetEvent without null checks; SetEvent assigns
    /// its arguments as given.
    /// </summary>
    private GetProductDelegate getProductEvent = (items) => { };
    private SendReceiptDelegate sendReceiptEvent = (item, payload, succeededEvent, failedEvent) => { };
    private ErrorDelegate errorEvent = (errorType) => { };

    /// <summary>
    /// Null until Start runs on an instance; after that it emits the value of !enableOperation as
    /// it changes, so true means an operation is in progress.
    /// </summary>
    private static UniRx.IObservable<bool> purchaseObservable;

    public static UniRx.IObservable<bool> OnPurchaseObservable
    {
      get
      {
        return purchaseObservable;
      }
    }

    public Product[] Products
    {
      get
      {
        // Null until OnInitialized stores the controller.
        if (this.storeController == null)
        {
          return null;
        }

        return this.storeController.products.all;
      }
    }

    /// <summary>
    /// インターネット接続状況確認
    /// </summary>
    /// <value><c>true</c> if has network connection; otherwise, <c>false</c>.</value>
    private bool HasNetworkConnection
    {
      get
      {
        return Application.internetReachability != NetworkReachability.NotReachable;
      }
    }

    void Start()
    {
      purchaseObservable = this.ObserveEveryValueChanged(_ => !this.enableOperation);
    }

    public void SetEvent(SendReceiptDelegate sendReceiptEvent, GetProductDelegate getProductsEvent, ErrorDelegate errorEvent)
    {
      this.sendReceiptEvent = sendReceiptEvent;
      this.getProductEvent = getProductsEvent;
      this.errorEvent = errorEvent;
    }

    public void Initialize()
    {
      // Uses the Android product list from the serialized config.
      this.Initialize(this.config.AndroidProductDatas);
    }

    public void Initialize(ProductData[] productDatas)
    {
      // Without a network connection, only the error delegate is called and enableOperation is
      // left unchanged.
      if (!HasNetworkConnection)
      {
        this.errorEvent(ErrorType.NotNetworkReachable);
        return;
      }
      // Stays false until OnInitialized or OnInitializeFailed sets it back.
      this.enableOperation = false;
      var module = StandardPurchasingModule.Instance();
      var builder = ConfigurationBuilder.Instance(module);

      builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true; //Macのビルドが通らなくなるので
      module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

      // Googleの公開用キー
      builder.Configure<IGooglePlayConfiguration>().SetPublicKey(this.config.PublicKey);

      foreach (var data in productDatas)
      {
        LHDebug.LogFormat("[Product]: {0}", data.productId);
        // Registers each product id with its type; a ProductData built without a type uses
        // Consumable.
        builder.AddProduct(data.productId, data.productType);
      }

      UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// ユーザーストアアイテムの適用の結果が返ってくるコールバック
    /// </summary>
    /// <param name="controller">Controller.</param>
    /// <param name="extensions">Extensions.</param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
      // Must be stored before Products is read below, because Products returns null until the
      // controller is set.
      this.storeController = controller;

      this.purchaseLog = new StringBuilder();

      foreach (var product in this.Products)
      {
        this.purchaseLog.AppendFormat("{0} - {1} - {2} - {3} - {4} / Available: {5} / Receipt: {6} / ProductType: {7}",
          product.metadata.localizedTitle,
          product.metadata.localizedDescription,
          product.metadata.isoCurrencyCode,
          product.metadata.localizedPrice,
          product.metadata.localizedPriceString,
          product.availableToPurchase,
          product.hasReceipt,
          product.definition.type);
        this.purchaseLog.AppendLine();
      }

      LHDebug.Log(this.purchaseLog.ToString());
      this.enableOperation = true;

      //ユーザーストアアイテムの取得イベント
      getProductEvent(this.Products);
    }

    /// <summary>
    /// 初期化失敗
    /// </summary>
    /// <param name="error">Error.</param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
      // Re-enables operations first, then maps the failure reason to an ErrorType; any reason not
      // listed maps to Unknown.
      this.enableOperation = true;

      LHDebug.Log("Billing failed to initialize!");

      switch (error)
      {
        case InitializationFailureReason.AppNotKnown:
          LHDebug.LogError("Is your App correctly uploaded on the relevant publisher console?");
          this.errorEvent(ErrorType.AppNotKnown);
          break;
        case InitializationFailureReason.PurchasingUnavailable:
          LHDebug.LogError("Billing disabled!");
          this.errorEvent(ErrorType.PurchasingUnavailable);
          break;
        case InitializationFailureReason.NoProductsAvailable:
          LHDebug.LogError("No products available for purchase!");
          this.errorEvent(ErrorType.NoProductsAvailable);
          break;
        default:
          this.errorEvent(ErrorType.Unknown);
          break;
      }
    }

    public void ExecPurchase(Product item)
    {
      LHDebug.LogFormat("Exec Purchase: {0}", item.definition.id);

      // Without a network connection, only the error delegate runs and neither flag is changed.
      if (!HasNetworkConnection)
      {
        this.errorEvent(ErrorType.NotNetworkReachable);
        return;
      }

      this.isPurchasing = true;
      this.enableOperation = false;

      this.storeController.InitiatePurchase(item);
    }

    /// <summary>
    /// 購入に成功した時の処理
    /// </summary>
    /// <param name="e">E.</param>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
      // Returning Pending keeps the transaction open in Unity IAP until ConfirmPendingPurchase is
      // called on one of SendReceipt's paths. The receipt is sent from a callback passed to
      // DelayFrame with a frame count of 1, not directly inside this store callback.
      this.isPurchasing = false;

      LHDebug.LogFormat("Purchase OK: {0}\nReceipt: {1}", e.purchasedProduct.definition.id, e.purchasedProduct.receipt);
      this.DelayFrame(1, () =>
      {
        SendReceipt(e.purchasedProduct);
      });

      return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// Receipt currently being sent; a repeat call with the same receipt while this field is set
    /// confirms the purchase instead of sending again, and both send callbacks clear it.
    /// </summary>
    string receiptStr = string.Empty;
    /// <summary>
    /// レシート送信
    /// （購入するまでの成功、失敗のどちらかのイベントを通る可能性がある場合、レシートを送る処理と確認処理はこの場所以外に書かないように）
    /// </summary>
    /// <param name="item">Item.</param>
    void SendReceipt(Product item)
    {
      if (!ValidationReceipt(item))
      {
        return;
      }

      // Only the Payload field is read from the receipt JSON; with no payload, the purchase is
      // confirmed without calling the send delegate.
      var receipt = JsonUtility.FromJson<Receipt>(item.receipt);
      if (string.IsNullOrEmpty(receipt.Payload))
      {
        LHDebug.LogWarning("Payload is null");
        storeController.ConfirmPendingPurchase(item);
        return;
      }

      if (receiptStr == item.receipt)
      {
        this.storeController.ConfirmPendingPurchase(item);
        return;
      }

      receiptStr = item.receipt;

      // Re-enabled before the send delegate runs, so enableOperation does not cover the round
      // trip.
      this.enableOperation = true;
      // Both outcomes confirm the pending purchase: success goes through OnSucceededSendReceipt,
      // and failure confirms it directly.
      this.sendReceiptEvent(item, receipt.Payload, () =>
      {
        OnSucceededSendReceipt(item);
        receiptStr = string.Empty;
      },
      () =>
      {
        this.storeController.ConfirmPendingPurchase(item);
        receiptStr = string.Empty;
      });
    }

    /// <summary>
    /// ローカルでのレシート検証
    /// </summary>
    /// <param name="item">Item.</param>
    bool ValidationReceipt(Product item)
    {
      return true;
    }

    public class Receipt
    {
      public string Payload;
    }

    /// <summary>
    /// 購入失敗
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="r">Reason.</param>
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
      LHDebug.LogError("Purchase failed: " + item.definition.id);
      LHDebug.LogError(r);

      this.isPurchasing = false;
      this.enableOperation = true;

      // DuplicateTransaction confirms the pending purchase and raises no error. Every other reason
      // goes to the error delegate, with SignatureInvalid mapped to Unknown and unlisted reasons
      // mapped to PurchaseFailed.
      switch (r)
      {
        // 処理済み
        case PurchaseFailureReason.DuplicateTransaction:
          this.storeController.ConfirmPendingPurchase(item);
          break;
        // ユーザーがキャンセル
        case PurchaseFailureReason.UserCancelled:
          this.errorEvent(ErrorType.UserCancelled);
          break;
        // 想定外
        case PurchaseFailureReason.SignatureInvalid:
          this.errorEvent(ErrorType.Unknown);
          break;
        // 購入失敗
        default:
          this.errorEvent(ErrorType.PurchaseFailed);
          break;
      }
    }

    /// <summary>
    /// レシート送信後の処理
    /// </summary>
    void OnSucceededSendReceipt(Product item)
    {
      LHDebug.Log("Purchase Succeeded.");
      this.storeController.ConfirmPendingPurchase(item);
    }

    /// <summary>
    /// 購入保留（AskToBuyモードの時など）
    /// </summary>
    /// <param name="item">Item.</param>
    public void OnDeferred(Product item)
    {
      // Only logs; enableOperation is not restored here.
      LHDebug.Log("Purchase deferred: " + item.definition.id);
    }
  }

  /// <summary>
  /// Pairs a store product id with its type for registration in Initialize; the type defaults to
  /// Consumable.
  /// </summary>
  [Serializable]
  public class ProductData
  {
    public string productId;
    public ProductType productType;

    public ProductData(string productId, ProductType productType = ProductType.Consumable)
    {
      this.productId = productId;
      this.productType = productType;
    }
  }
}
