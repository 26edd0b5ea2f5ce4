/*
 * Builds the recommended-friends list. It either fetches recommendations from the server or, when
 * Friend.isRemainSetting is set, reuses the static copy kept from the last fetch. In both cases an
 * icon texture is requested for each entry into illustIconList, keyed by row. A coroutine waits
 * until LoaderManager is idle, then refreshList runs and one FriendRequestListItem is created per
 * entry, or the no-results message is shown. remainRecommendList outlives this component, so
 * ChangeRequest can mark users as requested from a list item and the rebuilt list keeps those
 * button states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MsgPack;
using VELBEVEX;
using VELBEVEX.Network;
using UnityEngine.UI;
using UniLinq;

/// <summary>
/// フレンド申請のロジックを管理しているクラス
/// </summary>
public class FriendRecommendController : MonoBehaviour
{
    /// <summary>
    /// 申請欄プレハブ
    /// </summary>
    [SerializeField]
    private FriendRequestListItem requestListItem;

    /// <summary>
    /// リストターゲット
    /// </summary>
    [SerializeField]
    private Transform listTarget;

    /// <summary>
    /// 該当なしメッセージオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject noListMessage;

    /// <summary>
    /// 該当なしメッセージテキスト
    /// </summary>
    [SerializeField]
    private Text noListMessageText;


    /// <summary>
    /// リスト一覧
    /// </summary>
    private List<FriendRequestListItem> itemList = new List<FriendRequestListItem>();
    /// <summary>
    /// キャラのイラストアイコンリスト
    /// </summary>
    private Dictionary<int, Texture2D> illustIconList = new Dictionary<int, Texture2D>();
    /// <summary>
    /// リストが取得できているかどうか
    /// </summary>
    private bool noListFlag = false;

    /// <summary>
    /// レコメンドフレンド一覧
    /// </summary>
    private NwDataFriendSearchRecommend.OutParameter.Recommend[] recommendList;

    /// <summary>
    /// 検索結果から遷移してきた時用に保存しておく用
    /// </summary>
    private static NwDataFriendSearchRecommend.OutParameter.Recommend[] remainRecommendList;

    /// <summary>
    /// リスト更新
    /// </summary>
    private Action refreshList;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(Action refreshListEvent, Action initFinished)
    {
        refreshList = refreshListEvent;

        // When returning from a friend's room, the saved list is reused and no API call is made.
        if (Friend.isRemainSetting)
        {
            LoadIllustIconTexture(remainRecommendList);
            StartCoroutine(WaitLoadTexture(() => { LoadFinished(initFinished); }));
        }
        else
        {
            // On API error only initFinished runs; refreshList and the list build are skipped.
            ExecFriendRecommendListApi(
                () =>
                {
                    LoadIllustIconTexture(recommendList);
                    StartCoroutine(WaitLoadTexture(() => { LoadFinished(initFinished); }));
                },
                () => { initFinished(); } // エラー時初期化は完了させて復帰
            );
        }
    }

    /// <summary>
    /// ロードが終わったかどうか
    /// </summary>
    private void LoadFinished(Action finished)
    {
        // リストの再表示
        refreshList();

        // 該当なしを表示しておく
        if (noListFlag)
        {
            // refreshList has already run by this point; with no results the rows are not built
            // and finished is called right away.
            noListMessageText.text = TextManager.Get(TextType.Friend.RecommendNone);
            noListMessage.SetActive(true);
            finished();
            return;
        }
        noListMessage.SetActive(false);

        // レコメンドリスト一覧
        CreateRecommendList(Friend.isRemainSetting);

        // 完了通知
        if (finished != null)
        {
            finished();
        }
    }

    /// <summary>
    /// 申請者一覧リストを生成する
    /// </summary>
    /// <param name="isRemain">リスト上部から来たのか検索画面から来たのか</param>
    private void CreateRecommendList(bool isRemain = false)
    {
        // 検索画面から来たのならリストを保存
        if (isRemain)
        {
            // Row i reads illustIconList[i], so every icon request must have added its key before
            // this runs; the keys are row positions because LoadIllustIconTexture captures the
            // loop index.
            for (int i = 0; i < remainRecommendList.Length; i++)
            {
                FriendRequestListItem listData = Instantiate(requestListItem);
                listData.transform.SetParent(listTarget);
                listData.transform.localPosition = Vector3.zero;
                listData.Init(remainRecommendList[i].user_code, remainRecommendList[i].user_name, remainRecommendList[i].user_level, illustIconList[i]);
                // Users who were already requested get a disabled request button; ChangeRequest
                // keeps this flag current in the saved list.
                listData.SetRequestButtonInteractable(!remainRecommendList[i].is_requesting);
                itemList.Add(listData);
            }
        }
        // リスト上部から来たならば
        else
        {
            // Same row build as above, using the freshly fetched list and the icons loaded for it.
            for (int i = 0; i < recommendList.Length; i++)
            {
                FriendRequestListItem listData = Instantiate(requestListItem);
                listData.transform.SetParent(listTarget);
                listData.transform.localPosition = Vector3.zero;
                listData.Init(recommendList[i].user_code, recommendList[i].user_name, recommendList[i].user_level, illustIconList[i]);
                listData.SetRequestButtonInteractable(!recommendList[i].is_requesting);
                itemList.Add(listData);
            }
        }
    }

    /// <summary>
    /// レコメンドフレンド一覧取得API
    /// </summary>
    /// <param name="completedEvent">完了イベント</param>
    /// <param name="errorEvent">エラーイベント</param>
    private void ExecFriendRecommendListApi(Action completedEvent, Action errorEvent)
    {
        var cmd = new NwCmdFriendSearchRecommend();
        cmd.SucceededEvent = (NwDataFriendSearchRecommend.OutParameter data) =>
        {
            // A null or empty list only sets noListFlag and leaves both stored lists as they were.
            if (data.recommend_list != null && data.recommend_list.Length > 0)
            {
                noListFlag = false;
                recommendList = data.recommend_list;
                // Both fields refer to the same array, so changes ChangeRequest makes through
                // remainRecommendList are also seen through recommendList.
                remainRecommendList = data.recommend_list;
            }
            else
            {
                noListFlag = true;
            }
            // 現在のフレンド数を更新しておく
            Friend.CurrentFriendNum = data.friend_count;
        };
        NetworkManager.ExecCmd(cmd, (NetworkError err) =>
        {
            if (err == null)
            {
                completedEvent();
            }
            else
            {
                // While Friend is initializing, the error is stored in Friend.error instead of
                // being analyzed here; either way errorEvent runs afterwards.
                if (Friend.isInit)
                {
                    Friend.error = err;
                }
                else
                {
                    NwErrorProcess.Analyze(err);
                }
                errorEvent();
            }
        });
    }

    /// <summary>
    /// イラストアイコンのテクスチャを読み込む
    /// </summary>
    /// <param name="list">申請者一覧</param>
    private void LoadIllustIconTexture(NwDataFriendSearchRecommend.OutParameter.Recommend[] list)
    {
        // Cleared first so entries from an earlier load don't linger and the Add calls below don't
        // meet keys that already exist.
        illustIconList.Clear();
        if (list != null && list.Length > 0)
        {
            for (int i = 0; i < list.Length; i++)
            {
                // Copy of the loop variable so each asynchronous callback stores its texture under
                // its own row.
                var index = i;
                // イラストカードアイコンの設定
                string illustCardId = list[i].illust_card_id;
                int oshimenId = list[i].oshimen_id;
                // With no illust card, the default home icon for oshimen_id is loaded, using a
                // file name built from the format string.
                if (string.IsNullOrEmpty(illustCardId))
                {
                    // デフォルトアイコンを使うためのファイル名を作る
                    string filePath = string.Format(GameMaster.GetData<AssetName>().HomeDefaultIconFileFormat, oshimenId);

                    // カードのアイコンをダウンロード
                    LoaderManager.LoadData<Texture2D>(
                        filePath,
                        (assetName, asset) =>
                        {
                            illustIconList.Add(index, asset);
                        });
                }
                else
                {
                    SingletonClass<CardDataManager>.Instance.GetHomeData(illustCardId, (assetName, data) =>
                    {
                        if (data != null)
                        {
                            illustIconList.Add(index, data.HomeIconTexture);
                        }
                        else
                        {
                            // A null entry still fills the row's key; that row then keeps its icon
                            // hidden.
                            illustIconList.Add(index, null);
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// テクスチャが取得完了するまで待って実行する
    /// </summary>
    /// <returns>The load texture.</returns>
    /// <param name="finished">Finished.</param>
    private IEnumerator WaitLoadTexture(Action finished)
    {
        // Checked once per frame. If nothing is loading, finished runs at once, because
        // StartCoroutine executes the coroutine immediately up to its first yield.
        while (LoaderManager.IsLoading)
        {
            yield return null; // 次のフレームまで待つ
        }
        finished();
    }

    /// <summary>
    /// リスト生成を削除する
    /// </summary>
    public void DestroyListItem()
    {
        // Destroys the row GameObjects and clears itemList, so the next CreateRecommendList starts
        // from an empty list.
        if (itemList != null && itemList.Count > 0)
        {
            foreach (FriendRequestListItem item in itemList)
            {
                Destroy(item.gameObject);
            }
            itemList.Clear();
        }
    }

    /// <summary>
    /// 申請済みかどうかを変更する
    /// </summary>
    /// <param name="userCode">申請者のユーザーID</param>
    /// <param name="isRequesting">申請済みならtrue</param>
    public static void ChangeRequest(string userCode, bool isRequesting)
    {
        // Works only on the static saved list, so it has an effect even when no controller
        // instance exists; an unknown userCode changes nothing.
        if (remainRecommendList == null || remainRecommendList.Length == 0)
            return;

        // 紐付くユーザーコードの状態を変更
        NwDataFriendSearchRecommend.OutParameter.Recommend outParam =
            remainRecommendList.Where(recommend => recommend.user_code == userCode).FirstOrDefault();
        if (outParam != null)
            outParam.is_requesting = isRequesting;
    }
}
