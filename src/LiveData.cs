/*
 * Holds the current live's state as static members and drives its asset loading. LoadLiveData or
 * LoadLive2DData resets the flags, starts every loader and waits for
 * LoaderManager.OnLoadingObservable to report that loading has finished; any loader callback that
 * fails sets isFailedLoading. With no failure, LoadSecondData loads monitor data the same way,
 * then SetupData picks the rhythm script and resets score, appeal points and per-live references
 * before the caller's callback runs; on failure an error popup offers a retry. Score, combo and
 * rank properties read RhythmManager and LivePlayData during play, and ReleaseLiveData and
 * ReleaseResultData clear the state afterward.
 */
using VELBEVEX.Network;
using MsgPack;
using UniLinq;
using UnityEngine;
using System;
using System.Collections.Generic;
using Live;
using Live.MiniGame;
using UniRx;

/// <summary>
/// ライブセッティングデータ
/// </summary>
public static class LiveData
{
    // ライブで使用するデータがロードされていればtrue
    static bool isSettings;

    static bool isLoading;

    /// <summary>
    /// Set by a failing loader callback during a load stage and reset by Initialize and at the
    /// start of LoadSecondData; writers either use |= or assign true, so one failure stays recorded
    /// until the next reset.
    /// </summary>
    static bool isFailedLoading;

    /// <summary>
    /// ライブのステージデータ
    /// </summary>
    public static LiveStageData LiveStageData { get; set; }

    /// <summary>
    /// 現在読み込み中のepファイルデータ
    /// </summary>
    public static LiveScript CurLiveScript { get => LiveStageData.LiveScript; }

    /// <summary>
    /// 現在読み込み中のrhyファイルデータ
    /// </summary>
    public static RhythmScript CurRhythmScript { get; private set; }

    /// <summary>
    /// 表示用のライブ(ステージ)名
    /// </summary>
    public static string LiveStageName { get => LivePlayData.SaveData.StageName; }

    /// <summary>
    /// 難易度
    /// </summary>
    public static LevelType LevelType { get => LivePlayData.SaveData.LevelType; }

    /// <summary>
    /// 楽曲
    /// </summary>
    public static int LiveStageID { get => LivePlayData.SaveData.MusicId; }

    /// <summary>
    /// ファイル名に使用する推している人
    /// </summary>
    public static string OshimenName { get => OshimenType.ToString(); }

    /// <summary>
    /// CPKファイルを含めた楽曲ファイルのパス
    /// </summary>
    public static string MusicFilePath
    {
        // Fills the master-data path format with the save's music id; the result is the CPK name
        // passed to LoaderManager.DownloadCpkData in LoadMusicData.
        get => string.Format(GameMaster.GetData<AssetName>().MusicPathFormat, LiveStageID);
    }

    /// <summary>
    /// 楽曲ファイルの名前
    /// </summary>
    public static string MusicName
    {
        get => string.Format(GameMaster.GetData<AssetName>().MusicNameFormat, LiveStageID);
    }

    /// <summary>
    /// ライブ開始中判定
    /// </summary>
    public static bool IsLiveStart { get; set; }

    /// <summary>
    /// 楽曲のサウンド再生開始時間
    /// </summary>
    public static float StartBgmTime { get; private set; }

    /// <summary>
    /// 推しの人
    /// </summary>
    public static GameUnit.Name OshimenType { get => SingletonClass<GameData>.Instance.UserData.OshimenType; }

    /// <summary>
    /// 楽曲のモーション開始時間
    /// </summary>
    public static float StartMotionTime { get => 0f; }

    /// <summary>
    /// 楽曲のテンポ
    /// </summary>
    public static float MusicTempo { get => LiveStageData.MusicTempo; }

    /// <summary>
    /// ライブのセッティングデータが用意されていればtrue
    /// </summary>
    public static bool IsSettings { get => isSettings; }

    /// <summary>
    /// 読み込みが完了していればtrue
    /// </summary>
    public static bool IsLoadCompleted { get => !isLoading && !isFailedLoading; }

    /// <summary>
    /// ライブの結果データ
    /// </summary>
    public static NwDataLiveResult.OutParameter ResultData { get; set; }

