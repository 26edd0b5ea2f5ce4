/*
 * Sound player kinds, from Bgm at 0 to Jingle at 3.
 */
namespace VELBEVEX.Sound
{
    /// <summary>
    /// サウンドの種類
    /// </summary>
    public enum SoundPlayerType
    {
        Bgm,
        Se,
        Voice,
        Jingle
    }
}
