/*
 * Holds one judgment type's tuning as a ScriptableObject asset: fast and late rates, a point rate,
 * a combo flag, a sound name, an angle range and the touch effects for taps and flicks.
 */
using UnityEngine;
using System;

[Serializable]
public class EvaluateData : ScriptableObject
{
    [SerializeField]
    private RhythmEvaluateType type;
    [SerializeField]
    private float fastRate;
    [SerializeField]
    private float lateRate;
    [SerializeField]
    private float pointRate;
    [SerializeField]
    private bool isCombo;
    [SerializeField]
    private string seName;
    [SerializeField]
    private float minAngle;
    [SerializeField]
    private float maxAngle;
    [SerializeField]
    private TouchEffectType tapEffectType;
    [SerializeField]
    private TouchEffectType flickEffectType;

    /// <summary>
    /// Each field is exposed only through a getter, so values come from the serialized asset and
    /// cannot be changed through these properties at runtime.
    /// </summary>
    public RhythmEvaluateType Type { get { return type; } }
    public float FastRate { get { return fastRate; } }
    public float LateRate { get { return lateRate; } }
    public float PointRate { get { return pointRate; } }
    public bool IsCombo { get { return isCombo; } }
    public string SeName { get { return seName; } }
    public float MinAngle { get { return minAngle; } }
    public float MaxAngle { get { return maxAngle; } }
    public TouchEffectType TapEffectType { get { return tapEffectType; } }
    public TouchEffectType FlickEffectType { get { return flickEffectType; } }
}
