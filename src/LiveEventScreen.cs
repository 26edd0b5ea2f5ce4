using UnityEngine;
using System;

/// <summary>
/// Settings for a screen show event such as a fade or a curtain or fog change.
/// </summary>
[Serializable]
public class LiveEventScreen : LiveEventBase
{
    //--- Enum ---
    public enum EventType
    {
        FadeIn,
        FadeOut,
        ChangeCurtain,
        ChangeFog,
    }

    //--- Inspector ---
    public EventType eventType = EventType.FadeIn;
    /// <summary>
    /// Duration of the screen change; the colours give its start and end state.
    /// </summary>
    public float actionTime = 0.0f;
    public Color startColor;
    public Color endColor;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="name"></param>
    public LiveEventScreen(string name) : base(name) { }
}
