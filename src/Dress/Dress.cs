/*
 * Value sets for dress battles: bonus states, voice and animation keys for cards and the battle
 * screen, result grades, secret kinds, style kinds and which unit's certificate is shown. They
 * carry no behaviour.
 */
namespace Dress
{
    /// <summary>
    /// バトル表彰状のボーナス状態ID
    /// </summary>
    public enum BattleBonusState
    {
        /// <summary>
        /// None is -1, so Style1 through Match take the values 0 to 4.
        /// </summary>
        None = -1,
        Style1,
        Style2,
        SecretStyle,
        Theme,
        Match
    }

    public enum BattleVoice
    {
        Style,
        Theme,
        Match
    }

    public enum CardAnimation
    {
        Card_Default_Value,
        Style_Bonus,
        Theme_Bonus,
        Matching_Bonus
    }

    public enum DressAnimation
    {
        Idle,
        DB_Open,
        DB_Start,
        DB_Card,
        DB_Style,
        DB_Style_logo,
        DB_Theme,
        DB_Theme_logo,
        DB_Matching,
        DB_Win_S,
        DB_Win_A,
        DB_Win_B,
        DB_Lose,
        DB_Draw
    }

    /// <summary>
    /// バトル衣装ボーナスのリザルトタイプ
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// Results start at 1 (SWin) and run to 5 (Lose), so 0 names no result.
        /// </summary>
        SWin = 1,
        AWin,
        BWin,
        Draw,
        Lose
    }

    /// <summary>
    /// シークレットの種類
    /// </summary>
    public enum SecretType
    {
        Style,
        Theme
    }

    /// <summary>
    /// バトル衣装ボーナスのスタイルタイプ
    /// </summary>
    public enum StyleType
    {
        /// <summary>
        /// None takes 0, so Cute is 1 and Gorgeous is 10.
        /// </summary>
        None,
        Cute,
        Active,
        Formal,
        Sexy,
        Natural,
        Cool,
        Wild,
        Colorful,
        Crazy,
        Gorgeous
    }

    /// <summary>
    /// バトル衣装表彰状の表示タイプ
    /// </summary>
    public enum UnitType
    {
        MyUnit,
        Opponent,
        All
    }
}
