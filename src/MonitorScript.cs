/*
 * Asset that Monitor loads for each monitor id: the background color the camera fades to and the
 * loop effects it starts as children.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonitorScript : ScriptableObject
{
    [SerializeField]
    private Color backgroundColor = Color.black;
    public Color BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; } }

    [SerializeField]
    private List<MonitorLoopEffectData> loopEffects = new List<MonitorLoopEffectData>();
    public List<MonitorLoopEffectData> LoopEffects { get { return loopEffects; } set { loopEffects = value; } }
}
