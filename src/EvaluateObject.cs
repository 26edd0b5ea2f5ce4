/*
 * Places a judgment sprite at a random angle around its parent and hides itself once the
 * animator's layer 0 state has played once through.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class EvaluateObject : MonoBehaviour
{

    [SerializeField]
    private Image img;

    [SerializeField]
    private float alpha;

    [SerializeField]
    private float dist;

    [SerializeField]
    private Animator animator;

    private float radian;

    public void Init(Sprite sprite, float minAngle, float maxAngle)
    {
        img.sprite = sprite;
        img.SetNativeSize();

        // The range is in multiples of π: min 0.25 and max 0.75 give an angle between 45° and
        // 135°.
        radian = Mathf.PI * Random.Range(minAngle, maxAngle);
    }

    void Update()
    {
        // Until the state has played once through, alpha and position are reapplied every frame.
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
        {
            gameObject.SetActive(false);
        }
        else
        {
            var color = img.color;
            color.a = alpha;
            img.color = color;
            transform.localPosition = new Vector3(Mathf.Cos(radian), Mathf.Sin(radian), 0) * dist;
        }
    }
}
