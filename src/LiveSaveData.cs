/*
 * Holds the settings of one live as serializable fields: song, difficulty, deck, bonuses, event
 * and support card. The settings are filled in stages. The overload taking song data from the live
 * list sets the song fields, and the deck overload then adds the deck, total AP and bonus series.
 * The LiveSaveData overload copies a whole instance, and Release puts every field back to its
 * default.
 */
using VELBEVEX.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using Live;

[Serializable]
public class LiveSaveData
{
    [SerializeField]
    private int masterId;
    [SerializeField]
    private int musicId;
    [SerializeField]
    private int musicType;
    [SerializeField]
    private Live.LevelType levelType;
    [SerializeField]
    private bool isRetry;
    [SerializeField]
    private int playMode;
    /// <summary>
    /// Starts empty rather than null; Release restores the same empty value.
    /// </summary>
    [SerializeField]
    private string stageName = string.Empty;
    [SerializeField]
    private int genre;
    [SerializeField]
    private int brand;
    /// <summary>
    /// Stays null until the deck overload of Update receives a non-empty string, and Release sets
    /// it back to null.
    /// </summary>
    [SerializeField]
    private int[] bonusSeriesIds;
    /// <summary>
    /// The list instances are kept for the object's lifetime by Release, which clears them in
    /// place; only the setters and the copying Update replace them.
    /// </summary>
    [SerializeField]
    private List<int> eventIds = new List<int>();
    [SerializeField]
    private List<int> positionIds = new List<int>();
    [SerializeField]
    private int deckId;
    [SerializeField]
    private int totalAp;
    /// <summary>
    /// Defaults to 100, the same value Release restores.
    /// </summary>
    [SerializeField]
    private int staminaRate = 100;
    [SerializeField]
    private int eventId;
    [SerializeField]
    private string homeCardId = string.Empty;

    /// <summary>
    /// 楽曲マスタID.
    /// </summary>
    public int MasterId
    {
        get { return masterId; }
        set { masterId = value; }
    }

    /// <summary>
    /// 楽曲ID.
    /// </summary>
    public int MusicId
    {
        get { return musicId; }
        set { musicId = value; }
    }

    /// <summary>
    /// 楽曲種別.
    /// </summary>
    public int MusicType
    {
        get { return musicType; }
        set { musicType = value; }
    }

    /// <summary>
    /// 演奏難易度.
    /// </summary>
    public LevelType LevelType
    {
        get { return levelType; }
        set { levelType = value; }
    }

    /// <summary>
    /// リトライフラグ.
    /// </summary>
    public bool IsRetry
    {
        get { return isRetry; }
        set { isRetry = value; }
    }

    /// <summary>
    /// ライブプレイモード
    /// </summary>
    public int PlayMode
    {
        get { return playMode; }
        set { playMode = value; }
    }

    /// <summary>
    /// 楽曲名.
    /// </summary>
    public string StageName
    {
        get { return stageName; }
        set { stageName = value; }
    }

    /// <summary>
    /// プライムジャンル.
    /// </summary>
    public int Genre
    {
        get { return genre; }
        set { genre = value; }
    }

    /// <summary>
    /// ブランド.
    /// </summary>
    public int Brand
    {
        get { return brand; }
        set { brand = value; }
    }

    /// <summary>
    /// ボーナスシリーズID.
    /// </summary>
    public int[] BonusSeriesIds
    {
        get { return bonusSeriesIds; }
        set { bonusSeriesIds = value; }
    }

    /// <summary>
    /// イベントID。
    /// </summary>
    public List<int> EventIds
    {
        get { return eventIds; }
        set { eventIds = value; }
    }

    /// <summary>
    /// センターに送られるスクールアイドルのID.
    /// </summary>
    public List<int> PositionIds
    {
        get { return positionIds; }
        set { positionIds = value; }
    }

    /// <summary>
    /// デッキID.
    /// </summary>
    public int DeckId
    {
        get { return deckId; }
        set { deckId = value; }
    }

    /// <summary>
    /// 全スキルパラメータアップの合計.
    /// <para>AP=Appeal(アピール)、LI=Life MIN 1</para>
    /// </summary>
    public int TotalAp
    {
        get { return totalAp; }
        set { totalAp = value; }
    }

    /// <summary>
    /// スタミナ効率.
    /// </summary>
    public int StaminaRate
    {
        get { return staminaRate; }
        set { staminaRate = value; }
    }

    /// <summary>
    /// イベントID.
    /// </summary>
    public int EventId
    {
        get { return eventId; }
        set { eventId = value; }
    }

    /// <summary>
    /// サポート枠に入っているカード.
    /// </summary>
    public string HomeCardId
    {
        get { return homeCardId; }
        set { homeCardId = value; }
    }

