/*
 * Stores a series-complete sequence as a Unity asset: a body clip, face clips with their
 * face-motion data, a background texture, 2D and 3D effect lists, and voice and sound-effect
 * delays. It follows FanserData's layout without the name, camera, facial, lighting, title,
 * monitor and HasMike fields. Like FanserData, it offers a get and set property for each field and
 * an Initialize that sets them all.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Adds a SeriesCompleteData entry under ScriptableObject in the Create menu; new assets are named
/// SeriesComp_000 by default.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/SeriesCompleteData", fileName = "SeriesComp_000", order = 201)]
public class SeriesCompleteData : ScriptableObject 
{
    [SerializeField]
    private AnimationClip bodyMotion;

    /// <summary>
    /// List fields start empty, so a fresh asset returns no null list until Initialize or a setter
    /// stores one.
    /// </summary>
    [SerializeField]
    private List<AnimationClip> faceMotions = new List<AnimationClip>();

    [SerializeField]
    private List<SpecialEffect.FaceMotionData>                faceMotionDatas = new List<SpecialEffect.FaceMotionData>();

    [SerializeField]
    private Texture bgTexture;

    [SerializeField]
    private List<SpecialEffect.Effect2D> effect2Ds = new List<SpecialEffect.Effect2D>();

    [SerializeField]
    private List<SpecialEffect.Effect3D> effect3Ds = new List<SpecialEffect.Effect3D>();

    [SerializeField]
    private float voiceDelayTime;

    [SerializeField]
    private List<float> seDelayTimes = new List<float>();

    public AnimationClip BodyMotion 
    { 
        get 
        { 
            return bodyMotion; 
        } 
        set 
        { 
            bodyMotion = value; 
        }
    }

    /// <summary>
    /// Gives out the stored list, not a copy, so edits through it change the asset.
    /// </summary>
    public List<AnimationClip> FaceMotions 
    { 
        get 
        { 
            return faceMotions; 
        }
        set 
        { 
            faceMotions = value; 
        }
    }
    
    public List<SpecialEffect.FaceMotionData> FaceMotionDatas
    {
        get
        {
            return faceMotionDatas;
        }
        set
        {
            faceMotionDatas = value;
        }
    }

    public Texture BgTexture 
    { 
        get 
        { 
            return bgTexture; 
        } 
        set 
        { 
            bgTexture = value; 
        } 
    }

    public List<SpecialEffect.Effect2D> Effect2DList 
    { 
        get 
        { 
            return effect2Ds; 
        } 
        set 
        { 
            effect2Ds = value; 
        } 
    }

    public List<SpecialEffect.Effect3D> Effect3DList 
    { 
        get 
        { 
            return effect3Ds; 
        } 
        set 
        { 
            effect3Ds = value; 
        } 
    }

    public float VoiceDelayTime 
    { 
        get 
        { 
            return voiceDelayTime; 
        } 
        set 
        { 
            voiceDelayTime = value; 
        } 
    }

    public List<float> SeDelayTimes 
    { 
        get 
        { 
            return seDelayTimes; 
        } 
        set 
        { 
            seDelayTimes = value; 
        } 
    }

    /// <summary>
    /// Replaces all eight serialized fields at once. The lists are kept by reference, not copied.
    /// </summary>
    public void Initialize(AnimationClip body, List<AnimationClip> faces, List<SpecialEffect.FaceMotionData> faceMotionDatas,
        Texture bgTex, List<SpecialEffect.Effect2D> effect2Ds, List<SpecialEffect.Effect3D> effect3Ds, float voiceDelayTime, List<float> seDelayTimes)
    {
        this.bodyMotion = body;
        this.faceMotions = faces;
        // The this. prefix is required where a parameter has the field's name, such as
        // faceMotionDatas; without it, the field would stay unchanged.
        this.faceMotionDatas = faceMotionDatas;
        this.bgTexture = bgTex;
        this.effect2Ds = effect2Ds;
        this.effect3Ds = effect3Ds;
        this.voiceDelayTime = voiceDelayTime;
        this.seDelayTimes = seDelayTimes;
    }
}
