/*
 * Edits three volume levels (BGM, SE and voice) on a 0–10 scale. Each change is applied live to
 * the sound manager as value / 10, and the label shows MUTE, MAX or the number. OnEnable reloads
 * the levels from save-data slots 0, 1 and 2. Decide writes them back and saves, and Reset sets
 * all three to 10 and applies them. Revoke asks the sound manager to reapply its settings and
 * pushes the saved BGM level. The BGM level drives both the BGM and MUSIC categories.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CRI.Adx2;

public class MenuVolumeSet : MonoBehaviour
{
    private const float defaultVolumeBgm = 10f;
    private const float defaultVolumeSe = 10f;
    private const float defaultVolumeVoice = 10f;

    [SerializeField]
    private Slider bgmSlider = null; // BGM

    [SerializeField]
    private Slider seSlider = null; // SE

    [SerializeField]
    private Slider voiceSlider = null; // Voice

    [SerializeField]
    private Text bgmText = null; // BGMText

    [SerializeField]
    private Text seText = null; // SEText

    [SerializeField]
    private Text voiceText = null; // VoiceText

    [SerializeField]
    private Color muteTextColor;

    [SerializeField]
    private Color maxTextColor;

    /// <summary>
    /// Stays false during the first Init, so the setters play no previews there. It is never
    /// cleared, so Init on later enables does play the SE and voice previews.
    /// </summary>
    private bool isInitEnd;

    /// <summary>
    /// Divisor for the sound manager: a slider value of 7 is sent as 0.7.
    /// </summary>
    private float maxValue = 10f;

    /// <summary>
    /// These starting values are overwritten by Init from save data before any use.
    /// </summary>
    private float bgmValue = 9; // BGMの数値

    private float seValue = 9; // SEの数値

    private float voiceValue = 9; // Voiceの数値

    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        bgmValue = UserDataLoader.SaveData.SoundVolumes[0];
        seValue = UserDataLoader.SaveData.SoundVolumes[1];
        voiceValue = UserDataLoader.SaveData.SoundVolumes[2];

        bgmSlider.value = bgmValue;
        seSlider.value = seValue;
        voiceSlider.value = voiceValue;

        SetBgmVolume(bgmValue);
        SetSeVolume(seValue);
        SetVoiceVolume(voiceValue);

        isInitEnd = true;
    }

    public void Decide()
    {
        UserDataLoader.SaveData.SoundVolumes[0] = bgmValue;
        UserDataLoader.SaveData.SoundVolumes[1] = seValue;
        UserDataLoader.SaveData.SoundVolumes[2] = voiceValue;

        UserDataLoader.Save();
    }

    public void Revoke()
    {
        SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundVolumeSetting();

        // Only BGM is pushed explicitly, and it uses the saved level rather than the edited
        // bgmValue.
        SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateVolumeBgm(
            UserDataLoader.SaveData.SoundVolumes[0] / maxValue);
    }

    private void GetVolumeString(Text txt, float vol)
    {
        // Exact comparisons: 0 shows MUTE in the mute colour, 10 shows MAX in the max colour, and
        // any other level, such as 7, shows "7" in black.
        if (vol == 0f)
        {
            txt.color = muteTextColor;
            txt.text = "MUTE";
        }
        else if (vol == 10f)
        {
            txt.color = maxTextColor;
            txt.text = "MAX";
        }
        else
        {
            txt.color = Color.black;
            txt.text = vol.ToString();
        }
    }

    /// <summary>
    /// 設定を戻す
    /// </summary>
    public void Reset()
    {
        // Reset applies levels directly rather than through the setters, so it plays no previews,
        // does not call UpdateVolumeBgm and does not update labels itself. Nothing is saved until
        // Decide.
        bgmValue = defaultVolumeBgm;
        seValue = defaultVolumeSe;
        voiceValue = defaultVolumeVoice;

        bgmSlider.value = bgmValue;
        seSlider.value = seValue;
        voiceSlider.value = voiceValue;

        // ボリューム設定
        SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundVolumeSetting(SoundCategory.BGM, bgmValue / maxValue);
        SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundVolumeSetting(SoundCategory.MUSIC, bgmValue / maxValue);
        SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundVolumeSetting(SoundCategory.SE, seValue / maxValue);
        SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundVolumeSetting(SoundCategory.VOICE, voiceValue / maxValue);
    }

    /// <summary>
    /// BGM音量を制御する
    /// </summary>
    /// <param name="vol"></param>
    public void SetBgmVolume(float vol)
    {
        bgmValue = vol;

        SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundVolumeSetting(SoundCategory.BGM, bgmValue / maxValue);
        SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundVolumeSetting(SoundCategory.MUSIC, bgmValue / maxValue);
        // UpdateVolumeBgm is an extra call that only this setter makes.
        SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateVolumeBgm(bgmValue / maxValue);
        GetVolumeString(bgmText, bgmValue);
    }

	/// <summary>
	/// SE音量を制御する
	/// </summary>
	/// <param name="vol"></param>
	public void SetSeVolume(float vol)
    {
        seValue = vol;
		SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundVolumeSetting(SoundCategory.SE, seValue / maxValue);
        GetVolumeString(seText, seValue);

        // The preview sound lets the player hear the new SE level, but only after the first Init
        // has finished.
        if (isInitEnd)
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_rhythmtiming_01);
        }
    }

    /// <summary>
    /// ボイス音量を制御する
    /// </summary>
    /// <param name="vol"></param>
    public void SetVoiceVolume(float vol)
    {
        voiceValue = vol;
        SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundVolumeSetting(SoundCategory.VOICE, voiceValue / maxValue);
        GetVolumeString(voiceText, voiceValue);

        if (isInitEnd)
        {
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundVoice.vo_start_001);
        }
    }
}
