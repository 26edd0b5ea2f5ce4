using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// Raises once when the pointer has been held down on the object for the long-press time.
/// </summary>
public class ObservableLongPointerDownTrigger : ObservableTriggerBase, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// Seconds the pointer must stay down.
	/// </summary>
	[SerializeField]
	private float intervalSecond = 0.5f;

	/// <summary>
	/// The real time of the press; null while not pressed or once raised.
	/// </summary>
	private float? raiseTime = null;

	private Subject<Unit> onLongPointerDown;

	void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
	{
		raiseTime = Time.realtimeSinceStartup + intervalSecond;
	}

	void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
	{
		raiseTime = null;
	}

	/// <summary>
	/// Raises once the press has lasted long enough.
	/// </summary>
	void Update()
	{
		if (raiseTime != null && raiseTime <= Time.realtimeSinceStartup)
		{
			raiseTime = null;
			if (onLongPointerDown != null)
			{
				onLongPointerDown.OnNext(Unit.Default);
			}
		}
	}

	void OnDisable()
	{
		raiseTime = null;
	}

	public UniRx.IObservable<Unit> OnLongPointerDownAsObservable()
	{
		return onLongPointerDown ?? (onLongPointerDown = new Subject<Unit>());
	}

	protected override void RaiseOnCompletedOnDestroy()
	{
		if (onLongPointerDown != null)
		{
			onLongPointerDown.OnCompleted();
		}
	}
}
