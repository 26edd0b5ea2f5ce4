/*
 * Moves an on-screen button with a touch: Action records the start point, shows the circle and
 * plays Touch; Drag offsets the button toward the drag; Release recentres it and plays Release.
 */
using UnityEngine;
using UnityEngine.UI;

public class RhythmButton : MonoBehaviour
{
    Animator animator;

    public Image btn;
    public Image circle;
    public float maxMoveDist;
    public float maxMoveRadius;

    Vector3 touchPos;

    private void Awake()
    {
        animator = gameObject.GetComponent<Animator>();
    }

    public void Action(Vector3 touchPos)
    {
        this.touchPos = touchPos;
        circle.gameObject.SetActive(true);
        animator.Play("Touch");
    }

    public void Drag(Vector3 touchPos)
    {
        // Only x and y count; with no movement the normalized direction is zero and the button
        // stays centred.
        var diff = (Vector2)(touchPos - this.touchPos);
        var normX = diff.normalized.x;
        var normY = diff.normalized.y;
        // The offset grows linearly up to maxMoveRadius: with maxMoveDist 100 and maxMoveRadius
        // 20, a 50-unit drag gives 10 and anything past 100 gives 20.
        var dist = Mathf.Min(1f, diff.magnitude / maxMoveDist) * maxMoveRadius;
        var move = new Vector2(normX, normY) * dist;
        btn.transform.localPosition = new Vector3(move.x, move.y, 0f);
    }

    public void Release()
    {
        btn.transform.localPosition = Vector3.zero;
        circle.gameObject.SetActive(false);
        animator.Play("Release");
    }
}
