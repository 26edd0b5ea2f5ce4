/*
 * The base stage model. It holds a stage's serialized monitor, lights, UV objects, cyalume data,
 * sky dome and lamp groups, and runs one lamp coroutine. That coroutine lights and darkens the
 * groups one after another using LampAction timing. Later PlayLampAnime calls switch the type in
 * place and cut the current waits short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	[System.Serializable]
	public class LampObject
	{
		public List<GameObject> lamps;

		public LampObject( List<GameObject> lamps )
		{
			this.lamps = lamps;
		}
	}

	/// <summary>
	/// Holds the timing for one lamp type in seconds. lampActions is indexed by the type's integer
	/// value minus one.
	/// </summary>
	[System.Serializable]
	public class LampAction
	{
		public float waitForOnTime = 2f;			//	全ランプ点灯開始時間
		public float spacingOnTime = 0.2f;		//	各ランプの点灯間隔時間
		public float waitForOffTime = 2f;		//	全ランプ消灯終了時間
		public float spacingOffTime = 0.2f;		//	各ランプの消灯間隔時間
	}

    public class LiveStageModelBase : MonoBehaviour
    {
		[SerializeField]
		protected LiveStageMonitor						monitor					= null;
		[SerializeField]
		protected List< LiveStageLight >				lights					= null;
		[SerializeField]
		protected List< LiveStageUVObject >				uvObjects				= null;
		[SerializeField]
		protected List< ParticleCyalume.CyalumeData >	cyalumeDatas			= null;
		[SerializeField]
		protected LiveStageSkyDome						skyDome					= null;
		[SerializeField]
		protected Transform								fanserCenter			= null;

		[SerializeField]
		protected  LampAction[]							lampActions				= null;

		[SerializeField]
		protected List< LampObject >					lampObjects				= new List< LampObject >();
		protected LampType								currentLampType			= LampType.None;
		protected bool									isLampLighting			= false;
		protected bool									changeLampAnime			= false;   

		public List< LampObject > LampObjects { get { return lampObjects; } set { lampObjects = value; } }
        public LiveStageMonitor Monitor { get { return monitor; } set { monitor = value; } }
        public List< LiveStageLight > Lights { get { return lights; } set { lights = value; } }
        public List< LiveStageUVObject > UVObjects { get { return uvObjects; } set { uvObjects = value; } }
        public List< ParticleCyalume.CyalumeData > CyalumeDatas { get { return cyalumeDatas; } set { cyalumeDatas = value; } }
        public LiveStageSkyDome SkyDome { get { return skyDome; } set { skyDome = value; } }
        public Transform FanserCenter { get { return fanserCenter; } set { fanserCenter = value; } }

        public virtual void SetVisible( LiveEventStage.ObjectType objType, int actionId, bool isVisible )
        {
            switch( objType )
            {
                // Only Light is handled here: actionId is ignored and every light is toggled.
                case LiveEventStage.ObjectType.Light: foreach( LiveStageLight light in lights ) { light.gameObject.SetActive( isVisible ); } break;
            }
        }

        public virtual void PlayAnimation( LiveEventStage.ObjectType objType, int actionId, string actionName )
        {
        }

		#region Lamp
		public virtual void PlayLampAnime( LampType lampType )
		{
			if( currentLampType != lampType )
			{
				// None means no coroutine is running, so one is started. Otherwise the running
				// loop picks up the new type on its next pass.
				if( currentLampType == LampType.None )
				{
					currentLampType = lampType;
					StartCoroutine( PlayLampAnime( ) );
				}
				// ランプ色アニメーションを途中停止できるようにcurrentLampTypeに新たに設定
				else
				{
					currentLampType = lampType;
					// The flag ends every remaining wait in PlayLampAnimeLoop at once, so the
					// remaining groups switch in the same frame.
					changeLampAnime = true;
				}
			}
		}

		protected virtual IEnumerator PlayLampAnime()
		{
			while( true )
			{
				int lampId = (int)currentLampType - 1;

				// A type outside lampActions ends the loop and resets to None, which lets the next
				// PlayLampAnime start a fresh coroutine.
				if( lampId < 0 || lampActions.Length <= lampId )
				{
					currentLampType = LampType.None;
					break;
				}
			
				// 点灯と消灯を交互に切り替える
				isLampLighting = !isLampLighting;
			
				// 点灯アニメーション間隔時間
				float spacingTime = isLampLighting ? lampActions[lampId].spacingOnTime : lampActions[lampId].spacingOffTime;

				// 待機時間
				float waitTime = isLampLighting ? lampActions[lampId].waitForOnTime : lampActions[lampId].waitForOffTime;

				// ランプ色変更の途中停止フラグをリセット
				changeLampAnime = false;

				yield return StartCoroutine( PlayLampAnimeLoop( isLampLighting, spacingTime, waitTime ) );
				yield return null;
			}
		}

		private IEnumerator PlayLampAnimeLoop( bool isOn, float spacingTime, float waitTime )
		{
			float time = 0;
			foreach( LampObject lampObject in lampObjects )
			{
				foreach( GameObject lamp in lampObject.lamps )
				{
					lamp.SetActive( isLampLighting );
				}

				time = 0;
				// Each wait yields before adding deltaTime, so a positive time lasts at least one
				// frame and zero skips the wait. With three groups, spacingOnTime 0.2 and
				// waitForOnTime 2, the groups light at about 0, 0.2 and 0.4 s, and the lit state
				// holds until about 2.6 s.
				while( time < spacingTime && changeLampAnime == false )
				{
					yield return null;
					time += Time.deltaTime;
				}
			}

			time = 0;
			while( time < waitTime && changeLampAnime == false )
			{
				yield return null;
				time += Time.deltaTime;
			}
		}
		#endregion Lamp
	}
}
