/*
 * Skill kinds: trigger types with the delegates that test them, effect types, and the timings at
 * which a skill runs. FireChecker works on integer values and TriggerChecker on float values. Each
 * delegate receives a kind, one value and any number of further values, and returns a bool.
 */
using System;

namespace Skill
{
    /// <summary>
    /// Because of params, a caller can pass extra operands after val; when none are passed, vals is
    /// an empty array.
    /// </summary>
    public delegate bool FireChecker(FireType type, int val, params int[] vals);

    /// <summary>
    /// トリガータイプ
    /// </summary>
    public enum FireType
    {
        None = 0,
        Always = 1,
        Random = 2,
        EveryCombo = 3,
        EveryPerfect = 4,
        LessThanEvaluate = 5,
        MoreThanEvaluate = 6,
        FullCombo = 7,
        FullPerfect = 8,
        MoreThanFanserRarity = 9,
        MatchOshimen = 10,
        MatchGenre = 11,
        MatchBrand = 12,
        MatchSeries = 13,
        SeriesComp = 14,
        MatchSeriesComp = 15
    }

    /// <summary>
    /// スキルの効果タイプ
    /// </summary>
    public enum EffectType
    {
        AppealBonus = 1,
        ScoreBonus = 2,
        ChangeEvaluate = 3
    }

    /// <summary>
    /// スキルの動作タイミング
    /// </summary>
    public enum Timing
    {
        /// <summary>
        /// 無し
        /// </summary>
        None = 0,

        /// <summary>
        /// 衣装変更
        /// </summary>
        ChangeCostume = 1,

        /// <summary>
        /// フレーム経過ごと
        /// </summary>
        EveryFrame = 2,

        /// <summary>
        /// 評価判定前
        /// </summary>
        EvaluateRhythm = 3,

        /// <summary>
        /// スコア加算前
        /// </summary>
        NoteScore = 4,

        /// <summary>
        /// Fanser演出
        /// </summary>
        Fanser = 5,

        /// <summary>
        /// リザルトで発動
        /// </summary>
        Result = 6
    }

    /// <summary>
    /// TriggerType numbers differ from FireType: Timer takes 2 here, so Random is 3 in TriggerType
    /// but 2 in FireType. Casting one to the other by value changes its meaning.
    /// </summary>
    public delegate bool TriggerChecker(TriggerType type, float val, params float[] vals);

    /// <summary>
    /// トリガータイプ
    /// </summary>
    public enum TriggerType
    {
        None = 0,
        Always = 1,
        Timer = 2,
        Random = 3,
        EveryCombo = 4,
        EveryPerfect = 5,
        LessThanEvaluate = 6,
        MoreThanEvaluate = 7,
        MoreThanFanserRarity = 8,
    }
}
