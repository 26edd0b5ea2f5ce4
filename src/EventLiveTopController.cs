/*
 * Drives the live-event top menu. It fetches event info from the server unless a static copy is
 * already set, then applies it to the counters, buttons and next-reward panel, and starts loading
 * the event's asset bundle contents. LoadFinished waits for the loader to go idle, then applies
 * the loaded assets and calls the base Init. Loaded assets land in private fields that
 * IsSucceedLoaded checks, and the button handlers wired in Start read those same fields when
 * pressed. Ranking and score result popups chain through their close callbacks, and OnDestroy
 * clears the static info so the next Init requests it again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UniLinq;
using VELBEVEX.Network;
using VELBEVEX;

public class EventLiveTopController : MenuObject
{
    /// <summary>
    /// When this is already set before Init, the network request is skipped and this data is used
    /// as is; OnDestroy resets it to null.
    /// </summary>
    public static NwDataLiveEventInfo.OutParameter EventInfo { get; set; }

    /// <summary>
    /// Event section of the response, set in InitSetting; most methods below read it without a null
    /// check, so they must run after InitSetting.
    /// </summary>
    private NwDataLiveEventInfo.OutParameter.EventData eventData = null;

    //チケット数
    [SerializeField]
    private NumberSpriteController eventTicketCount = null;

    //ポイント獲得量
    [SerializeField]
    private NumberSpriteController eventPoint = null;

    /// <summary>
    /// Receives the event point text sprite loaded from the bundle in SetAssetData.
    /// </summary>
    [SerializeField]
    private Image eventPointPanelImage = null;

    [SerializeField]
    private GameObject eventTicketObj = null;

    //下部リソース(ポイント数、チケット数など)
    [SerializeField]
    private RectTransform bottomRes = null;

    //テキスト
    [SerializeField]
    private Image textImage = null;

    //イベント開催期間など
    [SerializeField]
    private VerticalLayoutGroup eventBoardUILayout = null;

    //ライブ選択へ
    [SerializeField]
    private Button moveLive = null;

    //ヘルプ
    [SerializeField]
    private Button helpButton = null;

    //ルールボタン
    [SerializeField]
    private Button ruleButton = null;

    //報酬一覧ボタン
    [SerializeField]
    private Button rewardListButton = null;

    //スコア別ランキングボタン
    [SerializeField]
    private Button scoreRankingButton = null;

    //ショップ画面へ遷移
    [SerializeField]
    private Button bannerButton = null;

    //開始時間
    [SerializeField]
    private Text startDate = null;

    //終了時間
    [SerializeField]
    private Text endDate = null;

    //最終アップデート時刻
    [SerializeField]
    private Text lastUpadateRanking = null;

    [SerializeField]
    private Sprite rewardTitleSprite = null;

    [SerializeField]
    private Sprite dedicateCardsTitleSprite = null;

    [SerializeField]
    private Sprite specialAwardsTitleSprite = null;

    //ルール表示位置
    [SerializeField]
    private GameObject centerRes;

    [SerializeField]
    private Image blockImage = null;

    //報酬獲得完了
    [SerializeField]
    private Image rewardCompleteImage;

    //獲得報酬
    [SerializeField]
    private Image nextRewardImage = null;

    [SerializeField]
    private Icon.IconBoard iconPrefab = null;

    [SerializeField]
    private GameObject nextIconRes = null;

    /// <summary>
    /// Created from iconPrefab the first time SetNextReward finds a reward, then reused.
    /// </summary>
    private Icon.IconBoard nextRewardIcon = null;

    //報酬名
    [SerializeField]
    private Text nextRewardName = null;

    //必要ポイント数
    [SerializeField]
    private NumberSpriteController nextNeedPoints = null;

    [SerializeField]
    private Button dedicateCardsButton;

    [SerializeField]
    private Button specialAwardsButton;

    [SerializeField]
    private EndRankingResultPopup endEffectPopup;

    [SerializeField]
    private EndScoreRankingResultPopup endScoreRankingPopup;

    [SerializeField]
    private BaseRuleController eventRulePrefab = null;

    [SerializeField]
    private EventRewardList rewardListPrefab = null;

    [SerializeField]
    private EventRankingController eventRanking;

    [SerializeField]
    private EventDedicateCardsPopup eventDedicateCardsPrefab;

    [SerializeField]
    private EventSpecialAwardsPopup eventSpecialAwardsPrefab;

    //ルール画面
    private BaseRuleController eventRule = null;

    /// <summary>
    /// Instantiated on the first press of the reward list button, reused for later presses and
    /// destroyed in OnDestroy.
    /// </summary>
    private EventRewardList rewardList = null;

    //ボーナスタイム
    [SerializeField]
    private BoostTime boostTime;

    //イベントルールテキスト
    private EventRuleData eventRuleData = null;

    private EventHelpList eventHelpList = null;

    private Texture2D bgTexture = null;

    private Sprite eventPointSprite = null;

    private Sprite shopTransitSprite = null;

    private Texture2D dedicateCardsTexture = null;

    private Texture2D specialAwardsTexture = null;

    /// <summary>
    /// Replacement asset set, loaded only when the event has a change_asset_suffix; released in
    /// OnDestroy.
    /// </summary>
    private EventChangeData changeData = null;

    /// <summary>
    /// Built by SetRankingStatus and passed to the ranking panel and the end result popup; stays
    /// empty when no case there matches.
    /// </summary>
    private string rankString = string.Empty;

    /// <summary>
    /// Window of the most recent dedicate cards popup; that popup's callback closes whatever window
    /// this field holds.
    /// </summary>
    private PopupWindow dedicateCardWindow = null;

    //グレーアウトする為のマテリアル
    [SerializeField]
    private Material grayMat = null;

    /// <summary>
    /// True only when all five assets that SetAssetData needs have arrived. The dedicate card and
    /// special award textures and changeData are not part of this check.
    /// </summary>
    private bool IsSucceedLoaded{
        get{ 
            return eventRuleData != null
                && eventHelpList != null
                && bgTexture != null
                && shopTransitSprite != null
                && eventPointSprite != null;
        }
    }

    /// <summary>
    /// Compared with the server's event_type; only Ranking changes behaviour, through
    /// isTypeRanking.
    /// </summary>
    private enum EventType
    {
        Point = 1,
        Ranking = 2,
    }

    /// <summary>
    /// Mirrors the server's open_type. Initial and Opened count as running: the live button stays
    /// usable and the boost timer starts. The other three use the end background, and EndInitial
    /// also triggers result popups.
    /// </summary>
    public enum OpenType
    {
        Initial = 0,
        Opened = 1,
        EndInitial = 2,
        End = 3,
        InAggregate = 4,
    }

    /// <summary>
    /// Only NonPt is compared here, against eventData.ranking, meaning the player holds no rank.
    /// </summary>
    public enum rankState
    {
        NonPt = 0,
        Shortage = 1,
        RankIn = 2,
    }

    /// <summary>
    /// Sent in the info request when EventInfo is not already set, and passed to the ranking panel.
    /// </summary>
    private static int selectEventId = 0;

    public static int SelectEventId {
        get
        {
            return selectEventId;
        }
        set 
        {
            selectEventId = value;
        }
    }

    /// <summary>
    /// Written in InitSetting from open_type and exposed read-only through OpenStatus.
    /// </summary>
    private static OpenType openStatus;

    public static OpenType OpenStatus {
        get {
            return openStatus;
        }
    }

    private bool isTypeRanking = false;

    /// <summary>
    /// Wall-clock time stored on pause and used on resume to measure how long the app was away.
    /// </summary>
    private DateTime resumeTime;

    /// <summary>
    /// Wires every button of the screen to its action; each subscription ends with this object
    /// through AddTo.
    /// </summary>
    private void Start()
    {
        // Take(1) lets the live select transition fire only once, so repeated taps cannot queue
        // extra menu changes.
        moveLive.OnClickAsObservable().Take(1).Subscribe (_ => 
            {
                SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.LiveSelect, true);
            }
        ).AddTo(gameObject);

        helpButton.OnClickAsObservable()
            .Subscribe(_ => 
                {
                    SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUp(Option.MenuPopUp.Help);
                    // The help popup component is read right after PopUp, so it relies on PopUp
                    // having set PopUpObject; the help list is converted anew on each press and
                    // the popup is destroyed when closed.
                    var popUp = SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUpObject.GetComponent<HelpOptionPopUpController>();
                    popUp.Create(ChangeToHelpList(eventHelpList));
                    popUp.OnClosed = delegate {
                        Destroy(popUp.gameObject);
                    };
                })
            .AddTo(gameObject);

        // Does nothing when no rule prefab is assigned; OpenEventRule also returns early when the
        // rule data did not load.
        ruleButton.OnClickAsObservable()
            .Where(_ => eventRulePrefab != null)
            .Subscribe(_ => OpenEventRule())
            .AddTo(gameObject);

        rewardListButton.OnClickAsObservable()
            .Subscribe(_ => 
                {
                    PopupWindow window = null;
                    // Reward data is re-applied on every press, so the reused list matches the
                    // current eventData and event type.
                    rewardList = rewardList ?? Instantiate(rewardListPrefab);
                    rewardList.SetReward(eventData, isTypeRanking);
                    window = PopupWindowManager.OpenCustom(rewardList.gameObject, ()=>{/*nothing*/});
                    window.SetTitleSprite(rewardTitleSprite);
                    rewardList.SetWindow(window);
                }
                ).AddTo(gameObject);

        scoreRankingButton.OnClickAsObservable ().Subscribe (_ => 
            {
                //スコア別順位ランキング遷移
                SingletonMonoBehaviour<Menu>.Instance.ChangeMenu (MenuType.EventScoreRanking); 
            }).AddTo (gameObject);

        UniRx.IObservable<UniRx.Unit> evGacha = bannerButton.OnClickAsObservable ();

        //バナー遷移
        evGacha.Subscribe(_ => 
            {
                SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.Gacha);
            }).AddTo(gameObject);

        // Each press builds a new dedicate cards popup and passes it the banner's current sprite,
        // which may be the replacement one. Its callback closes the window first; destroying the
        // popup and moving to the gacha menu wait until the close has finished.
        dedicateCardsButton.OnClickAsObservable().Subscribe(_ =>
            {
                var dedicateCard = Instantiate(eventDedicateCardsPrefab);
                dedicateCard.Init(dedicateCardsTexture, bannerButton.image.sprite, () =>
                {
                    dedicateCardWindow.Close(()=> 
                    {
                        Destroy(dedicateCard.gameObject);
                        SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.Gacha);    
                    });
                });

                dedicateCardWindow = PopupWindowManager.OpenCustom(dedicateCard.gameObject, () => {});
                dedicateCardWindow.SetTitleSprite(dedicateCardsTitleSprite);
            }).AddTo(gameObject);

        specialAwardsButton.OnClickAsObservable().Subscribe(_ =>
            {
                var prefab = Instantiate(eventSpecialAwardsPrefab);
                prefab.Init(specialAwardsTexture);
                var popup = PopupWindowManager.OpenCustom(prefab.gameObject, () => {});
                popup.SetTitleSprite(specialAwardsTitleSprite);
            }).AddTo(gameObject);
    }

    /// <summary>
    /// Without cached info, InitSetting runs from the request's success handler and LoadFinished
    /// from the completion callback when no error is reported; on error the error is stored and the
    /// base Init runs at once, skipping asset handling. With cached info both steps run directly.
    /// </summary>
    public override void Init(Action finished)
    {
        if (EventInfo == null)
        {
            var nwLiveEvent = new NwCmdLiveEventInfo(SelectEventId);
            nwLiveEvent.SucceededEvent = (NwDataLiveEventInfo.OutParameter data) => 
            {
                EventInfo = data;
                InitSetting(EventInfo);
            };

            NetworkManager.ExecCmd(nwLiveEvent, (err) => 
            {
                if( err == null )
                {
                    LoadFinished(finished);
                }
                else
                {
                    networkError = err;
                    base.Init (finished);
                }
            });
        }
        else
        {
            InitSetting(EventInfo);
            LoadFinished(finished);
        }
    }

    /// <summary>
    /// Applies the response: shared user data, boost seconds, open status, type flag and ticket
    /// count, then queues the bundle loads that LoadFinished later consumes.
    /// </summary>
    private void InitSetting(NwDataLiveEventInfo.OutParameter liveEventData)
    {
        //ユーザーデータ類を更新
        SingletonClass<GameData>.Instance.UserData.Set(liveEventData.user_data);

        //ブースタイム表示
        boostTime.SetTime(liveEventData.user_data.event_boost_second);

        //イベントデータ
        eventData = liveEventData.event_data;

        // True only while the event is Initial or Opened; it decides whether the live select
        // button stays usable.
        var enable = eventData.open_type == (int)OpenType.Initial || eventData.open_type == (int)OpenType.Opened;
        openStatus = (OpenType)eventData.open_type;

        isTypeRanking = ((int)EventType.Ranking) == eventData.event_type;

        eventTicketCount.SetSprite(liveEventData.user_data.live_ticket);

        //イベントデータ取得
        LoadEventData(liveEventData.event_data.event_id);

        //スコア別順位がある場合に表示を有効化
        scoreRankingButton.gameObject.SetActive (eventData.has_score_ranking);

        //一定期間過ぎたらグレーアウトして使用不可
        moveLive.enabled = enable;
        if ( !moveLive.enabled )
        {
            moveLive.image.material = grayMat;
        }

        //ライブチケットの表示切替
        eventTicketObj.SetActive(eventData.is_use_live_ticket);

        //次の報酬の設定
        SetNextReward();
            
        // Spacing follows how many optional rows show: no ranking and no tickets gives 26, both
        // gives 8, exactly one of the two gives 16.
        if( !isTypeRanking && !eventData.is_use_live_ticket)
        {
            eventBoardUILayout.spacing = 26.0f;
        }
        else if( isTypeRanking && eventData.is_use_live_ticket )
        {
            eventBoardUILayout.spacing = 8.0f;
        }
        else
        {
            eventBoardUILayout.spacing = 16.0f;
        }
    }

    /// <summary>
    /// Checks every frame and acts once, on the first frame the loader is idle. Missing core
    /// assets, or a missing replacement set when a suffix was requested, record a download error
    /// instead of applying anything. The base Init runs in every case.
    /// </summary>
    private void LoadFinished(Action finished)
    {
        //ローディングが終了したらアセット類の反映を行う
        this.UpdateAsObservable()
            .Where(_ => !LoaderManager.IsLoading)
            .Take(1)
            .Subscribe(_ => 
            {
                if(IsSucceedLoaded)
                {
                    // With no suffix only the base assets apply; with one, SetChangeAsset runs
                    // after SetAssetData so its sprite and texture override the base ones.
                    if(string.IsNullOrEmpty(eventData.change_asset_suffix))
                        SetAssetData();
                    else if(changeData != null)
                    {
                        SetAssetData();
                        SetChangeAsset();
                    }
                    else
                    {
                        systemError = SystemErrorType.DownloadAsset;
                    }
                }
                else
                {
                    systemError = SystemErrorType.DownloadAsset;
                }

                base.Init(finished);

                // The boost countdown starts only for running events and only when boost time
                // remains.
                if(eventData.open_type == (int)OpenType.Initial || eventData.open_type == (int)OpenType.Opened)
                {
                    if(!boostTime.IsFinishedBoostTime)
                    {
                        boostTime.StartBoostTime();
                        boostTime.SetDisplayTime(true);
                    }
                }
            }).AddTo(gameObject);
    }

    /// <summary>
    /// Starts the bundle loads for this event. Each callback stores its asset only when non-null,
    /// so a failed load leaves the field null and IsSucceedLoaded false.
    /// </summary>
    private void LoadEventData(int eventId)
    {
        //イベントデータパス
        string bundlePath = string.Format(GameMaster.GetData<AssetName>().EventDataFormat , eventId);

        //背景テクスチャ
        string bgTextureName = GameMaster.GetData<AssetName>().EventBackGroundPath;

        //終了時背景テクスチャ
        string endBgTextureName = GameMaster.GetData<AssetName>().EventEndBackGroundPath;

        // Ended or aggregating events ask for the end background first. Example: open_type 3 (End)
        // requests the end texture; if that comes back null, the normal background is requested as
        // a second load.
        bool isUseEndBg = eventData.open_type == (int)OpenType.EndInitial || 
            eventData.open_type == (int)OpenType.End || eventData.open_type == (int)OpenType.InAggregate;

        string assetName = isUseEndBg ? endBgTextureName : bgTextureName;

        LoaderManager.LoadData(bundlePath , assetName, (string name, Texture2D asset) =>
        {
            if(asset != null)
            {
                bgTexture = asset;    
            }
            else if(isUseEndBg)
            {
                LoaderManager.LoadData(bundlePath , bgTextureName, (string bgName, Texture2D bgAsset) => 
                {
                    if(bgAsset != null)
                    {
                        bgTexture = bgAsset;    
                    }
                });
            }
        });

        //説明文データ
        LoaderManager.LoadData(bundlePath , GameMaster.GetData<AssetName>().EventRuleDataPath, (string name, EventRuleData asset) =>
            {
                if(asset != null)
                {
                    // The rule data is copied with Instantiate, so SetChangeAsset edits the copy
                    // rather than the bundle asset; the two textures decide whether their buttons
                    // show.
                    eventRuleData = Instantiate(asset);
                    dedicateCardsTexture = asset.DedicateCardsTexture;
                    specialAwardsTexture = asset.SpecialAwardsTexture;

                    dedicateCardsButton.gameObject.SetActive(dedicateCardsTexture != null);
                    specialAwardsButton.gameObject.SetActive(specialAwardsTexture != null);
                }
            });

        //ヘルプ説明データ
        LoaderManager.LoadData(bundlePath , GameMaster.GetData<AssetName>().EventHelpListPath, (string name, EventHelpList asset) =>
            {
                if(asset != null)
                {
                    eventHelpList = Instantiate(asset);
                }
            });

        //ショップへ遷移バナー画像
        LoaderManager.LoadData(bundlePath , GameMaster.GetData<AssetName>().EventTransitShopPath, (string name, Sprite asset) =>
            {
                if(asset != null)
                {
                    shopTransitSprite = asset;
                }
            });

        LoaderManager.LoadData(bundlePath , GameMaster.GetData<AssetName>().EventPointTextSpritePath, (string name, Sprite asset) =>
            {
                if(asset != null)
                {
                    eventPointSprite = asset;
                }
            });

        //差し替えアセットがある場合は読み込む
        if(!string.IsNullOrEmpty(eventData.change_asset_suffix))
        {
            // The replacement asset name is built from the server's suffix; a null result leaves
            // changeData null, which LoadFinished treats as a download error.
            string changeBundlePath = string.Format(GameMaster.GetData<AssetName>().EventChangeAssetPath , eventId);
            string changeAssetName = string.Format(GameMaster.GetData<AssetName>().EventChangeAssetFormat , eventData.change_asset_suffix);
            LoaderManager.LoadData(changeBundlePath , changeAssetName, (string name, EventChangeData asset) =>
            {
                if(asset != null)
                {
                    changeData = asset;
                }
            });
        }
    }

    /// <summary>
    /// Runs once all core assets are present. On the first view (Initial) it clears the saved boost
    /// rule flag and the menu's initial-event flag, then opens the rule screen.
    /// </summary>
    private void SetAssetData()
    {
        if(eventData.open_type == (int)OpenType.Initial)
        {
            UserDataLoader.SaveData.IsReadEventBoostRule = false;
            UserDataLoader.Save();

            MenuTop.NwData.is_event_initial = false;
            //イベントルールを表示
            OpenEventRule();
        }

        //ポイント数
        eventPoint.SetSprite(eventData.event_point);
            
        //EventTypeがランキングなら設定
        if(isTypeRanking)
        {
            // Ranking events show the ranking panel and, at EndInitial, their result popup, which
            // chains into score results; point events with score ranking at EndInitial go straight
            // to the score results from index 0.
            SetRankingData();
        }
        else if(eventData.open_type == (int)OpenType.EndInitial && eventData.has_score_ranking)
        {
            ShowScoreRankingResultEffect(0);
        }
        //開催期間
        startDate.text = eventData.start_date;
        endDate.text = eventData.end_date;

        SingletonMonoBehaviour<MenuBackGroundController>.Instance
            .SetTexture(bgTexture, true, true, MenuBackGroundController.PivotPoint.Top);

        eventPointPanelImage.sprite = eventPointSprite;
        // SetChangeAsset may replace this sprite right after.
        bannerButton.image.sprite = shopTransitSprite;
    }

    /// <summary>
    /// Overrides rule parameters on the rule data copy, the dedicate cards texture and the banner
    /// sprite; needs both eventRuleData and changeData loaded.
    /// </summary>
    private void SetChangeAsset()
    {
        eventRuleData.SetParam(changeData.ChangeRuleData);
        dedicateCardsTexture = changeData.DedicateTexture;
        bannerButton.image.sprite = changeData.MoveDshopSprite;
    }

    /// <summary>
    /// Reuses an open rule screen if there is one, parents it under the center area and shows it. A
    /// per-frame watch destroys it once it reports closed and clears the field, so the next call
    /// builds a new one.
    /// </summary>
    private void OpenEventRule()
    {
        if(eventRuleData == null || eventRuleData.EventRule == null)
            return;

        //インスタンスしてなければ、生成
        eventRule = eventRule ?? Instantiate(eventRulePrefab);

        //親子づけ
        eventRule.transform.SetParent(centerRes.transform , false); 

        //表示
        eventRule.Create(eventRuleData.EventRule, blockImage);

        this.UpdateAsObservable().Where(unit => 
            eventRule.IsClosed).Take(1).Subscribe(unit => 
                {
                    Destroy(eventRule.gameObject);
                    eventRule = null;
                }).AddTo(gameObject);
    }

    /// <summary>
    /// rankString is built first because the panel and the result popup both take it. The panel's
    /// last flag is true only while results are being aggregated.
    /// </summary>
    private void SetRankingData()
    {
        SetRankingStatus();

        eventRanking.gameObject.SetActive(true);
        eventRanking.SetParam(SelectEventId, eventData.ranking, rankString, eventData.event_point, eventData.need_ranking_event_point
            , eventData.open_type == (int)OpenType.InAggregate);
        //ランキング最終アップデート時刻

        lastUpadateRanking.text = GetLastUpdataRankingTime();

        // The result popup appears only on the first view after the event ends.
        if(eventData.open_type == (int)OpenType.EndInitial
            && (int)EventType.Ranking == eventData.event_type)
        {
            ShowRankingResultEffect();
        }
    }

    /// <summary>
    /// Aggregating always gives the aggregating text. Otherwise text is set only when ranking is
    /// NonPt: ended events get rank-out; running events get the no-point text at 0 points or fewer,
    /// else the not-ranked text formatted with the required points. Example: running, ranking 0,
    /// 500 points, 1200 needed gives the not-ranked text with 1200. A held rank leaves rankString
    /// unchanged.
    /// </summary>
    private void SetRankingStatus()
    {
        if(eventData.open_type == (int)OpenType.InAggregate)
        {
            rankString = string.Format (TextManager.Get (TextType.EventRanking.InAggregate));
        }
        else if(eventData.ranking == (int)rankState.NonPt)
        {
            switch ((OpenType)eventData.open_type)
            {
                //ポイントが0の場合は順位外
                case OpenType.EndInitial:
                case OpenType.End:
                    if(eventData.event_point <= 0 || eventData.ranking == (int)rankState.NonPt)
                    {
                        rankString = string.Format (TextManager.Get (TextType.EventRanking.RankOut));
                    }
                    break;
                default:
                    if(eventData.event_point <= 0)
                    {
                        rankString = string.Format (TextManager.Get (TextType.EventRanking.NoPoint));
                    }
                    else if(eventData.ranking == (int)rankState.NonPt)
                    {
                        rankString = string.Format (TextManager.Get (TextType.EventRanking.NoRankIn),eventData.need_ranking_event_point);
                    }
                    break;
            }

        }
    }

    /// <summary>
    /// Hour and minute stay "--" unless an update time exists and results are not being aggregated.
    /// Example: hour 9 and minute 5 become "09" and "05" through the D2 format.
    /// </summary>
    private  string GetLastUpdataRankingTime()
    {
        string tmp = string.Empty;
        string hour = "--";
        string minute = "--";

        if(!string.IsNullOrEmpty(eventData.last_update_ranking_date)
            && eventData.open_type != (int)OpenType.InAggregate)
        {
            DateTime time = DateTime.Parse(eventData.last_update_ranking_date);
            hour   = time.Hour.ToString("D2");
            minute = time.Minute.ToString("D2");
        }

        tmp = string.Format (TextManager.Get (TextType.EventRanking.LastUpdateTime) , hour , minute);

        return tmp;
    }

    //ランキング結果表示
    private void ShowRankingResultEffect()
    {
        //獲得順位、順位文字列、獲得ポイントを準備
        int getRanking = eventData.ranking;
        int getPoint = eventData.event_point;

        var pop = Instantiate(endEffectPopup);
        pop.Init(getRanking, rankString, getPoint);

        // The popup is destroyed in its close callback, and only then do the score results start,
        // so the popups appear one after another.
        PopupWindowManager.OpenCustom(pop.gameObject, () => 
        {
            Destroy(pop.gameObject);
            if(eventData.has_score_ranking)
            {
                //スコア別ランキング結果表示
                ShowScoreRankingResultEffect(0);
            }
        });
    }

    /// <summary>
    /// Walks score_ranking_list one entry per call, recursing from each popup's close callback so
    /// one popup is open at a time; entries ranked 0 or below are skipped without a popup. Example:
    /// rankings [3, 0, 7] show index 0, skip 1, show 2, then stop when id reaches 3.
    /// </summary>
    void ShowScoreRankingResultEffect(int id = 0)
    {
        //スコア別順位がnullなら表示はしない
        if(eventData.score_ranking_list == null || eventData.score_ranking_list.Length == 0 || id >= eventData.score_ranking_list.Length)
            return;

        NwDataLiveEventInfo.OutParameter.EventData.ScoreRanking score = eventData.score_ranking_list[id];
        // Advanced before the popup opens so the close callback continues with the next entry.
        ++id;
        //順位が0の場合のぞく
        int ranking = score.ranking;

        if(ranking > 0)
        {
            var pop = Instantiate(endScoreRankingPopup);
            int defaultPoint = score.score;
            pop.Init(score.level_type, ranking, defaultPoint);

            PopupWindowManager.OpenCustom(pop.gameObject, () => 
            {
                Destroy(pop.gameObject);
                ShowScoreRankingResultEffect(id);
            });
        }
        else
        {
            ShowScoreRankingResultEffect(id);
        }
    }

    /// <summary>
    /// Copies the event help entries field by field into a new HelpItemList for the shared help
    /// popup; needs eventHelpList loaded.
    /// </summary>
    private HelpItemList ChangeToHelpList(EventHelpList eventHelp)
    {
        HelpItemList list = ScriptableObject.CreateInstance<HelpItemList>();

        for (int i = 0; i < eventHelp.param.Count; i++) 
        {
            HelpItemList.Param param = new HelpItemList.Param();
            param.Id = eventHelp.param[i].Id;
            param.Head1 = eventHelp.param[i].Head1;
            param.Head2 = eventHelp.param[i].Head2;
            param.Description = eventHelp.param[i].Description;
            list.param.Add(param);
        }

        return list;
    }

    /// <summary>
    /// Takes the first reward, in list order, whose threshold exceeds the current points. Example:
    /// 300 points with thresholds 100, 500, 1000 selects 500 and shows 200 still needed. With no
    /// such reward the complete image shows instead.
    /// </summary>
    void SetNextReward()
    {
        int currentPoint = eventData.event_point;

        var rewards = eventData.point_reward_list;
        var reward = rewards.FirstOrDefault(n => n.event_point > currentPoint);

        if (reward != null)
        {
            SetNextRewardChildren(true);

            //次の報酬名
            nextRewardName.text = reward.item_name;

            //アイコン生成
            nextRewardIcon = nextRewardIcon ?? Instantiate(iconPrefab);
            nextRewardIcon.transform.SetParent(nextIconRes.transform, false);
            // Rewards with option JSON are shown as cards built from that JSON; others use type,
            // id and count.
            if(!string.IsNullOrEmpty(reward.option_json))
            {
                nextRewardIcon.SetCardData(reward.item_id , reward.option_json);
            }
            else
            {
                nextRewardIcon.SetData(reward.item_type, reward.item_id, reward.item_count, null);
            }

            nextNeedPoints.SetSprite(reward.event_point - currentPoint);
        }
        else
        {
            SetNextRewardChildren(false);
        }
    }
    //報酬獲得完了の場合のObjSetActive処理
    private void SetNextRewardChildren(bool isNotComplete)
    {
        // True shows the next-reward widgets and hides the complete image; false does the reverse.
        nextIconRes.gameObject.SetActive(isNotComplete);
        nextRewardName.gameObject.SetActive(isNotComplete);
        nextNeedPoints.gameObject.SetActive(isNotComplete);
        nextRewardImage.gameObject.SetActive(isNotComplete);
        rewardCompleteImage.gameObject.SetActive(!isNotComplete);
    }

    /// <summary>
    /// Drops references to loaded assets, releases the replacement set and destroys the rule screen
    /// and reward list created at runtime. Clearing EventInfo makes the next Init request fresh
    /// data.
    /// </summary>
    void OnDestroy()
    {
        eventRuleData = null;
        eventHelpList = null;
        bgTexture = null;
        eventPointSprite = null;
        shopTransitSprite = null;
        dedicateCardsTexture = null;
        specialAwardsTexture = null;

        if(changeData != null)
        {
            changeData.Release();
            changeData = null;
        }

        EventInfo = null;

        if(eventRule != null)
        {
            Destroy(eventRule.gameObject);
            eventRule = null;
        }

        if(rewardList != null)
        {
            Destroy(rewardList.gameObject);
            rewardList = null;
        }
    }

    /// <summary>
    /// On pause the wall clock is stored; on resume the elapsed whole seconds go to the boost
    /// timer. Example: a 90.7 second pause passes 90, since the cast truncates.
    /// </summary>
    protected override void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            boostTime.AddBoostLeftTime((int)(DateTime.Now - resumeTime).TotalSeconds);
        }
        else
        {
            resumeTime = DateTime.Now;
        }
    }

    void Update()
    {
        nextRewardName.FontTextureChanged();
    }
}