    /// <summary>
    /// アピールポイントにかかるスコア補正率と切り上げた値
    /// </summary>
    static LiveScoreConfig scoreConfig;
    public static LiveScoreConfig ScoreConfig
    {
        // When no config has been assigned, falls back to the LiveScoreConfig asset in Resources;
        // the loaded asset is returned without being stored in scoreConfig, and ReleaseLiveData
        // sets the field back to null.
        get => scoreConfig ?? Resources.Load<LiveScoreConfig>("LiveScoreConfig");
        private set => scoreConfig = value;
    }

    /// <summary>
    /// プレイヤー選手全員のアピールポイント合計
    /// </summary>
    public static int AppealPoint { get; set; }

    /// <summary>
    /// 実効アピールポイント
    /// </summary>
    public static int FinalAppealPoint { get; set; }

    /// <summary>
    /// スコアの計算に使用する実効アピールポイントで補正済みの値
    /// </summary>
    public static int AppealScoreRate { get => (int)Mathf.Round(FinalAppealPoint * ScoreConfig.ApRevisionRate); }

    /// <summary>
    /// ライブ中の獲得合計スコア
    /// </summary>
    public static int Score { get; set; }

    /// <summary>
    /// ライブ中の最大コンボ数
    /// </summary>
    public static int MaxCombo { get; set; }

    /// <summary>
    /// フィーバータイプ
    /// </summary>
    public static FeverType FeverType { get; set; }

    /// <summary>
    /// ミスカウント数
    /// </summary>
    public static int MissCount { get => EvaluateTypes[RhythmEvaluateType.Miss]; }

    /// <summary>
    /// ミニゲームの判定データ
    /// </summary>
    public static Live.MiniGame.MiniGameEvaluateData MiniGameEvaluateData { get; set; }

    /// <summary>
    /// ファンサー描画用のデータ
    /// </summary>
    public static LiveFanser.Data ActiveFanserData { get; set; }

    /// <summary>
    /// サーバからの結果返却を受け取った日時
    /// </summary>
    public static string ResultAt { get; set; }

