/*
 * Menu rule kinds, numbered from Synthesis at 0 to HomeIllust at 6.
 */
namespace MenuRule
{
    public enum MenuRule
    {
        Synthesis = 0,
        LimitBreak,
        Evolution,
        SkillEnhance,
        Friend,
        EventBoost,
        HomeIllust
    }
}
