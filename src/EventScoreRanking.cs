/*
 * Shows the event score ranking screen, which holds a Normal and a Hard ranking fetched in one
 * request. Init sends the ranking-info command, and its success handler stores the data, splits
 * the two rankings by level type and runs InitSetting. InitSetting starts the background load,
 * builds both lists once and shows the view for the current level. When the command ends without
 * error, LoadFinished waits for the loader to go idle before setting the menu background and
 * calling the base Init. After that, the level button only flips state and re-applies the view,
 * and the border and reward buttons open popups built from the stored data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

using UniRx;
using UniRx.Triggers;

/// <summary>イベントスコアランキング画面</summary>
public class EventScoreRanking : MenuObject
{
    /// <summary>
    /// Format for the target music label; the music name follows the note symbol, so a name X
    /// becomes "♪ X".
    /// </summary>
    private const string noteFormat = "♪ {0}";

    [SerializeField]
    private NumberSprites myScore;
    [SerializeField]
    private Text myNoRankText;
    [SerializeField]
    private NumberSprites myRank;
    [SerializeField]
    private GameObject myNoRankObj;
    [SerializeField]
    private GameObject myRankInObj;
    [SerializeField]
    private RankingList rankingList;
    [SerializeField]
    private Text lastUpdateRankingTime;
    [SerializeField]
    private Transform normalListTarget;
    [SerializeField]
    private Transform hardListTarget;
    [SerializeField]
    private GameObject normalNoRankingListObj;
    [SerializeField]
    private GameObject hardNoRankingListObj;
    [SerializeField]
    private Text targetMusicText;
    [SerializeField]
    private Button borderButton;
    [SerializeField]
    private ScoreRankingBorderListPopup borderPopup;
    [SerializeField]
    private Sprite borderTitleSpr;
    [SerializeField]
    private ScoreRankingRewardList scoreRankingRewardPrefab;
    [SerializeField]
    private Scrollbar normalBar;
    [SerializeField]
    private Scrollbar hardBar;
    [SerializeField]
    private Button levelChangeButton;
    [SerializeField]
    private Image changeButtonTextImage;
    [SerializeField]
    private Sprite normalButtonSpr;
    [SerializeField]
    private Sprite hardButtonSpr;
    [SerializeField]
    private GameObject normalViewObj;
    [SerializeField]
    private GameObject hardViewObj;
    [SerializeField]
    private Sprite normalTitle;
    [SerializeField]
    private Sprite hardTitle;

    [SerializeField]
    private Button rewardButton; // 特別賞ボタン

    /// <summary>開催中のイベントID</summary>
    private int eventId;

    /// <summary>現在の表示状態</summary>
    private Live.LevelType state = Live.LevelType.Normal;

    /// <summary>ボーダーランキング情報</summary>
    private NwDataLiveEventScoreRankingInfo.OutParameter rankingBorderData;

    /// <summary>通常難易度時のランキング情報</summary>
    private NwDataLiveEventScoreRankingInfo.OutParameter.ScoreRanking normalRanking;

    /// <summary>Hard難易度時のランキング情報</summary>
    private NwDataLiveEventScoreRankingInfo.OutParameter.ScoreRanking hardRanking;

    /// <summary>特別賞</summary>
    private NwDataLiveEventScoreRankingReward.OutParameter scoreRankingReward;

    /// <summary>背景画像</summary>
    Texture2D bgTex = null;

    /// <summary>ランキングボーダーポイント（ネストを超えるのでランキングトップで変数定義）</summary>
    public static int rankBorderPoint;

    /// <summary>対象ミュージック名</summary>
    private string musicName = string.Empty;


    /// <summary>
    /// Start呼び出し時
    /// </summary>
    private void Start()
    {
        // ボーダーボタン
        borderButton.OnClickAsObservable().Subscribe(x =>
            {
                OpenBorderListWindow();
            }).AddTo(gameObject);

        // 難易度変更ボタン
        levelChangeButton.OnClickAsObservable().Subscribe(x =>
            {
                ChangeLevelInfo();
            }).AddTo(gameObject);

        // Each subscription is tied to this GameObject through AddTo, so it is disposed when the
        // object is destroyed.
        rewardButton.OnClickAsObservable().Subscribe(_ =>
            {
                OpenRewardList();
            }).AddTo(gameObject);
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="finished">終了時イベント</param>
    public override void Init(Action finished)
    {
        // The event id is read once from the event top screen's static selection and reused later
        // for the background asset path.
        eventId = EventLiveTopController.SelectEventId;

        var api = new VELBEVEX.Network.NwCmdLiveEventScoreRankingInfo(eventId);

        api.SucceededEvent = (data) =>
            {
                // レスポンスボディの値の設定
                this.rankingBorderData = data;
                // The response must hold at least two entries, one per level; the music name is
                // taken from the first entry in either case.
                this.musicName = data.score_ranking_list[0].music_name;
                // The first entry's level_type is compared with the Normal enum's integer value
                // (GetHashCode of an int-based enum); if it is not Normal, the two entries are
                // assigned in reverse order.
                if (data.score_ranking_list[0].level_type == Live.LevelType.Normal.GetHashCode())
                {
                    this.normalRanking = data.score_ranking_list[0];
                    this.hardRanking = data.score_ranking_list[1];
                }
                else
                {
                    this.normalRanking = data.score_ranking_list[1];
                    this.hardRanking = data.score_ranking_list[0];
                }

                // InitSetting runs inside the success handler, so the lists already exist when the
                // completion callback below starts waiting for loading.
                this.InitSetting();

            };

        // On success, display is held back until asset loading ends; on error, the error is kept
        // in networkError and the base Init is called at once, without waiting.
        VELBEVEX.Network.NetworkManager.ExecCmd(api, (err) =>
            {
                if (err == null)
                {
                    // ロード完了まで待機して表示開始
                    this.LoadFinished(finished);
                }
                else
                {
                    this.networkError = err;
                    base.Init(finished);
                }
            });
    }

    /// <summary>
    /// 初期設定
    /// </summary>
    private void InitSetting()
    {
        // This only starts the background load; bgTex is filled by the loader callback and applied
        // later in LoadFinished.
        LoadBg();

        targetMusicText.text = string.Format(noteFormat, this.musicName);

        // ランキングリストの作成
        CreateList();

        // リスト表示とランキング情報の設定
        SetLevelInfo();

        // 最終更新時間の表示
        lastUpdateRankingTime.text = GetLastUpdataRankingTime();

        //ボーダー情報判定
        SetBorderButtonActive();
    }
    /// <summary>
    /// 読み込み終了処理
    /// </summary>
    /// <param name="finished">読み込み完了イベント</param>
    private void LoadFinished(Action finished)
    {
        // Checks every frame until LoaderManager reports no load in progress, then runs once
        // (Take(1)), so loads started through LoaderManager, such as the background, are done
        // before the base Init signals completion.
        this.UpdateAsObservable()
            .Where(_ => LoaderManager.IsLoading == false)
            .Take(1)
            .Subscribe(_ =>
            {
                // bgTex is still null here if the background asset failed to load, in which case
                // LoadBg has set systemError.
                SingletonMonoBehaviour<MenuBackGroundController>.Instance.SetTexture(bgTex, true, true, MenuBackGroundController.PivotPoint.Top);
                base.Init(finished);
            }).AddTo(gameObject);
    }

    /// <summary>
    /// バックグラウンド読み込み
    /// </summary>
    private void LoadBg()
    {
        // The asset name is built from EventDataFormat with the event id, and the image path
        // inside it comes from EventSelectLiveBackGroundPath.
        string imagePath = GameMaster.GetData<AssetName>().EventSelectLiveBackGroundPath;
        LoaderManager.LoadData<Texture2D>(
                string.Format(GameMaster.GetData<AssetName>().EventDataFormat, eventId),
                imagePath,
                (name, asset) =>
                {
                    if (asset != null)
                    {
                        bgTex = asset;
                    }
                    else
                    {
                        // A missing asset does not stop the screen; it is recorded in systemError,
                        // and bgTex keeps its previous value.
                        systemError = SystemErrorType.DownloadAsset;
                    }
                });
    }

    /// <summary>
    /// ランキングリストの表示状態を変更
    /// </summary>
    private void ChangeLevelInfo()
    {
        // Toggles between the two levels; any other state value is left unchanged, but the title
        // and view are refreshed anyway.
        switch (state)
        {
            case Live.LevelType.Normal:
                state = Live.LevelType.Hard;
                break;
            case Live.LevelType.Hard:
                state = Live.LevelType.Normal;
                break;
        }

        SetTitle();

        SetLevelInfo();
    }

    /// <summary>
    /// ランキングリストの表示を変更する（内容もしくは色）
    /// </summary>
    private void SetLevelInfo()
    {
        // リスト表示の変更
        ChangeViewList();

        // スクロールバーの位置を戻す
        ResetListBar();

        // 自身の情報をセット
        SetMyInfo();

        //ボタン画像変え
        SetChangeButtonTextImage();

        //ボーダー情報判定
        SetBorderButtonActive();
    }

    /// <summary>
    /// ランキングリストの焦点を初期化
    /// </summary>
    private void ResetListBar()
    {
        // Only the bar of the level now shown is set to 1.0; the other list keeps its scroll
        // position until it is shown again.
        var targetBar = state == Live.LevelType.Normal ? normalBar : hardBar;
        targetBar.value = 1.0f;
    }

    /// <summary>
    /// ランキング情報をリストに表示する
    /// </summary>
    private void CreateList()
    {
        // Both lists are built once, during initialisation, and afterwards are only shown or
        // hidden by ChangeViewList, so switching level never re-creates rows.
        var normalList = normalRanking.score_ranking_data.user_ranking_info_list;
        // ランキングリストが存在しない場合は、表示なしの表示をさせる
        if (normalList == null || normalList.Length == 0)
        {
            // A null or empty list only turns on the placeholder object, and no rows are created.
            normalNoRankingListObj.SetActive(true);
        }
        else
        {
            for (int i = 0; i < normalList.Length; i++)
            {    // データの取得
                var data = normalList[i];
                // One row is cloned from the rankingList prefab per entry and parented under the
                // Normal target in server order; the final true argument marks it as a score
                // ranking, so the row shows the score title.
                RankingList rank = Instantiate(rankingList);
                rank.transform.SetParent(normalListTarget);
                rank.transform.localScale = Vector3.one;
                rank.transform.localPosition = Vector3.zero;
                rank.Init(
                    data.ranking,
                    data.user_code,
                    data.user_name,
                    data.level,
                    data.score,
                    data.oshimen_id,
                    data.illust_card_id,
                    data.is_my_account,
                    true
                    );
            }
        }

        // The Hard list is built the same way, under hardListTarget, with its own placeholder.
        var hardList = hardRanking.score_ranking_data.user_ranking_info_list;
        // ランキングリストが存在しない場合は、表示なしの表示をさせる
        if (hardList == null || hardList.Length == 0)
        {
            hardNoRankingListObj.SetActive(true);
        }
        else
        {
            for (int i = 0; i < hardList.Length; i++)
            {    // データの取得
                var data = hardList[i];
                RankingList rank = Instantiate(rankingList);
                rank.transform.SetParent(hardListTarget);
                rank.transform.localScale = Vector3.one;
                rank.transform.localPosition = Vector3.zero;
                rank.Init(
                    data.ranking,
                    data.user_code,
                    data.user_name,
                    data.level,
                    data.score,
                    data.oshimen_id,
                    data.illust_card_id,
                    data.is_my_account,
                    true
                    );
            }
        }
    }

    /// <summary>
    /// リストアイテムの表示を切り替える
    /// </summary>
    private void ChangeViewList()
    {
        // Only the view for the current state is active; each view holds a list built by
        // CreateList.
        switch (state)
        {
            case Live.LevelType.Normal:
                normalViewObj.SetActive(true);
                hardViewObj.SetActive(false);
                break;
            case Live.LevelType.Hard:
                normalViewObj.SetActive(false);
                hardViewObj.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 自身の情報を設定する
    /// </summary>
    private void SetMyInfo()
    {
        // Own score and rank are read from the ranking of the current level.
        int point = state == Live.LevelType.Normal ? normalRanking.score_ranking_data.score : hardRanking.score_ranking_data.score;
        int rank = state == Live.LevelType.Normal ? normalRanking.score_ranking_data.ranking : hardRanking.score_ranking_data.ranking;
        // A score above zero counts as ranked; at zero or below, the rank number is not set and a
        // message is shown instead.
        bool isRank = point > 0;
        myRankInObj.SetActive(isRank);
        myNoRankObj.SetActive(!isRank);
        myScore.SetScore(point);
        if (isRank)
        {
            myRank.SetScore(rank);
        }
        else
        {
            // The message depends on the event's open status: the two end states show the RankOut
            // text, and any other status shows the NoPoint text.
            switch (EventLiveTopController.OpenStatus)
            {
                case EventLiveTopController.OpenType.EndInitial:
                case EventLiveTopController.OpenType.End:
                    if (point <= 0)
                    {
                        myNoRankText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.EventRanking.RankOut));
                    }
                    break;
                default:
                    if (point <= 0)
                    {
                        myNoRankText.text = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.EventRanking.NoPoint));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 最終更新日時を取得
    /// </summary>
    private string GetLastUpdataRankingTime()
    {
        string lasttime = string.Empty;
        string hour = "--";
        string min = "--";
        // This uses the level that is current when it runs; it is called only from InitSetting,
        // while the state is still Normal, so switching level does not change the shown time.
        string lastTimeData = state == Live.LevelType.Normal ? normalRanking.score_ranking_data.last_update_ranking_date : hardRanking.score_ranking_data.last_update_ranking_date;
        // A null or empty string leaves both parts as "--"; otherwise DateTime.Parse reads it and
        // the hour and minute are zero-padded, so 9:05 gives "09" and "05".
        if (lastTimeData != null && lastTimeData != string.Empty)
        {
            DateTime last = DateTime.Parse(lastTimeData);
            hour = (last.Hour).ToString("D2");
            min = (last.Minute).ToString("D2");
        }
        // The localized LastUpdateTime text takes hour and minute as its first two format
        // arguments.
        lasttime = string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.EventRanking.LastUpdateTime), hour, min);
        return lasttime;
    }

    /// <summary>
    /// ボーダー情報ボタンの押下設定
    /// </summary>
    private void SetBorderButtonActive()
    {
        var borders = state == Live.LevelType.Normal ? normalRanking.ranking_border_data.border_player_info_list : hardRanking.ranking_border_data.border_player_info_list;
        // The border button is clickable only when the current level has at least one border
        // entry.
        borderButton.interactable = borders != null && borders.Length > 0;
    }

    /// <summary>
    /// ボーダー情報ボタンの表示
    /// </summary>
    private void OpenBorderListWindow()
    {
        // The popup receives the level and the full border data; its ready callback opens the
        // window, and closing the window destroys the popup instance.
        var pop = Instantiate(borderPopup);
        pop.Init(state, rankingBorderData, () =>
        {
            PopupWindow window = PopupWindowManager.OpenCustom(pop.gameObject, () =>
            {
                Destroy(pop.gameObject);
            });
            window.SetTitleSprite(borderTitleSpr);
        });
    }

    /// <summary>
    /// 特別賞
    /// </summary>
    private void OpenRewardList()
    {
        // Reward data is fetched only on the first press and cached in scoreRankingReward; later
        // presses open the popup from the cache without a request.
        if (scoreRankingReward == null)
        {
            var api = new VELBEVEX.Network.NwCmdLiveEventScoreRankingReward(EventLiveTopController.SelectEventId);

            api.SucceededEvent = (data) =>
            {
                scoreRankingReward = data;
            };

            VELBEVEX.Network.NetworkManager.ExecCmd(api, (err) =>
            {
                // The popup opens only when the command succeeded and the success handler stored
                // data; otherwise the error goes to NwErrorProcess with an empty callback.
                if (err == null && scoreRankingReward != null)
                {
                    PopupWindow window = null;
                    ScoreRankingRewardList clone = Instantiate(scoreRankingRewardPrefab);
                    window = PopupWindowManager.OpenCustom(clone.gameObject, () =>
                             {
                                 Destroy(clone.gameObject);
                             });
                    // SetReward is called after OpenCustom returns, so it fills a window that is
                    // already open and gets the current level.
                    clone.SetReward(scoreRankingReward, window, state);
                }
                else
                {
                    VELBEVEX.Network.NwErrorProcess.Analyze(err, () =>
                        {
                        });
                }
            });
        }
        else
        {
            PopupWindow window = null;
            ScoreRankingRewardList clone = Instantiate(scoreRankingRewardPrefab);
            window = PopupWindowManager.OpenCustom(clone.gameObject, () =>
                     {
                         Destroy(clone.gameObject);
                     });
            clone.SetReward(scoreRankingReward, window, state);
        }
    }

    /// <summary>
    /// ライブ種別に応じてタイトル画像を変更する
    /// </summary>
    private void SetTitle()
    {
        Sprite title = state == Live.LevelType.Normal ? normalTitle : hardTitle;
        // The title sprite is set on the shared Menu singleton.
        SingletonMonoBehaviour<Menu>.Instance.SetTitleSprite(title);
    }

    /// <summary>
    /// ランキングリストの表示状態に応じてボタン画像を変更する
    /// </summary>
    private void SetChangeButtonTextImage()
    {
        // The button shows the level it would switch to: the Hard sprite in Normal and the Normal
        // sprite in Hard; SetNativeSize then resizes the image to that sprite.
        Sprite spr = state == Live.LevelType.Normal ? hardButtonSpr : normalButtonSpr;
        changeButtonTextImage.sprite = spr;
        changeButtonTextImage.SetNativeSize();
    }
}
