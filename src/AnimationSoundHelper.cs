/*
 * Plays sound effects through the CriSoundManager singleton in three ways: by name, from a
 * "name,volume" string, or from an AnimationSoundSetting asset. When a setting carries a volume
 * curve, a coroutine reads the curve against elapsed time every frame and writes the result to the
 * playing source. It stops once playback ends.
 */
using UnityEngine;

public class AnimationSoundHelper : MonoBehaviour
{
    public void PlaySe(string seName)
    {
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(seName);
    }

    /// <summary>
    /// When the string has no second field, csv has length 1 and the volume stays at 1.
    /// </summary>
    public void PlaySeWithVolumeChange(string seNameWithVol)
    {
        /*
            exampleSeNameWithVol = 
                "yapNG,1"
                "yapOK"
            seNameWithVol から csv のみ取ってきて ["yapNG","1"]　と array に分割。そのうち、 seName = "yapNG", volumeName = "1"　と分割して格納
        */
        string[] csv = CSVExtentions.CSVSplit(seNameWithVol);
        // csv[1]に数字が入っていれば音量を変える。
        float volumeValue = (csv.Length > 1) ? GetValue(csv[1]) : 1;
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(csv[0], false, volumeValue, 1, 0, 0, false);
    }

    public void PlayBySetting(AnimationSoundSetting setting)
    {
        // A null setting plays nothing.
        if (setting == null) return;

        var src = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(setting.SeName);
        if (setting.VolumeCurve != null)
        {
            ChangeVolume(src, setting.VolumeCurve);
        }
    }

    private void ChangeVolume(CriAtomSource src, AnimationCurve curve)
    {
        StartCoroutine(IterateChangeSound(src, curve));
    }

    private System.Collections.IEnumerator IterateChangeSound(
        CriAtomSource src, AnimationCurve curve)
    {
        // t counts seconds from the coroutine's start, so curve time 0 lines up with playback
        // start; after 0.5 s the volume is curve.Evaluate(0.5).
        float t = 0;

        while (src != null)
        {
            src.volume = curve.Evaluate(t);
            t += Time.deltaTime;

            // Sampling ends as soon as the source reports PlayEnd, Stop or Error, so a finished
            // sound is no longer written to.
            if (src.status == CriAtomSource.Status.PlayEnd ||
                src.status == CriAtomSource.Status.Stop ||
                src.status == CriAtomSource.Status.Error)
            {
                yield break;
            }

            yield return null;
        }

        if (src != null)
        {
            src.Stop();
        }
    }

    float GetValue(string str)
    {
        float ret = 0f;
        // Unparsable text falls back to full volume 1 after a warning; parsed values such as "1.5"
        // pass through unclamped.
        if(!float.TryParse(str, out ret))
        {
            Debug.LogWarning(string.Format("Parser Error: {0}", ret));
            ret = 1f;
        }

        return ret;
    }
}
