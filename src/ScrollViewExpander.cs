/*
 * Grows this RectTransform as items are added to content. Each time content's child count changes,
 * offsetMin shifts by verticalOffsetSize and offsetMax by horizontalOffsetSize for each child
 * beyond the first, measured from the offsets captured in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(RectTransform), typeof(ScrollRect))]
public class ScrollViewExpander : MonoBehaviour {

	#region field

	[SerializeField]
	private GameObject content;
	[SerializeField]
	private Vector2 verticalOffsetSize;
	[SerializeField]
	private Vector2 horizontalOffsetSize;

	private RectTransform myRect;
	private Vector2 baseMinSize = Vector2.zero;
	private Vector2 baseMaxSize = Vector2.zero;

	#endregion

	private void Awake(){
		myRect = GetComponent<RectTransform> ();
		baseMinSize = myRect.offsetMin;
		baseMaxSize = myRect.offsetMax;
	}

	private void Start(){
		this.ObserveEveryValueChanged (_ => content.transform.childCount)
			.Subscribe (_ => {
				// One child keeps the base size, and three children shift it by twice the offsets.
				var cnt = content.transform.childCount - 1;
				myRect.offsetMin = baseMinSize - verticalOffsetSize * cnt;
				myRect.offsetMax = baseMaxSize + horizontalOffsetSize * cnt;
			})
			.AddTo(gameObject);
	}
}
