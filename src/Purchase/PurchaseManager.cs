/*
 * Drives in-app purchases of gacha packs and items through the IAPManager singleton, whose
 * receipt, product-list and error callbacks are registered in Start. Initialize requests the store
 * product list, and OnGetProductList caches the products in a static dictionary and sets the
 * static isInitialized flag that Play and ItemPurchase require. Play asks the server which product
 * to buy for a pack, after a birthday registration when the age rank is unconfirmed. It checks the
 * remaining daily allowance for ranks other than Older20, saves the ids to PlayerPrefs and starts
 * the store purchase; ItemPurchase applies the same limit check using a count the caller supplies.
 * The store then hands the receipt to OnSendReceipt, which routes it by product id to the gacha or
 * item server command and uses RecieptError to retry or end the flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using VELBEVEX.Network;

namespace Purchase
{
    public class PurchaseManager : SingletonMonoBehaviour<PurchaseManager>
    {
        /// <summary>
        /// Called with the server's play-gacha result after a gacha receipt is accepted. It is
        /// invoked without a null check, so Initialize or Play must have set it before any gacha
        /// receipt arrives.
        /// </summary>
        private System.Action<NwDataPurchasePlayGacha.OutParameter> PlayGachaSucceededEvent;
        /// <summary>
        /// Invoked without a null check after an item receipt is accepted; Initialize and
        /// ItemPurchase set it.
        /// </summary>
        private System.Action ItemPurchaseSucceededEvent;
        /// <summary>
        /// Optional refresh for the caller after a failure or after the limit popup closes. Play
        /// sets it from its argument, and ItemPurchase clears it to null, so item flows never
        /// refresh.
        /// </summary>
        private System.Action RefreshEvent;

        [SerializeField]
        private RegisterBirthdayPopup registBirthdayPopup;
        [SerializeField]
        private ConfirmBirthdayPopup confirmBirthdayPopup;
        [SerializeField]
        private PurchaseMaximumPopup maximumPopup;
        [SerializeField]
        private Sprite registSprite;
        [SerializeField]
        private Sprite closeSprite;

        /// <summary>
        /// Parses an eight-character yyyyMMdd birthday and flags it invalid when it is not a real
        /// date or its year is out of range.
        /// </summary>
        public class Birthday
        {
            public Birthday(string text)
            {
                // The first four characters are the year, the next two the month and the rest the
                // day. These parses sit outside the try, so only failures in building the DateTime
                // below are caught.
                int year = int.Parse(text.Substring(0, 4));
                int month = int.Parse(text.Substring(4, 2));
                int day = int.Parse(text.Substring(6));

                try
                {
                    // DateTime throws for a month outside 1 to 12 or a day past the month's end.
                    // Either case lands in the catch and marks the birthday invalid.
                    this.Date = new System.DateTime(year, month, day);

                    // Both bounds are exclusive, so a year equal to the current year, or 100 or
                    // more years before it, is rejected.
                    if (((DateTime.Now.Year - 100) < year) && (year < DateTime.Now.Year))
                    {
                        IsInvalid = false;
                    }
                    else
                    {
                        IsInvalid = true;
                    }
                }
                catch (System.Exception e)
                {
                    this.IsInvalid = true;
                    VELBEVEX.LHDebug.LogError(e.Message);
                    return;
                }
            }

            public System.DateTime Date { get; private set; }
            public bool IsInvalid { get; private set; }
        }

        /// <summary>
        /// -1 means no pack has been chosen; OnSendGachaReceipt treats a negative id as a cue to
        /// load the ids saved in PlayerPrefs.
        /// </summary>
        private int gachaId = -1;
        private int packId = -1;

        /// <summary>
        /// 商品リスト
        /// </summary>
        private static Dictionary<string, UnityEngine.Purchasing.Product> products = new Dictionary<string, UnityEngine.Purchasing.Product>();

        /// <summary>
        /// 初期化
        /// </summary>
        private static bool isInitialized = false;

        /// <summary>
        /// Holds the gacha and pack ids. PurchaseProduct writes it to PlayerPrefs before each gacha
        /// store purchase so the ids survive until the receipt is sent.
        /// </summary>
        private ReceiptData receiptData;

        //レシートのローカル保存キー
        public static string LocalPrefsKey
        {
            get
            {
                // The key is the Base64 of a fixed word, so it is the same on every call and every
                // run; DeleteReceiptData removes the value stored under it.
                return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("Receipt"));
            }
        }

        /// <summary>
        /// Cap for the Under20 rank; PurchaseMaximumPopup subtracts the remaining count from it to
        /// show the amount already used.
        /// </summary>
        public static int Under20Limit
        {
            get
            {
                return 20000;
            }
        }

        /// <summary>
        /// Same as Under20Limit, but for the Under16 rank.
        /// </summary>
        public static int Under16Limit
        {
            get
            {
                return 5000;
            }
        }

        /// <summary>
        /// Receipts, product lists and store errors all come back through these three methods.
        /// </summary>
        private void Start()
        {
            //イベントの登録
            SingletonMonoBehaviour<IAPManager>.Instance.SetEvent(OnSendReceipt, OnGetProductList, OnPurchaseError);
        }

        /// <summary>
        /// The callbacks are stored on every call. The store is initialized only when the list is
        /// non-empty and no product list has been received yet. isInitialized is not set here;
        /// OnGetProductList sets it later.
        /// </summary>
        public void Initialize(string[] productIdList, System.Action<NwDataPurchasePlayGacha.OutParameter> gachaSucceededEvent, System.Action itemSucceededEvent)
        {
            PlayGachaSucceededEvent = gachaSucceededEvent;
            ItemPurchaseSucceededEvent = itemSucceededEvent;

            if (0 < productIdList.Length)
            {
                if (isInitialized == false)
                {
                    // Every id is registered as a consumable product.
                    ProductData[] productIds = productIdList.Select(id => new ProductData(id, ProductType.Consumable)).ToArray();
                    //初期化を行う
                    SingletonMonoBehaviour<IAPManager>.Instance.Initialize(productIds);
                }
            }
        }

        /// <summary>
        /// Clearing the flag makes the next Initialize request the product list again. It also
        /// makes Play and ItemPurchase refuse until that list arrives; the cached products are
        /// kept.
        /// </summary>
        public static void Reset()
        {
            isInitialized = false;
        }

        /// <summary>
        /// Removes the saved ids and flushes PlayerPrefs at once, so a finished or abandoned gacha
        /// purchase is not picked up from storage again.
        /// </summary>
        static void DeleteReceiptData()
        {
            //消費
            UnityEngine.PlayerPrefs.DeleteKey(LocalPrefsKey);
            UnityEngine.PlayerPrefs.Save();
        }

        private void OnGetProductList(Product[] items)
        {
            // The cache is rebuilt from scratch; Dictionary.Add throws if the store returns the
            // same id twice.
            products.Clear();

            if (0 < items.Length)
            {
                foreach (var item in items)
                {
                    products.Add(item.definition.id, item);
                }

                // Only a non-empty list marks the store ready; an empty list leaves purchases
                // blocked.
                isInitialized = true;
            }
            else
            {
                isInitialized = false;
            }
        }

        /// <summary>
        /// Returns 0 for a null, empty or uncached id. The int cast truncates the decimal localized
        /// price toward zero, so 120.99 becomes 120.
        /// </summary>
        public int GetPrice(string productId)
        {
            int price = 0;

            if (false == string.IsNullOrEmpty(productId))
            {
                if (products.ContainsKey(productId))
                {
                    price = (int)products[productId].metadata.localizedPrice;
                }
            }

            return price;
        }

        /// <summary>
        /// Returns an empty string for a null, empty or uncached id; otherwise returns the store's
        /// formatted price text.
        /// </summary>
        public string GetPriceString(string productId)
        {
            string priceString = string.Empty;

            if (false == string.IsNullOrEmpty(productId))
            {
                if (products.ContainsKey(productId))
                {
                    priceString = products[productId].metadata.localizedPriceString;
                }
            }

            return priceString;
        }

        /// <summary>
        /// GetProduct reads gachaId and packId from fields, so they and the callbacks are stored
        /// before any popup or network step.
        /// </summary>
        public void Play(int gachaId, int packId, System.Action<NwDataPurchasePlayGacha.OutParameter> succeededEvent, System.Action refreshEvent = null)
        {
            //イニシャルされていない場合
            if (isInitialized == false)
            {
                // Closing the error popup sends the user back to the top screen.
                PopupWindowManager.Error(SystemErrorType.IAPPurchasingUnavailable, () =>
                {
                    isInitialized = false;
                    SingletonMonoBehaviour<LoginController>.Instance.ReturnTop();
                });
                return;
            }

            //イベントの設定
            PlayGachaSucceededEvent = succeededEvent;
            this.RefreshEvent = refreshEvent;
            //IDの設定
            this.gachaId = gachaId;
            this.packId = packId;

            //商品ランクがUnknownなら生年月日登録基礎表示
            if (SingletonClass<GameData>.Instance.UserData.ProductRank == ProductRank.Unconfirmed)
            {
                // GetProduct runs only if the registration flow reaches its complete callback, so
                // cancelling the registration popup ends the purchase.
                OpenRegistBirthdayPopup( GetProduct );
            }
            else
            {
                GetProduct();
            }
        }

        /// <summary>
        /// Asks the server which store product matches the current gacha and pack and how much of
        /// today's allowance remains. It then either shows the limit popup or starts the store
        /// purchase.
        /// </summary>
        private void GetProduct()
        {
            //カードパックID用のリストを取得
            NwCmdPurchaseGetProduct cmd = new NwCmdPurchaseGetProduct(gachaId, packId);
            NetworkManager.ExecCmd<NwCmdPurchaseGetProduct>(cmd, (VELBEVEX.Network.NetworkError err) =>
            {
                if(err == null)
                {
                    //ユーザデータ
                    SingletonClass<GameData>.Instance.UserData.Set(cmd.Data.OutParam.user_data);

                    // The server's product id must be among the store products cached by
                    // OnGetProductList; otherwise a no-products error is shown.
                    if (products.ContainsKey(cmd.Data.OutParam.product_id))
                    {
                        //20歳以上以外はかつ取得した商品が本日の購入上限回数を超えていた場合
                        if ((SingletonClass<GameData>.Instance.UserData.ProductRank != ProductRank.Older20) &&
                            (cmd.Data.OutParam.limit_product_count < products[cmd.Data.OutParam.product_id].metadata.localizedPrice))
                        {
                            //購入金額を確認するポップアップを表示する
                            PurchaseMaximumPopup popup = UnityEngine.Object.Instantiate<PurchaseMaximumPopup>(maximumPopup);

                            // This branch runs when the rank is not Older20 and the remaining
                            // count is below the price, for example 3000 left against a price of
                            // 5000. No purchase starts; closing the popup refreshes the caller and
                            // destroys the popup instance.
                            var window = PopupWindowManager.OpenCustom(popup.gameObject, () =>
                            {
                                //購入画面を開いた時か、この画面を閉じたかに関係なく、計金を更新する。
                                if (RefreshEvent != null)
                                {
                                    RefreshEvent();
                                }

                                //オブジェクトの削除
                                UnityEngine.Object.Destroy(popup.gameObject);
                            }, null, null, PopupWindow.ButtonSpriteType.Close);
                            // Init runs after OpenCustom because it sets the title on the returned
                            // window.
                            popup.Init(window, cmd.Data.OutParam.limit_product_count);
                        }
                        else
                        {
                            //該当の商品の購入を行う
                            PurchaseProduct(products[cmd.Data.OutParam.product_id]);
                        }
                    }
                    else
                    {
                        PopupWindowManager.Error(SystemErrorType.IAPNoProductsAvailable);
                    }
                }
                else
                {
                    //エラー
                    NwErrorProcess.Analyze(err, () =>
                    {
                        // On a network error, the caller is refreshed after the standard error
                        // handling completes.
                        if (RefreshEvent != null)
                        {
                            //購入失敗時はリフレッシュを呼ぶ
                            RefreshEvent();
                        }
                    });
                }
            });
        }

        /// <summary>
        /// The ids are saved to PlayerPrefs before the store purchase, so the later receipt
        /// callback can still find which gacha and pack were bought.
        /// </summary>
        private void PurchaseProduct(Product item)
        {
            receiptData = new ReceiptData();
            receiptData.GachaId = gachaId;
            receiptData.PackId = packId;
            receiptData.Save();

            //購入を行う
            SingletonMonoBehaviour<IAPManager>.Instance.ExecPurchase(item);
        }

        //生年月日登録
        public void RegistBirthday(System.Action succeededEvent)
        {
            //基礎表示
            OpenRegistBirthdayPopup(() =>
            {
                //成功イベントを
                succeededEvent();
            });
        }

        /// <summary>
        /// Item purchases skip the server product lookup and the birthday step; the caller passes
        /// today's remaining count directly.
        /// </summary>
        public void ItemPurchase(string productId, int limitCount, System.Action succeededEvent)
        {
            //イニシャルされていない場合
            if (isInitialized == false)
            {
                PopupWindowManager.Error(SystemErrorType.IAPPurchasingUnavailable, () =>
                {
                    isInitialized = false;
                    SingletonMonoBehaviour<LoginController>.Instance.ReturnTop();
                });
                return;
            }

            //イベントの設定
            ItemPurchaseSucceededEvent = succeededEvent;
            // Clearing RefreshEvent keeps an earlier gacha caller's refresh from firing in item
            // failure paths.
            RefreshEvent = null;

            //アイテムの購入
            PurchaseItemProduct(productId, limitCount);
        }

        /// <summary>
        /// Uses the same limit rule as GetProduct: ranks other than Older20 get the limit popup
        /// when limitCount is below the store price. An uncached id shows a no-products error.
        /// </summary>
        private void PurchaseItemProduct(string productId, int limitCount)
        {
            if (products.ContainsKey(productId))
            {
                //20歳以上以外はかつ取得した商品が本日の購入上限回数を超えていた場合
                if ((SingletonClass<GameData>.Instance.UserData.ProductRank != ProductRank.Older20) &&
                    (limitCount < products[productId].metadata.localizedPrice))
                {
                    //購入金額を確認するポップアップを表示する
                    PurchaseMaximumPopup popup = UnityEngine.Object.Instantiate<PurchaseMaximumPopup>(maximumPopup);

                    var window = PopupWindowManager.OpenCustom(popup.gameObject, () =>
                    {
                        //購入画面を開いた時か、この画面を閉じたかに関係なく、計金を更新する。
                        if (RefreshEvent != null)
                        {
                            RefreshEvent();
                        }

                        //オブジェクトの削除
                        UnityEngine.Object.Destroy(popup.gameObject);
                    }, null, null, PopupWindow.ButtonSpriteType.Close);
                    // Init runs after OpenCustom because it sets the title on the returned window.
                    popup.Init(window, limitCount);
                }
                else
                {
                    VELBEVEX.LHDebug.Log("Don't LimitCount");
                    //該当の商品の購入を行う
                    Product item = products[productId];
                    // Unlike PurchaseProduct, nothing is saved to PlayerPrefs, since the item
                    // receipt path needs no stored ids.
                    SingletonMonoBehaviour<IAPManager>.Instance.ExecPurchase(item);
                }
            }
            else
            {
                //商品取得不可
                PopupWindowManager.Error(SystemErrorType.IAPNoProductsAvailable);
            }
        }

        /// <summary>
        /// Restarts store initialization with the ids already cached. Purchases are refused until
        /// OnGetProductList arrives again.
        /// </summary>
        private void ReInitialize()
        {
            isInitialized = false;

            //IAPのイニシャライズをやり直し
            ProductData[] productIds = products.Select(item => new ProductData(item.Value.definition.id, ProductType.Consumable)).ToArray();
            //初期化を行う
            SingletonMonoBehaviour<IAPManager>.Instance.Initialize(productIds);
        }

        /// <summary>
        /// レシート送信処理
        /// </summary>
        private void OnSendReceipt(Product item, string payload, System.Action succeededEvent, System.Action failedEvent)
        {
            // Routes the receipt by substring of the product id. An id containing "item" goes to
            // the item command; otherwise one containing "pack" goes to the gacha command. Because
            // "item" is checked first, an id containing both is treated as an item.
            VELBEVEX.LHDebug.Log("OnSendReceipt");

            if (0 <= item.definition.id.IndexOf("item"))
            {
                //サーバーへのレシート送信を行う
                OnSendItemReceipt(item, payload, succeededEvent, failedEvent);
            }
            else if (0 <= item.definition.id.IndexOf("pack"))
            {
                //サーバーへのレシート送信を行う
                OnSendGachaReceipt(item, payload, succeededEvent, failedEvent);
            }
            else
            {
                failedEvent();
                PopupWindowManager.Error(SystemErrorType.IAPPurchaseFailed);
                OnSendGachaReceipt(item, payload, succeededEvent, failedEvent);
            }
        }

        /// <summary>
        /// ガチャレシート送信
        /// </summary>
        private void OnSendGachaReceipt(Product item, string payload, System.Action succeededEvent, System.Action failedEvent)
        {
            // The store payload is sent as the Base64 of its UTF-8 bytes.
            string receipt = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(payload));
            //ローカルに該当のレシート情報がもし、無かったら、保存しているレシートかを使ってレシートチェックを行わせ、データを取得する
            if (this.gachaId < 0)
            {
                // If gachaId is still -1, as on an instance where Play never set it, the ids saved
                // by PurchaseProduct are loaded instead.
                this.receiptData = ReceiptData.Load();
                this.gachaId = this.receiptData.GachaId;
                this.packId = this.receiptData.PackId;
            }

            // Without valid ids the receipt cannot be matched to a pack. The purchase is reported
            // as failed, the caller is refreshed and the stored ids are deleted.
            if (this.gachaId < 0 || this.packId < 0)
            {
                failedEvent();
                //購入失敗時はリフレッシュを呼ぶ
                if (RefreshEvent != null)
                {
                    RefreshEvent();
                }
                DeleteReceiptData();
                return;
            }

            //サーバーへの送信
            NwCmdPurchasePlayGacha cmd = new NwCmdPurchasePlayGacha(gachaId, packId, item.definition.id, receipt, (int)item.metadata.localizedPrice);
            // Sends the pack ids, product id, encoded receipt and truncated price to the server.
            VELBEVEX.Network.NetworkManager.ExecCmd(cmd, (VELBEVEX.Network.NetworkError error) =>
                {
                    //成功時
                    if (error == null)
                    {
                        // The store success callback runs first, then the gacha result goes to the
                        // caller to show the cards, and only then is the saved receipt deleted.
                        succeededEvent();
                        //各カードを表示するのに必要
                        PlayGachaSucceededEvent(cmd.Data.OutParam);
                        //保存しているレシートを削除
                        DeleteReceiptData();
                    }
                    //失敗時
                    else
                    {
                        // A retry resends the same payload through this method. The delete action
                        // runs only for the terminal errors that RecieptError ends with a message.
                        RecieptError(error, failedEvent, () =>
                        {
                            OnSendGachaReceipt(item, payload, succeededEvent, failedEvent);
                        }, () =>
                        {
                            DeleteReceiptData();
                        });
                    }
                });
        }

        /// <summary>
        /// アイテムレシート送信
        /// </summary>
        private void OnSendItemReceipt(Product item, string payload, System.Action succeededEvent, System.Action failedEvent)
        {
            // Uses the same Base64 encoding as the gacha path, with no stored ids involved.
            string receipt = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(payload));
            NwCmdPurchasePlayItem cmd = new NwCmdPurchasePlayItem(item.definition.id, receipt, (int)item.metadata.localizedPrice);
            VELBEVEX.Network.NetworkManager.ExecCmd(cmd, (VELBEVEX.Network.NetworkError error) =>
                {
                    //成功時
                    if (error == null)
                    {
                        succeededEvent();
                        //アイテムの購入成功イベント
                        ItemPurchaseSucceededEvent();
                    }
                    //失敗時
                    else
                    {
                        // No delete action is passed, since item purchases save nothing to
                        // PlayerPrefs.
                        RecieptError(error, failedEvent, () =>
                        {
                            OnSendItemReceipt(item, payload, succeededEvent, failedEvent);
                        });
                    }
                });
        }

        /// <summary>
        /// Runs after NwErrorProcess.Analyze finishes. Server errors of type Others are split into
        /// terminal and retryable cases, and every other error type retries at once.
        /// </summary>
        private void RecieptError(VELBEVEX.Network.NetworkError error, System.Action failedEvent, System.Action retryEvent, System.Action deleteReceiptEvent = null)
        {
                VELBEVEX.LHDebug.LogError(string.Format("Purchase Failed: {0}", error.ErrorId));
                NwErrorProcess.Analyze(error, () =>
                {
                    // Errors that are not of type Others go straight to retryEvent, with no popup
                    // shown here.
                    if (error.Type == NetworkError.ErrorType.Others)
                    {
                        switch (error.ServerErrorType)
                        {
                            // Already-processed or invalid purchases are final. After the message
                            // closes, the failure is reported, the caller is refreshed and the
                            // stored receipt is deleted when a delete action was given.
                            case NetworkError.OtherErrorType.PURCHASE_GACHA_ALREADY_EXEC:
                            case NetworkError.OtherErrorType.PURCHASE_ITEM_ALREADY_EXEC:
                            case NetworkError.OtherErrorType.PURCHASE_INVALID_IN_APP:
                                PopupWindowManager.Open(
                                error.ErrorMessage,
                                () =>
                                {
                                    failedEvent();
                                    //失敗時はリフレッシュを呼ぶ
                                    if (RefreshEvent != null)
                                    {
                                        RefreshEvent();
                                    }
                                    if (deleteReceiptEvent != null)
                                    {
                                        deleteReceiptEvent();
                                    }
                                }, null, null, PopupWindow.ButtonSpriteType.Close);
                                break;
                            // A missing product, an unknown product id or an ended sale is also
                            // final, and the mailer opens after the same cleanup.
                            case NetworkError.OtherErrorType.MSG_PURCHASE_PRODUCT_DATA_NOT_FOUND:
                            case NetworkError.OtherErrorType.PURCHASE_INVALID_PRODUCT_ID:
                            case NetworkError.OtherErrorType.PURCHASE_END_OF_SALE_ITEM:
                                PopupWindowManager.Open(
                                error.ErrorMessage,
                                () =>
                                {
                                    failedEvent();
                                    //失敗時はリフレッシュを呼ぶ
                                    if (RefreshEvent != null)
                                    {
                                        RefreshEvent();
                                    }
                                    if (deleteReceiptEvent != null)
                                    {
                                        deleteReceiptEvent();
                                    }
                                    SingletonMonoBehaviour<GameController>.Instance.OpenMailer();
                                }, null, null, PopupWindow.ButtonSpriteType.Close);
                                break;
                            // Any other server error shows its message and retries once it is
                            // closed, so sending repeats until it succeeds or hits a terminal
                            // error.
                            default:
                                PopupWindowManager.Open(
                                error.ErrorMessage,
                                () =>
                                {
                                    retryEvent();
                                }, null, null, PopupWindow.ButtonSpriteType.Close);
                                break;
                        }
                    }
                    else
                    {
                        retryEvent();
                    }
                });
        }

        /// <summary>
        /// 購入エラー時
        /// </summary>
        private void OnPurchaseError(ErrorType errorType)
        {
            // Store errors map to error popups, except SuspendResume and Unknown, which restart
            // store initialization without a popup.
            switch (errorType)
            {
                case ErrorType.NotNetworkReachable:
                    //ネットワークに繋がっていない最初は通信エラー
                    PopupWindowManager.Error(SystemErrorType.NotNetworkReachable);
                    break;
                case ErrorType.AppNotKnown:
                    PopupWindowManager.Error(SystemErrorType.IAPAppNotKnown);
                    break;
                case ErrorType.PurchasingUnavailable:
                    PopupWindowManager.Error(SystemErrorType.IAPPurchasingUnavailable);
                    break;
                case ErrorType.NoProductsAvailable:
                    PopupWindowManager.Error(SystemErrorType.IAPNoProductsAvailable);
                    break;
                case ErrorType.UserCancelled:
                    PopupWindowManager.Error(SystemErrorType.IAPUserCancelled);
                    break;
                case ErrorType.PurchaseFailed:
                    PopupWindowManager.Error(SystemErrorType.IAPPurchaseFailed);
                    break;
                case ErrorType.ValidationFailed:
                    PopupWindowManager.Error(SystemErrorType.IAPValidationFailed);
                    break;
                case ErrorType.SuspendResume:
                    ReInitialize();
                    break;
                case ErrorType.Unknown:
                    ReInitialize();
                    break;
                default:
                    PopupWindowManager.Error(SystemErrorType.IAPPurchaseFailed);
                    break;
            }
        }

        //生年月日登録ポップアップ表示
        private void OpenRegistBirthdayPopup(System.Action completeEvent)
        {
            // The decision button validates the typed text. The cancel action is empty, so
            // cancelling drops completeEvent and the purchase does not continue.
            RegisterBirthdayPopup popup = UnityEngine.Object.Instantiate<RegisterBirthdayPopup>(registBirthdayPopup);
            var popupObject = popup.gameObject;
            var birthdayInputEvent = new System.Action(
                    () =>
                    {
                        // Parsed from the popup's current text, which RegisterBirthdayPopup caps
                        // at eight characters and accepts only at exactly eight.
                        Birthday b = new Birthday(popup.BirthdayText);
                        if (!b.IsInvalid)
                        {
                            //日付が不正ではないならそのまま確認表示
                            OpenConfirmBirthdayPopup(b, completeEvent);
                        }
                        else
                        {
                            //日付が不正な場合は、日付が間違っているメッセージ表示
                            PopupWindowManager.Open(
                                VELBEVEX.TextManager.Get(VELBEVEX.TextType.Purchase.InvalidBirthday),
                                null, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small
                            );
                        }
                    }
                );
            var emptyEvent = new System.Action(() => { });

            PopupWindow window = PopupWindowManager.OpenCustom(popupObject,
                    birthdayInputEvent,
                    emptyEvent,
                    null,
                    PopupWindow.ButtonSpriteType.Close
            );

            // Index 0 is the decision button and index 1 the cancel button; RegisterBirthdayPopup
            // enables index 0 only for eight-character input.
            window.SetButtonSprite(0, registSprite, PopupWindow.ButtonType.Decision);
            window.SetButtonSprite(1, this.closeSprite, PopupWindow.ButtonType.Cancel);

            // Init runs after the window exists because it binds the input field to that window's
            // button.
            popup.Init(window);
        }
        //生年月日確認ポップアップ表示
        private void OpenConfirmBirthdayPopup(Birthday birthday, System.Action completeEvent)
        {
            // OK sends the date to the server; cancel reopens registration from scratch with the
            // same completeEvent.
            ConfirmBirthdayPopup popup = UnityEngine.Object.Instantiate<ConfirmBirthdayPopup>(confirmBirthdayPopup);

            var window = PopupWindowManager.OpenCustom
            (
                popup.gameObject,
                () => //OKボタン時のアクション
                {
                    // The date is written back as yyyyMMdd, the same layout the Birthday
                    // constructor parses.
                    ExecPurchaseConfirm(birthday.Date.ToString("yyyyMMdd"), completeEvent );
                },
                () => //キャンセル時のアクション
                {
                    OpenRegistBirthdayPopup(completeEvent);
                },
                null,
                PopupWindow.ButtonSpriteType.Close
            );

            window.SetButtonSprite(0, registSprite, PopupWindow.ButtonType.Decision);
            window.SetButtonSprite(1, this.closeSprite, PopupWindow.ButtonType.Cancel);

            popup.Init(window, birthday.Date);
        }

        /// <summary>
        /// On success, the returned user data is applied before completeEvent, so the rank check in
        /// GetProduct reads it.
        /// </summary>
        private void ExecPurchaseConfirm(string birthdayText, System.Action completeEvent)
        {
            NwCmdPurchaseConfirm cmd = new NwCmdPurchaseConfirm(birthdayText);

            NetworkManager.ExecCmd(cmd, (err) =>
            {
                if (err == null)
                {
                    SingletonClass<GameData>.Instance.UserData.Set(cmd.Data.OutParam.user_data);
                    completeEvent();
                }
                else
                {
                    NwErrorProcess.Analyze(err, () =>
                    {
                        // An already-confirmed birthday still continues the flow after its
                        // message. Any other error ends the flow without calling completeEvent.
                        if (err.Type == NetworkError.ErrorType.Others &&
                            err.ServerErrorType == NetworkError.OtherErrorType.PURCHASE_ALREADY_CONFIRMED)
                        {
                            PopupWindowManager.Open(err.ErrorMessage,
                                () =>
                                {
                                    completeEvent();
                                }
                            , null, null, PopupWindow.ButtonSpriteType.Close);
                        }
                    }
                    );
                }
            });
        }

    }
}
