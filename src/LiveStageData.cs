/*
 * A ScriptableObject asset that bundles everything one live stage needs at playback. It holds
 * dance and camera motions, lighting, staging and rhythm scripts, the stage event objects and lip
 * sync data. It also holds the stage type, total music time, the dream appeal time, the screen
 * fade-in time and a tempo value. Every field is serialized and exposed through a plain getter and
 * setter with no checks, so values come from the asset as saved or from whatever code assigns
 * them.
 */
using AssetBundleBuilder;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using VELBEVEX.Network;

public class LiveStageData : UnityEngine.ScriptableObject
{
    [SerializeField]
	private List<AnimationClip> danceMotions = default( List<AnimationClip> );
	[SerializeField]
	private AnimationClip cameraMotion = default( AnimationClip );
    [SerializeField]
	private LiveLightingData lightingData = default( LiveLightingData );
    [SerializeField]
	private LiveScript liveScript = default( LiveScript );
    [SerializeField]
	private LiveEventElement eventElement = default( LiveEventElement );
    [SerializeField]
	private List<RhythmScript> rhythmScripts = default( List<RhythmScript> );
    [SerializeField]
	private LipSyncData lipSync = default( LipSyncData );
    [SerializeField]
	private LiveStageType stageType = default( LiveStageType );
    [SerializeField]
	private float totalMusicTime = default( float );
    [SerializeField]
	private float dreamAppealTime = default( float );
    [SerializeField]
	private float screenFadeInTime = default( float );
    [SerializeField]
	private int musicTempo = default( int );

    /// <summary>
    /// ダンスモーションデータ.
    /// </summary>
    public List<AnimationClip> DanceMotions
    {
        get { return danceMotions; }
        set { danceMotions = value; }
    }

    /// <summary>
    /// カメラモーションデータ.
    /// </summary>
    public AnimationClip CameraMotion
    {
        get { return cameraMotion; }
        set { cameraMotion = value; }
    }

    /// <summary>
    /// ライティングデータ.
    /// </summary>
    public LiveLightingData LightingData
    {
        get { return lightingData; }
        set { lightingData = value; }
    }

    /// <summary>
	/// 演出データ.
	/// </summary>
	public LiveScript LiveScript
	{
		get { return liveScript; }
		set { liveScript = value; }
	}

    /// <summary>
    /// リズム用の演出データ.
    /// </summary>
    public List<RhythmScript> RhythmScripts
    {
        get { return rhythmScripts; }
        set { rhythmScripts = value; }
    }

    /// <summary>
    /// ステージ上に設置された、演出に使用するオブジェクト一覧.
    /// </summary>
    public LiveEventElement EventElement
    {
        get { return eventElement; }
        set { eventElement = value; }
    }

    /// <summary>
    /// リップシンクデータ.
    /// </summary>
    public LipSyncData LipSync
    {
        get { return lipSync; }
        set { lipSync = value; }
    }

    /// <summary>
    /// ステージ種別.
    /// </summary>
    public LiveStageType StageType
    {
        get { return stageType; }
        set { stageType = value; }
    }

    /// <summary>
    /// ライブ終了までの時間.
    /// </summary>
    public float TotalMusicTime
    {
        get { return totalMusicTime; }
        set { totalMusicTime = value; }
    }

    /// <summary>
    /// DREAM_APPEALの秒数.
    /// <para>1分20秒 → 1 * 60 + 20 = 80 を入れる。</para>
    /// </summary>
    public float DreamAppealTime
    {
        get { return dreamAppealTime; }
        set { dreamAppealTime = value; }
    }

    /// <summary>
    /// BGのフェードインの秒数
    /// </summary>
    public float ScreenFadeInTime
    {
        get { return screenFadeInTime; }
        set { screenFadeInTime = value; }
    }

    /// <summary>
    /// 楽曲テンポ係数.
    /// </summary>
    public int MusicTempo
    {
        get { return musicTempo; }
        set { musicTempo = value; }
    }
}
