/*
 * Inspector-set asset that holds a sound effect name and an optional volume curve, exposed
 * read-only for AnimationSoundHelper.PlayBySetting.
 */
using UnityEngine;

public class AnimationSoundSetting : ScriptableObject
{
    public string SeName{
        get {
            return seName;
        }
    }

    public AnimationCurve VolumeCurve {
        get {
            return volumeCurve;
        }
    }

    [SerializeField]
    private string seName;

    [SerializeField]
    private AnimationCurve volumeCurve;
}
