/*
 * Stores per-category volume multipliers as asset fields; CriSoundManager reads them through
 * GameMaster.GetData and multiplies the saved user levels by them.
 */
using UnityEngine;

public class CriVolumeSettings : ScriptableObject
{
    [SerializeField]
    float bgmVolume;
    [SerializeField]
    float musicVolume;
    [SerializeField]
    float seVolume;
    [SerializeField]
    float voiceVolume;

    public float BgmVolume
    {
        get { return bgmVolume; }
    }
    public float MusicVolume
    {
        get { return musicVolume; }
    }
    public float SeVolume
    {
        get { return seVolume; }
    }
    public float VoiceVolume
    {
        get { return voiceVolume; }
    }
}
