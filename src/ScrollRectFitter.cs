/*
 * Sets the ScrollRect on the same object to a normalized start position chosen in the Inspector
 * when the object starts.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectFitter : MonoBehaviour {
    [SerializeField]
    private int selectIndex;

    [SerializeField]
    private Vector2 startPosition;


    private ScrollRect scrollRect;

    void Awake()
    {
        // RequireComponent ensures this lookup finds a ScrollRect.
        scrollRect = GetComponent<ScrollRect>();
    }

    void Start()
    {
        scrollRect.normalizedPosition = startPosition;
    }
}