    /// <summary>
    /// 全データの更新.
    /// </summary>
    /// <param name="data">LiveSaveData</param>
    public void Update(LiveSaveData data)
    {
        // Scalar fields are copied one by one, while each list is copied into a new list below.
        masterId = data.MasterId;
        musicId = data.MusicId;
        musicType = data.MusicType;
        levelType = data.LevelType;
        isRetry = data.IsRetry;
        playMode = data.playMode;
        stageName = data.StageName;
        genre = data.Genre;
        brand = data.Brand;
        // This assigns the same array instance as the source, so changing its elements later shows
        // through both objects.
        bonusSeriesIds = data.bonusSeriesIds;
        // New lists are built here, so clearing or editing this object's lists later does not
        // touch the source's lists.
        eventIds = new List<int>(data.eventIds);
        positionIds = new List<int>(data.positionIds);
        deckId = data.DeckId;
        totalAp = data.TotalAp;
        staminaRate = data.StaminaRate;
        eventId = data.EventId;
        homeCardId = data.HomeCardId;
    }

    /// <summary>
    /// 楽曲データの更新.
    /// </summary>
    /// <param name="musicData">楽曲データ</param>
    public void Update(NwDataLiveList.OutParameter.Music musicData, LevelType levelType, int staminaRate, int eventId, string homeCardId)
    {
        // Levels are searched on a copy, and an enum's GetHashCode is its underlying integer, so a
        // level type of 2 matches the entry whose level_type is 2.
        List<NwDataLiveList.OutParameter.Music.Level> musicDatas = new List<NwDataLiveList.OutParameter.Music.Level>(musicData.level_list);
        var levelData = musicDatas.FirstOrDefault(l => l.level_type == levelType.GetHashCode());
        // When the song has no entry for the requested difficulty, only a warning is logged and
        // the method returns before any field changes, positionIds included.
        if (levelData == null)
        {
            Debug.LogWarning(string.Format("Error: Cound not read file: {0}<{1}>", musicData.name, levelType.ToString()));
            return;
        }
        masterId = levelData.master_id;
        musicId = musicData.music_id;
        musicType = musicData.music_type;
        this.levelType = levelType;
        // A fresh song pick always clears the retry flag; the deck overload of Update sets it back
        // to true.
        isRetry = false;
        playMode = musicData.play_mode;
        stageName = musicData.name;
        genre = musicData.genre;
        brand = musicData.brand;

        // センターポジションに配置するスクールアイドルのユニットIDの取得.
        positionIds.Clear();
        if (musicData.live_member_list != null) {
            List<NwDataLiveList.OutParameter.Music.LiveMember> liveMembers = new List<NwDataLiveList.OutParameter.Music.LiveMember>( musicData.live_member_list );
            // Members are sorted in ascending position_id order on a copy; for example, members at
            // positions 3, 1, 2 give unit ids in the order of positions 1, 2, 3.
            liveMembers.Sort((a, b) => { return a.position_id - b.position_id;});
            foreach ( NwDataLiveList.OutParameter.Music.LiveMember member in liveMembers )
            {
                positionIds.Add( member.unit_id );
            }
        }

        // The eventIds list is left as it is here; only the single eventId is set.
        this.staminaRate = staminaRate;
        this.eventId = eventId;
        this.homeCardId = homeCardId;
    }

    /// <summary>
    /// デッキ情報の更新.
    /// </summary>
    /// <param name="deckId">デッキID</param>
    /// <param name="deckData">デッキデータ</param>
    public void Update(int deckId, NwDataLiveDeckSelect.OutParameter.Deck deckData, string bonusSeriesIdStr)
    {
        this.deckId = deckId;
        totalAp = deckData.total_ap;
        // An empty or null string keeps the previous bonusSeriesIds instead of clearing them.
        if (string.IsNullOrEmpty(bonusSeriesIdStr) == false)
        {
            bonusSeriesIds = bonusSeriesIdStr.ToIntArray();
        }
        // Choosing a deck marks the data as a retry, which the song overload of Update resets to
        // false.
        isRetry = true;
    }

    /// <summary>
    /// 楽曲データを削除.
    /// </summary>
    public void Release()
    {
        masterId = 0;
        musicId = 0;
        musicType = 0;
        // Easy is the difficulty a released instance reports.
        levelType = LevelType.Easy;
        isRetry = false;
        playMode = 0;
        stageName = string.Empty;
        genre = 0;
        brand = 0;
        bonusSeriesIds = null;
        eventIds.Clear();
        // Lists are emptied rather than replaced, so any code holding these list references sees
        // them empty.
        PositionIds.Clear();
        deckId = 0;
        totalAp = 0;
        staminaRate = 100;
        eventId = 0;
        homeCardId = string.Empty;
    }
}
