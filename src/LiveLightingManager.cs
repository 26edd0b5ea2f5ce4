/*
 * Drives the main light's rotation and color during a live. A per-frame stream set up in Start
 * writes the custom angle while one is set, and otherwise the music angle. The stream from
 * StartMusic advances the music angle and the stage lamp animation along the lighting timeline.
 * Events and SetFinish override the angle until ResetCustomRotation.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

public class LiveLightingManager : SingletonMonoBehaviour< LiveLightingManager >
{
	[SerializeField]
	private Light mainLight = null;
	[SerializeField]
	private Vector3 resultAngle = Vector3.zero;

	private Vector3	musicRotation = Vector3.zero;

	private bool	isCustomRotation = false;
	private Vector3	customRotation = Vector3.zero;

	public Light MainLight { get { return mainLight; } }

	// Use this for initialization
	void Start ()
	{
		// The light is assigned only when its angles differ from the chosen one.
		this.UpdateAsObservable()
			.Select( _ => isCustomRotation ? customRotation : musicRotation )
			.Where( angle => mainLight.transform.eulerAngles != angle )
			.Subscribe( angle =>
				{
					mainLight.transform.eulerAngles = angle;
				} )
			.AddTo( gameObject );
	}

	public void StartMusic()
	{
		LiveLightingData lightingData = LiveData.LiveStageData.LightingData;
		if( lightingData != null )
		{
			int idx = 0;

			// The stream completes once idx reaches the entry count, which happens on the first
			// frame for an empty list.
			this.UpdateAsObservable()
				.TakeWhile( _ => idx < lightingData.Timelines.Count )
				.Subscribe( _ =>
					{
						// Only the next entry is tested, and at most one is consumed per frame, so
						// entries must be sorted by ActionTime. Several entries that are already
						// due catch up over successive frames.
						if( lightingData.Timelines[ idx ].ActionTime <= SingletonMonoBehaviour< LiveSound >.Instance.FinalBgmTime )
						{
							SingletonMonoBehaviour< Stage.LiveStageMain >.Instance.StageModel.PlayLampAnime( lightingData.Timelines[ idx ].LampType );
							musicRotation = lightingData.Timelines[ idx ].LightRot;
							++idx;
						}
					},
					() =>
					{
						VELBEVEX.LHDebug.Log( "End Lighting timelines." );
					} )
				.AddTo( gameObject );
		}
	}

	public void ActionEvent( LiveEventLighting eventData, int actionId )
	{
		switch( eventData.eventType )
		{
			case LiveEventLighting.EventType.ChangeColor: SetColor( eventData.color ); break;
			case LiveEventLighting.EventType.ChangeRotation: SetCustomRotation( eventData.angle ); break;
		}
	}

	public void SetCustomRotation( Vector3 rot )
	{
		customRotation = rot;
		isCustomRotation = true;
	}
	public void ResetCustomRotation()
	{
		isCustomRotation = false;
	}

	public void SetCustomPosition( Vector3 pos )
	{
		transform.position = pos;
		LiveUnit.OshimenUnit.UpdateShadow( null );
	}
	public void ResetCustomPosition()
	{
		transform.position = new Vector3( 0, 1f, 0 );
		LiveUnit.OshimenUnit.UpdateShadow( null );
	}

	public void SetColor( Color col )
	{
		mainLight.color = col;
	}

	public void SetFinish()
	{
		SetCustomRotation( resultAngle );
	}
}
