using System;
using UnityEngine;

namespace Scenario
{
	/// <summary>
	/// One staging action of a scenario: what to do, the asset it names, its size or time, its
	/// colour and whether it loops.
	/// </summary>
	[Serializable]
	public class ActionData
	{
		[SerializeField] private ActionType actionType;
		[SerializeField] private string assetName;
		[SerializeField] private float actionSize;
		[SerializeField] private Color assetColor;
		[SerializeField] private bool isLoop;

		public ActionData(ActionType actionType, string assetName, float actionSize, Color assetColor, bool isLoop)
		{
			this.actionType = actionType;
			this.assetName = assetName;
			this.actionSize = actionSize;
			this.assetColor = assetColor;
			this.isLoop = isLoop;
		}

		public ActionType ActionType { get { return actionType; } }

		/// <summary>
		/// BGM, SE or background name.
		/// </summary>
		public string AssetName { get { return assetName; } }

		/// <summary>
		/// Seconds for waits and fades, volume for BGM, size for text and shakes, speed for the
		/// message reveal.
		/// </summary>
		public float ActionSize { get { return actionSize; } }

		public Color AssetColor { get { return assetColor; } }

		public bool IsLoop { get { return isLoop; } }
	}
}
