/*
 * Shows an event's ranking screen. Init requests ranking data for
 * EventLiveTopController.SelectEventId, and the success callback stores the result in
 * nwRankingData and builds the view through InitSetting. InitSetting starts the background texture
 * load, fills the ranking rows, the player's own rank block and the last-update time, and wires
 * the border popup. The static eventId, eventPoint and rankBorderPoint must be set before the
 * screen opens, which EventRankingController does on its detail button. When the request completes
 * without error, LoadFinished holds completion until the loader is idle, then applies the
 * background and hands off to base.Init.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using VELBEVEX;
using VELBEVEX.Network;

/// <summary>
/// イベントランキング画面
/// </summary>
public class EventRanking : MenuObject
{
    [SerializeField]
    private NumberSprites myTotalPt;
    [SerializeField]
    private Text myNoRankText;
    [SerializeField]
    private NumberSprites myRank;
    [SerializeField]
    GameObject myNoRankObj;
    [SerializeField]
    GameObject myRankInObj;
    [SerializeField]
    Transform listTarget;
    [SerializeField]
    RankingList rankingList;
    [SerializeField]
    GameObject noRankingListObj;
    [SerializeField]
    Text lastUpdateRankingTime;
    [SerializeField]
    Button borderButton;
    [SerializeField]
    RankingBorderListPopup borderPopup;
    [SerializeField]
    Sprite borderTitleSpr;

    /// <summary>
    /// Static so callers can set it before the screen instance exists; LoadBg formats the asset
    /// name with it, which is separate from the event id sent in the ranking request.
    /// </summary>
    [NonSerialized]
    public static int eventId;
    /// <summary>
    /// The player's total points, shown in myTotalPt and used by SetMyInfo to pick the no-rank
    /// message.
    /// </summary>
    [NonSerialized]
    public static int eventPoint;
    /// <summary>
    /// Points needed to enter the ranking, inserted into the NoRankIn message.
    /// </summary>
    [NonSerialized]
    public static int rankBorderPoint;

    /// <summary>
    /// Assigned by the request's success callback; the list, own-rank, time and border code all
    /// read it, so they must run only after it is set.
    /// </summary>
    NwDataLiveEventRankingInfo.OutParameter nwRankingData;
    /// <summary>
    /// Filled by LoadBg's callback; left unset when the asset comes back null.
    /// </summary>
    UnityEngine.Texture2D bgTex;

    /// <summary>
    /// Inits the.
    /// </summary>
    public override void Init (Action finished)
    {
        // The completion callback decides how the screen finishes: without error it waits for
        // loading through LoadFinished, and with an error it records networkError and calls
        // base.Init right away, skipping the background.
        var cmd = new NwCmdLiveEventRankingInfo(EventLiveTopController.SelectEventId);
        cmd.SucceededEvent = (NwDataLiveEventRankingInfo.OutParameter data) =>
        {
            nwRankingData = data;
            InitSetting();
        };
        NetworkManager.ExecCmd(cmd, 
            (NetworkError err) => {
                if (err == null)
                {
                    LoadFinished(finished);

                }
                else
                {
                    // The error is stored before base.Init so that finished is still reached on
                    // failure.
                    this.networkError = err;
                    base.Init(finished);
                }
            });
    }

    /// <summary>
    /// 画面設定
    /// </summary>
    void InitSetting()
    {
        // ダウンロードが必要な情報を優先して取得
        // 画像の取得
        LoadBg();

        // リスト生成
        CreateList();
        SetMyInfo();
        lastUpdateRankingTime.text = GetLastUpdataRankingTime();

        // ランキングボーダー
        var list = nwRankingData.ranking_border_data.border_player_info_list;
        // The popup is wired only when at least one border entry exists; a null or empty list
        // leaves the button non-interactable.
        if( list != null && list.Length > 0)
        {
            // The subscription is tied to gameObject, so it ends when the screen is destroyed.
            borderButton.OnClickAsObservable().Subscribe(x =>
            {
                // Each click creates a new popup instance, and its close callback destroys it. The
                // window opens only from Init's callback, after the popup has set itself up with
                // the border data.
                var pop = Instantiate(borderPopup);
                pop.Init(nwRankingData.ranking_border_data, () =>
                {
                    // ポップアップ表示
                    var popup = PopupWindowManager.OpenCustom(pop.gameObject, delegate
                    {
                        Destroy(pop.gameObject);
                    }, null, null, PopupWindow.ButtonSpriteType.Close);
                    popup.SetTitleSprite(borderTitleSpr);
                });
            }).AddTo(gameObject);
        }
        else
        {
            borderButton.interactable = false;
        }
    }

    /// <summary>
    /// Waits for the first frame where LoaderManager reports no loading, then applies bgTex with a
    /// cross-fade and calls base.Init; Take(1) keeps later frames from repeating it.
    /// </summary>
    void LoadFinished(Action finished)
    {
        // Updateが呼ばれるとフェードアウトするのでここで読み込み待ちする
        this.UpdateAsObservable().Where(_ => !LoaderManager.IsLoading)
            .Take(1)
            .Subscribe(_ =>
            {
                SingletonMonoBehaviour<MenuBackGroundController>.Instance.SetTexture(bgTex, isCrossFade: true);

                base.Init(finished);
            }).AddTo(this.gameObject);
    }

    /// <summary>
    /// 背景設定
    /// </summary>
    void LoadBg()
    {
        // The asset name is EventDataFormat filled with eventId, and the texture path inside it
        // comes from EventSelectLiveBackGroundPath.
        var targetPath = GameMaster.GetData<AssetName>().EventSelectLiveBackGroundPath;
        LoaderManager.LoadData<Texture2D>(string.Format(GameMaster.GetData<AssetName>().EventDataFormat, eventId),
            targetPath,
            (string name, Texture2D asset) =>
            {
                if(asset != null)
                {
                    bgTex = asset;
                }
                else
                {
                    // A null asset records a download error instead of setting bgTex.
                    systemError = SystemErrorType.DownloadAsset;
                }
            });
    }

    /// <summary>
    /// ランキングリスト生成
    /// </summary>
    void CreateList()
    {
        // A null or empty list shows noRankingListObj and creates no rows.
        if( nwRankingData.event_ranking_data.user_ranking_info_list == null
            || nwRankingData.event_ranking_data.user_ranking_info_list.Length == 0)
        {
            noRankingListObj.SetActive(true);
            return;
        }

        var data = nwRankingData.event_ranking_data;
        for (int i = 0; i < data.user_ranking_info_list.Length; i++)
        {
            var userInfo = data.user_ranking_info_list[i];
            var list = Instantiate(rankingList);
            // SetParent keeps world position by default, so scale and local position are reset
            // afterwards to lay the row out under listTarget at unit scale.
            list.transform.SetParent(listTarget);
            list.transform.localScale = Vector3.one;
            list.transform.localPosition = Vector3.zero;
            // Rows are created in the order received; nothing here sorts them by rank.
            list.Init(userInfo.ranking, userInfo.user_code, userInfo.user_name, userInfo.level,
                userInfo.event_point, userInfo.oshimen_id, userInfo.illust_card_id, userInfo.is_my_account, false);
        }
    }

    /// <summary>
    /// 自分のランキング情報を表示
    /// </summary>
    void SetMyInfo()
    {
        // トータルポイント表示
        myTotalPt.SetScore(eventPoint);

        // Any positive ranking shows the rank number; zero or below switches to the no-rank block
        // and picks a message by event state.
        if (nwRankingData.event_ranking_data.ranking > 0)
        {
            myRankInObj.SetActive(true);
            myNoRankObj.SetActive(false);

            // ランク
            myRank.SetScore(nwRankingData.event_ranking_data.ranking);
        }
        else
        {
            myRankInObj.SetActive(false);
            myNoRankObj.SetActive(true);

            switch ((EventLiveTopController.OpenType)EventLiveTopController.OpenStatus)
            {
                // After the event has ended, RankOut is shown when the player has no points or
                // ranking is zero; a negative ranking with positive points leaves the text as it
                // was.
                case EventLiveTopController.OpenType.EndInitial:
                case EventLiveTopController.OpenType.End:
                    if (eventPoint <= 0 || nwRankingData.event_ranking_data.ranking == 0)
                    {
                        myNoRankText.text = string.Format(TextManager.Get(TextType.EventRanking.RankOut));
                    }
                    break;
                // While the event runs, no points gives NoPoint; with points but ranking zero,
                // NoRankIn shows rankBorderPoint, so ranking 0, eventPoint 500 and a border of
                // 1200 shows the 1200 needed.
                default:
                    if (eventPoint <= 0)
                    {
                        myNoRankText.text = string.Format(TextManager.Get(TextType.EventRanking.NoPoint));
                    }
                    else if (nwRankingData.event_ranking_data.ranking == 0)
                    {
                        myNoRankText.text = string.Format(TextManager.Get(TextType.EventRanking.NoRankIn), rankBorderPoint);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 最終集計の取得
    /// </summary>
    /// <returns>The lastUpdata rankingTime.</returns>
    private string GetLastUpdataRankingTime()
    {
        string lastUpdataText = string.Empty;
        string hour = "--";
        string minute = "--";

        var eventData = nwRankingData.event_ranking_data;
        // A null or empty date keeps both parts as "--". DateTime.Parse throws FormatException for
        // a string it cannot read.
        if (eventData.last_update_ranking_date != null && eventData.last_update_ranking_date != string.Empty)
        {
            var lastUpdataDatetime = DateTime.Parse(eventData.last_update_ranking_date);
            // D2 pads to two digits, so a time of 9:05 gives "09" and "05".
            hour = lastUpdataDatetime.Hour.ToString("D2");
            minute = lastUpdataDatetime.Minute.ToString("D2");
        }

        lastUpdataText = string.Format(TextManager.Get(TextType.EventRanking.LastUpdateTime), hour, minute);

        return lastUpdataText;
    }

    /// <summary>
    /// Builds a complete ranking result locally from random values: own ranking 100, 100 user rows
    /// ranked 1 to 100, and 3 border entries.
    /// </summary>
    private NwDataLiveEventRankingInfo.OutParameter CreateDummyRankingInfo()
    {
        var dummyInfo = new NwDataLiveEventRankingInfo.OutParameter();
        dummyInfo.event_ranking_data = new NwDataLiveEventRankingInfo.OutParameter.EventRankingData();
        dummyInfo.event_ranking_data.ranking = 100;
        dummyInfo.event_ranking_data.last_update_ranking_date = "2016-10-25 12:00";
        dummyInfo.event_ranking_data.user_ranking_info_list = new NwDataLiveEventRankingInfo.OutParameter.EventRankingData.UserRankingInfo[100];
        for (int i = 0; i < dummyInfo.event_ranking_data.user_ranking_info_list.Length ; i++)
        {
            dummyInfo.event_ranking_data.user_ranking_info_list[i] = new NwDataLiveEventRankingInfo.OutParameter.EventRankingData.UserRankingInfo();
            // Float Random.Range includes both ends, while integer Random.Range excludes its
            // maximum, so level runs 2 to 98 and oshimen_id 1 to 6.
            dummyInfo.event_ranking_data.user_ranking_info_list[i].user_code = UnityEngine.Random.Range(100000000000f, 200000000000f).ToString();
            dummyInfo.event_ranking_data.user_ranking_info_list[i].user_name = string.Format("Dummy{0:D3}", i);
            dummyInfo.event_ranking_data.user_ranking_info_list[i].ranking = (i + 1);
            dummyInfo.event_ranking_data.user_ranking_info_list[i].event_point = UnityEngine.Random.Range(1000, 9999999);
            dummyInfo.event_ranking_data.user_ranking_info_list[i].level = UnityEngine.Random.Range(2, 99);
            dummyInfo.event_ranking_data.user_ranking_info_list[i].oshimen_id = UnityEngine.Random.Range(1, 7);
            // imgNo 0 to 99 picks a bucket: below 20 (20%) gives 1 to 8, 20 to 59 (40%) gives 14
            // to 38, 60 to 79 (20%) gives 43 to 65, and the rest (20%) switch to the second id
            // format with 1 to 27; {0:D3} pads to three digits, so 7 becomes 007.
            var imgNo = UnityEngine.Random.Range(0, 100);
            var imgCardId = "DFD01-{0:D3}";
            if (imgNo < 20 )
            {
                imgNo = UnityEngine.Random.Range(1, 9);
            }
            else if (imgNo < 60)
            {
                imgNo = UnityEngine.Random.Range(14, 39);
            }
            else if (imgNo < 80)
            {
                imgNo = UnityEngine.Random.Range(43, 66);
            }
            else
            {
                imgCardId = "DFE01-{0:D3}";
                imgNo = UnityEngine.Random.Range(1, 28);
            }
            dummyInfo.event_ranking_data.user_ranking_info_list[i].illust_card_id = string.Format(imgCardId, imgNo);
            dummyInfo.event_ranking_data.user_ranking_info_list[i].is_my_account = false;
        }
        dummyInfo.ranking_border_data = new NwDataLiveEventRankingInfo.OutParameter.RankingBorderData();
        dummyInfo.ranking_border_data.border_player_info_list = new NwDataLiveEventRankingInfo.OutParameter.RankingBorderData.BorderPlayerInfo[3];
        for (int i = 0; i < dummyInfo.ranking_border_data.border_player_info_list.Length; i++)
        {
            dummyInfo.ranking_border_data.border_player_info_list[i] = new NwDataLiveEventRankingInfo.OutParameter.RankingBorderData.BorderPlayerInfo();
            dummyInfo.ranking_border_data.border_player_info_list[i].user_code = UnityEngine.Random.Range(100000000000f, 200000000000f).ToString();
            dummyInfo.ranking_border_data.border_player_info_list[i].user_name = string.Format("Dummy{0:D3}", i);
            // Border ranks step by 100: i of 0, 1 and 2 give 100, 200 and 300.
            dummyInfo.ranking_border_data.border_player_info_list[i].ranking = 100 * (i + 1);
            dummyInfo.ranking_border_data.border_player_info_list[i].event_point = UnityEngine.Random.Range(1000, 9999999);
            dummyInfo.ranking_border_data.border_player_info_list[i].level = UnityEngine.Random.Range(2, 99);
            dummyInfo.ranking_border_data.border_player_info_list[i].oshimen_id = UnityEngine.Random.Range(1, 7);
            // Same buckets as the user rows but without the second format, so the top 40% all map
            // to 43 to 65.
            var imgNo = UnityEngine.Random.Range(0, 100);
            if (imgNo < 20)
            {
                imgNo = UnityEngine.Random.Range(1, 9);
            }
            else if (imgNo < 60)
            {
                imgNo = UnityEngine.Random.Range(14, 39);
            }
            else
            {
                imgNo = UnityEngine.Random.Range(43, 66);
            }
            dummyInfo.ranking_border_data.border_player_info_list[i].illust_card_id = string.Format("DFD01-{0:D3}", imgNo);
            dummyInfo.ranking_border_data.border_player_info_list[i].is_my_account = false;
        }
        return dummyInfo;
    }
}
