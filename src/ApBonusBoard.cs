/*
 * Restarts a bonus board animation, sets its number to the base points, later sets it to the base
 * plus the bonus, and once the animator's pending event runs, clears the number and hides the
 * board.
 */
using UnityEngine;
using MonoBehaviourExtension;
using AnimatorExtension;

public class ApBonusBoard : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private NumberSprites number;

    [SerializeField]
    private float waitForCountup;
    [SerializeField]
    private float countupSpeed;

    public void Play(int point, int addPoint)
    {
        if (animator.gameObject.activeSelf)
        {
             animator.gameObject.SetActive(false); // 一旦OnDisableを呼び出すことで次のアニメーションを呼び出せるようにする
        }
        animator.gameObject.SetActive(true);

        number.SetScore(point, 0);

        // Example: point 100 and addPoint 20 show 100 at once, then after waitForCountup seconds
        // set 120 with countupSpeed instead of 0.
        this.DelayTime(waitForCountup, () =>
            {
                number.SetScore(point + addPoint, countupSpeed);
            });

        StartCoroutine(animator.PendingEvent(() =>
            {
                number.Reset();
                animator.gameObject.SetActive(false);
            }, 0));
    }
}
