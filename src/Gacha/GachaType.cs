/*
 * Gacha kinds numbered from 1, so Event is 4 and 0 is unnamed.
 */
namespace Gacha
{
    public enum GachaType
    {
        Free = 1,
        Premium,
        LimitedTime,
        Event
    }
}
