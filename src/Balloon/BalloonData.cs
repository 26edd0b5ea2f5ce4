using UnityEngine;

namespace Balloon
{
	/// <summary>
	/// What a balloon shows.
	/// </summary>
	public class BalloonData : ScriptableObject
	{
		/// <summary>
		/// The text shown in the balloon.
		/// </summary>
		public string ShowText { get; set; }
	}
}
