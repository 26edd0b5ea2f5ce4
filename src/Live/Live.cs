using VELBEVEX.Sound;

namespace Live
{
    /// <summary>
    /// FEVERチャンスのタイプ
    /// </summary>
    public enum FeverType
    {
        /// <summary>
        /// 未設定 通常
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Takes 1, 2 and 3 in order after Normal 0.
        /// </summary>
        FeverA,

        FeverB,

        FeverC
    }

    /// <summary>
    /// 難易度レベル
    /// </summary>
    public enum LevelType
    {
        /// <summary>
        /// None is 0. Easy through Expert take 1 to 4.
        /// </summary>
        None = 0,
        Easy,
        Normal,
        Hard,
        Expert
    }

    /// <summary>
    /// プレイ楽曲のタイプ
    /// </summary>
    public enum MusicType
    {
        /// <summary>
        /// 通常
        /// </summary>
        Normal = 1,

        /// <summary>
        /// イベント
        /// </summary>
        Event,

        /// <summary>
        /// スペシャル
        /// </summary>
        Special,

        /// <summary>
        /// 曜日
        /// </summary>
        Weekday,

        /// <summary>
        /// Grade lives; the song select shows their event data as it does for weekday lives.
        /// </summary>
        Grade
    }

    /// <summary>
    /// ライブのプレイタイプ
    /// </summary>
    public enum PlayType
    {
        /// <summary>
        /// 3Dか2Dライブ
        /// </summary>
        ThreeDOrTwoDLiveGame = 1,

        /// <summary>
        /// ムービーライブ
        /// </summary>
        MovieLiveGame,

        /// <summary>
        /// 2Dライブ
        /// </summary>
        TwoDLiveGame
    }

    /// <summary>
    /// ランク評価
    /// </summary>
    public enum Rank
    {
        /// <summary>
        /// Ranks rise with the value from D 1 to S 4, so a greater-than comparison orders them.
        /// </summary>
        None = 0,
        D,
        C,
        B,
        A,
        S
    }

    /// <summary>
    /// ライブシーンの種類
    /// </summary>
    public enum SceneName
    {
        /// <summary>
        /// ゲームシーン
        /// </summary>
        Live = 0,

        /// <summary>
        /// ムービーライブシーン
        /// </summary>
        LiveMovie,

        /// <summary>
        /// 2Dライブシーン
        /// </summary>
        Live2D
    }

    /// <summary>
    /// ウィークリー楽曲タイプ
    /// </summary>
    public enum WeekType
    {
        /// <summary>
        /// 強化ライブタイプ
        /// </summary>
        Enchance = 1,

        /// <summary>
        /// 進化ライブタイプ
        /// </summary>
        Evolution,

        /// <summary>
        /// 奉納ライブタイプ
        /// </summary>
        Dedicate,

        /// <summary>
        /// 特別ライブタイプ
        /// </summary>
        Special,

        /// <summary>
        /// スコアランキングタイプ
        /// </summary>
        ScoreRanking,

        /// <summary>
        /// ムービーライブタイプ
        /// </summary>
        MovieLive,
    }
}
