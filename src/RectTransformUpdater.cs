/*
 * Scales a RectTransform's offsets by OffsetRate. Awake keeps the inspector offsets as defaults,
 * and each OffsetRate change recomputes the offsets as default times rate per axis. Update then
 * writes them to the RectTransform every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

[RequireComponent(typeof(RectTransform))]
public class RectTransformUpdater : MonoBehaviour {

	#region field

	[SerializeField]
	private Vector2 offsetMax;
	[SerializeField]
	private Vector2 offsetMin;

	private RectTransform myRectTransform;

	private Vector2 defaultOffsetMax;
	private Vector2 defaultOffsetMin;

	#endregion

	#region property

	public Vector2 DefaultOffsetRate{ get; private set; }
	public Vector2 OffsetRate{ private get; set; }

	#endregion

	private void Awake(){
		myRectTransform = GetComponent<RectTransform> ();

		defaultOffsetMax = offsetMax;
		defaultOffsetMin = offsetMin;

		Vector2 initialRate = new Vector2 (1f, 1f);
		OffsetRate = initialRate;
		DefaultOffsetRate = initialRate;

		//発生源
		this.ObserveEveryValueChanged (_ => OffsetRate)
			.Subscribe (rate => {
				// For example, a default of (10, -20) with rate (0.5, 2) gives (5, -40).
				offsetMax = new Vector2(defaultOffsetMax.x * OffsetRate.x, defaultOffsetMax.y * OffsetRate.y);
				offsetMin = new Vector2(defaultOffsetMin.x * OffsetRate.x, defaultOffsetMin.y * OffsetRate.y);
			});
	}

	private void Update(){
		myRectTransform.offsetMax = offsetMax;
		myRectTransform.offsetMin = offsetMin;
	}
}
