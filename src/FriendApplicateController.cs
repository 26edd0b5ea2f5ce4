/*
 * Loads and shows one page of friend requests for the Friend screen's application tab. Init and
 * Refresh both call the request-list API, then load one icon texture per request into
 * illustIconList, keyed by row index. They wait until LoaderManager reports no loading and only
 * then rebuild the row objects. Row actions call back into Refresh, which reloads a page chosen by
 * DecideRefreshPage and reports it through the refreshPage callback supplied by Friend. The API
 * success handler also writes the friend count and list total into Friend's static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using VELBEVEX.Network;


/// <summary>
/// フレンド申請コントローラー
/// </summary>
public class FriendApplicateController : MonoBehaviour {
    /// <summary>
    /// 最初のページング
    /// </summary>
    private const int minPageIndex = 0;

    /// <summary>
    /// リストパーツPrefab
    /// </summary>
    [SerializeField]
    private FriendApplicateListItem applicateListItem;

    /// <summary>
    /// 親オブジェクト
    /// </summary>
    [SerializeField]
    private Transform listTarget;

    /// <summary>
    /// フレンド拒絶ダイアログ
    /// </summary>
    [SerializeField]
    private FriendCommonPopup commonPop;

    /// <summary>
    /// 承認戻すボタンの画像
    /// </summary>
    [SerializeField]
    private Sprite releaseSpr;

    /// <summary>
    /// 拒絶時のボタン画像
    /// </summary>
    [SerializeField]
    private Sprite cancelSpr;

    /// <summary>
    /// リスト0件時のメッセージ表示オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject noListMessage;

    /// <summary>
    /// リスト0件時のメッセージテキスト
    /// </summary>
    [SerializeField]
    private Text noListMessageText;

    #region API通信で使用
    /// <summary>
    /// リストなしフラグ
    /// </summary>
    private bool noListFlag;

    /// <summary>
    /// 件数
    /// </summary>
    private int showCount;

    /// <summary>
    /// フレンド申請情報
    /// </summary>
    private NwDataFriendRequestList.OutParameter.Request[] requestList;
    #endregion

    /// <summary>
    /// リストの件数
    /// </summary>
    private int listCount;

    /// <summary>
    /// 作成されたリスト要素を格納していく変数
    /// </summary>
    private List<FriendApplicateListItem> itemList = new List<FriendApplicateListItem>();

    /// <summary>
    /// Applicateリスト要素のデフォルトイラストアイコンを保持する変数
    /// </summary>
    private Dictionary<int, Texture2D> illustIconList = new Dictionary<int, Texture2D>();

    /// <summary>
    /// 現在のページ
    /// </summary>
    private int currentPageIndex;

    /// <summary>
    /// Both are stored by Init; Refresh later uses refreshPage to update Friend's pager, and Init's
    /// load uses refreshList to clear the old rows.
    /// </summary>
    private Action<int, int> refreshPage;
    private Action refreshList;
    /// <summary>
    /// フレンド申請一覧取得API
    /// </summary>
    /// <param name="page">ページ</param>
    /// <param name="refreshListEvent">リストの入れ替え</param>
    /// <param name="initFinished">初期化終了時のイベント：件数</param>
    /// <param name="refreshPageEvent">ページ情報を更新</param>
    public void Init(int page, Action refreshListEvent, Action<int> initFinished, Action<int, int> refreshPageEvent) {
        // Stored before the request, because rows created from this load call Refresh, which needs
        // these callbacks.
        this.refreshPage = refreshPageEvent;
        this.refreshList = refreshListEvent;

        // フレンド申請一覧取得API
        ExecFriendApplicateListApi(page, () => {
            // Textureの読み込み
            LoadIllustIconTexture();

            // Textureの完了判定＆完了イベント
            StartCoroutine(WaitLoadTexture(() => {
                // ページ情報のセット処理
                currentPageIndex = page - 1;

                // Runs only after every pending texture load has finished, so each row can find
                // its icon when it is built.
                LoadFinished((count) => {
                    // 完了イベント発火
                    initFinished(count);
                });
            }));
        }, () => {
            // On failure the caller still gets a count of 0, so Friend finishes its flow with the
            // pager hidden.
            initFinished(0);
        });
    }

    /// <summary>
    /// リストの作成と表示を行い処理を実装する
    /// </summary>
    /// <param name="finished">完了時のイベント：件数</param>
    private void LoadFinished(Action<int> finished) {
        // This is Friend's DestroyListItem, which clears the rows of the previously shown tab
        // before this list is shown.
        refreshList();

        // 0件時の処理
        if (noListFlag) {
            // Empty result: shows the "no requests" message and reports 0, so the pager is hidden.
            noListMessage.SetActive(true);
            noListMessageText.text = TextManager.Get(TextType.Friend.RequestNone);

            // 完了イベント
            finished(0);
            return;
        }

        noListMessage.SetActive(false);
        CreateList();

        if (finished != null) {
            // 完了イベント
            finished(showCount);
        }
    }

    private void CreateList() {
        //　申請情報分リストを作る
        for (int i = 0; i < requestList.Length; i++) {
            // クロージャー対策でローカル変数を退避
            var param = i;

            var obj = (FriendApplicateListItem)Instantiate(applicateListItem);
            obj.transform.SetParent(listTarget);
            obj.transform.localPosition = Vector3.zero;
            // Reads illustIconList by row index, so every row needs an entry added by
            // LoadIllustIconTexture's callbacks before this runs.
            obj.Init(param, requestList[i].user_code, requestList[i].user_name, requestList[i].user_level, illustIconList[i],
                (isRemove) => {
                    // The row reports whether it disappears, so Refresh can predict how many rows
                    // remain on this page.
                    Refresh(isRemove);
                });
            itemList.Add(obj);
        }
    }

    /// <summary>
    /// フレンド申請一覧取得ＡＰＩ
    /// </summary>
    /// <param name="page">ページ</param>
    /// <param name="completedEvent">完了時のイベント</param>
    /// <param name="errorEvent">エラー時のイベント</param>
    private void ExecFriendApplicateListApi(int page, Action completedEvent, Action errorEvent) {
        // フレンド申請リスト取得API
        var send = new NwCmdFriendRequestList(page);

        // A null or empty request_list only sets noListFlag; requestList and showCount keep their
        // earlier values.
        send.SucceededEvent = delegate (NwDataFriendRequestList.OutParameter data) {
            if (data.request_list != null && data.request_list.Length > 0) {
                noListFlag = false;
                requestList = data.request_list;
                // show_count is passed to Friend as the count that SetPage and InitMaxPageNum use.
                showCount = data.show_count;
            } else {
                noListFlag = true;
            }

            // 現在のフレンド数
            Friend.CurrentFriendNum = data.friend_count;

            // リストの件数格納
            Friend.ListCount = data.request_count;
        };
        // Errors during Friend's first load go into Friend.error for InitFinished; other errors go
        // to the common handler. In both cases errorEvent runs.
        NetworkManager.ExecCmd(send, (err) => {
            if (err == null) {
                completedEvent();
            } else {
                if (Friend.isInit) {
                    // 初期化中の出来事は特殊なのでグローバルな変数に保持
                    Friend.error = err;
                } else {
                    // 共通処理
                    NwErrorProcess.Analyze(err);
                }

                errorEvent();
            }
        });
    }

    /// <summary>
    /// リストを更新する
    /// </summary>
    ///<param name="isListRemove">リストが消えるか？</param>
    private void Refresh(bool isListRemove = false) {
        // Subtracts the removed row from the current row count, e.g. 1 row shown and removed gives
        // 0, which sends DecideRefreshPage back one page.
        int listCount = isListRemove ? itemList.Count - 1 : itemList.Count;

        // 更新するページ数
        int refreshPageIndex = DecideRefreshPage(listCount);


        // フレンド申請一覧取得API
        ExecFriendApplicateListApi(refreshPageIndex, () => {
            // ページ情報のセット処理
            currentPageIndex = refreshPageIndex - 1;

            // Textureの読み込み
            LoadIllustIconTexture();

            // Textureの完了判定＆完了イベント
            StartCoroutine(WaitLoadTexture(() => {
                // Clears this controller's own rows before rebuilding, instead of going through
                // Friend's callback.
                DestroyListItem();
                // 0件時の処理
                if (noListFlag) {
                    noListMessage.SetActive(true);
                    noListMessageText.text = TextManager.Get(TextType.Friend.RequestNone);

                    // 　ページ情報のセットを行う
                    refreshPage(refreshPageIndex, 0);
                    // The pager gets a count of 0 here, so Friend hides it.
                    return;
                }

                noListMessage.SetActive(false);
                CreateList();

                if (refreshPage != null) {
                    // 　ページ情報のセットを行う
                    refreshPage(refreshPageIndex - 1, showCount);
                }
            }));

        }, () => {

        });
    }

    /// <summary>
    /// ＴＡＢターゲットアイコン画像読み込み
    /// </summary>
    private void LoadIllustIconTexture() {
        // リスト初期化
        illustIconList.Clear();

        // With no requests the map stays empty and no loads start.
        if (requestList != null && requestList.Length > 0) {
            // サーバーから受け取った該当アイテム情報の格納
            for (int i = 0; i < requestList.Length; i++) {
                // クロージャー対策でローカル変数を退避
                int param = i;

                // An empty illust id loads a default icon built from oshimen_id; otherwise the
                // icon comes from the card's home data. A null card result still adds a null
                // entry, so the row index always has a key.
                string illust = requestList[i].illust_card_id;
                string tempPath;


                if (string.IsNullOrEmpty(illust)) {
                    // 押下されたカードのイラストIDがなければデフォルトを填める

                    // デフォルトアイコンパスを作る
                    tempPath = string.Format(
                        GameMaster.GetData<AssetName>().HomeDefaultIconFileFormat,
                        requestList[i].oshimen_id
                    );

                    // 読み込みを行う
                    LoaderManager.LoadData<Texture2D>(tempPath, (assetName, asset) => {
                        // リストに画像格納
                        illustIconList.Add(param, asset);
                    });
                } else {
                    // イラストIDがあれば、フレンド紹介のイラストIconを読み込む
                    SingletonClass<CardDataManager>.Instance.GetHomeData(illust, (assetName, data) => {
                        if (data != null) {
                            // イラストIDからアイコンTexture取得
                            illustIconList.Add(param, data.HomeIconTexture);
                        } else {
                            illustIconList.Add(param, null);
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// 画像読み込み完了を待ち、完了次第処理を行う
    /// </summary>
    /// <param name="finished">完了時のイベント</param>
    private IEnumerator WaitLoadTexture(Action finished) {
        // 読み込み完了待ち
        while (LoaderManager.IsLoading) {
            // Polls once per frame and waits for every LoaderManager load, not only the icons
            // started here.
            yield return null;
        }

        finished();
    }

    /// <summary>
    /// 更新時のページを判定する
    /// </summary>
    /// <param name="listCount">リストの件数</param>
    /// <returns>更新するページ：api送信用</returns>
    private int DecideRefreshPage(int listCount) {
        // リストコントローラー化しているなら処理
        int getPageIndex = 0;
        // An empty page steps back one page but never below 0. E.g. index 2 with 0 rows left gives
        // 1 and returns API page 2; index 0 stays 0 and returns 1.
        if (itemList != null) {
            // リストを操作して件数が0か 1以上か
            //0件なら一つ前に戻す。（ただし0ページ目の場合は現状を返却する）（1ページ目を削除していた場合に２ページ目を表示すると３ページ目から取得してしまうためオーバーフローしてしまうから。）
            // ０件でないならそのページ
            getPageIndex = (listCount <= 0) ? Mathf.Max(currentPageIndex - 1, 0) : currentPageIndex;
        }

        // ＡＰＩ送信向けに返却。
        return getPageIndex + 1;
    }


    /// <summary>
    /// リスト破棄
    /// </summary>
    public void DestroyListItem() {
        // The list is cleared after destroying the rows, so itemList.Count counts only the rows of
        // the page now shown, which Refresh relies on.
        if (itemList != null && itemList.Count > 0) {
            foreach (var item in itemList) {
                Destroy(item.gameObject);
            }

            // 破棄後はビューコントローラーのリストを初期化しておく。（でないと別ページをリクエストしてもこのリストが非0になるので次ページ生成対象にならない。）
            itemList.Clear();
        }
    }
}
