/*
 * An asset holding an ordered list of lighting timeline entries. Each entry pairs a music time
 * with a lamp type and a main-light rotation, and LiveLightingManager steps through them as
 * playback time passes.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu( menuName = "ScriptableObject/LightingData", fileName = "StageData_000_LightingData", order = 150 )]
public class LiveLightingData : ScriptableObject
{
	[SerializeField]
	private List< Timeline >	timelines = null;

	public List< Timeline > Timelines { get { return timelines; } set { timelines = value; } }


	[System.Serializable]
	public class Timeline
	{
		[SerializeField]
		private float				actionTime;
		[SerializeField]
		private Stage.LampType		lampType;
		[SerializeField]
		private Vector3				lightRot;

		public Timeline( float actionTime, Stage.LampType lampType, Vector3 lightRot )
		{
			// The time is rounded to two decimals through text, so 1.236 is stored as 1.24.
			this.actionTime     = float.Parse( actionTime.ToString("F2") );
			this.lampType       = lampType;
			this.lightRot       = lightRot;
		}

		public float ActionTime { get { return actionTime; } set { actionTime = value; } }
		public Stage.LampType LampType { get { return lampType; } set { lampType = value; } }
		public Vector3 LightRot { get { return lightRot; } set { lightRot = value; } }
	}
}
