/*
 * Keeps lip-sync volume samples and timed mouth-shape keys in a ScriptableObject asset; these
 * types only hold data.
 */
using System;
using UnityEngine;

//リップシンク&表情データ
[Serializable]
public class LipData
{
    public float time;
    public float volume;
}

[Serializable]
public class MouthData
{
    public MouthData(float time, CharacterMotions.MouthType mouthType, CharacterMotions.MotionUnitType motionUnitType = CharacterMotions.MotionUnitType.All)
    {
        this.time = time;
        // The constructor sets fadeInTime to -1 again, the same value as the field initializer, so
        // every key built through it starts with -1.
        this.fadeInTime = -1f;
        this.mouthType = mouthType;
        this.motionUnitType = motionUnitType;
    }

    public float time;
    public float fadeInTime = -1f;
    public CharacterMotions.MouthType mouthType = CharacterMotions.MouthType.None;
    public CharacterMotions.MotionUnitType motionUnitType;
}

public class LipSyncData : ScriptableObject
{
    public float baseVolume;
    /// <summary>
    /// baseFadeInTime is 0.3 unless the asset sets another value.
    /// </summary>
    public float baseFadeInTime = 0.3f;
    public LipData[] datas;
    public MouthData[] mouthDatas;
}
