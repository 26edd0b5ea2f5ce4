/*
 * Defines serializable live-event records for seven categories: stage, lighting, character, sound,
 * camera, 2D effect and 3D effect. Each derives from LiveEventBase, which holds a name and an
 * empty virtual Play. LiveEventElement keeps one list per category. Add and Remove switch on
 * LiveEventType to pick the list they change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class LiveEventBase
{
    public string eventName;

    /// <summary>
    /// LiveEventElement.Add passes names of the form "DATA_{id}" to this constructor.
    /// </summary>
    public LiveEventBase(string name)
    {
        eventName = name;
    }

    /// <summary>
    /// The base Play does nothing, and none of the event classes here override it.
    /// </summary>
    public virtual void Play()
    {

    }
}

[Serializable]
public class LiveEventStage : LiveEventBase
{
    /// <summary>
    /// The values are spaced two apart (0, 2, 4, 6). Unity stores enum fields as their integer
    /// values, so renumbering a member changes what saved assets mean.
    /// </summary>
    public enum ObjectType
    {
        None = 0,
        Light = 2,
        Monitor = 4,
        Cyalume = 6
    }

    public ObjectType objType;
    public bool isActive;
    public float actionTime;
    public Color color;
    /// <summary>
    /// actionName starts as an empty string, so a newly added event never has a null name.
    /// </summary>
    public string actionName = string.Empty;

    public LiveEventStage(string name) : base(name)
    {

    }
}

[Serializable]
public class LiveEventLighting : LiveEventBase
{
    public enum EventType
    {
        ChangeColor = 0,
        ChangeRotation = 1,
    }

    public EventType eventType;
    public float actionTime;
    public Vector3 angle;
    public Color color;

    public LiveEventLighting(string name) : base(name)
    {

    }
}

[Serializable]
public class LiveEventChara : LiveEventBase
{
    public enum EventType
    {
        Visible = 0,
        FollowEye = 1,
        /// <summary>
        /// This member and those after it have no explicit value and continue from FollowEye = 1.
        /// That gives AnimationPlay 2 through LidShot 6. Inserting a member in the middle shifts
        /// every later value, and with it saved data.
        /// </summary>
        AnimationPlay,
        FacialPlay,
        PlayFaceEffect,
        Move,
        LidShot
    }

    public EventType eventType;
    public float actionTime;
    public bool isAction;
    public string actionName = string.Empty;

    public LiveEventChara(string name) : base(name)
    {

    }
}

[Serializable]
public class LiveEventSound : LiveEventBase
{
    public enum EventType
    {
        Manual = 0,
        FanVoice = 1,
    }

    public EventType eventType;
    public float actionTime;
    public bool isLoop;
    public string sheetName = string.Empty;
    public string actionName = string.Empty;

    public LiveEventSound(string name) : base(name)
    {

    }
}

[Serializable]
public class LiveEventCamera : LiveEventBase
{
    public enum EventType
    {
        Active = 0,
        Move = 1,
        Play = 2,
        Trigger = 3,
        Bloom = 4,
    }

    public enum ObjectType
    {
        Main = 0,
        /// <summary>
        /// Render takes the implicit value 1.
        /// </summary>
        Render,
    }

    public EventType eventType;
    public ObjectType objType;
    public bool isActive;
    public LiveCamera.AnimeType actionType;
    public float actionTime;
    public Vector3 actionPos;

    public LiveEventCamera(string name) : base(name)
    {

    }
}

[Serializable]
public class LiveEventEffect2D : LiveEventBase
{
    public enum EventType
    {
        Play = 0,
        Stop = 1,
    }

    public enum ObjectType
    {
        None = 0,
        LensFlare = 1
    }

    public EventType eventType;
    public ObjectType objType;
    public float actionTime;
    public Vector2 actionPos;
    public Vector2 actionRandomPos;
    public float actionRotZ;
    /// <summary>
    /// The random fields sit beside the base position and Z rotation they pair with. This class
    /// never combines them.
    /// </summary>
    public float actionRandomRotZ;

    public LiveEventEffect2D(string name) : base(name)
    {

    }
}

[Serializable]
public class LiveEventEffect3D : LiveEventBase
{
    public enum EventType
    {
        Play = 0,
        Stop = 1,
    }

    public enum ObjectType
    {
        Confetti = 0,
        LaserBeam = 1,
        SpotLight = 2,
        Fire = 3,
        DrawAnime = 4,
    }

    public EventType eventType;
    public ObjectType objType;
    public bool isAction;
    public float actionTime;
    public Vector3 actionPos;
    /// <summary>
    /// actionNames starts as an empty array, so a new event has zero names and never a null array.
    /// </summary>
    public string[] actionNames = new string[0];

    public LiveEventEffect3D(string name) : base(name)
    {

    }
}

/// <summary>
/// Add and Remove call the lists directly, so each list must exist before either method runs.
/// </summary>
public class LiveEventElement : ScriptableObject
{
    public List<LiveEventStage> stageDatas;
    public List<LiveEventLighting> lightingDatas;
    public List<LiveEventChara> charaDatas;
    public List<LiveEventSound> soundDatas;
    public List<LiveEventCamera> cameraDatas;
    public List<LiveEventEffect2D> effect2DDatas;
    public List<LiveEventEffect3D> effect3DDatas;


    /// <summary>
    /// Builds the name from nextId and appends a fresh default event to the list chosen by
    /// eventType. For example, nextId 12 gives "DATA_12". Nothing checks for repeated ids, so two
    /// events can share a name. A LiveEventType with no case here adds nothing.
    /// </summary>
    public void Add(LiveEventType eventType, int nextId)
    {
        string name = string.Format("DATA_{0}", nextId);
        switch (eventType)
        {
            case LiveEventType.Stage:
                {
                    stageDatas.Add(new LiveEventStage(name));
                    break;
                }
            case LiveEventType.Lighting:
                {
                    lightingDatas.Add(new LiveEventLighting(name));
                    break;
                }
            case LiveEventType.Chara:
                {
                    charaDatas.Add(new LiveEventChara(name));
                    break;
                }
            case LiveEventType.Sound:
                {
                    soundDatas.Add(new LiveEventSound(name));
                    break;
                }
            case LiveEventType.CameraWork:
                {
                    cameraDatas.Add(new LiveEventCamera(name));
                    break;
                }
            case LiveEventType.Effect2D:
                {
                    effect2DDatas.Add(new LiveEventEffect2D(name));
                    break;
                }
            case LiveEventType.Effect3D:
                {
                    effect3DDatas.Add(new LiveEventEffect3D(name));
                    break;
                }
        }
    }

    /// <summary>
    /// Deletes by position in the chosen list. removeIdx must lie between 0 and Count-1, or
    /// RemoveAt throws ArgumentOutOfRangeException. Every later element moves down one index.
    /// </summary>
    public void Remove(LiveEventType eventType, int removeIdx)
    {
        switch (eventType)
        {
            case LiveEventType.Stage:
                {
                    stageDatas.RemoveAt(removeIdx);
                    break;
                }
            case LiveEventType.Lighting:
                {
                    lightingDatas.RemoveAt(removeIdx);
                    break;
                }
            case LiveEventType.Chara:
                {
                    charaDatas.RemoveAt(removeIdx);
                    break;
                }
            case LiveEventType.Sound:
                {
                    soundDatas.RemoveAt(removeIdx);
                    break;
                }
            case LiveEventType.CameraWork:
                {
                    cameraDatas.RemoveAt(removeIdx);
                    break;
                }
            case LiveEventType.Effect2D:
                {
                    effect2DDatas.RemoveAt(removeIdx);
                    break;
                }
            case LiveEventType.Effect3D:
                {
                    effect3DDatas.RemoveAt(removeIdx);
                    break;
                }
        }
    }

}
