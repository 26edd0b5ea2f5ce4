/*
 * Shows a bonus score. Play restarts the animator object by turning it off and on, sets the
 * number, and registers a callback with PendingEvent that resets the number and hides the object.
 */
using AnimatorExtension;
using UnityEngine;

/// <summary>
/// Niceでボーナススコアが発生した時に表示される
/// </summary>
public class ScoreBonusBoard : MonoBehaviour
{
	[SerializeField]
	private Animator animator = null;

	[SerializeField]
	private NumberSprites number = null;

	public void Play(int point)
	{
		if (this.animator.gameObject.activeSelf)
			this.animator.gameObject.SetActive(false);

		this.number.SetScore(point, -1f);
		this.animator.gameObject.SetActive(true);

		StartCoroutine(this.animator.PendingEvent(delegate { number.Reset(); this.animator.gameObject.SetActive(false); }, 0));
	}
}
