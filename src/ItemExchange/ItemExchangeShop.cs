/*
 * Runs the exchange-shop menu: it fetches one page of items for a tab from the server and shows
 * one board per item, fetching again on tab or page changes. Init fetches page 1 of the card tab
 * and loads the point-label sprite, then wires the page controller and tab buttons and builds the
 * first list before calling finished; a network or asset failure instead records the error and
 * hands finished to the base Init. Each fetch replaces the stored response, the static point count
 * and the empty-list flag, which the list code then reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using VELBEVEX.Network;
using UniRx;

namespace ItemExchange
{
    public class ItemExchangeShop : MenuObject
    {
        #region 列挙

        /// <summary>
        /// Card, Goods and Item are 1, 2 and 3; they are sent as the shop type and, minus one,
        /// index the tab arrays.
        /// </summary>
        public enum ExchangeShopType
        {
            None,
            Card ,
            Goods,
            Item,
        }

        #endregion

        #region 定数
        
        /// <summary>最初に表示するタブ</summary>
        private const ExchangeShopType FirstTab = ExchangeShopType.Card;

        #endregion

        #region 変数

        // 共通情報
        public static int pointCount = 0;    // 交換ポイント数
        /// <summary>
        /// Shared by all instances; set by SetCommonData and read by LoadPointAsset and
        /// InitCommonData.
        /// </summary>
        private static int assetId = 1;        // 交換アイテムで表示対象となるアセットID

        private static string endTime = string.Empty;  // 交換ショップ終了時間

        /// <summary>一覧リストの子</summary>
        [SerializeField]
        private ItemExchangeShopItemList baseItem;

        /// <summary>一覧リストの親</summary>
        [SerializeField]
        private Transform contentTarget;

        /// <summary>交換ショップのタブ背景</summary>
        [SerializeField]
        private Sprite[] tabSpriteOn;
        [SerializeField]
        private Sprite[] tabSpriteOff;
        
        /// <summary>交換ショップのタブ下部マーク</summary>
        [SerializeField]
        private Image[] tabMarks;

        /// <summary>交換ショップのタブボタン</summary>
        [SerializeField]
        private Button[] tabButtons;
        
        /// <summary>ページ切り替え用</summary>
        [SerializeField]
        private ListBoardPageController pageController;

        /// <summary>交換ポイント数の背景</summary>
        [SerializeField]
        private Image pointCountBaseImg;

        /// <summary>交換ポイント数</summary>
        [SerializeField]
        private NumberSpriteController pointCountNumSpr;

        /// <summary>交換終了期限 テキスト</summary>
        [SerializeField]
        private Text endTimeText;

        /// <summary>リストのスクロールバー</summary>
        [SerializeField]
        private Scrollbar scrollbar;

        /// <summary>リスト無し表示画像</summary>
        [SerializeField]
        private Image listNoneImage;

        /// <summary>現在の交換タブ</summary>
        private ExchangeShopType selectTab;

        /// <summary>ショップリストが0件フラグ</summary>
        private bool noListFlag;

        /// <summary>アセットエラーフラグ</summary>
        private bool isAssetError;

        /// <summary>交換ショップデータ</summary>
        private NwDataExchangeShopList.OutParameter nwExShopData;
        
        /// <summary>表示するリスト</summary>
        private List<ItemExchangeShopItemList> itemList = new List<ItemExchangeShopItemList>();

        #endregion

        #region Public

        public override void Init(Action finished)
        {
            // Server pages start at 1 here, while pageController and UpdateList count from 0.
            this.ExecExchangeShopItemList(FirstTab, 1,
                () =>
                {
                    // バナー用のアセットロード
                    this.StartCoroutine(this.LoadAssset(
                        () =>
                        {
                            this.Initialize();
                            finished.Invoke();
                        },
                        () =>
                        {
                            // On either failure only the error field is set and finished is passed
                            // to base.Init instead of being invoked here.
                            this.systemError = SystemErrorType.DownloadAsset;
                            base.Init(finished);
                        }));
                },
                (error) =>
                {
                    this.networkError = error;
                    base.Init(finished);
                });
        }

        /// <summary>
        /// アセット読み込み
        /// </summary>
        /// <param name="completeEvent"></param>
        /// <param name="errorEvent"></param>
        /// <returns></returns>
        private IEnumerator LoadAssset(Action completeEvent, Action errorEvent)
        {
            this.LoadPointAsset();

            // Wait until the loader is idle before checking isAssetError, which the load callback
            // sets on a null asset.
            while (LoaderManager.IsLoading)
            {
                yield return null;
            }

            if (this.isAssetError)
            {
                errorEvent.Invoke();
                yield break;
            }

            completeEvent.Invoke();
        }

        /// <summary>
        /// ポイント表記画像アセット読み込み
        /// </summary>
        private void LoadPointAsset()
        {
            var name = string.Format(GameMaster.GetData<AssetName>().ItemExchangeFormat, assetId);
            LoaderManager.LoadData<Sprite>(name, GameMaster.GetData<AssetName>().ItemExchangePointTextSpritePath,
                (string assetName, Sprite asset) =>
                {
                    // SetNativeSize resizes the image to the sprite's own pixel size.
                    if (asset != null)
                    {
                        this.pointCountBaseImg.sprite = asset;
                        this.pointCountBaseImg.SetNativeSize();
                    }
                    else
                    {
                        this.isAssetError = true;
                    }
                }); 
        }

        #endregion

        #region Private

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // Page changes refetch the currently selected tab; UpdateList sends the 0-based page
            // plus one.
            this.pageController.Init((page) =>
            {
                UpdateList(selectTab, page);
            });
            this.pageController.gameObject.SetActive(this.nwExShopData.exchange_item_list.Length > 0);

            for (var i = 0; i < this.tabButtons.Length; i++)
            {
                // tabType is declared inside the loop so each lambda captures its own value;
                // capturing i would see its final value.
                var tabType = (ExchangeShopType)(i + 1);
                // Clicks on the tab already selected are filtered out, so nothing is refetched.
                this.tabButtons[i].OnClickAsObservable()
                    .Where(_ => this.selectTab != tabType)
                    .Subscribe(x =>
                    {
                        this.ClickTab(tabType, false);
                    })
                    .AddTo(this.gameObject);
            }

            this.InitCommonData();

            if (this.noListFlag)
            {
                this.pageController.gameObject.SetActive(false);
                this.listNoneImage.gameObject.SetActive(true);
            }
            else
            {
                // The first list is built from the response fetched in Init, without a second
                // request.
                this.pageController.InitPage(0, this.nwExShopData.item_count, this.nwExShopData.show_count);
                this.OnClickItem(ExchangeShopType.Card, 0);
            }

            // selectTab starts as None, so this highlights the card tab and records it as
            // selected.
            this.ChangeTab(ExchangeShopType.Card, true);
        }

        /// <summary>
        /// 共通データ
        /// </summary>
        private void InitCommonData()
        {
            this.pointCountNumSpr.SetSprite(pointCount);    // ポイント数

            if(!string.IsNullOrEmpty(endTime))
            {
                CultureInfo format = new CultureInfo("ja-JP");
                // DateTime.Parse uses the current culture; the result is printed with the ja-JP
                // "g" pattern, short date plus short time.
                DateTime t = DateTime.Parse(endTime);
                endTimeText.text = string.Format(TextManager.Get(TextType.ExchangeShop.LimitPeriod), t.ToString("g", format));
            }
        }

        /// <summary>
        /// タブ関連 選択処理
        /// </summary>
        /// <param name="shopType"></param>
        /// <param name="isInit"></param>
        private void ClickTab(ExchangeShopType shopType, bool isInit)
        {
            // 種別 = 1=カード , 2=景品交換, 3=アイテム交換
            if (((int)shopType == 0) || ((int)shopType > this.tabButtons.Length))
            {
                // Only values from 1 to the number of tab buttons are valid; None or larger values
                // are logged and ignored.
                LHDebug.LogError("invalid index: " + (int)shopType);
                return;
            }

            this.ChangeTab(shopType, isInit);
            // A tab switch always starts at the first page.
            this.UpdateList(shopType, 0);
        }

        /// <summary>
        /// リストの更新
        /// </summary>
        /// <param name="shopType"></param>
        /// <param name="page"></param>
        private void UpdateList(ExchangeShopType shopType, int page)
        {
            this.ExecExchangeShopItemList(shopType, page + 1, () =>
            {
                this.pointCountNumSpr.SetSprite(pointCount);  // ポイント数
                // Old boards are destroyed only once the new response arrives, so the previous
                // list stays visible while fetching or after a failed request.
                this.DestroyItemBoards();

                if (this.noListFlag)
                {
                    this.pageController.gameObject.SetActive(false);
                    this.listNoneImage.gameObject.SetActive(true);
                }
                else
                {
                    this.pageController.InitPage(page, this.nwExShopData.item_count, this.nwExShopData.show_count);
                    this.listNoneImage.gameObject.SetActive(false);
                    this.OnClickItem(shopType, page);
                    this.pageController.gameObject.SetActive(true);
                    this.scrollbar.value = 1;
                }
            });
        }

        /// <summary>
        /// 交換アイテムを作成
        /// </summary>
        /// <param name="shopType"></param>
        /// <param name="page"></param>
        private void OnClickItem(ExchangeShopType shopType, int page)
        {
            // One board per entry of the latest response; each goes into itemList so
            // DestroyItemBoards can remove it on the next refresh.
            foreach (var exItem in this.nwExShopData.exchange_item_list)
            {
                var item = GameObject.Instantiate(this.baseItem);
                item.transform.SetParent(this.contentTarget);
                this.itemList.Add(item);   // 破棄用にリスト追加しておく

                // Captures this call's shopType and page, so a board's callback refetches the same
                // tab and page.
                void UpdateScreenEvent()
                {
                    this.UpdateList(shopType, page);
                    LHDebug.Log("header refresh ok");
                }

                item.Init(exItem, UpdateScreenEvent);
            }
        }
        /// <summary>
        /// 交換ショップデータ取得
        /// </summary>
        /// <param name="onCompleted">完了</param>
        /// <param name="OnFailed">失敗</param>
        private void ExecExchangeShopItemList(ExchangeShopType shopType, int pageCount, Action onCompleted, Action<NetworkError> OnFailed = null)
        {
            var cmd = new NwCmdExchangeShopList((int)shopType, pageCount);

            // The response is kept whole and the static point count and empty-list flag are
            // derived from it; the list code reads these fields rather than the callback argument.
            cmd.SucceededEvent = data =>
            {
                this.nwExShopData = data;
                pointCount = nwExShopData.exchange_point_count;
                noListFlag = nwExShopData.exchange_item_list.Length == 0;
            };
            // A null error means success; otherwise OnFailed handles it when given and
            // NwErrorProcess.Analyze when not, and onCompleted is not called.
            NetworkManager.ExecCmd(cmd, (error) =>
            {
                if (error == null)
                {
                    onCompleted();
                }
                else if (OnFailed != null)
                {
                    OnFailed(error);
                }
                else
                {
                    NwErrorProcess.Analyze(error);
                }
            });
        }


        /// <summary>
        /// 生成したアイテムボードを全て削除
        /// </summary>
        private void DestroyItemBoards()
        {
            foreach (var item in this.itemList)
            {
                Destroy(item.gameObject);
            }

            this.itemList.Clear();
        }
        
        /// <summary>
        /// タブの変更処理
        /// </summary>
        /// <param name="shopType"></param>
        /// <param name="isInit"></param>
        private void ChangeTab(ExchangeShopType shopType, bool isInit)
        {
            // Reselecting the same tab does nothing, so its highlight is never switched off by
            // this method.
            if (this.selectTab == shopType)
            {
                return; // 初期化時と押下した場所が前回と同じ場合は何もしない
            }

            // 選択しているタブを光らせる
            var index = (int)shopType - 1;
            // index is the shop type minus one, so Card uses element 0 of tabButtons, tabMarks and
            // both sprite arrays.
            this.tabButtons[index].animator.SetBool("isActive", true);
            this.tabMarks[index].sprite = this.tabSpriteOn[index];

            // None has no tab to reset, as on the first call from Initialize.
            if (this.selectTab != ExchangeShopType.None)
            {
                // 前回選択しているタブを光らせない
                var oldIndex = (int)this.selectTab - 1;
                this.tabButtons[oldIndex].animator.SetBool("isActive", false);
                this.tabMarks[oldIndex].sprite = this.tabSpriteOff[oldIndex];
            }

            this.selectTab = shopType;

        }

        #endregion

        #region Static

        public static void SetCommonData(int id, string time)
        {
            assetId = id;
            endTime = time;
        }

        #endregion

        #region Dummy
        /// <summary>
        /// Builds a response of ten entries with item_count 10, show_count 20 and 560 points; only
        /// entry 4 gets the card icon type and option JSON, the rest type 7 and an empty option
        /// string.
        /// </summary>
        private NwDataExchangeShopList.OutParameter CreateDummy()
        {
            var xml = new NwDataExchangeShopList.OutParameter();
            xml.item_count = 10;
            xml.show_count = 20;
            xml.exchange_point_count = 560;

            xml.exchange_item_list = new NwDataExchangeShopList.OutParameter.ExchangeItem[10];
            for (var i = 0; i < xml.exchange_item_list.Length; i++)
            {
                xml.exchange_item_list[i] = new NwDataExchangeShopList.OutParameter.ExchangeItem();
                xml.exchange_item_list[i].exchange_shop_item_id = i;
                xml.exchange_item_list[i].item_id = (i != 4) ? (30 + i).ToString() : "DFE01-013";
                xml.exchange_item_list[i].item_name = "dummy" + i;
                xml.exchange_item_list[i].item_type = (i != 4) ? 7 : (int)Icon.IconType.Card;
                xml.exchange_item_list[i].option_json = (i != 4) ? string.Empty : "{\"rare\":15,\"brand\":4,\"evolution_type\":3,\"compatibility\":\"0\"}";
                xml.exchange_item_list[i].limit_count = 7;
                xml.exchange_item_list[i].need_exchange_point = 40;
                xml.exchange_item_list[i].possession_count = 2;
            }

            return xml;
        }
        #endregion
    }
}
