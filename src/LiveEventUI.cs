using UnityEngine;
using System;

/// <summary>
/// Settings for an interface show event.
/// </summary>
[Serializable]
public class LiveEventUI : LiveEventBase
{
    //--- Enum ---
    public enum EventType
    {
        Visible,
        ChangeMode,
        ActiveRhythm,
    }

    //--- Inspector ---
    public EventType eventType = EventType.Visible;
    /// <summary>
    /// What isActive and actionTime mean depends on eventType.
    /// </summary>
    public bool isActive;
    public float actionTime = 0.0f;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="name"></param>
    public LiveEventUI(string name) : base(name) { }
}
