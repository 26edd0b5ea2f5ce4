/*
 * Drives the live song select menu. Init fetches the live list over the network, loads the event
 * background when an event is running, then loads every jacket texture, and after one frame builds
 * per-type song lists and fills the board and jacket carousel. The chosen music type, song index
 * and difficulty live in static fields, so they survive between visits to this menu. Each change
 * flows through UpdateLevelList or OnChangeMusic to refresh the board, jackets, decision button,
 * background and preview BGM. Pressing decision checks the ticket or stamina cost, may offer a
 * score boost item or a boost rate popup, and ends in TransitSelectDeck, which stores the play
 * data and moves to deck selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CRI.Adx2;

using VELBEVEX;
using VELBEVEX.Network;

using MonoBehaviourExtension;

using UnityEngine;

using UniRx;

using UnityEngine.SceneManagement;

public class LiveSelect : MenuObject
{
    [SerializeField]
    private LiveSelectBoard board;

    [SerializeField]
    private LiveSelectJacketManager jacketManager;

    [SerializeField]
    private MusicInfo musicInfo;

    [SerializeField]
    private TargetListWindow targetListWindow;

    [SerializeField]
    private LiveSelectItemManager itemManager;

    [SerializeField]
    private EventTopMoveButton eventButton;

    [SerializeField]
    private Texture2D normalBgTexture; //デフォルトの背景画像

    [SerializeField]
    private Texture2D specialBgTexture; //特別楽曲の背景画像

    [SerializeField]
    private ChangeStaminaRate staminaRatePop; //Live詳細ポップアップ

    [SerializeField]
    private BoostItemUse boostItemUse; //スコアブーストアイテム使用確認

    [SerializeField]
    private BoostButton boostButton;

    [SerializeField]
    private BoostTime boostTime;

    [SerializeField]
    private GameObject modeCanvas;

    [SerializeField]
    private ModeChangeController modeController;

    /// <summary>
    /// Loaded in Init only when the server reports a positive event_id; ChangeBg shows it on the
    /// Event tab.
    /// </summary>
    private Texture2D eventBgTexture; //イベント楽曲の背景画像

    //フォーマット
    private readonly string voiceNameFormat = "vo_liveselect_{0:D2}_{1:D2}";
    /// <summary>
    /// Kept so TransitSelectDeck can close the boost rate popup opened by OpenBoostRate and destroy
    /// its instance.
    /// </summary>
    private GameObject staminaRateObj;
    private PopupWindow staminaRateWindow;

    /// <summary>
    /// Set when the app pauses; on resume, the seconds since then are added to the boost time.
    /// </summary>
    private DateTime resumeTime; //ポーズ再開時間

    /// <summary>
    /// Static, so the type, index and difficulty persist after this menu object is destroyed and
    /// are restored on the next visit. An index of -1 means no song is chosen yet, and Initialize
    /// then picks a default.
    /// </summary>
    private static Live.MusicType selectMusicType = Live.MusicType.Normal; //選択中曲種別
    private static int selectMusicIdx = -1; //選択中曲データ番号

    private static Live.LevelType selectLevelType = Live.LevelType.Easy; //選択中曲難易度

    private BaseRuleController ruleController;
    private RuleData ruleData;

    /// <summary>
    /// Continuation stored by OpenConfirmUseBoostItem and run after the completion popup closes; it
    /// is null when the boost button opened the confirm popup.
    /// </summary>
    private Action boostItemUseCompEvent;
    private int boostItemEffectTime;

    /// <summary>
    /// Taken from the server's is_window_disable. When true, LiveDecision skips the boost item
    /// offer, and the value is sent back as the window flag when the confirm popup shows no toggle.
    /// </summary>
    private bool isDisableUseBoost;

    /// <summary>
    /// Count held by the server, updated after each boost item command. boostItemDisplayCount lags
    /// behind it and is set to it only when the completion popup closes, so the popups show the
    /// count before use.
    /// </summary>
    public static int boostItemCount;
    private int boostItemDisplayCount;

    private NwDataLiveList.OutParameter NwData
    {
        get;
        set;
    }

    /// <summary>
    /// Built in Initialize from the priority-sorted list, keyed by type.
    /// </summary>
    private Dictionary<Live.MusicType, List<NwDataLiveList.OutParameter.Music>> AllMusicList
    {
        get;
        set;
    }

    /// <summary>
    /// Throws if the selected type has no key; Initialize adds a key for every type except Weekday,
    /// whose songs are merged into Special.
    /// </summary>
    private List<NwDataLiveList.OutParameter.Music> CurrentMusicList
    {
        get
        {
            return AllMusicList[selectMusicType];
        }
    }

    /// <summary>
    /// If a type change or new data left the stored index past the end, falls back to the first
    /// song; for example, index 5 with a 3-song list becomes 0.
    /// </summary>
    private NwDataLiveList.OutParameter.Music CurrentMusicData
    {
        get
        {
            //表示されている曲数が変わった時の時の措置
            if (CurrentMusicList.Count <= selectMusicIdx)
        	    selectMusicIdx = 0;

            return CurrentMusicList[SelectMusicIdx];
        }
    }

    public static int SelectMusicIdx
    {
        get
        {
            return selectMusicIdx;
        }
    }

    /// <summary>
    /// Built from the current song's level_list keyed by level type; duplicate level types in that
    /// list would make ToDictionary throw.
    /// </summary>
    private Dictionary<Live.LevelType, NwDataLiveList.OutParameter.Music.Level> CurrentLevelList
    {
        get;
        set;
    }

    private NwDataLiveList.OutParameter.Music.Level CurrentLevelData
    {
        get
        {
            return CurrentLevelList[selectLevelType];
        }
    }

    /// <summary>
    /// Keyed by music_id, filled in LoadJacketTexs and passed to jacketManager and musicInfo.
    /// </summary>
    private Dictionary<int, Texture2D> JacketTexs
    {
        get;
        set;
    }

    /// <summary>
    /// Writable from outside; Initialize can still override the value based on the previous menu or
    /// on an empty song list.
    /// </summary>
    public static Live.MusicType SelectMusicType
    {
        get
        {
            return selectMusicType;
        }

        set
        {
            selectMusicType = value;
        }
    }

	public static Live.LevelType SelectLevelType
    {
        get
        {
            return selectLevelType;
        }
    }

    public static int BoostItemCount
    {
        get
        {
            return boostItemCount;
        }
    }

    // 現在の楽曲のマスターID
    public static int CurrentMasterId
    {
        get;
        private set;
    }

    /// <summary>
    /// Setting -1 makes the next Initialize choose the default song position instead of restoring
    /// the previous one.
    /// </summary>
    public static void ResetSelectMusic()
    {
        selectMusicIdx = -1;
    }

    /// <summary>
    /// Requests the live list; SucceededEvent stores the response before the ExecCmd completion
    /// callback reads it. Every path ends in base.Init(finished), with networkError or systemError
    /// set on failure.
    /// </summary>
    public override void Init(Action finished)
    {
        //通信
        NwCmdLiveList cmd = new NwCmdLiveList();
        cmd.SucceededEvent = (data) =>
        {
            NwData = data;
        };

        NetworkManager.ExecCmd(cmd, (error) =>
        {
            if (error == null)
            {
                eventButton.EventId = NwData.event_id;

                boostItemCount = NwData.user_data.event_boost_item;
                boostItemDisplayCount = NwData.user_data.event_boost_item;

                isDisableUseBoost = NwData.user_data.is_window_disable;

                // Jackets load after the event background, so Initialize never runs without it;
                // Initialize waits one frame after the last jacket arrives before base.Init
                // reports completion.
                Action loadJacket = () =>
                {
                	LoadJacketTexs(
                        () =>
		                {
		                    this.DelayFrame(1, () =>
		                    {
		                        Initialize();
		                        base.Init(finished);
		                    });
		                },
		                () =>
		                {
		                    systemError = SystemErrorType.DownloadAsset;
		                    base.Init(finished);
		                });
                };

                // A positive event_id means its select background must be loaded first; a failed
                // load ends setup with a download error and no jackets are requested.
                if (NwData.event_id > 0)
                {
                    string assetName = string.Format(GameMaster.GetData<AssetName>().EventDataFormat, NwData.event_id);
                    string path = GameMaster.GetData<AssetName>().EventSelectLiveBackGroundPath;

                    LoaderManager.LoadData<Texture2D>(assetName, path,
                    (name, asset) =>
                    {
                        if (asset != null)
                        {
                            eventBgTexture = asset;
                            loadJacket();
                        }
                        else
                        {
                            systemError = SystemErrorType.DownloadAsset;
                            base.Init(finished);
                        }
                    });
                }
                else
                {
                    loadJacket();
                }
            }
            else
            {
                networkError = error;
                base.Init(finished);
            }
        });
    }

    /// <summary>
    /// Starts one load per distinct music_id and counts arrivals; completedEvent runs when the
    /// count reaches the number of ids, so three ids need three successful callbacks. The first
    /// failed texture calls errorEvent once through isError, and later failures are ignored. With
    /// an empty music_list no load starts, so neither callback runs.
    /// </summary>
    private void LoadJacketTexs(Action completedEvent, Action errorEvent)
    {
        JacketTexs = new Dictionary<int, Texture2D>();

        int downloadCount = 0;
        bool isError = false;

        int[] musicIdList = NwData.music_list.Select(l => l.music_id).Distinct().ToArray();
        foreach (var musicId in musicIdList)
        {
            //楽曲ジャケット当て込み決打ち
            string assetPath = string.Format(GameMaster.GetData<AssetName>().JacketPathFormat,
                                           musicId);
            LoaderManager.LoadData<Texture2D>(assetPath, (assetName, asset) =>
            {
                if (asset != null)
                {
                    JacketTexs.Add(musicId, asset);
                    ++downloadCount;
                    if (musicIdList.Length <= downloadCount)
                    {
                        completedEvent();
                    }
                }
                else
                {
                    if (!isError)
                    {
                        isError = true;
                        errorEvent();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Runs after all assets are ready: stores user data, plays a greeting voice, splits the songs
    /// by type and restores or chooses the selection before filling the UI. UpdateLevelList must
    /// come after AllMusicList and the index are set, because it reads CurrentMusicData.
    /// </summary>
    private void Initialize()
    {
        //ユーザーデータセット
        GameData.Instance.UserData.Set(NwData.user_data);

        //ボイス再生
        string key = string.Format(voiceNameFormat, GameData.Instance.UserData.OshimenType.GetHashCode(),
                                 UnityEngine.Random.Range(1, 3));
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(key, false, 1, 1);

        //合成
        AllMusicList = new Dictionary<Live.MusicType, List<NwDataLiveList.OutParameter.Music>>();
        List<NwDataLiveList.OutParameter.Music> all = new List<NwDataLiveList.OutParameter.Music>(NwData.music_list);

        // Sorts by ascending priority; the subtraction comparer assumes the difference of two
        // priorities fits in an int.
        all.Sort(delegate(NwDataLiveList.OutParameter.Music a, NwDataLiveList.OutParameter.Music b)
        {
            return a.priority - b.priority;
        });

        // Weekday songs go into the Special list rather than under their own key. This needs
        // Special to come before Weekday in enum order, since indexing a missing Special key would
        // throw.
        foreach (Live.MusicType type in Enum.GetValues(typeof(Live.MusicType)))
        {
            if (type == Live.MusicType.Weekday)
            {
                var weekdayList = all.Where(l => l.music_type == (int)type).ToList();
                AllMusicList[Live.MusicType.Special].AddRange(weekdayList);
                continue;
            }

            AllMusicList[type] = all.Where(l => l.music_type == (int)type).ToList();
        }

        //トップから飛んできたイベント楽曲選択の時
        if (Menu.CurMenuType == MenuType.EventLiveTop)
        {
            selectMusicType = Live.MusicType.Event;
        }

        //購入から飛んできたときは常に通常楽曲
        if (Menu.CurMenuType == MenuType.ItemExchangeTop)
        {
            selectMusicType = Live.MusicType.Normal;
        }

        //未開催チェック
        if(selectMusicType != Live.MusicType.Normal)
        {
            // Keeps a stored non-Normal selection only if that type has songs; otherwise it falls
            // back to Normal.
            if(!AllMusicList.ContainsKey(selectMusicType) ||
                    AllMusicList[selectMusicType].Count == 0)
            {
                selectMusicType = Live.MusicType.Normal;
            }
        }

        //イベントトップからの復帰
        eventButton.gameObject.SetActive(selectMusicType == Live.MusicType.Event);

        // ブーストタイム
        boostTime.SetTime(NwData.user_data.event_boost_second);
        // If boost time remains, its countdown starts; the time display is shown only on the Event
        // tab.
        if (!boostTime.IsFinishedBoostTime)
        {
            boostTime.StartBoostTime();
            boostTime.SetDisplayTime(selectMusicType == Live.MusicType.Event);
        }

        boostButton.gameObject.SetActive(selectMusicType == Live.MusicType.Event);

        //楽曲位置調整
        if(selectMusicIdx < 0)
        {
            // The default position is index 0, but for Normal the loop moves to a song with a new
            // level whose level_type is 1. The break leaves only the inner loop, so with several
            // such songs the last one wins; new songs at 2 and 4 give 4.
            selectMusicIdx = 0;
        
            //ノーマルの場合はnewがあったらそこまで移動
            if(selectMusicType == Live.MusicType.Normal)
            {
                for(int i = 0; i < CurrentMusicList.Count; i++)
                {
                    NwDataLiveList.OutParameter.Music music = CurrentMusicList[i];
                    foreach(NwDataLiveList.OutParameter.Music.Level level in music.level_list)
                    {
                        if(level.level_type == 1 && level.is_new)
                        {
                            selectMusicIdx = i;
                            break;
                        }
                    }
                }
            }
        }
        //画面上の当て込み
        board.SetListData(NwData.next_music_clear_count, AllMusicList, selectMusicType, OnChangeMusicType, ShowMusicDetail);

        //選択楽曲のレベルリスト作成
        UpdateLevelList();

        //プレイモード表示の切り替え処理
        ChangePlayMode();

        boostButton.SetButton(() =>
        {
            OpenConfirmUseBoostItem();
        });

        // BGMロード
        LoadMusic();
    }

    /// <summary>
    /// Switching tabs resets to the first song and rebuilds the jackets through UpdateLevelList.
    /// The event and boost buttons show only for Event, and the time display shows only while boost
    /// time remains.
    /// </summary>
    private void OnChangeMusicType(Live.MusicType musicType)
    {
        selectMusicType = musicType;

        selectMusicIdx = 0;
        jacketManager.Reset();

        //選択楽曲のレベルオブジェクト作成
        UpdateLevelList();

        //BGMロード
        LoadMusic();

        // ブーストタイム
        bool isEvent = (musicType == Live.MusicType.Event);
        eventButton.gameObject.SetActive(isEvent);
        boostButton.gameObject.SetActive(isEvent);

        boostTime.SetDisplayTime(isEvent && !boostTime.IsFinishedBoostTime);
    }

    /// <summary>
    /// Rebuilds CurrentLevelList for the newly centered song before CheckLevel reads it. If the
    /// difficulty had to step down, the jacket list is rebuilt for the new difficulty; otherwise
    /// only the decision button is refreshed. board.SetMusicData runs afterwards in both branches.
    /// </summary>
    private void OnChangeMusic(int musicIdx)
    {
        selectMusicIdx = musicIdx;

        //選択楽曲のレベルオブジェクト作成
        CurrentLevelList = CurrentMusicData.level_list.ToDictionary(l => (Live.LevelType)l.level_type, l => l);

        //BGMロード
        LoadMusic();

        //下部への当て込み
        if(!CheckLevel())
        {
            UpdateLevelList();
        }
        else
        {
            ChangeDecision();
        }

        board.SetMusicData(CurrentMusicData, CurrentLevelList, selectLevelType, OnChangeLevel);
    }

    //難易度表示が変わったときは下部のみ当て込み
    private bool CheckLevel()
    {
        Live.LevelType beforeLevelType = selectLevelType;

        //現在の難易度が選択できないので、繰り下げ処理
        if(!CurrentLevelList.ContainsKey(selectLevelType))
        {
            switch(selectLevelType)
            {
                case Live.LevelType.Hard:
                    if(CurrentLevelList.ContainsKey(Live.LevelType.Normal))
                    {
                        selectLevelType = Live.LevelType.Normal;
                    }
                    else if(CurrentLevelList.ContainsKey(Live.LevelType.Easy))
                    {
                        selectLevelType = Live.LevelType.Easy;
                    }
                    break;
                case Live.LevelType.Normal:
                    if(CurrentLevelList.ContainsKey(Live.LevelType.Easy))
                    {
                        selectLevelType = Live.LevelType.Easy;
                    }
                    break;
            }
        }

        return (beforeLevelType == selectLevelType);
    }

    private void OnChangeLevel(Live.LevelType levelType)
    {
        selectLevelType = levelType;

        UpdateLevelList();
    }
    
    /// <summary>
    /// Builds newLevelList parallel to CurrentMusicList. Each song gets one entry, holding its
    /// level of the selected difficulty or null when it has none, so jacketManager can index both
    /// lists alike.
    /// </summary>
    private void UpdateLevelList()
    {
        CurrentLevelList = CurrentMusicData.level_list.ToDictionary(l => (Live.LevelType)l.level_type, l => l);

        CheckLevel();

        List<NwDataLiveList.OutParameter.Music.Level> newLevelList = new List<NwDataLiveList.OutParameter.Music.Level>();

        foreach (var current in CurrentMusicList)
        {
            bool isAlreadySet = false;
            foreach (var level in current.level_list)
            {
                if (level.level_type == selectLevelType.GetHashCode())
                {
                    newLevelList.Add(level);
                    isAlreadySet = true;
                    break;
                }
            }

            if (!isAlreadySet)
            {
                newLevelList.Add(null);
            }
        }

        board.SetMusicData(CurrentMusicData, CurrentLevelList, selectLevelType, OnChangeLevel);
        // jacketManager calls OnChangeMusic when the centered jacket changes and
        // ShowMusicTargetList for a jacket's target list.
        jacketManager.Create(selectMusicIdx, CurrentMusicList, newLevelList, JacketTexs, OnChangeMusic, ShowMusicTargetList);

        //レベルタイプはリセットしない
        ChangeDecision();

        //背景を変更
        ChangeBg();
    }

    /// <summary>
    /// Ticket-only levels (at least one ticket, no stamina) enable the decision button only when
    /// the user holds enough tickets; 2 needed with 1 held disables it. Stamina-cost levels leave
    /// it enabled, and OnDecision handles a shortage by calling itemManager.Play.
    /// </summary>
    private void ChangeDecision()
    {
        if (CurrentLevelData.use_live_ticket >= 1 && CurrentLevelData.use_stamina == 0) {
            Menu.Instance.Footer.SetInteractable(MenuFooter.ButtonType.Decision, 
                CurrentLevelList != null && CurrentLevelList.Count > 0 && 
                (GameData.Instance.UserData.LiveTicket >= CurrentLevelData.use_live_ticket));
        } else {
            Menu.Instance.Footer.SetInteractable(MenuFooter.ButtonType.Decision, true);
        }
    }

    /// <summary>
    /// Event uses the downloaded event texture and records the event id for EventLiveTopController;
    /// Special and Weekday share the special texture, and every other type uses the normal one.
    /// </summary>
    private void ChangeBg()
    {
        if(selectMusicType == Live.MusicType.Event)
        {
            MenuBackGroundController.Instance.
                SetTexture(eventBgTexture, false, true, MenuBackGroundController.PivotPoint.Middle);

            EventLiveTopController.SelectEventId = NwData.event_id;
        }
        else
        {
            MenuBackGroundController.Instance.
                SetTexture((selectMusicType == Live.MusicType.Special || selectMusicType == Live.MusicType.Weekday) ? specialBgTexture : normalBgTexture, 
                    false, true, MenuBackGroundController.PivotPoint.Middle);
        }
    }

    /// <summary>
    /// Builds the preview path and cue name from the current song's music_id and loads them into
    /// the Preview binder.
    /// </summary>
    private void LoadMusic()
    {
        string assetPath = String.Format(GameMaster.GetData<AssetName>().PreviewMusicPathFormat, CurrentMusicData.music_id);
        string cueName = String.Format(GameMaster.GetData<AssetName>().PreviewMusicNameFormat, CurrentMusicData.music_id);

        BgmManager.Load(BinderType.Preview, assetPath, cueName);
    }

    /// <summary>
    /// Fetches the level's detail by master_id, then musicInfo is prepared with the cached jacket,
    /// which exists because every music_id in music_list was loaded. On success the popup opens,
    /// and its close callback moves musicInfo back under this object. An asset failure shows a
    /// download error, and network errors go to NwErrorProcess.
    /// </summary>
    private void ShowMusicDetail(NwDataLiveList.OutParameter.Music musicData, NwDataLiveList.OutParameter.Music.Level levelData)
    {
        var cmd = new NwCmdLiveDetail(levelData.master_id);

        NetworkManager.ExecCmd(cmd, (error) =>
        {
            if (error == null)
            {
                musicInfo.SetData(cmd.Data.OutParam, musicData, JacketTexs[musicData.music_id],
                                (isSucceeded) =>
                {
                    if (isSucceeded)
                    {
                        var popup = PopupWindowManager.OpenCustom(musicInfo.gameObject, () =>
                        {
                            musicInfo.transform.SetParent(this.transform);
                        }, null, null, PopupWindow.ButtonSpriteType.Close);

                        musicInfo.SetTitleSprite(popup);
                    }
                    else
                    {
                        PopupWindowManager.Error(SystemErrorType.DownloadAsset, null, PopupWindow.SizeType.Small);
                    }
                });
            }
            else
            {
                NwErrorProcess.Analyze(error);
            }
        });
    }

    /// <summary>
    /// levelData is null for songs lacking the selected difficulty, since newLevelList pads them
    /// with null, so no request is sent.
    /// </summary>
    private void ShowMusicTargetList(NwDataLiveList.OutParameter.Music musicData, NwDataLiveList.OutParameter.Music.Level levelData)
    {
        if(levelData == null)
        {
            LHDebug.Log("ShowMusicTargetList levelData is null.");
            return;
        }

        var cmd = new NwCmdLiveTargetList(levelData.master_id);

        NetworkManager.ExecCmd(cmd, (error) =>
        {
            if (error == null)
            {
                targetListWindow.gameObject.SetActive(true);
                targetListWindow.SetData(cmd.Data.OutParam, musicData, selectLevelType);
            }
            else
            {
                NwErrorProcess.Analyze(error);
            }
        });
    }

    /// <summary>
    /// Unbinds all loaded CPKs first. Ticket-only event levels check LiveTicket and show a shortage
    /// popup. All other levels check stamina; on a shortage, itemManager.Play receives OnDecision
    /// itself as its callback, so the whole check reruns when that callback fires.
    /// </summary>
    public override void OnDecision()
    {
        // この画面では選曲した楽曲に使用音源を使用しないためアンロード
        LoaderManager.UnbindAllCpkSafe(BinderType.All);

        //イベント楽曲では通信で消費
        if (SelectMusicType == Live.MusicType.Event && CurrentLevelData.use_live_ticket > 0 && CurrentLevelData.use_stamina == 0)
        {
            if (CurrentLevelData.use_live_ticket <= GameData.Instance.UserData.LiveTicket)
            {
                LiveDecision(false);
            }
            else
            {
                PopupWindowManager.
                    Open(TextManager.Get(TextType.LiveSelect.NotEnoughTicket),
                            null, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
            }
        }
        else //他はコストをチェック
        {
            if (CurrentLevelData.use_stamina <= GameData.Instance.UserData.Stamina)
            {
                LiveDecision(true);
            }
            else
            {
            	itemManager.Play(CurrentLevelData.use_stamina, OnDecision);
            }
        }
    }

    /// <summary>
    /// Only event songs with boost_rates set can branch. While boost time runs, the rate popup
    /// opens directly. Once it has ended, a user who has items and has not disabled the offer gets
    /// the confirm popup with its toggle, which leads to the rate popup on use or to deck select on
    /// cancel. Every other case goes straight to TransitSelectDeck at rate 100.
    /// </summary>
    private void LiveDecision(bool isStaminaUse)
    {
        //イベント楽曲はイベントブースト率ポップアップ
        if (!string.IsNullOrEmpty(CurrentLevelData.boost_rates) && SelectMusicType == Live.MusicType.Event)
        {
            //ブースト中
            if (!boostTime.IsFinishedBoostTime)
            {
                OpenBoostRate(isStaminaUse);
            }
            else
            {
                //ブースト無効以外の場合
                if (!isDisableUseBoost && boostItemCount > 0)
                {
                    OpenConfirmUseBoostItem(true, 
                        () => {
                            OpenBoostRate(isStaminaUse);
                        },
                        () => {
                            TransitSelectDeck();
                        });
                }
                else
                {
                    TransitSelectDeck();
                }
            }
        }
        else //他はそのまま進める
        {
            TransitSelectDeck();
        }
    }

    //影響値ポップアップ表示
    private void OpenBoostRate(bool isStaminaUse)
    {
        //ブースト率
        int[] boostRates = CurrentLevelData.boost_rates.ToIntArray();

        //コスト表示
        string itemId = CurrentLevelData.event_point_icon_list[0].item_id;
        int itemType = CurrentLevelData.event_point_icon_list[0].item_type;
        int useCost = 0;
        int curNum = 0;

        if (isStaminaUse)
        {
            useCost = CurrentLevelData.use_stamina;
            curNum = GameData.Instance.UserData.Stamina;
        }
        else
        {
            useCost = CurrentLevelData.use_live_ticket;
            curNum = GameData.Instance.UserData.LiveTicket;
        }

        //イベント楽曲詳細
        ChangeStaminaRate boostPop = Instantiate(staminaRatePop);
        staminaRateObj = boostPop.gameObject;
        boostPop.Init(boostRates, itemId, itemType, useCost, isStaminaUse,
                        (rate, use) =>
                        {
                            if (isStaminaUse && GameData.Instance.UserData.MaxStamina <= GameData.Instance.UserData.Stamina)
                            {
                                if (use <= GameData.Instance.UserData.Stamina)
                                {
                                    TransitSelectDeck(rate);
                                    return;
                                }
                                else
                                {
                                    string mes = String.Format(TextManager.Get(TextType.LiveSelect.EventBoostNoPlayStamina));
                                    PopupWindowManager.Open(mes, () => { return; }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
                                }
                            }
                            else
                            {
                                if ((curNum < use)  && (isStaminaUse == true))
                                {
                                    itemManager.Play(use, () =>
                                    {
                                        TransitSelectDeck(rate);
                                    });
                                }
                                else
                                {
                                    TransitSelectDeck(rate);
                                }
                            }
                        });

        staminaRateWindow = PopupWindowManager.OpenCustom(staminaRateObj, null, null, null, PopupWindow.ButtonSpriteType.Close);
        boostPop.SetWindow(staminaRateWindow);
    }

    /// <summary>
    /// A play_mode below 1 is raised to 1 before LivePlayData stores it. The master id is saved in
    /// the static CurrentMasterId before the menu changes, and any open rate popup is closed,
    /// destroyed and cleared.
    /// </summary>
    private void TransitSelectDeck(int staminaRate = 100)
    {
    	//プレイモード未選択状態回避
    	if(1 > CurrentMusicData.play_mode)
        {
    	    CurrentMusicData.play_mode = 1;
    	}

        LivePlayData.Set(CurrentMusicData, selectLevelType, staminaRate, NwData.event_id, GameData.Instance.UserData.ShowHomeCardId);

        // 楽曲マスターIDの保持
        CurrentMasterId = CurrentLevelData.master_id;

        Menu.Instance.ChangeMenu(MenuType.SelectDeck);

        //スタミナブーストウィンドウ破棄
        if(staminaRateWindow != null)
        {
            staminaRateWindow.Close(() => { Destroy(staminaRateObj); staminaRateWindow = null; });
        }
    }

    // スコアブーストアイテム
    private void OpenConfirmUseBoostItem(bool showToggle = false, Action finishedEvent = null, Action cancelEvent = null)
    {
        boostItemUseCompEvent = finishedEvent;

        int[] boostRates = CurrentLevelData.boost_rates.ToIntArray();
        int rate = boostRates[boostRates.Length - 1];

        int boostItemId = 11;

        BoostItemUse confirm = Instantiate(boostItemUse);
        confirm.SetConfirmData(boostItemId, boostItemDisplayCount, rate, NwData.user_data.event_boost_max_effect_second, showToggle);

        PopupWindowManager.OpenCustom(confirm.gameObject, () =>
        {
            bool isDisableWindow = (showToggle ? confirm.IsToggleOn : isDisableUseBoost);

            DecidedIsBoostItemUse(confirm, boostItemId, boostItemCount, true, isDisableWindow, () =>
                                    {
                                        OpenCompleteUseBoostItem();
                                        boostTime.StartBoostTime();
                                        boostTime.SetDisplayTime(true);
                                    });
        }, () =>
        {
            if (showToggle && confirm.IsToggleOn)
            {
                DecidedIsBoostItemUse(confirm, boostItemId, boostItemCount, false, confirm.IsToggleOn, () =>
                {
                    if (cancelEvent != null)
                    {
                        cancelEvent();
                    }
                });
            }
            else
            {
                Destroy(confirm.gameObject);

                if (cancelEvent != null)
                {
                    cancelEvent();
                }
            }
        }, null, PopupWindow.ButtonSpriteType.Selection);
    }

    // ブーストアイテム使用, チャックボックス有効/無効で標示内容が変わる
    private void DecidedIsBoostItemUse(BoostItemUse confirmObj, int itemId, int count, bool isUseItem, bool isDisable, Action nextEvent)
    {
        // スコアブースト有/無
        ExecUseBoostItem(itemId, boostItemCount, isUseItem, isDisable, () =>
        {
            Destroy(confirmObj.gameObject);
            nextEvent();
        });
    }

    // ブーストアイテム通信
    private void ExecUseBoostItem(int itemId, int count, bool isUseItem, bool isDisableWindow, Action closedEvent)
    {
        var cmd = new NwCmdLiveUseBoostItem(itemId, count, isUseItem, isDisableWindow);

        NetworkManager.ExecCmd(cmd, (error) =>
        {
            if (error == null)
            {
                boostTime.SetTime(cmd.Data.OutParam.user_data.boost_time_second);
                boostItemCount = cmd.Data.OutParam.user_data.after_boost_item_count;
                boostItemEffectTime = cmd.Data.OutParam.user_data.boost_time_second;

                closedEvent();
            }
            else
            {
                PopupWindowManager.Open(error.ErrorMessage, null, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Normal);
            }
        });
    }

    /// <summary>
    /// Shows the pre-use count from boostItemDisplayCount with the effect seconds from the last
    /// command. Closing syncs the display count and runs the stored continuation: the rate popup
    /// when reached from LiveDecision, or nothing when opened from the boost button.
    /// </summary>
    private void OpenCompleteUseBoostItem()
    {
        int[] boostRates = CurrentLevelData.boost_rates.ToIntArray();
        int rate = boostRates[boostRates.Length - 1];

        int boostItemId = 11;

        BoostItemUse complete = Instantiate(boostItemUse);
        complete.SetCompleteData(boostItemId, boostItemDisplayCount, rate, boostItemEffectTime);

        PopupWindowManager.OpenCustom(complete.gameObject, () =>
        {
            Destroy(complete.gameObject);

            boostItemDisplayCount = boostItemCount;

            if (boostItemUseCompEvent != null)
            {
                boostItemUseCompEvent();
            }
        }, null, null, PopupWindow.ButtonSpriteType.Close);
    }

    /// <summary>
    /// ObserveEveryValueChanged checks each frame. The mode UI hides while jackets are dragged, and
    /// the mode controller shows the current song's play_mode whenever the type or index changes;
    /// the index observer skips -1, the reset value.
    /// </summary>
    private void ChangePlayMode()
    {
        this.ObserveEveryValueChanged(_ => jacketManager.IsDragging)
            .Subscribe(flag =>
            {
                modeCanvas.gameObject.SetActive(!flag);
                modeController.gameObject.SetActive(!flag);
            });

        this.ObserveEveryValueChanged(_ => selectMusicType)
            .Subscribe(_ => 
            {
                modeController.Set(CurrentMusicData.play_mode);
            })
            .AddTo(this.gameObject);

        this.ObserveEveryValueChanged(_ => selectMusicIdx)
            .Where(idx => idx != -1)
            .Subscribe(_ =>
            {
                modeController.Set(CurrentMusicData.play_mode);
            })
            .AddTo(this.gameObject);
    }

    /// <summary>
    /// Frees the jacket manager's resources when this menu object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        jacketManager.Release();
    }

    /// <summary>
    /// Pausing records the time; resuming adds the whole elapsed seconds to the boost time, so a
    /// 90.7 second pause adds 90.
    /// </summary>
    protected override void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            boostTime.AddBoostLeftTime((int)(DateTime.Now - resumeTime).TotalSeconds);
        }
        else
        {
            resumeTime = DateTime.Now;
        }
    }
}
