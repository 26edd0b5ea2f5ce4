using System;
using UnityEngine;

namespace Scenario
{
	/// <summary>
	/// An effect shown with a message: its kind, how many commands it lives, its delay, and the
	/// character and body part it follows or its free position.
	/// </summary>
	[Serializable]
	public class EffectData
	{
		[SerializeField] private EffectType effectType;
		[SerializeField] private int lifeCommandNum = 1;
		[SerializeField] private float deleyTime;
		[SerializeField] private CharaType followCharaType;
		[SerializeField] private LayoutType layoutType;
		[SerializeField] private Vector2 position;

		public EffectType EffectType { get { return effectType; } }

		public int LifeCommandNum { get { return lifeCommandNum; } }

		public float DeleyTime { get { return deleyTime; } }

		/// <summary>
		/// Character the effect follows; Free places it at Position.
		/// </summary>
		public CharaType FollowCharaType { get { return followCharaType; } }

		public LayoutType LayoutType { get { return layoutType; } }

		public Vector2 Position { get { return position; } }
	}
}
