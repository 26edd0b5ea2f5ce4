/*
 * Shows a paged grid of the player's goods for the current list type and lets the player place one
 * of them into the selected room slot. Init fetches the list from the server, filters it and moves
 * the current original goods to the front. It then computes the bounds of the first page, requests
 * that page's thumbnails and, once the loader is idle, builds the grid and the page controls. The
 * page buttons repeat the bounds, load and build steps through ChangePage. Tapping a cell loads a
 * detail texture and opens a popup whose OK button sends the placement update and then leaves the
 * menu.
 */
using Icon;
using VELBEVEX;
using VELBEVEX.Network;
using MonoBehaviourExtension;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class GoodsCollectionList : MenuObject
{
    [SerializeField]
    private GoodsListItem goodsItem;
    [SerializeField]
    private Transform contentParent;
    [SerializeField]
    private GoodsInfoPopup infoPrefab;
    [SerializeField]
    private Sprite popupTitleSprite;
    [SerializeField]
    private PlacementSettings placeSetting;
    [SerializeField]
    private PlacementController placeCtrl;
    [SerializeField]
    private NumberSpriteController goodsAllNum;
    [SerializeField]
    private NumberSpriteController currentPage;
    [SerializeField]
    private NumberSpriteController maxPage;
    [SerializeField]
    private Button prevPageButton;
    [SerializeField]
    private Button nextPageButton;
    [SerializeField]
    private Scrollbar scrollbar;

    /// <summary>
    /// グーズリストアイテム
    /// </summary>
    private GameObject[] listItem;

    /// <summary>
    /// Raw goods array from the last list response. CreateList copies references from it into
    /// goodsObjList, so OriginalTopSort's field rewrites also show up here.
    /// </summary>
    private NwDataMyroomGoodsList.OutParameter.Goods[] nwData;
    /// <summary>
    /// グーズリスト
    /// </summary>
    private List<NwDataMyroomGoodsList.OutParameter.Goods> goodsObjList;
    /// <summary>
    /// ページ毎のリストの数
    /// </summary>
    private int pageListNum;
    /// <summary>
    /// 現在のページ
    /// </summary>
    private int currentPageIdx;
    /// <summary>
    /// ページ毎のリスト開始index
    /// </summary>
    private int pageListStartIdx;
    /// <summary>
    /// ページ毎のリスト終了index
    /// </summary>
    private int pageListEndIdx;

    /// <summary>
    /// Thumbnails for the current page, keyed by the absolute index in goodsObjList rather than by
    /// the position on the page. LoadGoods clears it whenever a new page starts loading.
    /// </summary>
    private Dictionary<int, Texture2D> textureList = new Dictionary<int, Texture2D>();

    /// <summary>
    /// On success the callback calls finished itself. Both failure paths instead record the error
    /// in networkError or systemError and hand over to base.Init.
    /// </summary>
    public override void Init(Action finished)
    {
        this.ExecCollectionApi(
            () =>
            {
                // 1ページに表示する最大数
                this.pageListNum = this.placeSetting.MaxColumnNum * this.placeSetting.MaxRowNum;
                // ページ毎のリストを作成
                this.CreateGoodsList();
                // 1ページ表示分のアイテム作成
                this.SetListIndex(0);
                // Shared by both callbacks so that finished or base.Init runs only once, even when
                // several thumbnail loads report errors or an error arrives after the success path
                // has started.
                bool done = false;
                this.LoadGoods(
                    (System.Action)(
                        () =>
                        {
                            // The grid is built in a coroutine because Initialize has to wait
                            // frame by frame until LoaderManager stops loading.
                            this.StartCoroutine(
                                this.Initialize(
                                    () =>
                                    {
                                        if (done) return;
                                        done = true;
                                        // The total shown is the count after CreateList's
                                        // filtering, not the size of the server response.
                                        this.goodsAllNum.SetSprite(this.goodsObjList.Count, false, false);
                                        this.SetPage();
                                        finished();
                                    }
                                )
                            );
                        }
                    ),
                    () =>
                    {
                        if (done) return;
                        done = true;
                        this.systemError = SystemErrorType.DownloadAsset;
                        base.Init(finished);
                    }
                );
            },
            error =>
            {
                LHDebug.LogError("Error : NwCmdMyroomPosterList");
                this.networkError = error;
                base.Init(finished);
            }
        );
    }

    /// <summary>
    /// Yields one frame at a time while LoaderManager.IsLoading is true, then builds the grid from
    /// the current page bounds. compEvent is optional because ChangePage starts this coroutine
    /// without one.
    /// </summary>
    private IEnumerator Initialize(System.Action compEvent = null)
    {
        while (LoaderManager.IsLoading)
        {
            yield return null;
        }
        LHDebug.Log("Goods Asset Loaded.");
        this.InitListGoods();
        if (compEvent != null)
        {
            compEvent();
        }
    }

    /// <summary>
    /// アイテム読み込み
    /// </summary>
    private void LoadGoods(
      System.Action compEvent,
      System.Action errorEvent)
    {
        // Drops the previous page's textures so that lookups in InitListGoods only find the page
        // being loaded.
        this.textureList.Clear();
        for (int i = this.pageListStartIdx; i < this.pageListEndIdx; i++)
        {
            // Copied per iteration so that each callback stores its texture under its own index.
            int idx = i;
            NwDataMyroomGoodsList.OutParameter.Goods goods_data = this.goodsObjList[i];
            SingletonClass<MyroomDataManager>.Instance.
                LoadCurrentTypeListTexture(
                    goods_data.goods_id,
                    (Texture2D item_tex) =>
                    {
                        this.textureList.Add(idx, item_tex);
                    },
                    () =>
                    {
                        // This can run once for each failed thumbnail. Init guards against that
                        // with done, while ChangePage shows a popup for each failure.
                        errorEvent();
                    }
                );
        }
        // Runs right after all requests are issued, without waiting for their callbacks. The
        // waiting is left to Initialize, which polls LoaderManager.IsLoading.
        compEvent();
    }

    /// <summary>
    /// ページ毎のインデックスを取得
    /// </summary>
    /// <param name="pageIdx"></param>
    private void SetListIndex(int pageIdx)
    {
        // The end index is exclusive and is clamped to the list size. For example, with 12 items
        // per page and 30 goods, page 0 covers 0 to 12, and page 2 starts at 24 with its end
        // clamped from 36 to 30.
        this.pageListStartIdx = pageIdx * this.pageListNum;
        this.pageListEndIdx =
          (this.goodsObjList.Count <= (pageIdx + 1) * this.pageListNum) ?
          this.goodsObjList.Count : (pageIdx + 1) * this.pageListNum;
    }

    /// <summary>
    /// 表示するグッズのリストを作成
    /// </summary>
    private void CreateGoodsList()
    {
        // OriginalTopSort reorders the filtered list, so CreateList must run first.
        this.CreateList();
        this.OriginalTopSort();
    }

    /// <summary>
    /// リストアイテム初期化
    /// </summary>
    private void InitListGoods()
    {
        this.placeCtrl.Release();
        this.scrollbar.value = 1;

        // アイテム作成
        this.listItem = new GameObject[this.pageListEndIdx - this.pageListStartIdx];
        // listItem is indexed from zero for each page, while goodsObjList and textureList use the
        // absolute index i. With 12 per page, goods 12 on page 1 lands in slot 0.
        for (int i = this.pageListStartIdx; i < this.pageListEndIdx; i++)
        {
            // index and data are per-iteration copies, so each cell's tap handler opens the detail
            // view for its own goods.
            int index = i;
            var goodsItemObj = Instantiate(this.goodsItem);
            var data = this.goodsObjList[i];
            var isOriginal = SingletonClass<MyroomDataManager>.Instance.CheckOriginalCurrentTypeId(data.goods_id);
            Texture2D itemTex;
            // If a thumbnail failed or has not arrived, itemTex stays null and the cell is still
            // created.
            this.textureList.TryGetValue(index, out itemTex);
            goodsItemObj.Init(
                isOriginal,
                itemTex,
                data,
                () =>
                {
                    // The detail texture is fetched only when the cell is tapped. A failed fetch
                    // shows the download error popup and opens no detail view.
                    SingletonClass<MyroomDataManager>.Instance.
                        LoadCurrentTypeDetailTexture(
                            data.goods_id,
                            (Texture2D detail_tex) =>
                            {
                                this.ShowGoodsDetail(index, detail_tex, isOriginal);
                            },
                            () =>
                            {
                                PopupWindowManager.Error(SystemErrorType.DownloadAsset, null, PopupWindow.SizeType.Small);
                            }
                        );
                }
            );
            this.listItem[i - this.pageListStartIdx] = goodsItemObj.gameObject;
        }
        this.placeCtrl.Place(this.listItem);
    }

    /// <summary>
	/// グッズ詳細
	/// </summary>
	/// <param name="idx"></param>
	/// <param name="tex"></param>
	private void ShowGoodsDetail(
      int idx,
      Texture2D tex,
      bool originalFlg)
    {
        // idx is the absolute index into goodsObjList, as passed from InitListGoods.
        NwDataMyroomGoodsList.OutParameter.Goods goodsData = this.goodsObjList[idx];
        GoodsInfoPopup popup = Instantiate(this.infoPrefab);
        popup.Init(tex, goodsData, originalFlg, true);
        PopupWindow window = PopupWindowManager.OpenCustom(popup.gameObject, null, null, this.popupTitleSprite, PopupWindow.ButtonSpriteType.None);
        // OK sends the placement update and only closes the window and leaves the menu after the
        // update succeeds. With no failure handler passed, an error goes to NwErrorProcess, and
        // nothing here closes the popup.
        popup.SetButtonEvent(delegate {
            this.ExecUpdateApi(
                goodsData,
                delegate {
                    window.Close(delegate {
                        // The popup object is destroyed one frame after the window reports it has
                        // closed.
                        this.DelayFrame(
                            1,
                            delegate {
                                Destroy(popup.gameObject);
                            }
                        );
                    });
                    // Runs right away, without waiting for the window's close callback.
                    this.ChangePrevScene();
                }
            );
        }, delegate {
            window.Close(delegate {
                this.DelayFrame(
                    1,
                    delegate {
                        Destroy(popup.gameObject);
                    }
                );
            });
        });
    }

    /// <summary>
    /// ページの作成
    /// </summary>
    private void SetPage()
    {
        // 総ページ数
        int maxPageNum =
          (this.goodsObjList.Count % this.pageListNum != 0) ?
          this.goodsObjList.Count / this.pageListNum + 1 : this.goodsObjList.Count / this.pageListNum;
        // ページ数を初期化
        this.currentPage.SetSprite(1, false, false);
        // The page count rounds up. For example, 30 goods at 12 per page leave 30 % 12 = 6, giving
        // 30 / 12 + 1 = 3 pages, while 24 goods give exactly 2.
        this.maxPage.SetSprite(maxPageNum, false, false);
        // With a single page, both buttons are hidden and no handlers are subscribed.
        if (maxPageNum == 1)
        {
            this.prevPageButton.gameObject.SetActive(false);
            this.nextPageButton.gameObject.SetActive(false);
        }
        else
        {
            // Button interactivity is recomputed every frame from currentPageIdx, so ChangePage
            // only needs to update the index. AddTo ties each subscription to this object's
            // lifetime, and every call to SetPage adds another set of subscriptions.
            this.UpdateAsObservable().
                Subscribe(_ =>
                {
                    this.prevPageButton.interactable = (this.currentPageIdx != 0);
                    this.nextPageButton.interactable = (this.currentPageIdx != maxPageNum - 1);
                }).AddTo(this.gameObject);
            this.prevPageButton.OnClickAsObservable().
                Subscribe(_ =>
                {
                    int prevPageIdx = this.currentPageIdx - 1;
                    // Guards the first page, since the per-frame check only greys the button out.
                    if (prevPageIdx >= 0)
                    {
                        this.ChangePage(prevPageIdx);
                    }
                }).AddTo(this.gameObject);
            this.nextPageButton.OnClickAsObservable().
                Subscribe(_ =>
                {
                    int nextPageIdx = this.currentPageIdx + 1;
                    if (nextPageIdx < maxPageNum)
                    {
                        this.ChangePage(nextPageIdx);
                    }
                }).AddTo(this.gameObject);
        }
    }

    /// <summary>
    /// Stores the new index before computing its bounds. The one-based page number is shown as soon
    /// as the loads have been issued, while the coroutine rebuilds the grid later.
    /// </summary>
    private void ChangePage(int pageIdx)
    {
        this.currentPageIdx = pageIdx;
        this.SetListIndex(pageIdx);
        this.LoadGoods(
            () =>
            {
                this.StartCoroutine(this.Initialize());
                this.currentPage.SetSprite(this.currentPageIdx + 1, false, false);
            },
            () =>
            {
                PopupWindowManager.Error(SystemErrorType.DownloadAsset, null, PopupWindow.SizeType.Small);
            }
        );
    }

    /// <summary>
    /// 表示対象のグッズでリストを作成
    /// </summary>
    private void CreateList()
    {
        // Builds a fresh list on every call. Entries keep nwData's order, and only those that
        // ShowCurrentListGoods accepts are kept.
        this.goodsObjList = new List<NwDataMyroomGoodsList.OutParameter.Goods>();
        foreach (var nwOj in this.nwData)
        {
            if (SingletonClass<MyroomDataManager>.Instance.ShowCurrentListGoods(nwOj.goods_id))
            {
                this.goodsObjList.Add(nwOj);
            }
        }
    }
    /// <summary>
    /// 現在のオリジナルグッズをリストの先頭に移動
    /// </summary>
    private void OriginalTopSort()
    {
        // If every goods item is filtered out, there is nothing to move.
        if (goodsObjList.Count == 0) return;
        // headGoodsA refers to the object at index 0, not a copy, so its field values have to be
        // passed out before index 0 is overwritten.
        NwDataMyroomGoodsList.OutParameter.Goods headGoodsA = goodsObjList[0];
        NwDataMyroom.OutParameter.RoomInfo.Goods originalCurrentGoods = SingletonClass<MyroomDataManager>.Instance.GetOriginalCurrentTypeData();
        for (int i = 0; i < goodsObjList.Count; i++)
        {
            // If no entry matches, the list keeps its order.
            if (goodsObjList[i].goods_id == originalCurrentGoods.goods_id)
            {
                // For example, with [A, B, C] and C as the original current goods, index 2 first
                // gets A's fields and then index 0 gets C's fields, giving [C, B, A]. If the match
                // is index 0 itself, the first call rewrites it with its own values and the second
                // call with the room data.
                this.InputData(
                    i,
                    headGoodsA.goods_type,
                    headGoodsA.goods_id,
                    headGoodsA.goods_name,
                    headGoodsA.series_id,
                    headGoodsA.series_name,
                    headGoodsA.oshimen_ids,
                    headGoodsA.ap,
                    headGoodsA.rare,
                    headGoodsA.possession_count
                );

                // The front entry takes its values from the room data record returned by
                // GetOriginalCurrentTypeData, not from the list entry at i.
                this.InputData(
                    0,
                    originalCurrentGoods.goods_type,
                    originalCurrentGoods.goods_id,
                    originalCurrentGoods.goods_name,
                    originalCurrentGoods.series_id,
                    originalCurrentGoods.series_name,
                    originalCurrentGoods.oshimen_ids,
                    originalCurrentGoods.ap,
                    originalCurrentGoods.rare,
                    originalCurrentGoods.possession_count
                );
                break;
            }
        }
    }

    /// <summary>
    /// Overwrites every field of the list entry in place. Because the entries are the same objects
    /// held in nwData, the raw array sees the change too.
    /// </summary>
    private void InputData(
      int index,
      int type,
      int id,
      string goodsName,
      int seriesId,
      string seriesName,
      string charaIds,
      int ap,
      int rare,
      int possessionCount
    )
    {
        goodsObjList[index].goods_type = type;
        goodsObjList[index].goods_id = id;
        goodsObjList[index].goods_name = goodsName;
        goodsObjList[index].series_id = seriesId;
        goodsObjList[index].series_name = seriesName;
        goodsObjList[index].oshimen_ids = charaIds;
        goodsObjList[index].ap = ap;
        goodsObjList[index].rare = rare;
        goodsObjList[index].possession_count = possessionCount;
    }

    /// <summary>
    /// Poster lists go straight to the NewMyRoom menu, and every other list type steps back to the
    /// previous menu.
    /// </summary>
    private void ChangePrevScene()
    {
        IconType listType = SingletonClass<MyroomDataManager>.Instance.ListType;
        if (listType == IconType.Poster)
        {
            SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.NewMyRoom, true);
            return;
        }
        SingletonMonoBehaviour<Menu>.Instance.PrevMenu();
    }

    private void ExecCollectionApi(
      System.Action confirmEvent,
      System.Action<NetworkError> onFailedEvent
    )
    {
        IconType iconType = SingletonClass<MyroomDataManager>.Instance.ListType;
        // The command receives the list type's GetHashCode value.
        NwCmdMyroomGoodsList cmd = new NwCmdMyroomGoodsList(iconType.GetHashCode());
        cmd.SucceededEvent = (NwDataMyroomGoodsList.OutParameter data) =>
        {
            // CreateList, which runs inside confirmEvent, reads the array stored here.
            this.nwData = data.goods_list;
        };
        NetworkManager.ExecCmd(
          cmd,
          delegate (NetworkError error) {
              // confirmEvent runs only when there is no error. Otherwise the error goes to
              // onFailedEvent if one was given, or to NwErrorProcess if not.
              if (error == null)
              {
                  confirmEvent();
              }
              else if (onFailedEvent != null)
              {
                  onFailedEvent(error);
              }
              else
              {
                  NwErrorProcess.Analyze(error, null);
              }
          }
        );
    }

    private void ExecUpdateApi(
      NwDataMyroomGoodsList.OutParameter.Goods data,
      System.Action confirmEvent,
      System.Action<NetworkError> onFailedEvent = null
    )
    {
        // The server ids are one-based, so SelectRoomIndex 0 and ChangeIndex 2 send room 1,
        // position 3.
        int roomId = (SingletonClass<MyroomDataManager>.Instance.SelectRoomIndex + 1);
        int posiitonId = (SingletonClass<MyroomDataManager>.Instance.ChangeIndex + 1);
        LHDebug.Log("room id: " + roomId + ", position id: " + posiitonId + ", poster id: " + data.goods_id);
        NwCmdMyroomGoodsUpdate cmd = new NwCmdMyroomGoodsUpdate(
            roomId,
            posiitonId,
            data.goods_type,
            data.goods_id
        );
        // On success, the returned room data is passed to MyroomDataManager.UpdateCurrentRoomData.
        cmd.SucceededEvent = (NwDataMyroomGoodsUpdate.OutParameter returnData) =>
        {
            NwDataMyroomGoodsUpdate.OutParameter.RoomData roomData = returnData.room_data;
            SingletonClass<MyroomDataManager>.Instance.UpdateCurrentRoomData(roomData);
        };
        NetworkManager.ExecCmd(
          cmd,
          (NetworkError error) =>
          {
              if (error == null)
              {
                  confirmEvent();
              }
              else if (onFailedEvent != null)
              {
                  onFailedEvent(error);
              }
              else
              {
                  NwErrorProcess.Analyze(error, null);
              }
          }
        );
    }
}
