/*
 * Builds one page of incoming friend requests. The page is fetched from the server, then one icon
 * texture is loaded per entry. Once LoaderManager is no longer loading, one FriendApprovalListItem
 * is created per entry under listTarget. The API success handler writes approvalList, noListFlag
 * and showCount, and every later step reads them, so the fetch must finish first. A row's refresh
 * callback runs Refresh, which picks a page, fetches again, destroys the old rows and rebuilds.
 * The result goes out through refreshPage instead of Init's initFinished. currentPageIndex is
 * zero-based; the pages sent to the API are one-based.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VELBEVEX;
using UnityEngine;
using UnityEngine.UI;


public class FriendApprovalController : MonoBehaviour
{
    #region -
    //最小ページインデックス
    private const int minPageIndex = 0;

    //間借りステージ(釣書き)実体
    [SerializeField]
    private FriendApprovalListItem approvalListItem;
    //実体からリストを作る時用
    [SerializeField]
    private Transform listTarget;
    //ポップアップ生成用
    [SerializeField]
    private FriendCommonPopup commonPop;
    //ボタン用画像
    [SerializeField]
    private Sprite acceptSpr;
    [SerializeField]
    private Sprite blockSpr;

    [SerializeField]
    private Sprite cancelSpr;

    //申請承認無しの時に表示する
    [SerializeField]
    private GameObject noListMessage;
    //メッセージ用
    [SerializeField]
    private Text noListMessageText;
    //リスト有りフラグ
    private bool noListFlag;

    //表示数
    private int showCount;
    //釣書き情報リスト
    private NwDataFriendApprovalList.OutParameter.Approval[] approvalList;
    //釣書き数
    private List<FriendApprovalListItem> itemList = new List<FriendApprovalListItem>();

    //釣書きキーイラストIDリスト
    private Dictionary<int, Texture2D> illustIconList = new Dictionary<int, Texture2D>();
    //現在のページ
    private int currentPageIndex;
    //更新時のイベント
    private Action<int, int> refreshPage;

    /// <summary>
    /// Run at the start of LoadFinished, so it fires on the first load only and not on a Refresh.
    /// </summary>
    private System.Action refreshList;

    #endregion

    #region -

    /// <summary>
    /// 釣書きリスト作成
    /// </summary>
    public void Init(int page, Action refreshListEvent, Action<int> initFinished, Action<int, int> refreshPageEvent)
    {
        // Both callbacks are stored because Refresh runs later, from row button callbacks, and
        // reports through refreshPage.
        refreshPage = refreshPageEvent;

        refreshList = refreshListEvent;

        ExecFriendApprovalListApi(page, () =>
        {
            //ひざしのICON取得処理をし忘れないように
            LoadIllustIconTexture();

            // Icon loads finish asynchronously, and CreateList reads illustIconList[i] by index. A
            // missing key would throw, so the list is built only after LoaderManager stops
            // loading.
            StartCoroutine(WaitLoadTexture(() =>
            {
                //ページを更新
                currentPageIndex = page - 1;

                // Page 3 requested gives currentPageIndex 2. That zero-based value is what
                // DecideRefreshPage later starts from.
                LoadFinished(count => { initFinished(count); });
            }));

        }, () =>
        {
            // A failed fetch reports zero rows and builds nothing.
            initFinished(0);
        });
    }

    /// <summary>
    /// 生成終了時の処理、ボタンを押せる状態にする
    /// </summary>
    private void LoadFinished(Action<int> finished)
    {
        refreshList();

        // For an empty page, the "none" message is shown, 0 is reported and no rows are created.
        if (noListFlag)
        {
            noListMessage.SetActive(true);
            noListMessageText.text = TextManager.Get(TextType.Friend.ApprovalNone);

            finished(0);
            return;
        }

        noListMessage.SetActive(false);
        //釣書きリスト作成
        CreateList();

        if (finished != null)
        {
            finished(showCount);
        }
    }

    /// <summary>
    /// 一覧作成
    /// </summary>
    private void CreateList()
    {
        // CreateList only appends to itemList. Refresh calls DestroyListItem first so rows don't
        // double up.
        for (int i = 0; i < approvalList.Length; i++)
        {
            int index = i;
            var listParent = Instantiate(approvalListItem);
            listParent.transform.SetParent(listTarget);
            listParent.transform.localPosition = Vector3.zero;

            // The icon may be null when card data was missing; the row then hides its image.
            listParent.Init(index, approvalList[i].user_code, approvalList[i].user_name, approvalList[i].user_level,
                            illustIconList[i],
                            (isRemove) =>
                            {
                                // isRemove is true when the row's user should no longer be listed.
                                // It lowers the count Refresh uses to choose a page.
                                Refresh(isRemove);
                            });

            itemList.Add(listParent);
        }
    }

    /// <summary>
    /// フレンド申請情報の取得API
    /// </summary>
    private void ExecFriendApprovalListApi(int page, Action completedEvent, Action errorEvent)
    {
        var cmd = new VELBEVEX.Network.NwCmdFriendApprovalList(page);
        // An empty or null list only sets noListFlag, leaving approvalList and showCount as the
        // last fetch left them. Friend.CurrentFriendNum and Friend.ListCount are written in both
        // cases.
        cmd.SucceededEvent = data =>
        {
            if(data.approval_list != null && data.approval_list.Length > 0)
            {
                noListFlag = false;

                approvalList = data.approval_list;
                showCount = data.show_count;
            }
            else
            {
                noListFlag = true;
            }
            Friend.CurrentFriendNum = data.friend_count;
            Friend.ListCount = data.approval_count;
        };

        VELBEVEX.Network.NetworkManager.ExecCmd(cmd, err =>
        {
            if (err == null)
            {
                completedEvent();
            }
            else
            {
                // While Friend.isInit is set, the error is stored on Friend.error and not handled
                // here. Otherwise Analyze handles it with no callback. errorEvent runs in both
                // cases.
                if (Friend.isInit)
                {
                    Friend.error = err;
                }
                else
                {
                    VELBEVEX.Network.NwErrorProcess.Analyze(err, null);
                }
                errorEvent();
            }
        });
    }

    /// <summary>
    /// 情報更新処理
    /// </summary>
    private void Refresh(bool isListRemove = false)
    {
        //取得
        int tempCount = !isListRemove ? itemList.Count : itemList.Count - 1;
        // A removal counts one row fewer. For example, removing the last row of a page gives
        // tempCount 0, so DecideRefreshPage moves back one page.
        var page = DecideRefreshPage(tempCount);

        //再度リスト作り用の情報を取得
        ExecFriendApprovalListApi(page, () =>
        {
            //ひざしのICON取得処理をし忘れないように
            LoadIllustIconTexture();

            // The old rows are destroyed only after the new data and icons are ready, so they stay
            // visible while loading.
            StartCoroutine(WaitLoadTexture(() =>
            {
                //削除をする
                DestroyListItem();

                //ページを更新
                currentPageIndex = page - 1;

                if (noListFlag)
                {
                    noListMessage.SetActive(true);
                    noListMessageText.text = TextManager.Get(TextType.Friend.ApprovalNone);

                    // This empty-page branch passes the one-based page, while the branch below
                    // passes page - 1.
                    refreshPage(page, 0);

                    return;
                }

                noListMessage.SetActive(false);

                //釣書きリスト作成
                CreateList();

                if (refreshPage != null)
                {
                    // Reports the zero-based page index together with the server's show_count.
                    refreshPage(page - 1, showCount);
                }
            }));
        }, () =>
        {
        });
    }
    #endregion

    /// <summary>
    /// ひざしのアイコン取得
    /// </summary>
    private void LoadIllustIconTexture()
    {
        // The map is cleared first so stale icons are not kept. Each entry is added by a load
        // callback and keyed by the row's position in approvalList.
        illustIconList.Clear();

        if (approvalList != null && approvalList.Length > 0)
        {
            for (int i = 0; i < approvalList.Length; i++)
            {
                // i is copied so each callback captures its own row index, not the loop variable
                // shared by every iteration.
                var index = i;
                var illust_card_id = approvalList[i].illust_card_id;
                var oshi_id = approvalList[i].oshimen_id;

                // With no illustration card, a default icon is loaded by name from oshimen_id.
                // Otherwise the card's home icon is used, or null when no card data comes back.
                if (string.IsNullOrEmpty(illust_card_id))
                {
                    var iconName = string.Format(GameMaster.GetData<AssetName>().HomeDefaultIconFileFormat, oshi_id);

                    LoaderManager.LoadData<Texture2D>(iconName, (assetName, asset) =>
                    {
                        illustIconList.Add(index, asset);
                    });
                }
                else
                {
                    SingletonClass<CardDataManager>.Instance.GetHomeData(illust_card_id, (assetName, data) =>
                     {
                         if (data != null)
                         {
                             illustIconList.Add(index, data.HomeIconTexture);
                         }
                         else
                         {
                             illustIconList.Add(index, null);
                         }
                     });
                }
            }
        }
    }

    /// <summary>
    /// キャラ用テクスチャのロード待機処理
    /// </summary>
    private IEnumerator WaitLoadTexture(Action finished)
    {
        // Polls once per frame. The callback waits for all loads through LoaderManager, not only
        // this list's.
        while (LoaderManager.IsLoading)
        {
            yield return null;
        }

        //リストの削除と作成処理をさせる
        finished();
    }

    /// <summary>
    /// 開き直すページを算出
    /// </summary>
    private int DecideRefreshPage(int listCount)
    {
        // A count of 0 or less steps back one page, never below index 0, and the result is
        // returned one-based. For example, currentPageIndex 2 with count 0 returns page 2;
        // currentPageIndex 0 with count 0 returns page 1.
        int page = 0;

        if (itemList != null)
        {
            //削除後の要素数が0の場合は開こうとしたページのインデックスを更新する。
            page = (listCount <= 0) ? Mathf.Max(currentPageIndex - 1, 0) : currentPageIndex;
        }

        return page + 1;

    }

    /// <summary>
    /// リスト削除
    /// </summary>
    public void DestroyListItem()
    {
        // Destroys each row's GameObject, which also disposes its button subscriptions, then
        // empties the list for the next CreateList.
        if (itemList != null && itemList.Count > 0)
        {
            foreach (var item in itemList)
            {
                Destroy(item.gameObject);
            }
            itemList.Clear();
        }
    }
}