    /// <summary>
    /// スコアランク
    /// </summary>
    public static Rank ScoreRank
    {
        get
        {
            // Starts at Rank.D and steps up one rank per threshold in LivePlayData.RankScores that
            // Score has reached, stopping at the first one not reached, so the thresholds must be
            // in ascending order. Example: thresholds 1000, 5000, 10000 with Score 6000 give two
            // steps above D; null thresholds leave D.
            var result = Rank.D;
            if (LivePlayData.RankScores != null)
            {
                foreach (var score in LivePlayData.RankScores)
                {
                    if (score <= Score)
                        result += 1;
                    else
                        break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// 判定ごとのタイプ数
    /// </summary>
    public static Dictionary<RhythmEvaluateType, int> EvaluateTypes { get => SingletonMonoBehaviour<RhythmManager>.Instance.EvaluateTypes; }

    /// <summary>
    /// 判定可能なノーツ数
    /// </summary>
    static int FullNoteCount
    {
        get
        {
            if (NetworkSetting.IsNetworkConnection)
            {
                // サーバと通信している場合はサーバーの数を返す
                return LivePlayData.FullComboCount;
            }
            else
            {
                // Offline, counts every rhythm entry once and adds one more for each LongTap
                // entry; e.g. 100 entries of which 20 are LongTap give 120.
                return CurRhythmScript.rhythmDatas
                .Count((data) => data.type == RhythmType.LongTap) + CurRhythmScript.rhythmDatas.Length;
            }
        }
    }

    /// <summary>
    /// レベル内の全てのノーツがPerfectかどうか
    /// </summary>
    public static bool IsFullPerfect
    {
        get
        {
            // Uses <= so a Perfect count equal to or above the note count qualifies; e.g. 120
            // notes need at least 120 Perfect judgments.
            return FullNoteCount <= EvaluateTypes[RhythmEvaluateType.Perfect];
        }
    }

    /// <summary>
    /// 最大コンボ数がノーツ数と一致しているかどうか
    /// </summary>
    public static bool IsFullCombo
    {
        get
        {
            // MaxCombo is zeroed by SetupData, so with 120 notes this stays false until a combo of
            // at least 120 has been recorded.
            return FullNoteCount <= MaxCombo;
        }
    }

    /// <summary>
    /// ライブのデータを読み込む
    /// </summary>
    public static void LoadLiveData(Action<bool> succeededEvent)
    {
        // Clears isSettings and isFailedLoading first so a retry started from the error popup
        // begins with no failure recorded.
        Initialize();

        LiveFanser.SetDatas();
        LiveSeriesComp.SetData();
        Live.MiniGame.MiniGameManager.SetDrawIndex();
        // 衣装テクスチャ読込
        LiveUnit.LoadCostumeData((isSucceeded) =>
        {
            // The costume result is folded in with |=, so a success here cannot clear a failure
            // recorded by another loader.
            isFailedLoading |= !isSucceeded;
        });
        LoadStageData(LivePlayData.LiveStageId);  // Stageデータ参照
        LoadCardData();  // Card関連データ読込
        LoadMusicData();  // Stage楽曲読込
        // These failure callbacks only set the flag; the result is checked once the loader reports
        // it is idle.
        LiveFanser.LoadData(() => { isFailedLoading = true; });  // ファンサー情報
        LiveSeriesComp.LoadData(() => { isFailedLoading = true; });  // シリーズコンプ情報
        LoadMiniGameData();  // 各種ゲーム情報

        // 読み込みが終わったら次のデータを読み込む
        LoaderManager.OnLoadingObservable.
            Where((isLoading) => !isLoading).
            First().Subscribe((_) =>
            {
                // Reached on the first false from OnLoadingObservable after all loaders above were
                // started; First ends the subscription, so later loading cycles do not trigger it
                // again.
                if (!isFailedLoading)
                {
                    LoadSecondData(succeededEvent);
                }
                else
                {
                    SingletonMonoBehaviour<TipsManager>.Instance.Close(() =>
                    {
                        // The popup's callback restarts the whole first stage, Initialize
                        // included, with the same succeededEvent.
                        PopupWindowManager.Error(SystemErrorType.DownloadAsset, () => { LoadLiveData(succeededEvent); });
                    });
                }
            });
    }

    /// <summary>
    /// Live2Dのライブデータを読み込む
    /// </summary>
    public static void LoadLive2DData(Action<bool> succeededEvent, bool isMovieLive = false)
    {
        // Same first stage as LoadLiveData, but without costume textures or
        // LiveSeriesComp.LoadData; isMovieLive decides between the live movie and the home-card
        // images.
        Initialize();

        LiveFanser.SetDatas();
        LiveSeriesComp.SetData();
        Live.MiniGame.MiniGameManager.SetDrawIndex();
        LoadStageData(LivePlayData.LiveStageId);  // Stageデータ参照
        LoadCardData();  // Card関連データ読込
        LoadMusicData();  // Stage楽曲読込
        LiveFanser.LoadData(() => { isFailedLoading = true; });  // ファンサー情報
        if (isMovieLive)
        {
            // Movie lives fetch just the video; other lives fetch the deck's home cards and the
            // fanser card texture.
            DownloadMovie();
        }
        else
        {
            DownloadHomeCardData();
            DownloadFanserHomeCard();
        }
        LoadMiniGameData();  // 各種ゲーム情報

        // 読み込みが終わったら次のデータを読み込む
        LoaderManager.OnLoadingObservable.
            Where((isLoading) => !isLoading).
            First().Subscribe((_) =>
            {
                if (!isFailedLoading)
                {
                    LoadSecondData(succeededEvent);
                }
                else
                {
                    SingletonMonoBehaviour<TipsManager>.Instance.Close(() =>
                    {
                        if (!isMovieLive)
                        {
                            PopupWindowManager.Error(SystemErrorType.DownloadAsset, () => { LoadLive2DData(succeededEvent); });
                        }
                        else
                        {
                            // A movie download failure does not retry: after the error popup it
                            // loads the scene named by WindowType.Top.
                            PopupWindowManager.Error(SystemErrorType.MovieDownload, () => { UnityEngine.SceneManagement.SceneManager.LoadScene(WindowType.Top.ToString()); });
                        }
                    });
                }
            });
    }

    /// <summary>
    /// BGMを含めた二次的に必要なのデータを読み込む
    /// </summary>
    static void LoadSecondData(Action<bool> succeededEvent)
    {
        // BGM読み込みもあるので失敗判定リセット
        isFailedLoading = false;

        // Monitor data is folded into the freshly reset flag with |=, so only its own failure can
        // fail this stage.
        Monitor.LoadData((isSucceeded) => isFailedLoading |= !isSucceeded);  // モニター

        LoaderManager.OnLoadingObservable.
            Where((isLoading) => !isLoading).
            First().Subscribe((_) =>
            {
                if (!isFailedLoading)
                {
                    // SetupData runs before the callback so the caller sees a selected rhythm
                    // script, zeroed score and IsSettings true; the argument is true here because
                    // this branch requires no failure.
                    SetupData();
                    succeededEvent?.Invoke(!isFailedLoading);
                }
                else
                {
                    SingletonMonoBehaviour<TipsManager>.Instance.Close(() =>
                    {
                        // Retry repeats just this second stage, not the stage, card and music
                        // loads.
                        PopupWindowManager.Error(SystemErrorType.DownloadAsset, () => { LoadSecondData(succeededEvent); });
                    });
                }
            });
    }

    /// <summary>
    /// 読み込み状態を初期化する
    /// </summary>
    static void Initialize()
    {
        isSettings = false;
        isFailedLoading = false;
    }

    /// <summary>
    /// ライブ開始時のデータ
    /// </summary>
    static void SetupData()
    {
        // ライブシーン再生時間を初期化
        CurRhythmScript = LiveStageData.RhythmScripts[LevelType.GetHashCode() - 1];
        // The rhythm script above is picked by the level's enum value minus one, so a LevelType of
        // value 1 selects RhythmScripts[0]. StartBgmTime returns to zero so SetBgmLantecy
        // subtracts latency from a fresh base.
        StartBgmTime = 0f;

        // アピールポイントを初期化
        var points = LivePlayData.SaveData.TotalAp;
        // Both values start at the save's TotalAp; ApplyAppealBonusSkill later raises just
        // FinalAppealPoint, which AppealScoreRate scales by the config's revision rate.
        AppealPoint = points;
        FinalAppealPoint = points;
        Score = 0;
        MaxCombo = 0;
        FeverType = FeverType.Normal;
        // Per-live references are cleared so values from a previous live are not read in this one.
        MiniGameEvaluateData = null;
        ActiveFanserData = null;
        ResultData = null;

        // Set last, so IsSettings turns true only after every field above has its starting value.
        isSettings = true;
    }

    /// <summary>
    /// アピールポイントにかかるスキル効果を適用する
    /// </summary>
    public static void ApplyAppealBonusSkill()
    {
        // Each skill event may add to apBonus through ref, one per equipment part type, and the
        // total is added once; e.g. bonuses 50, 0, 30 and 20 raise FinalAppealPoint from 1000 to
        // 1100. Since only SetupData resets FinalAppealPoint, each call adds its bonus on top.
        var apBonus = 0;
        Skill.EventRegister.AccessoryBonusEvent(ref apBonus, PartsType.Accessory, false);
        Skill.EventRegister.TopsBonusEvent(ref apBonus, PartsType.Tops, false);
        Skill.EventRegister.BottomsBonusEvent(ref apBonus, PartsType.Bottoms, false);
        Skill.EventRegister.ShoesBonusEvent(ref apBonus, PartsType.Shoes, false);
        FinalAppealPoint += apBonus;
    }

    /// <summary>
    /// ライブデータ(文字列)を取得して読み込む
    /// </summary>
    public static void LoadStageData(int extraId)
    {
        var assetName = GameMaster.GetData<AssetName>();

        // Path and default name come from the save's music id, not from extraId.
        var path = string.Format(assetName.StageDataPathFormat, LiveStageID);
        var fileName = string.Format(assetName.StageDataNameFormat, LiveStageID);
        // An extraId above 1 switches to the extra name format, which takes both ids; e.g. music
        // 12 with extraId 2 fills StageDataExtraNameFormat with 12 and 2, while extraId 0 or 1
        // keeps the default name.
        if (1 < extraId)
        {
            fileName = string.Format(assetName.StageDataExtraNameFormat, LiveStageID, extraId);
        }

        LoaderManager.LoadData<LiveStageData>(path, fileName,
            (loadedName,asset) =>
            {
                // Only a non-null asset replaces LiveStageData; on null the previous value stays
                // and the stage is marked failed.
                if (asset != null)
                {
                    LiveStageData = asset;
                }
                else
                {
                    isFailedLoading = true;
                    VELBEVEX.LHDebug.LogError("LoadStageData()");
                }
            });
    }

    /// <summary>
    /// カードデータを読み込む
    /// </summary>
    public static void LoadCardData()
    {
        // デッキデータにあるカードを読み込む
        var deckInfo = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards();
        // Entries of the selected deck may be null and are skipped.
        foreach (var card in deckInfo)
        {
            // Each card part is loaded only when card.Resource reports that part empty; these
            // calls take no callback, so they never change isFailedLoading.
            if (card != null)
            {
                // ファイルが存在しない場合は弾く
                if (card.Resource.IsEmpty(Card.CardDataType.CardA))
                    SingletonClass<CardDataManager>.Instance.LoadBaseData(card.Values.CardId);
                // ファイルが存在しない場合は弾く
                if (card.Resource.IsEmpty(Card.CardDataType.CardB))
                    SingletonClass<CardDataManager>.Instance.LoadNormalSprites(card.Values.CardId);
            }
        }
    }

    /// <summary>
    /// ホーム時のカード用データを読み込む
    /// </summary>
    public static void DownloadHomeCardData()
    {
        // デッキデータにあるカードを読み込む
        var deckInfo = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards();
        // Cards whose base rarity value is below Rare are skipped; the test compares the enums'
        // underlying values, so it depends on the Rarity enum's order.
        foreach (var card in deckInfo)
        {
            // レア未満はライブ時には表示しない
            if (card != null && card.BaseRarity.GetHashCode() >= Card.Rarity.Rare.GetHashCode())
            {
                SingletonClass<CardDataManager>.Instance.GetHomeData(card.Values.CardId, (assetName, assetData) =>
                {
                    // The !isFailedLoading check only avoids rewriting a flag already set; either
                    // way the flag ends true.
                    if (assetData == null && !isFailedLoading)
                    {
                        isFailedLoading = true;
                    }
                });
            }
        }
    }

    /// <summary>
    ///  ファンサー用のカード画像を取得する
    /// </summary>
    public static void DownloadFanserHomeCard()
    {
        // ホームデータの保存値が空白(ホームにレア以下のカードを設定している)の場合は
        // デフォルトのテクスチャ画像から読み込む
        if (string.IsNullOrEmpty(LivePlayData.SaveData.HomeCardId))
        {
            // With no saved home card id, the default character texture is chosen by filling the
            // format with the oshimen enum's value.
            var idx = SingletonClass<GameData>.Instance.UserData.OshimenType.GetHashCode();
            var defaultTextureFormat = string.Format(GameMaster.GetData<AssetName>().HomeDefaultCharaFileFormat, idx);
            LoaderManager.LoadData<Texture>(defaultTextureFormat, (assetName, assetData) =>
            {
                if (assetData == null && !isFailedLoading)
                {
                    isFailedLoading = true;
                }
            });
        }
        else
        {
            // A saved home card id loads that card's home data instead.
            SingletonClass<CardDataManager>.Instance.GetHomeData(LivePlayData.SaveData.HomeCardId, (assetName, assetData) =>
            {
                if (assetData == null && !isFailedLoading)
                {
                    isFailedLoading = true;
                }
            });
        }
    }

    /// <summary>
    /// 楽曲データを読み込む
    /// </summary>
    public static void LoadMusicData()
    {
        var fileName = MusicFilePath;
        // The success callback does nothing; only the failure callback affects this stage, by
        // marking it failed and logging.
        LoaderManager.DownloadCpkData(fileName, () => { },
            () => {
                isFailedLoading = true;
                VELBEVEX.LHDebug.LogError("LoadMusicData()");
        });
    }

    /// <summary>
    /// 各ゲームデータを読み込む
    /// </summary>
    public static void LoadMiniGameData()
    {
        var path = Live.MiniGame.MiniGameManager.DataPath;
        var name = Live.MiniGame.MiniGameManager.DataName;
        LoaderManager.LoadData<MiniGameData>(path, name, (assetName,asset) =>
        {
            if (asset != null)
            {
                // The asset becomes MiniGameManager's shared data only when non-null.
                Live.MiniGame.MiniGameManager.Data = asset;
            }
            else
            {
                isFailedLoading = true;
                VELBEVEX.LHDebug.LogError($"LoadMiniGameData: {Live.MiniGame.MiniGameManager.DataPath}");
            }
        });
    }

    /// <summary>
    /// ライブ動画を取得する
    /// </summary>
    static void DownloadMovie()
    {
        var format = GameMaster.GetData<AssetName>().MusicVideoPathFormat;
        // The music id is placed in MusicVideoCpkFormat and that name into MusicVideoPathFormat;
        // only the failure callback touches the flag.
        var cpkName = string.Format(GameMaster.GetData<AssetName>().MusicVideoCpkFormat, LivePlayData.SaveData.MusicId);
        var path = string.Format(format, cpkName);
        CriMovieController.DownloadMovie(path, () => { },
            () =>
            {
                isFailedLoading = true;
            });
    }

    /// <summary>
    /// ライブで使用する行動データを取得する
    /// </summary>
    /// <param name="eventIndex">ライブデータにあるライブイベントのインデックス</param>
    public static LiveEventBase[] GetLiveElements(int eventIndex)
    {
        // Resolves the event at eventIndex in the current live script; an out-of-range index
        // throws.
        return GetLiveElements(CurLiveScript.eventDatas[eventIndex]);
    }

    public static LiveEventBase[] GetLiveElements(LiveEventData eventData)
    {
        var list = new List<LiveEventBase>();
        // Each index is resolved in the element array matching the event type, keeping the event's
        // order; a type with no case adds nothing, so the result can be empty.
        foreach (var index in eventData.indexes)
        {
            switch (eventData.type)
            {
                case LiveEventType.Stage:
                    list.Add(LiveStageData.EventElement.stageDatas[index]);
                    break;
                case LiveEventType.Lighting:
                    list.Add(LiveStageData.EventElement.lightingDatas[index]);
                    break;
                case LiveEventType.Chara:
                    list.Add(LiveStageData.EventElement.charaDatas[index]);
                    break;
                case LiveEventType.Sound:
                    list.Add(LiveStageData.EventElement.soundDatas[index]);
                    break;
                case LiveEventType.CameraWork:
                    list.Add(LiveStageData.EventElement.cameraDatas[index]);
                    break;
                case LiveEventType.Effect2D:
                    list.Add(LiveStageData.EventElement.effect2DDatas[index]);
                    break;
                case LiveEventType.Effect3D:
                    list.Add(LiveStageData.EventElement.effect3DDatas[index]);
                    break;
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// ライブで読み込んだデータを解放する(ムービーの解放は扱っていない)
    /// </summary>
    public static void ReleaseLiveData()
    {
        // 解放し忘れたデータを全て解放する
        SingletonClass<CharacterMotionManager>.Instance.ReleaseDatas();

        // データ参照を空にする
        MiniGameEvaluateData = null;
        ActiveFanserData = null;
        // Clearing scoreConfig makes the next ScoreConfig read fall back to Resources again.
        scoreConfig = null;

        // ライブ・BGM関連のフラグをリセット
        isSettings = false;
        // IsLiveStart is reset along with isSettings; ResultData is kept here and cleared by
        // ReleaseResultData instead.
        IsLiveStart = false;

        // 楽曲データ解放
        LoaderManager.UnbindAllCpk(CRI.Adx2.BinderType.Music);
    }

    /// <summary>
    /// リザルト時に使用したデータを解放する
    /// </summary>
    public static void ReleaseResultData()
    {
        ResultData = null;
    }

    /// <summary>
    /// BGMのレイテンシーをライブ再生開始時間に使用する
    /// </summary>
    public static void SetBgmLantecy()
    {
        // リアルタイムに出力遅延時間を減算
        // 端末の状態によって変化するので実機でのサウンドデバイスが必要
        StartBgmTime = StartBgmTime - SingletonMonoBehaviour<CriSoundManager>.Instance.LatencyTime;
    }
}
