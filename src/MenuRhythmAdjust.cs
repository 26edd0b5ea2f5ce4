/*
 * Holds the rhythm offset shown on a slider and label, and runs the guide metronome used by the
 * tap popups. Init loads the saved offset, preferring the static DefaultValue left by tap
 * measurement and then clearing it. Decide saves the offset, while Reset, SetValue and AddValue
 * edit it. The coroutine advances beat and bar every UnitPerBeat seconds and exposes JustBeatNo
 * and JustBarNo for one frame. GetDifference turns the time since the last beat into a frame
 * count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CRI.Adx2;

public class MenuRhythmAdjust : MonoBehaviour
{
    /// <summary>
    /// DefualtValue is what Reset restores; it is separate from the static DefaultValue used as a
    /// hand-off from tap measurement.
    /// </summary>
    private const int DefualtValue = 0;
    [SerializeField]
    private Slider slider = null;

    [SerializeField]
    private Text valueText = null;

    private int currentValue = 0;

    /// <summary>
    /// In the shown code skipFlag is only ever assigned false, so the metronome loop ends only when
    /// Unity stops the coroutine, such as when this object is deactivated or destroyed.
    /// </summary>
    private bool skipFlag = false;

    /// <summary>
    /// タップ計測で求めた調整値（-1000は未計測）
    /// </summary>
    public static int DefaultValue = -1000;

    /// <summary>
    /// 一拍の時間
    /// </summary>
    [SerializeField]
    private float UnitPerBeat = 0.4196f;

    private int justBeat = -1;
    /// <summary>
    /// 最後の一拍
    /// </summary>
    public int JustBeatNo
    {
        get { return justBeat; }
    }

    private int justBar = -1;
    /// <summary>
    /// 最後の小節
    /// </summary>
    public int JustBarNo
    {
        get { return justBar; }
    }

    private int beat = 0;
    /// <summary>
    /// 現在拍数
    /// </summary>
	public int BeatNo
    {
        get { return beat; }
    }

    private int bar = 0;
    /// <summary>
    /// 現在小節
    /// </summary>
	public int BarNo
    {
        get { return bar; }
    }

    private float timing = 0f;  // 1拍ごとに0に戻す

    private float startTiming = 0f;
    private float nowTime = 0f;

    public void Init()
    {
        currentValue = UserDataLoader.SaveData.RhythmAdjust;

        // -1000 marks "no measurement"; a measured value is used once and then cleared, so later
        // openings fall back to the saved value.
        if (DefaultValue != -1000)
        {
            currentValue = DefaultValue;
            DefaultValue = -1000;
        }

        slider.value = currentValue;
        valueText.text = currentValue.ToString();
    }

    public void Decide()
    {
        UserDataLoader.SaveData.RhythmAdjust = currentValue;
        UserDataLoader.Save();
    }

    public void Reset()
    {
        currentValue = DefualtValue;

        slider.value = currentValue;
        valueText.text = currentValue.ToString();
    }

    /// <summary>
    /// The fraction is truncated, so 2.7 becomes 2. Unlike Reset and AddValue, this does not write
    /// back to the slider.
    /// </summary>
    public void SetValue(float val)
    {
        currentValue = (int)val;
        valueText.text = currentValue.ToString();
    }

    /// <summary>
    /// 値を増減する
    /// </summary>
    /// <param name="add"></param>
    public void AddValue(int add)
    {
        int old = currentValue;

        currentValue += add;
        // Clamping example: with maxValue 10 and a current value of 10, adding 1 gives 11, which
        // clamps back to 10. Old and new then match, so no sound plays.
        if (currentValue < slider.minValue) currentValue = (int)slider.minValue;
        if (currentValue > slider.maxValue) currentValue = (int)slider.maxValue;

        slider.value = currentValue;

        if (old != currentValue)
        {
            // SE
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_option_01);
        }

        valueText.text = currentValue.ToString();
    }

    /// <summary>
    /// ビートとの差（ミリ秒）を返却する
    /// マイナス値だったら早く押し過ぎている
    /// </summary>
    /// <returns></returns>
    public int GetDifference()
    {
        float half = UnitPerBeat / 2f;
        float result = 0;

        // A tap in the first half of the beat is measured from the last beat (positive time). A
        // later tap is measured against the next beat (negative time). The time is then divided by
        // one frame's duration and negated.
        if (nowTime <= startTiming + half) 
        {
            result = nowTime - startTiming;  // 正の値
        }
        else if (nowTime > startTiming + half)
        {
            result = nowTime - (startTiming + UnitPerBeat); // 負の値
        }
        // Trace with UnitPerBeat 0.4196 at 60 fps. A tap 0.05 s after a beat gives 0.05 × 60 = 3,
        // returned as -3. A tap 0.35 s after gives 0.35 - 0.4196 = -0.0696, which is -4.176,
        // truncated to -4 and returned as 4.
        return -(int)(result / (1f / Application.targetFrameRate));
    }

    /// <summary>
    /// ガイド音を流しながらビートを専用のアニメーションを流す
    /// </summary>
    public void GuideSoundStart()
    {
        StartCoroutine(GuideSoundStartCoroutine());
    }

    /// <summary>
    /// クリックするまでの音を流す
    /// </summary>
    /// <returns></returns>
    IEnumerator GuideSoundStartCoroutine()
    {
        timing = 0f;
        skipFlag = false;
        // Starting at -1 makes the first tick produce beat 0.
        beat = -1;  // increment分を引いておく
        justBeat = -1;
        justBar = -1;
        startTiming = 0f;
        nowTime = 0f;

        bar = 0;

        while(!skipFlag)
        {
            timing += Time.deltaTime;
            nowTime += Time.deltaTime;

            // Cleared each frame. Yield-null coroutines resume after Update, so a value set here
            // is seen by exactly the next frame's Update calls.
            justBeat = -1;
            justBar = -1;

            // 音を流す
            if (timing >= UnitPerBeat)
            {
                beat++;

                // Beats cycle 0 to 3. Bar 0 begins without a JustBarNo signal, and bar and
                // JustBarNo go up on each wrap to 0.
                if (beat > 3)
                {
                    beat = 0;
                    bar++;  // 小節
                    justBar = bar;
                }

                // Resetting to 0 rather than subtracting drops the overshoot, so each beat
                // interval is UnitPerBeat plus part of a frame.
                timing = 0f;
                justBeat = beat;
                startTiming = nowTime;

                // タイミング音
                if (beat < 3)
                {
                    SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_rhythmtiming_01);
                }
                else // 頭
                {
                    SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_rhythmtiming_02);
                }
            }

            yield return null;
        }
    }
}
