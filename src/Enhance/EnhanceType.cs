using VELBEVEX;

namespace Enhance
{
    /// <summary>
    /// 強化の種類を表します
    /// </summary>
    public enum EnhanceType
    {
        /// <summary>
        /// 該当しない
        /// </summary>
        None = 0,
        /// <summary>
        /// レベルアップ
        /// </summary>
        CardEnhance = 0,
        /// <summary>
        /// 限界突破
        /// </summary>
        CardLimiteBreak = 1,
        /// <summary>
        /// 進化
        /// </summary>
        CardEvolution = 2,

        /// <summary>
        /// SkillEnhance is the only member without a doc comment.
        /// </summary>
        SkillEnhance = 3
    }
}
