/*
 * The singleton front for the stage scene. It holds the root object, the cyalume particle and the
 * current stage model, and routes stage events to them. ActionEvent dispatches by object type to
 * the model's SetVisible, to the cyalume or to the Monitor singleton. PlayCyalume starts the
 * cyalume, and EndLive hides it and stops the monitor.
 */
using UnityEngine;
using Ease = iTween.EaseType;

namespace Stage
{
	public class LiveStageMain : SingletonMonoBehaviour< LiveStageMain >
	{
		[SerializeField]
		private GameObject allObject;
		[SerializeField]
		private ParticleCyalume cyalume;
		[SerializeField]
		private LiveStageModelBase stageModel;
		[SerializeField]
		private GameObject	editorCamera;

		public LiveStageModelBase StageModel { get { return stageModel; } }
		public ParticleCyalume Cyalume { get { return cyalume; } }


		protected override void Awake()
		{
			base.Awake();
			// The editor camera is removed at startup, after base.Awake has run.
			Destroy( editorCamera );
		}

		public void Init()
		{
			Show();
		}

		public void Show()
		{
			allObject.SetActive( true );
		}

		public void Hide()
		{
			allObject.SetActive( false );
		}

		public void CyalumeHide()
		{
			if( Cyalume != null )
			{
				Cyalume.Hide();
			}
		}

		public void CyalumeResume()
		{
			if( Cyalume != null )
			{
				Cyalume.Resume();
			}
		}

		public void ActionEvent( LiveEventStage eventData, int actionId )
		{
			switch( eventData.objType )
			{
				case LiveEventStage.ObjectType.Light: StageModel.SetVisible( eventData.objType, actionId, eventData.isActive ); break;
				case LiveEventStage.ObjectType.Cyalume:
					cyalume.gameObject.SetActive( eventData.isActive );
					// An actionId past the end of CyalumeDatas still applies the activation but
					// leaves the area density as it was.
					if( actionId < StageModel.CyalumeDatas.Count )
					{
						cyalume.SetAreaDensity( StageModel.CyalumeDatas[ actionId ] );
					}
					break;
				case LiveEventStage.ObjectType.Monitor: SingletonMonoBehaviour<Monitor>.Instance.PlayId( actionId, 0f ); break;
			}
		}

		public void PlayCyalume( bool isActive, int actionId = 1, float tempo = 0f )
		{
			cyalume.gameObject.SetActive( isActive );
			// actionId defaults to 1, which selects the second CyalumeDatas entry.
			if( actionId < StageModel.CyalumeDatas.Count )
			{
				cyalume.PlayWithSetData( StageModel.CyalumeDatas[ actionId ], tempo );
			}
		}

		public void EndLive()
		{
			if( cyalume != null )
			{
				cyalume.gameObject.SetActive( false );
			}

			if( SingletonMonoBehaviour< Monitor >.Instance != null )
			{
				SingletonMonoBehaviour< Monitor >.Instance.Stop();
			}
		}
	}
}
