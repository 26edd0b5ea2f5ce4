using UnityEngine;
using UnityEngine.UI;

namespace Balloon
{
	/// <summary>
	/// A balloon that shows its text once and then removes itself.
	/// </summary>
	public class OnceBalloon : MonoBehaviour
	{
		/// <summary>
		/// Where the balloon's text is shown.
		/// </summary>
		[SerializeField]
		private Text text = null;

		/// <summary>
		/// Seconds the balloon stays before it is removed.
		/// </summary>
		[SerializeField]
		private float showTime = 1.5f;

		/// <summary>
		/// Sets what the balloon shows.
		/// </summary>
		public void Set(BalloonData data)
		{
			if (text != null)
			{
				text.text = data.ShowText;
			}
		}

		/// <summary>
		/// Shows the balloon; it is removed after showTime.
		/// </summary>
		public void Show()
		{
			gameObject.SetActive(true);
			Destroy(gameObject, showTime);
		}
	}
}
