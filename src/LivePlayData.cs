
/// <summary>
/// ライブプレイ関連のデータを管理する静的クラス
/// </summary>
public static class LivePlayData
{
    /// <summary>
    /// Retry is possible only when save data exists, its retry flag is set and it holds a positive
    /// MasterId.
    /// </summary>
    public static bool IsRetry
    {
        get { return SaveData != null && SaveData.IsRetry && 0 < SaveData.MasterId; }
    }

    /// <summary>
    /// A positive MasterId marks the save as holding a live; zero or a negative value counts as no
    /// save.
    /// </summary>
    public static bool IsExistSaveData
    {
        get { return SaveData != null && 0 < SaveData.MasterId; }
    }

    public static CostumeData[] BackCostumeList { get; set; }
    /// <summary>
    /// Backed by a static field that the network Set overloads fill; it is null after Reset until
    /// one of them runs.
    /// </summary>
    public static FanService[] FanServiseList { get { return fanServiseList; } }
    public static int FullComboCount { get; set; }
    public static int MissFanServiceCount { get; set; }
    public static int FullComboBonusPoint { get; set; }
    public static int FullPerfectBonusPoint { get; set; }
    public static int SeriesCompAnimeId { get; set; }
    public static int LiveStageId { get; set; }
    public static Skill.SkillMaster[] SkillMasterList { get { return skillMasterList; } }
    /// <summary>
    /// Score targets in server list order, copied from score_target_list.
    /// </summary>
    public static int[] RankScores { get; set; }

    /// <summary>
    /// Nothing is stored here: reads and writes go straight to the live section of UserDataLoader's
    /// save, so that save must be loaded before any member touches it.
    /// </summary>
    public static LiveSaveData SaveData
    {
        get { return UserDataLoader.SaveData.LiveData; }
        set { UserDataLoader.SaveData.LiveData = value; }
    }

    /// <summary>
    /// リセット
    /// </summary>
    public static void Reset()
    {
        BackCostumeList = null;
        // -1 marks the counts, bonus points and series anime id as not yet received, while the
        // stage id falls back to 1.
        FullComboCount = -1;
        MissFanServiceCount = -1;
        FullComboBonusPoint = -1;
        FullPerfectBonusPoint = -1;
        SeriesCompAnimeId = -1;
        LiveStageId = 1;
        fanServiseList = null;
        skillMasterList = null;
		RankScores = null;

        // Release is called on the save object itself, so Reset needs SaveData to be non-null.
        SaveData.Release();
    }

    /// <summary>
    /// ライブプレイデータをセーブする
    /// </summary>
    /// <param name="musicData"></param>
    /// <param name="levelType"></param>
    /// <param name="staminaRate"></param>
    /// <param name="eventId"></param>
    /// <param name="homeCardId"></param>
    public static void Set(NwDataLiveList.OutParameter.Music musicData, Live.LevelType levelType, int staminaRate, int eventId, string homeCardId)
    {
        // Both save overloads update the save object, then persist it immediately with
        // UserDataLoader.Save.
        SaveData.Update(musicData, levelType, staminaRate, eventId, homeCardId);
		UserDataLoader.Save();
    }

    /// <summary>
    /// ライブデッキデータをセーブする
    /// </summary>
    /// <param name="deckId"></param>
    /// <param name="deckData"></param>
    public static void Set(int deckId, NwDataLiveDeckSelect.OutParameter.Deck deckData, string seriesIdStr)
    {
		SaveData.Update(deckId, deckData, seriesIdStr);
		UserDataLoader.Save();
    }

    /// <summary>
    /// ライブプレイデータをセットする
    /// </summary>
    /// <param name="data"></param>
    public static void Set(NwDataLivePlay.OutParameter data)
    {
        // Keeps the server's play response in memory only; nothing here is written to the save.
        // Each list is rebuilt as a fresh array with one entry per server element, so an empty
        // server list gives a zero-length array, while a null list throws on Length.
        BackCostumeList = new CostumeData[] { new CostumeData(data.back_costume_ids.ToIntArray()) };
        FullComboCount = data.full_combo_count;
        MissFanServiceCount = data.miss_fan_service_count;
        FullComboBonusPoint = data.full_combo_bonus_point;
        FullPerfectBonusPoint = data.full_perfect_bonus_point;
        SeriesCompAnimeId = data.series_comp_anime_id;
        LiveStageId = data.live_stage_id;

        var length = data.fan_service_list.Length;
        fanServiseList = new FanService[length];
        for (int i = 0; i < length; i++)
        {
            fanServiseList[i] = new FanService();
            var d = data.fan_service_list[i];
            fanServiseList[i].Set(d.fan_service_id, d.rare, d.target_ap);
        }

        var skillLength = data.skill_master_list.Length;
        skillMasterList = new Skill.SkillMaster[skillLength];
        for (int i = 0; i < skillLength; i++)
        {
            skillMasterList[i] = new Skill.SkillMaster();
            var d = data.skill_master_list[i];
			skillMasterList [i].Set (d.card_id, d.skill_id, d.skill_name, d.trigger_timing, d.trigger_types, d.trigger_values, d.effect_time, d.fire_timing, d.fire_types, d.fire_values, d.effect_type, d.effect_value);
        }

		int rankLength =  data.score_target_list.Length;
		RankScores = new int[rankLength];
		for (int i = 0; i < rankLength; i++) 
		{
			RankScores [i] = data.score_target_list [i].score;
		}

        // A missing result timestamp is stored as an empty string.
        LiveData.ResultAt = data.result_at ?? string.Empty;
    }

