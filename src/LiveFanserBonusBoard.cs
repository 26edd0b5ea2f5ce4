/*
 * Shows a bonus badge: the sprite comes from bonusId at native size, and the animator object is
 * switched on, then off through PendingEvent.
 */
using UnityEngine; 
using AnimatorExtension;

public class LiveFanserBonusBoard : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private UnityEngine.UI.Image bonusImage;
    [SerializeField] private Sprite[] bonusSprites; 

    public void Play(int bonusId)
    {
        // Switching off first restarts the animation on repeated calls.
        if (animator.gameObject.activeSelf)
            animator.gameObject.SetActive(false); 

        bonusImage.sprite = bonusSprites[bonusId];
        bonusImage.SetNativeSize(); 
        animator.gameObject.SetActive(true);
        StartCoroutine(animator.PendingEvent(() => animator.gameObject.SetActive(false))); 
    }
}
