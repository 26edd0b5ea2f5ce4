using UnityEngine;

namespace Tutorial
{
	/// <summary>
	/// Marks an object that a tutorial step can pick up (highlight above the blocker) by its id.
	/// </summary>
	public class TutorialObject : MonoBehaviour
	{
		[SerializeField]
		private int objectId;

		/// <summary>
		/// Id matched against the step's ActionId.
		/// </summary>
		public int ObjectId
		{
			get { return objectId; }
		}
	}
}
