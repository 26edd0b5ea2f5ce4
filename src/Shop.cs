/*
 * Shows a tabbed, paged shop list built from server responses, plus a header and a rotating
 * banner. Init picks the first tab from the current menu type and requests page 1. On success, it
 * loads the banners and runs Initialize, which wires the header, pager and tab buttons. Every tab
 * click, page click or item callback goes through UpdateList, which calls ExecShopItemList. That
 * stores the response in nwShopData, bannerList and noListFlag before its completion callback
 * rebuilds the boards. The pager is zero-based while the request page is one-based, so each
 * request adds one.
 */
using VELBEVEX;
using VELBEVEX.Network;
using Manual;
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class Shop : MenuObject
{
    /// <summary>
    /// タブ分け
    /// </summary>
    public enum ShopType
    {
        /// <summary>
        /// None marks "no tab selected yet". The other values are used directly as indexes into
        /// tabButtons, tabMarks and both sprite arrays, so array order must follow this enum.
        /// </summary>
        None = -1,
        Limit = 0,
        Poster = 1,
        Badge = 2,
        Bgm = 3,
        Goods = 4,
        Item = 5
    }

    [SerializeField]
    private ShopItemListBoard baseItem;
    [SerializeField]
    private Transform contentTarget;
    [SerializeField]
    private ShopBanner banner;
    [SerializeField]
    private UnityEngine.Sprite[] tabSpriteOn;
    [SerializeField]
    private UnityEngine.Sprite[] tabSpriteOff;
    [SerializeField]
    private Image[] tabMarks;
    [SerializeField]
    private Button[] tabButtons;
    [SerializeField]
    private ListBoardPageController pageController;
    [SerializeField]
    private ShopHeader header;
    [SerializeField]
    private Scrollbar scrollbar;
    [SerializeField]
    private Image listNoneImage;

    private List<ShopItemListBoard> itemList = new List<ShopItemListBoard>();

    /// <summary>
    /// Starting at None lets the first ChangeTab call skip switching off a previous tab.
    /// </summary>
    private ShopType selectTab = ShopType.None;
    private ShopType firstTab = ShopType.Poster;

    /// <summary>
    /// Gates the download-error popup in the banner error callback that Init passes to LoadBanner.
    /// </summary>
    private bool errorFlag = false;

    private bool noListFlag = false;

    /// <summary>
    /// Replaced on every successful request, before that request's completion callback runs; all
    /// list, pager and banner code reads the latest response from here.
    /// </summary>
    private NwDataShopList.OutParameter nwShopData;
    private NwDataShopList.OutParameter.EventBanner[] bannerList;

    public override void Init(Action finished)
    {
        //マニュアルを表示
        if (SingletonMonoBehaviour<ManualManager>.Instance.IsShow(ManualType.GoodsShop))
        {
            // The callback waits for the first frame where the menu is not busy, and Take(1) makes
            // the manual show only once.
            inAnimeEndEvent = () =>
            {
                //チュートリアル選択中は以下の処理は行われないので、キャンセルしてもOK
                this.UpdateAsObservable().Where(_ => !Menu.IsBusy).Take(1).Subscribe(_ =>
                {
                    SingletonMonoBehaviour<ManualManager>.Instance.Show(ManualType.GoodsShop, () =>
                    {
                    });
                });
            };
        }

        // Shops opened from the event scenario menus start on the Item tab. Releasing the event
        // scenario list makes its status fetch again afterwards.
        if (Menu.CurMenuType == MenuType.ScenarioEventList || Menu.CurMenuType == MenuType.ScenarioEventStoryList)
        {
            //イベントからのショップだとテーブルがアイテムになる
            firstTab = ShopType.Item;
            //イベントシナリオのステータスを再取得する
            Scenario.ScenarioListApi.Release(Scenario.ScenarioType.Event);
        }
        else
        {
            firstTab = ShopType.Poster;
        }

        // Page 1 is the first page in request numbering, matching pager page 0.
        ExecShopItemList(firstTab, 1, () =>
       {
           // Banners load only after the list request, because LoadBanner reads the event banners
           // from the stored response.
           LoadBanner(()=>
           {
               if (!errorFlag) { PopupWindowManager.Error(SystemErrorType.DownloadAsset); }
           });
           Initialize();

           finished();
       },
       (error) =>
       {
           //ネットワーク関係のエラーが起こった時の処理
           this.networkError = error;
           // On failure, Initialize never runs; the error is stored and the base Init receives the
           // finished callback instead.
           base.Init(finished);
           return;
       });
    }

    /// <summary>
    /// Runs once, after the first successful request, so nwShopData and noListFlag already hold the
    /// first tab's data.
    /// </summary>
    private void Initialize()
    {
        header.Init();
        //pageController初期化
        pageController.Init((page) =>
        {
            //ページをクリックした時（何も変わっていないページでも呼ばれるので注意）
            UpdateList(selectTab, page);
        });

        //リストの数が0の場合はボタンを消す
        pageController.gameObject.SetActive(nwShopData.shop_item_list.Length > 0);
        banner.gameObject.SetActive(true);

        //各ボタンのイベント処理
        for (var i = 0; i < tabButtons.Length; i++)
        {
            // Each loop pass copies its own tabType for the closure. Button i maps to the ShopType
            // with value i, and clicks on the already selected tab are filtered out.
            var tabType = (ShopType)i;

            tabButtons[i].OnClickAsObservable()
                .Where(_ => !(selectTab == tabType))
                .Subscribe(x =>
                {
                    ClickTab(tabType, false);
                }).AddTo(gameObject);
        }

        // An empty first response shows the "no items" image instead of the pager and boards.
        if (noListFlag)
        {
            pageController.gameObject.SetActive(false);
            listNoneImage.gameObject.SetActive(true);
        }
        else
        {
            //ページ数を初期化する
            pageController.InitPage(0, nwShopData.item_count, nwShopData.show_count);

            //デフォルト表示
            OnClickItem(firstTab, 0);
        }
        //タブを選択状態にする
        ChangeTab(firstTab, true);
    }

    /// <summary>
    /// タブを切り替える
    /// </summary>
    /// <param name="shopType"></param>
    private void ClickTab(ShopType shopType, bool isInit)
    {
        // Tab values that fail this range test are logged as integers and cause no request.
        if (shopType != ShopType.None && shopType <= (ShopType)tabButtons.Length)
        {
            ChangeTab(shopType, isInit);
            UpdateList(shopType, 0);
        }
        else
        {
            LHDebug.LogError("invalid index: " + (int)shopType);
        }
    }

    private void UpdateList(ShopType shopType, int page)
    {
        // ExecShopItemList overwrites bannerList before the callback, so the previous array is
        // kept here for UpdateBanner to compare.
        var oldBannerList = bannerList;
        // Converts the zero-based pager page to the request page; pager page 0 requests page 1.
        ExecShopItemList(shopType, page + 1, () =>
        {
            // Old boards are destroyed only after a successful response. A failed request leaves
            // the current list in place, and its error goes to NwErrorProcess.Analyze because no
            // failure callback is passed.
            DestroyItemBoards();
            if (noListFlag)
            {
                pageController.gameObject.SetActive(false);
                listNoneImage.gameObject.SetActive(true);
            }
            else
            {
                pageController.InitPage(page, nwShopData.item_count, nwShopData.show_count);
                listNoneImage.gameObject.SetActive(false);
                OnClickItem(shopType, page);
                pageController.gameObject.SetActive(true);
                // Resets the scrollbar to value 1 whenever a non-empty page is shown.
                scrollbar.value = 1;
            }
            UpdateBanner(oldBannerList);
        });
    }

    /// <summary>
    /// Builds one board per item in the latest response and tracks each one in itemList so
    /// DestroyItemBoards can remove it. A board's callback refetches the same tab and page and
    /// re-runs header.Init.
    /// </summary>
    private void OnClickItem(ShopType shopType, int page)
    {
        foreach (var itemData in nwShopData.shop_item_list)
        {
            var item = Instantiate(baseItem);

            item.transform.SetParent(contentTarget);

            itemList.Add(item);

            item.Init(itemData, () =>
            {
                UpdateList(shopType, page);
                header.Init();
                LHDebug.Log("header refresh ok");
            });
        }
    }

    /// <summary>
    /// pageCount is one-based. Callers' completion callbacks read nwShopData, so they rely on
    /// SucceededEvent having stored the response first.
    /// </summary>
    private void ExecShopItemList(ShopType shopType, int pageCount, Action onCompleted, Action<NetworkError> OnFailed = null)
    {
        var shopItem = new NwCmdShopList((int)shopType, pageCount);

        shopItem.SucceededEvent = (data) =>
        {
            //ユーザーデータを更新する
            GameData.Instance.UserData.Set(data.user_data);

            //ショップの情報を取得する
            nwShopData = data;

            bannerList = data.event_banner_list;
            noListFlag = nwShopData.shop_item_list.Length == 0;
        };

        // A null error means success. Otherwise the caller's failure callback runs if one was
        // given; if not, NwErrorProcess.Analyze handles the error.
        NetworkManager.ExecCmd(shopItem, (error) =>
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
    /// Only changes visuals and selectTab; it does not request data. Selecting the current tab
    /// again does nothing.
    /// </summary>
    private void ChangeTab(ShopType shopType, bool isInit)
    {
        if (this.selectTab == shopType)
        {
            return;
        }

        var index = (int)shopType;

        // Turns on the new tab's animator flag and "on" sprite, then reverts the previous tab's,
        // if there was one.
        tabButtons[index].animator.SetBool("isActive", true);
        tabMarks[index].sprite = tabSpriteOn[index];

        if (this.selectTab != ShopType.None)
        {
            //古い方を消す
            var oldIndex = (int)this.selectTab;

            tabButtons[oldIndex].animator.SetBool("isActive", false);
            tabMarks[oldIndex].sprite = tabSpriteOff[oldIndex];
        }

        this.selectTab = shopType;
    }

    /// <summary>
    /// Clears the list after destroying the boards, so the next OnClickItem starts from an empty
    /// set.
    /// </summary>
    private void DestroyItemBoards()
    {
        foreach (var item in itemList)
        {
            Destroy(item.gameObject);
        }
        itemList.Clear();
    }

    /// <summary>
    /// Reloads only when the banner count changes or an image_id differs at the same position. For
    /// example, [3,5] against [3,7] reloads, while [3,5] against [3,5] keeps the banners running.
    /// </summary>
    private void UpdateBanner(NwDataShopList.OutParameter.EventBanner[] old)
    {
        bool reload = false;
        if (bannerList.Length != old.Length)
        {
            reload = true;
        }
        else
        {
            for (int i = 0; i < bannerList.Length; i++)
            {
                if (bannerList[i].image_id != old[i].image_id)
                {
                    reload = true;
                    break;
                }
            }
        }

        if (reload)
        {
            LoadBanner(()=>
            {
                PopupWindowManager.Error(SystemErrorType.DownloadAsset);
            });
        }
    }

    /// <summary>
    /// Always reads the banners from the latest response, which are the same as bannerList after a
    /// successful request.
    /// </summary>
    private void LoadBanner(Action errorEvent)
    {
        banner.InitBanner(nwShopData.event_banner_list, errorEvent);
    }
}