    /// <summary>
    /// ライブプレイデータをセットする
    /// </summary>
    /// <param name="data"></param>
    public static void Set(NwDataLiveResume.OutParameter data)
    {
        // Same copy as the play response overload, for a resumed live.
        BackCostumeList = new CostumeData[] { new CostumeData(data.back_costume_ids.ToIntArray()) };
        FullComboCount = data.full_combo_count;
        MissFanServiceCount = data.miss_fan_service_count;
        FullComboBonusPoint = data.full_combo_bonus_point;
        FullPerfectBonusPoint = data.full_perfect_bonus_point;
        SeriesCompAnimeId = data.series_comp_anime_id;
        LiveStageId = data.live_stage_id;

        var length = data.fan_service_list.Length;
        fanServiseList = new FanService[length];
        for (int i = 0; i < length; i++)
        {
            fanServiseList[i] = new FanService();
            var d = data.fan_service_list[i];
            fanServiseList[i].Set(d.fan_service_id, d.rare, d.target_ap);
        }

        var skillLength = data.skill_master_list.Length;
        skillMasterList = new Skill.SkillMaster[skillLength];
        for (int i = 0; i < skillLength; i++)
        {
            skillMasterList[i] = new Skill.SkillMaster();
            var d = data.skill_master_list[i];
            skillMasterList[i].Set(d.card_id, d.skill_id, d.skill_name, d.trigger_timing, d.trigger_types, d.trigger_values, d.effect_time, d.fire_timing, d.fire_types, d.fire_values, d.effect_type, d.effect_value);
        }

		int rankLength = data.score_target_list.Length;
		RankScores = new int[rankLength];
		for (int i = 0; i < rankLength; i++)
		{
			RankScores[i] = data.score_target_list[i].score;
		}

        LiveData.ResultAt = data.result_at ?? string.Empty;
    }

    /// <summary>
    /// セーブデータのリトライフラグを落とす
    /// </summary>
    public static void CoundNotRetry()
    {
        // Clears the retry flag and saves at once, so the cleared flag is persisted with the rest
        // of the save.
        SaveData.IsRetry = false;
        UserDataLoader.Save();
    }

	/// <summary>
	/// 視聴モードのライブデータをセットする
	/// The viewer plays the saved song (or the given one) without judgement: no fan service,
	/// skills, series complete or score targets.
	/// </summary>
	public static void SetViewerMode(int musicId = 0)
	{
		if (0 < musicId)
		{
			// A musicId of 0 or less keeps the song already in the save.
			SaveData.MusicId = musicId;
		}
		// Lists become empty arrays rather than null. BackCostumeList, bonus points, stage id and
		// the save are left as they are, and nothing is saved.
		fanServiseList = new FanService[0];
		skillMasterList = new Skill.SkillMaster[0];
		MissFanServiceCount = 0;
		SeriesCompAnimeId = 0;
		RankScores = new int[0];
	}

    #region デバッグ用
    public static void SetDebug(int deckId, int musicId, Live.LevelType levelType, int eventId, string homeCardId)
    {
        // Builds a minimal song with one level whose master_id is 1. Its level_type is the enum's
        // hash code, which equals the underlying integer for an int-backed enum.
        NwDataLiveList.OutParameter.Music music = new NwDataLiveList.OutParameter.Music();
        music.music_id = musicId;
        music.name = string.Empty;
        music.genre = 1;
        music.level_list = new NwDataLiveList.OutParameter.Music.Level[1];
        music.level_list[0] = new NwDataLiveList.OutParameter.Music.Level();
        music.level_list[0].master_id = 1;
        music.level_list[0].level_type = levelType.GetHashCode();

        // Uses a fixed stamina rate of 100 and deck total_ap of 1000. Both updates are followed by
        // a single UserDataLoader.Save.
        var staminaRate = 100;
        SaveData.Update(music, levelType, staminaRate, eventId, homeCardId);

        NwDataLiveDeckSelect.OutParameter.Deck deck = new NwDataLiveDeckSelect.OutParameter.Deck();
        deck.total_ap = 1000;
        SaveData.Update(deckId, deck, string.Empty);

        UserDataLoader.Save();
    }
    #endregion

    #region ネットワークより取得したライブデータ
    /// <summary>
    /// One fan service entry from the server, holding its id, rare value and target_ap, filled in
    /// by Set.
    /// </summary>
    public class FanService
    {
        public int FanServiceId { get; set; }
        public int Rare { get; set; }
        public int TargetAp { get; set; }

        public void Set(int fanServiceId, int rare, int targetAp)
        {
            this.FanServiceId = fanServiceId;
            this.Rare = rare;
            this.TargetAp = targetAp;
        }
    }
    static FanService[] fanServiseList;

    static Skill.SkillMaster[] skillMasterList;
    #endregion
}
