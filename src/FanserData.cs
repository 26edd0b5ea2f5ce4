/*
 * Stores everything one fanser sequence uses as a Unity asset: a body clip, face clips with their
 * face-motion and facial data, a camera clip, background and title textures, 2D and 3D effect
 * lists, voice and sound-effect delays, a lighting rotation, a monitor effect id and the HasMike
 * flag. Each serialized field has a matching get and set property. Initialize overwrites all of
 * them in one call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adds a FanserData entry under ScriptableObject in the editor's Create menu; new assets start
/// with the file name Fanser_000.
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/FanserData", fileName = "Fanser_000", order = 200)]
public class FanserData : ScriptableObject
{
    [SerializeField]
    private string fanserName = string.Empty;

    [SerializeField]
    private AnimationClip               bodyMotion;

    [SerializeField]
    private List<AnimationClip>                faceMotions = new List<AnimationClip>();

    [SerializeField]
    private List<SpecialEffect.FaceMotionData>                faceMotionDatas = new List<SpecialEffect.FaceMotionData>();

    [SerializeField]
    private List<SpecialEffect.NewFacialData>	newFacialDatas = new List<SpecialEffect.NewFacialData>();

    [SerializeField]
    private AnimationClip               cameraMotion;

    [SerializeField]
    private Texture    bgTexture;

    [SerializeField]
    private List<SpecialEffect.Effect2D>			effect2Ds = new List<SpecialEffect.Effect2D>();

    [SerializeField]
    private List<SpecialEffect.Effect3D>			effect3Ds = new List<SpecialEffect.Effect3D>();

    [SerializeField]
    private float                       voiceDelayTime;

    [SerializeField]
    private List<float>					seDelayTimes = new List<float>(); 

    [SerializeField]
    private Vector3                     lightingRotation = Vector3.zero;

	[SerializeField]
	private Texture				titleTex;

	[SerializeField]
	private int					monitorEffectId;

	[SerializeField]
	private bool				hasMike;

    public string FanserName
    {
        get
        {
            return fanserName;
        }
        set
        {
            fanserName = value;
        }
    }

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
    /// Returns the stored list itself rather than a copy, so edits through it change the asset. The
    /// other list properties behave the same way.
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

    public List<SpecialEffect.NewFacialData> NewFacialDatas
    {
        get
        {
            return newFacialDatas;
        }
        set
        {
            newFacialDatas = value;
        }
    }

    public AnimationClip CameraMotion
    {
        get
        {
            return cameraMotion;
        }
        set
        {
            cameraMotion = value;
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

    public Vector3 LightingRotation
    {
        get
        {
            return lightingRotation;
        }
        set
        {
            lightingRotation = value;
        }
    }

	public Texture TitleTex
	{
		get
		{
			return titleTex;
		}
		set
		{
			titleTex = value;
		}
	}

	public int MonitorEffectId
	{
		get
		{
			return monitorEffectId;
		}
		set
		{
			monitorEffectId = value;
		}
	}

	public bool HasMike
	{
		get
		{
			return hasMike;
		}
		set
		{
			hasMike = value;
		}
	}

    /// <summary>
    /// Overwrites all fifteen serialized fields in one call. The lists are kept by reference, so
    /// later edits the caller makes to them show up in this asset.
    /// </summary>
    public void Initialize(string name, AnimationClip body, List<AnimationClip> faces, List<SpecialEffect.FaceMotionData> faceMotionDatas, List<SpecialEffect.NewFacialData> newFacialDatas, AnimationClip camera,
        Texture bgTex, List<SpecialEffect.Effect2D> effect2Ds, List<SpecialEffect.Effect3D> effect3Ds, float voiceDelayTime, List<float> seDelayTimes, Vector3 lightingRotation,
		Texture titleTex,
		int monitorEffectId,
		bool hasMike)
    {
        // The name parameter fills fanserName; it does not change the asset's own Object.name.
        this.fanserName = name;
        this.bodyMotion = body;
        this.faceMotions = faces;
        // The this. prefix is needed for every parameter that shares its field's name, such as
        // faceMotionDatas. Without it, the parameter would be assigned to itself and the field
        // left unchanged.
        this.faceMotionDatas = faceMotionDatas;
        this.newFacialDatas = newFacialDatas;
        this.cameraMotion = camera;
        this.bgTexture = bgTex;
        this.effect2Ds = effect2Ds;
        this.effect3Ds = effect3Ds;
        this.voiceDelayTime = voiceDelayTime;
        this.seDelayTimes = seDelayTimes;
        this.lightingRotation = lightingRotation;
		this.titleTex = titleTex;
		this.monitorEffectId = monitorEffectId;
		this.hasMike = hasMike;
    }
}
