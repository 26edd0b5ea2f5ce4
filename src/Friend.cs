/*
 * Runs the friend menu screen. It has five tabs, each backed by its own controller, plus a shared
 * pager, friend counters and a rule popup. Tab clicks and page arrows go through UpdateList, which
 * starts the matching controller; the controller calls back into ControllerInitFinished, which
 * sets up the pager, switches between the default and search views and restores the scroll
 * position. Static fields keep the shown tab, page, scroll value, totals and any network error
 * from initialisation, so a later Init with isRemainSetting set reopens the same tab and page.
 * oldTabIndex must name the tab to clear before UpdateList runs, because controllers call
 * DestroyListItem, which acts on that tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using VELBEVEX.Network;
using UnityEngine.SceneManagement;
using MonoBehaviourExtension;

using UniRx;
using UniRx.Triggers;

/// <summary>
/// Calls base.Init only after the first list load finishes (through InitFinished), so the menu's
/// common setup waits for that data.
/// </summary>
public class Friend : MenuObject {
    //=================================================
    //定数宣言
    //=================================================
    /// <summary>
    /// 最初に表示されているタブ
    /// </summary>
    private const int FirstTab = 0;

    /// <summary>
    /// ページング表示に使用する際の１ページに表示するリスト要素の数
    /// </summary>
    private const int pageLimitItemNum = 20;

    /// <summary>
    /// Values are compared with indices into tabButtons, so the button order in the inspector must
    /// follow this order.
    /// </summary>
    public enum TabKind {
        List = 0, // フレンドリスト
        Application, // フレンド申請
        Approval, // フレンド承認
        Recommend, // おすすめのフレンド
        Search // フレンド検索
    }

    //=================================================
    //inspectorでの参照宣言
    //=================================================
    /// <summary>
    /// ルールボタン
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Button helpButton;

    [SerializeField]
    private Transform defaultTarget;
    [SerializeField]
    private Transform searchTaraget;
    /// <summary>
    /// CommonSetting shows searchObj only for the search tab and defaultObj for every other tab.
    /// </summary>
    [SerializeField]
    private GameObject defaultObj;
    [SerializeField]
    private GameObject searchObj;
    /// <summary>
    /// Its value is polled every frame into tempScrollValue, and CommonSetting overwrites it after
    /// each list load.
    /// </summary>
    [SerializeField]
    private Scrollbar defaultBar;
    [SerializeField]
    private ScrollRect defaultRect;

    /// <summary>
    /// The array index is the tab id; each button needs an animator with an "isActive" bool, which
    /// ChangeTab toggles.
    /// </summary>
    [SerializeField]
    private Button[] tabButtons;

    /// <summary>
    /// SetPage hides this whenever a load reports a count of 0, which is always the case for the
    /// recommend and search tabs.
    /// </summary>
    [SerializeField]
    private GameObject pagerObj;
    [SerializeField]
    private Button prevButton;
    [SerializeField]
    private Button nextButton;
    /// <summary>
    /// 現在ページNoテキスト
    /// </summary>
    [SerializeField]
    private NumberSpriteController currentPageNoCtrl;
    /// <summary>
    /// 最大ページNoテキスト
    /// </summary>
    [SerializeField]
    private NumberSpriteController maxPageNoCtrl;
    /// <summary>
    /// 最大フレンド数テキスト
    /// </summary>
    [SerializeField]
    private NumberSpriteController maxFriendNumSprite;
    /// <summary>
    /// 現在フレンド数テキスト
    /// </summary>
    [SerializeField]
    private NumberSpriteController currentFriendNumSprite;

    /// <summary>
    /// フレンド一覧コントローラー
    /// </summary>
    [SerializeField]
    private FriendViewController viewController;
    /// <summary>
    /// フレンド申請一覧コントローラー
    /// </summary>
    [SerializeField]
    private FriendApplicateController applicateController;
    /// <summary>
    /// フレンド承認一覧コントローラー
    /// </summary>
    [SerializeField]
    private FriendApprovalController approvalController;
    /// <summary>
    /// フレンドおすすめ一覧コントローラー
    /// </summary>
    [SerializeField]
    private FriendRecommendController recommendController;
    /// <summary>
    /// フレンド検索一覧コントローラー
    /// </summary>
    [SerializeField]
    private FriendSearchController searchController;

    /// <summary>
    /// フレンド承認数テキスト
    /// </summary>
    [SerializeField]
    private NumberSprites approvalFriendValue;
    /// <summary>
    /// フレンド承認のバックバッジ
    /// </summary>
    [SerializeField]
    private GameObject approvalBadge;

    /// <summary>
    /// ルールPrefab
    /// </summary>
    [SerializeField]
    private BaseRuleController rulePrefab;

    /// <summary>
    /// ルール表示先
    /// </summary>
    [SerializeField]
    private GameObject ruleRes;

    /// <summary>
    /// 画面ブロック制御
    /// </summary>
    [SerializeField]
    private Image blockImage;

    /// <summary>
    /// Null while no rule popup is open; the close watcher in OpenFriendRule destroys the popup and
    /// sets this back to null.
    /// </summary>
    private BaseRuleController ruleController;
    /// <summary>
    /// Cached after the first successful load, so later openings of the rule skip loading.
    /// </summary>
    private RuleData ruleData;

    /// <summary>
    /// タブの枚数（配列数-1）
    /// </summary>
    private int maxTabIndex;

    /// <summary>
    /// 現在選択しているタブ
    /// </summary>
    private int selectTab = -1;

    /// <summary>
    /// 一つ前に選択しているタブ
    /// </summary>
    private int oldTabIndex = -1;

    /// <summary>
    /// 現在のページ
    /// </summary>
    private int currentPageIndex;

    /// <summary>
    /// 最大ページインデックス
    /// </summary>
    private int maxPageIndex;

    /// <summary>
    /// 初期化中に発生した通信エラー
    /// </summary>
    public static NetworkError error;

    /// <summary>
    /// 初期化完了時のイベント
    /// </summary>
    private Action finishEvent;

    /// <summary>
    /// スクロールバーの値を一時保存するための変数
    /// </summary>
    private static float tempScrollValue;
    /// <summary>
    /// Written only through RemainScrollValue and read by CommonSetting when a load should restore
    /// the scroll position.
    /// </summary>
    public static float scrollValue {
        private get;
        set;
    }


    /// <summary>
    /// 残り表示情報の格納向け
    /// </summary>
    public static bool isRemainSetting {
        get;
        set;
    }
    /// <summary>
    /// SetPage writes the shown tab here; Init reads it when restoring, then ResetRemainVariable
    /// sets it to -1.
    /// </summary>
    public static int remainTab {
        get;
        private set;
    }
    /// <summary>
    /// Zero-based page last passed to SetPage, read back by a restoring Init.
    /// </summary>
    private static int remainPage;
    private static bool isSearchList;
    /// <summary>
    /// True from the start of Init until InitFinished. The request controllers check it to store
    /// errors in the static error field instead of handling them at once.
    /// </summary>
    public static bool isInit {
        get;
        private set;
    }

    /// <summary>
    /// 承認リスト件数を格納するための変数
    /// </summary>
    public static int approvalCount;

    /// <summary>
    /// フレンド数を格納するための変数
    /// </summary>
    private static int currentFriendNum;
    /// <summary>
    /// フレンド数を格納するための変数
    /// </summary>
    public static int CurrentFriendNum {
        // Set by the tab controllers from API responses; the per-frame watcher in Init pushes each
        // change into currentFriendNumSprite.
        set { currentFriendNum = value; }
    }

    /// <summary>
    /// 件数を格納するための変数
    /// </summary>
    private static int listCount;
    /// <summary>
    /// リストの総件数を格納するための変数
    /// </summary>
    public static int ListCount {
        // Holds the total item count from the last API response. InitMaxPageNum divides it into
        // pages, and the approval paths copy it into approvalCount.
        set { listCount = value; }
    }

    /// <summary>
    /// 最大フレンド保持可能数
    /// </summary>
    private int MaxFriendCount {
        get {
            return SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().MaxFriendCount;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="finished"></param>
    public override void Init(Action finished) {
        // isInit is raised before any controller request starts, so errors during the first load
        // are captured instead of handled immediately.
        finishEvent = finished;
        isInit = true;
        inAnimeEndEvent = () => {
            // Opens the rule popup automatically only on a fresh open, not a restore, and only
            // while the rule is unread. OpenFriendRule marks it read, so this happens once.
            if (!isRemainSetting && !UserDataLoader.SaveData.IsReadFriendRule) {
                // 初回導線
                OpenFriendRule();
            }
        };

        // タブボタン
        for (int i = 0; i < tabButtons.Length; i++) {
            // Copies the loop variable so each subscription keeps its own tab index.
            var index = i;
            // The Where filter drops clicks on the tab already shown, so clicking it again does
            // not reload the list.
            tabButtons[i]
                .OnClickAsObservable()
                .Where(_ => selectTab != index)
                .Subscribe(x => {
                    ClickTab(index);
                })
                .AddTo(gameObject);
        }

        // タブのMAX値
        maxTabIndex = tabButtons.Length - 1;

        // 前のページへ
        prevButton.OnClickAsObservable()
            .Subscribe(x => {
                // ChangePage checks the bounds, so a click past the first or last page does
                // nothing.
                ChangePage(-1);
            })
            .AddTo(gameObject);

        // 次のページへ
        nextButton.OnClickAsObservable()
            .Subscribe(x => {
                ChangePage(1);
            })
            .AddTo(gameObject);

        // ヘルプボタン
        helpButton.OnClickAsObservable().Subscribe(_ => OpenFriendRule()).AddTo(gameObject);

        // 現在の所持可能フレンド数を振る
        ObserveExtensions.ObserveEveryValueChanged(this, _ => currentFriendNum)
            .Subscribe(_ => {
                // ObserveEveryValueChanged polls the static count each frame, so the sprite
                // follows any value a controller writes through CurrentFriendNum.
                currentFriendNumSprite.SetSprite(currentFriendNum, false);
            }).AddTo(gameObject);

        // 一時保存の値
        ObserveExtensions.ObserveEveryValueChanged(this, _ => defaultBar.value)
            .Subscribe(_ => {
                // Keeps tempScrollValue equal to the latest scroll position, so RemainScrollValue
                // can take a snapshot at any moment.
                tempScrollValue = defaultBar.value;
            }).AddTo(gameObject);

        // 最大のフレンド数を振る
        maxFriendNumSprite.SetSprite(MaxFriendCount, false);

        // 保持するインデックス
        int setTabIndex = FirstTab;

        // 保持するページ
        int setPageNum = currentPageIndex;

        // フレンド設定を残すか
        bool setIsScroll = false;
        // Restore path: reuse the tab and page that SetPage recorded earlier and ask CommonSetting
        // to apply the saved scroll value.
        if (isRemainSetting) {
            // 選択タブ保存
            setTabIndex = remainTab;

            // 選択中ページ保存
            setPageNum = remainPage;

            // 残り設定フラグ
            setIsScroll = true;
        }

        // タブを更新
        UpdateApprovalCount();
        // Must run after remainTab and remainPage were copied into locals above, because it
        // overwrites them with -1 and 0.
        ResetRemainVariable();
        // Points DestroyListItem at the tab being opened, so the first load clears any rows left
        // in that tab's controller.
        oldTabIndex = setTabIndex;
        // Runs before UpdateList so selectTab is already set when SetPage copies it into
        // remainTab.
        ChangeTab(setTabIndex);

        // リスト更新
        UpdateList(setTabIndex, setPageNum, setIsScroll, () => InitFinished());
    }

    /// <summary>
    /// 初期化終了時の共通処理
    /// </summary>
    private void InitFinished() {
        // 残り設定フラグのリセット
        isRemainSetting = false;

        // 初期化フラグリセット
        isInit = false;

        // 初期化中のエラーが発生していたら共通エラーとして返却
        if (error != null) {
            // Passes the stored initialisation error on to networkError before the common init
            // runs.
            networkError = error;
        }

        // 共通処理
        base.Init(finishEvent);
    }

    /// <summary>
    /// タブを押した際の処理
    /// </summary>
    /// <param name="index">押されたタブのインデックス</param>
    private void ClickTab(int index) {
        // 範囲外でないか
        if (0 <= index && index <= maxTabIndex) {
            // 以前に選択中だったタブの値を保持しておく
            oldTabIndex = selectTab;

            // 外観をタブを選択したもので上書き
            ChangeTab(index);

            // リストを更新
            UpdateList(index, 0);

            // 残り設定フラグ
            isRemainSetting = false;
        }
    }

    /// <summary>
    /// リストを更新する
    /// </summary>
    /// <param name="index">タブの選択</param>
    /// <param name="page">ページ</param>
    /// <param name="isScrollMemoried">スクロールバーの値を記憶するか</param>
    /// <param name="completedEvent">完了時イベント</param>
    private void UpdateList(int index, int page, bool isScrollMemoried = false, Action completedEvent = null) {
        // ページング情報を使用しないリストの情報
        int noPagerListPage = 0;
        // Recommend and search send page 0 with count 0, so SetPage hides the pager for them.
        int noPagerListCount = 0;

        // ページング情報を使用するリストの情報
        bool isApproval = false;
        // These locals are captured by the completion lambdas and set inside them just before
        // ControllerInitFinished reads them.
        bool isSearch = false;

        // 残り処理か判定する
        bool useDelay = isRemainSetting;

        // APIに渡す場合1始まりにするので調整
        int sendPage = page + 1;

        // An index outside the enum matches no case, so no controller starts and completedEvent is
        // never called.
        switch ((TabKind)index) {
            case TabKind.List:
                // Each controller gets DestroyListItem to clear the previous rows, a completion
                // callback with the count, and a refresh callback for in-list actions that reload
                // a page.
                viewController.Init(sendPage, () => DestroyListItem(), (count) => {
                    ControllerInitFinished(page, count, useDelay, isSearch, isScrollMemoried, isApproval, completedEvent);
                }, (refreshPage, refreshCount) => {
                    SetPage(refreshPage, refreshCount);
                });
                break;
            case TabKind.Application:
                applicateController.Init(sendPage, () => DestroyListItem(), (count) => {
                    ControllerInitFinished(page, count, useDelay, isSearch, isScrollMemoried, isApproval, completedEvent);
                }, (refreshPage, refreshCount) => {
                    SetPage(refreshPage, refreshCount);
                });
                break;
            case TabKind.Approval:
                approvalController.Init(sendPage, () => DestroyListItem(), (count) => {
                    // Set so ControllerInitFinished refreshes the approval badge after this load.
                    isApproval = true;
                    ControllerInitFinished(page, count, useDelay, isSearch, isScrollMemoried, isApproval, completedEvent);
                }, (refreshPage, refreshCount) => {
                    SetPage(refreshPage, refreshCount);

                    // After an approval row action, the approval badge is updated from the static
                    // total set through ListCount, without reloading the tab.
                    approvalCount = listCount;
                    UpdateApprovalCount();
                });
                break;
            case TabKind.Recommend:
                recommendController.Init(() => DestroyListItem(), () => {
                    ControllerInitFinished(noPagerListPage, noPagerListCount, useDelay, isSearch, isScrollMemoried, isApproval, completedEvent);
                });
                break;
            case TabKind.Search:
                searchController.Init(() => DestroyListItem(), () => {
                    isSearch = true;
                    ControllerInitFinished(noPagerListPage, noPagerListCount, useDelay, isSearch, isScrollMemoried, isApproval, completedEvent);
                });
                break;
        }
    }

    /// <summary>
    /// リスト生成
    /// </summary>
    /// <param name="page">ページ情報</param>
    /// <param name="count">リストの要素数</param>
    /// <param name="useDelay">データを遅延させるか</param>
    /// <param name="isSearch">検索か</param>
    /// <param name="isScrollMemoried">スクロールバーの値を記憶するか</param>
    /// <param name="isApproval">承認か？</param>
    /// <param name="completedEvent">完了時のイベント</param>
    private void ControllerInitFinished(int page, int count, bool useDelay, bool isSearch, bool isScrollMemoried, bool isApproval, Action completedEvent) {
        // Waits one frame only when restoring saved state; normal tab or page changes apply in the
        // same frame.
        int delayFrame = useDelay ? 1 : 0;

        // 初回時のみOS依存があるのか、フレームを待たないとデータがうまくかみ合わない。
        // そのためワンテンポ遅らせないと切り替え時にズレが生じる。
        this.DelayFrame(delayFrame, () => {
            // Set before CommonSetting, which reads it to choose between the search view and the
            // default view.
            isSearchList = isSearch;
            // Also records remainTab and remainPage for a later restore.
            SetPage(page, count);
            CommonSetting(isScrollMemoried);
            LHDebug.Log("change remainTab: " + remainTab);

            // 承認か
            if (isApproval) {
                approvalCount = listCount;
                UpdateApprovalCount();
            }

            // 完了時のイベントがあれば実行
            if (completedEvent != null) {
                completedEvent();
            }
        });
    }
    /// <summary>
    /// 共通処理
    /// </summary>
    /// <param name="isScrollMemoried">スクロールバーの値を記憶しておくか</param>
    private void CommonSetting(bool isScrollMemoried) {
        // The search view has no scroll handling here; only the default view's bar is set.
        if (isSearchList) {
            defaultObj.SetActive(false);
            searchObj.SetActive(true);
        } else {
            defaultObj.SetActive(true);
            searchObj.SetActive(false);
            // A fresh load sets the bar to 1, while a restoring load puts back the value saved by
            // RemainScrollValue.
            defaultBar.value = (!isScrollMemoried) ? 1 : scrollValue;
        }
    }

    /// <summary>
    /// ページ処理を行う
    /// </summary>
    /// <param name="page">ページ数</param>
    /// <param name="listCount">リストの残り件数</param>
    private void SetPage(int page, int listCount) {
        // 残り設定フラグ
        remainTab = selectTab;
        // Recorded even when the pager is hidden, so a restore can reopen this page.
        remainPage = page;

        // This listCount is the parameter, which hides the static total of the same name.
        if (listCount == 0) {
            // ページング非表示
            pagerObj.SetActive(false);
            return;
        }

        // The order matters: the arrow states compare currentPageIndex with maxPageIndex, and
        // these two calls set those values first.
        InitCurrentPage(page);
        InitMaxPageNum(listCount);
        UpdateArrowInteractable();

        // ページング表示
        pagerObj.SetActive(true);
    }

    /// <summary>
    /// 最大ページ数の初期化と表示処理
    /// </summary>
    /// <param name="pageListCount">1ページに何件表示する設定か</param>
    private void InitMaxPageNum(int pageListCount) {
        // The static total divided by the count passed in, rounded up. With a total of 45 and a
        // count of 20: 45/20 = 2, the remainder is 5, so 3 pages and maxPageIndex 2.
        int maxNum = listCount / pageListCount;

        // 余りがあれば、１ページ分インクリメントしオーバーフロー防止
        if (listCount % pageListCount != 0) {
            maxNum++;
        }

        // 最大インデックスを保持してからテキスト表示として+1を行う
        maxPageIndex = maxNum - 1;
        maxPageNoCtrl.SetSprite(maxNum, false);

        // ページが1ページのみの時は矢印非表示
        bool isMultiPage = !(maxPageIndex == 0);
        prevButton.gameObject.SetActive(isMultiPage);
        nextButton.gameObject.SetActive(isMultiPage);
    }

    private void UpdateArrowInteractable() {
        // Prev is disabled on the first page and next on the last page; on a single page both are
        // disabled.
        prevButton.interactable = (currentPageIndex != 0);
        nextButton.interactable = (currentPageIndex != maxPageIndex);
    }

    /// <summary>
    /// ページ変更時の処理
    /// </summary>
    /// <param name="sendPage">送信する情報</param>
    private void ChangePage(int sendPage) {
        // 送るページ番号
        int nextPage = currentPageIndex + sendPage;

        // 移動を許可するか
        bool isAllow = (nextPage >= 0 && nextPage <= maxPageIndex);
        // Moves outside 0..maxPageIndex are ignored, e.g. prev on page 0.
        if (isAllow) {
            // 変更する前のタブを記憶
            oldTabIndex = selectTab;
            // oldTabIndex was set to the current tab above, so this reload clears that tab's rows
            // before showing the new page.
            UpdateList(selectTab, nextPage);
        }
    }

    /// <summary>
    /// 現在ページの初期表示送り処理
    /// </summary>
    /// <param name="index">ページ数</param>
    private void InitCurrentPage(int index) {
        currentPageIndex = index;
        // Stored as zero-based but displayed one-based.
        currentPageNoCtrl.SetSprite(index + 1, false);
    }

    /// <summary>
    /// タブ切り替え時の処理
    /// </summary>
    /// <param name="index">タブの選択</param>
    private void ChangeTab(int index) {
        // Re-selecting the shown tab changes no animator state.
        if (selectTab == index) return;

        tabButtons[index].animator.SetBool("isActive", true);

        // 初回ではない場合は、以前表示状態だったタブを待機状態に戻す
        if (selectTab != -1) {
            tabButtons[selectTab].animator.SetBool("isActive", false);
        }

        selectTab = index;
    }

    /// <summary>
    /// リストの破棄を行う
    /// </summary>
    private void DestroyListItem() {
        // タブ数分リストを破棄は面倒なので照らし合わせて操作対象を見つけるように条件分岐
        switch ((TabKind)oldTabIndex) {
            case TabKind.List:
                viewController.DestroyListItem();
                break;
            case TabKind.Application:
                applicateController.DestroyListItem();
                break;
            case TabKind.Approval:
                approvalController.DestroyListItem();
                break;
            case TabKind.Recommend:
                recommendController.DestroyListItem();
                break;
            // Search and -1 land here, so nothing is cleared for them.
            default:
                break;
        }
    }

    /// <summary>
    /// 承認リストの数値テキストを更新する
    /// </summary>
    private void UpdateApprovalCount() {
        approvalFriendValue.SetScore(approvalCount);

        // The badge shows only when at least one approval is pending.
        bool isApprovalCountNonZero = (approvalCount > 0);
        approvalBadge.SetActive(isApprovalCountNonZero);
    }

    /// <summary>
    ///  残り処理用の変数をリセットする
    /// </summary>
    private void ResetRemainVariable() {
        // -1 means no tab is recorded.
        remainTab = -1;
        remainPage = 0;
        isSearchList = false;
    }

    /// <summary>
    /// Takes the latest polled scrollbar value; a load applies it only when it restores saved
    /// state.
    /// </summary>
    public static void RemainScrollValue() {
        scrollValue = tempScrollValue;
    }

    /// <summary>
    /// ルールを開く
    /// </summary>
    private void OpenFriendRule() {
        // 未読状態なら
        if (!UserDataLoader.SaveData.IsReadFriendRule) {
            // 既読状態に更新
            UserDataLoader.SaveData.IsReadFriendRule = true;
            // Saves the read flag, so the automatic opening in Init does not happen again.
            UserDataLoader.Save();
        }

        Action showRule = () => {
            // Without loaded rule data nothing is shown.
            if (this.ruleData != null) {
                // 未取得ならロードして破棄時に同時に外される設定で待機させておく
                ruleController = ruleController ?? GameObject.Instantiate(rulePrefab);
                // An existing popup is reused instead of creating a second one.
                ruleRes.gameObject.SetActive(true);

                // ルール表示先
                ruleController.transform.SetParent(ruleRes.transform, false);

                // 表示
                ruleController.Create(this.ruleData, blockImage);
                // Waits for the popup to report closed, then destroys it once; Take(1) ends the
                // watch, and AddTo ties it to this object's lifetime.
                this.UpdateAsObservable().Where(unit => ruleController.IsClosed).Take(1).Subscribe(unit => {
                    // 削除
                    GameObject.Destroy(ruleController.gameObject);
                    ruleController = null;
                }).AddTo(gameObject);
            }
        };

        // すでに読み込み済みならその場で表示。
        if (this.ruleData != null) {
            showRule();
        } else {
            // なければロード処理。
            string path = string.Format(GameMaster.GetData<AssetName>().MenuRuleFormat, MenuRule.MenuRule.Friend.ToString());
            // If the asset loads as null, nothing is shown and ruleData stays null, so the next
            // opening tries the load again.
            LoaderManager.LoadData<RuleData>(path, (assetName, ruleData) => {
                if (ruleData != null) {
                    this.ruleData = ruleData;
                    showRule();
                }
            });
        }
    }
}
