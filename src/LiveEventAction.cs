using UnityEngine;
using System;

/// <summary>
/// Settings for an action show event.
/// </summary>
[Serializable]
public class LiveEventAction : LiveEventBase
{
    //--- Enum ---
    public enum EventType
    {
        MiniGame,
        Result,
    }

    //--- Inspector ---
    public EventType eventType = EventType.MiniGame;
    public string actionName = string.Empty;
    /// <summary>
    /// Defaults to 0 until set in the inspector.
    /// </summary>
    public int actionId = 0;
    public bool isActive = false;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="name"></param>
    public LiveEventAction(string name) : base(name) { }
}
