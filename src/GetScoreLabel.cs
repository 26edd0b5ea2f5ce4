/*
 * Shows a score popup: sets the digits, shifts the plus sign right by plusSpacing per digit under
 * five (e.g. 123 gives 2 × plusSpacing), then destroys itself after its animator's pending event.
 */
using UnityEngine;
using AnimatorExtension;

public class GetScoreLabel : MonoBehaviour
{

    private Animator animator;
    public NumberSprites number;
    public Transform plus;
    public float plusSpacing;
    public Vector3 basePlusPos;

	private void Awake()
	{
        animator = gameObject.GetComponent<Animator>();
	}

    public void Play(int point)
    {
        number.SetScore(point);

        string s = point.ToString();
        int numCount = s.Length;
        plus.localPosition = basePlusPos + Vector3.right * plusSpacing * (5 - numCount);

        StartCoroutine(animator.PendingEvent(() => { Destroy(gameObject); }));
    }
}
