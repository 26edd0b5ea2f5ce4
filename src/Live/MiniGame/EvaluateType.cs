/*
 * Mini-game judgement grades, from Miss at 0 up to Perfect at 4.
 */
namespace Live.MiniGame
{
    public enum EvaluateType
    {
        Miss = 0,
        Ok,
        Good,
        Great,
        Perfect,
    }
}
