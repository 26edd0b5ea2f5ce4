/*
 * Builds one row of the exchange shop list and runs its purchase flow. Init shows the name, price
 * and icon, and enables a detail popup for icons that allow a large view. It then stops if
 * GrayoutList finds the row unavailable; otherwise the row button opens the quantity popup. The
 * popup reports its count into buyCount, and confirming sends the exchange request with that
 * count. On success the user data is replaced, the confirm popup is destroyed, a completion popup
 * is shown and the list refresh callback runs; errors are routed through ErrorBuy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using VELBEVEX;
using VELBEVEX.Network;
using Icon;
using Card;
using ItemExchange;

namespace ItemExchange
{
    /// <summary>
    /// 交換所のリスト
    /// </summary>
    public class ItemExchangeShopItemList : MonoBehaviour
    {
        [SerializeField] private Text nameText;
        [SerializeField] private Transform iconParent;
        [SerializeField] private IconBoard itemIcon;

        [SerializeField] private Button button;

        [SerializeField] private GameObject newImage;
        [SerializeField] private GameObject limitedImage;
        [SerializeField] private Text limitCountText;
        [SerializeField] private Text numText;

        [SerializeField] private Sprite confirmTitleSp;

        [SerializeField] private GameObject alertObj;
        [SerializeField] private Text alertText;

        [SerializeField] private ItemExchangeShopConfirm exchangeConfirmPrefab;
        [SerializeField] private ItemExchangeShopComplete exchangeCompletePrefab;

        [SerializeField] private IconDetailPopup detailPopPrefab;
        [SerializeField] private Button iconTapArea;

        private int iconId;
        /// <summary>
        /// Possession caps used by GrayoutList: 9999 for items and materials, 999999999 for
        /// FcPoint, and 99 for any other type.
        /// </summary>
        private const int maxPossessionCount = 99;
        private const int maxItemPossessionCount = 9999;
        private const int maxFpPossessionCount = 999999999;

        private NwDataExchangeShopList.OutParameter.ExchangeItem itemData;

        private PopupWindow confirmWindow;
        private GameObject confirmPopupObj;
        private IconData iconData;
        private CardOverAllData cardData;

        /// <summary>
        /// Count reported by the quantity popup. It is reset to 1 each time the popup opens,
        /// because the popup starts at 1 and reports only changes.
        /// </summary>
        private int buyCount = 1;

        public void Init(NwDataExchangeShopList.OutParameter.ExchangeItem listItem, Action refreshEvent)
        {
            itemData = listItem;
            iconId = listItem.item_type.GetHashCode ();
            nameText.text = itemData.item_name;
            numText.text = string.Format (TextManager.Get (TextType.ExchangeShop.Value), itemData.need_exchange_point);
            CreateIcon ();

            // iconData comes from CreateIcon, so the detail tap is only wired when the created
            // icon allows a large view; otherwise the tap area is disabled.
            if (iconData != null && iconData.IsShowBig) {
                iconTapArea.OnClickAsObservable ().Subscribe (_ => {
                    OpenDetail ();
                }).AddTo (gameObject);
            } else {
                iconTapArea.interactable = false;
            }

            // An unavailable row keeps its alert visible and gets no purchase handler or limit
            // text.
            if (GrayoutList()) return;

            limitCountText.text = string.Format(TextManager.Get(TextType.Shop.LimitCount), listItem.limit_count);
            button.OnClickAsObservable().Subscribe(x =>
            {
                OpenConfirm(refreshEvent); }
            ).AddTo(gameObject);
        }

        /// <summary>
        /// アイコン生成
        /// </summary>
        private void CreateIcon()
        {
            IconBoard icon = Instantiate(itemIcon);
            icon.transform.SetParent(iconParent);
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = Vector3.one;
            // Cards also get a CardOverAllData, which is later passed to the detail popup; other
            // types are set with the possession count, which HideCount keeps off screen.
            bool isCard = itemData.item_type == IconType.Card.GetHashCode();
            if ( isCard ) {
                cardData = CreateCardIconData( itemData.item_id, itemData.option_json );
                icon.SetCardData ( itemData.item_id, itemData.option_json );
            } else {
                icon.SetData(itemData.item_type, itemData.item_id, itemData.possession_count);
            }
            icon.HideCount();
            iconData = icon.IconData;
        }

        private CardOverAllData CreateCardIconData( string cardId, string optionJson )
        {
            CardOverAllData data = new CardOverAllData();
            // Without option JSON the card data is set with zeroed values instead of parsed
            // options.
            if ( !string.IsNullOrEmpty( optionJson ) ) {
                var opt = JsonUtility.FromJson<CardOption>( optionJson );
                data.SetValueData( cardId, opt.rare, opt.brand, opt.evolution_type, opt.compatibility );
            } else {
                data.SetValueData( cardId, 0, 0, 0 );
            }
            return data;
        }

        /// <summary>
        /// アイテムショップ交換
        /// </summary>
        /// <param name="shopItemId"></param>
        /// <param name="possessionCount"></param>
        /// <param name="count"></param>
        private void ExecShopItemBuy(int shopItemId, int possessionCount, int count,Action listRefreshEvent)
        {
            LHDebug.Log("shopItemId: " + shopItemId + ", possession: " + possessionCount
                        + ", buy count: " + count);

            var cmd = new NwCmdExchangeShopBuy(shopItemId, possessionCount, count);
            NetworkManager.ExecCmd (cmd, error =>
                                         {
                                            if (error == null) 
                                            {
                                                // Order on success: store the returned user data,
                                                // remove the confirm popup, show the completion
                                                // popup, then let the list rebuild.
                                                GameData.Instance.UserData.Set(cmd.Data.OutParam.user_data);
                                                Destroy(confirmPopupObj);
                                                BuyComplete();
                                                listRefreshEvent();
                                            }
                                            else 
                                            {
                                                NwErrorProcess.Analyze(error, () => ErrorBuy(error,listRefreshEvent));
                                            }
                                         });
        }

        private void ErrorBuy(NetworkError error, Action refreshEvent)
        {            
            // Errors other than the Others type only close the confirm popup. Of the Others codes,
            // only purchase-limit and period-over show the server message, and closing that
            // message closes the confirm popup and refreshes the list. Any other code is not
            // handled here.
            if (error.Type != NetworkError.ErrorType.Others)
            {
                confirmWindow.Close(() => { Destroy(confirmPopupObj);});
                return;
            }

            switch (error.ServerErrorType)
            {
                case NetworkError.OtherErrorType.BUY_COUNT_LIMIT_OVER:
                case NetworkError.OtherErrorType.BUY_PERIOD_OVER:
                    PopupWindowManager.Open (error.ErrorMessage, delegate() 
                                          {
                                          confirmWindow.Close(() => { Destroy(confirmPopupObj); refreshEvent();});
                                          },null,null,PopupWindow.ButtonSpriteType.Close);    
                    break;
            }
        }

        private void BuyComplete()
        {
            var compPop = Instantiate (exchangeCompletePrefab);
            // The displayed new total is the pre-purchase possession from the list data plus the
            // bought count, e.g. 3 owned and 5 bought shows 8.
            compPop.Init (iconId, itemData.item_id, buyCount + itemData.possession_count, itemData.item_name);
            var go = compPop.gameObject;
            System.Action onClose = () => {
                UnityEngine.Object.Destroy (go);
                compPop = null;
            };
            PopupWindowManager.OpenCustom (go, onClose);
        }

        // アイテム詳細開く
        private void OpenDetail(){
            var popup = Instantiate (detailPopPrefab);
            // The popup is handed to OpenCustom only from the callback given to Init, with
            // cardData for card items and null otherwise.
            popup.Init(iconId,itemData.item_id, () =>
                {
                    PopupWindowManager.OpenCustom (popup.gameObject, () => Destroy (popup.gameObject));
                }, cardData);
        }

        private void OpenConfirm(Action refreshEvent)
        {
            var popup = Instantiate(exchangeConfirmPrefab);
            buyCount = 1;
            popup.Init(iconId,itemData, count =>
            {
                buyCount = count;
            });
            confirmPopupObj = popup.gameObject;
            // Of the two callbacks, the first sends the purchase with the current buyCount and the
            // second destroys the popup. The returned window is kept so ErrorBuy can close it.
            confirmWindow = PopupWindowManager.OpenCustom(confirmPopupObj, () =>
                {
                    ExecShopItemBuy(itemData.exchange_shop_item_id, itemData.possession_count, buyCount,refreshEvent);
                }, () => { Destroy(popup.gameObject); }, confirmTitleSp, PopupWindow.ButtonSpriteType.Selection);
        }

        private bool GrayoutList()
        {
            alertObj.SetActive (false);

            // Checks run in order (limit used up, possession at its cap, too few points), and the
            // first match sets the alert text.
            if (itemData.limit_count <= 0)
            {
                alertObj.SetActive (true);
                alertText.text = TextManager.Get (TextType.ExchangeShop.LimitMax);
                return true;
            }
            var maxPossession = GetMaxPossession();

            if (itemData.possession_count >= maxPossession)
            {
                alertObj.SetActive (true);
                alertText.text = TextManager.Get (TextType.ExchangeShop.PossessionMax);
                return true;
            }
            // ItemExchangeShop.pointCount is the shared balance that the confirm popup also reads.
            // A row whose single unit costs more is greyed out, which also keeps the popup's
            // affordable count at 1 or more.
            if (ItemExchangeShop.pointCount < itemData.need_exchange_point) 
            {
                alertObj.SetActive (true);
                alertText.text = TextManager.Get (TextType.ExchangeShop.Shortage);
                return true;
            }
            return false;
        }

        private int GetMaxPossession()
        {
            switch ((IconType)itemData.item_type)
            {
                case IconType.Item:
                case IconType.Material:
                    return maxItemPossessionCount;
                case IconType.FcPoint:
                    return maxFpPossessionCount;
                default:
                    return maxPossessionCount;
            }
        }
    }
}
