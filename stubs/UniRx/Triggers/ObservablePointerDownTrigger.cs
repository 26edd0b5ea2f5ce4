// Stand-in for UniRx.Triggers.ObservablePointerDownTrigger: the OnPointerDown events sent to an object, as a stream.
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
	/// <summary>Raised when the input sender calls the object's IPointerDownHandler components.</summary>
	public class ObservablePointerDownTrigger : ObservableTriggerBase, IPointerDownHandler
	{
		private Subject<PointerEventData> onPointerDown;

		void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
		{
			if (onPointerDown != null)
			{
				onPointerDown.OnNext(eventData);
			}
		}

		public IObservable<PointerEventData> OnPointerDownAsObservable()
		{
			return onPointerDown ?? (onPointerDown = new Subject<PointerEventData>());
		}

		protected override void RaiseOnCompletedOnDestroy()
		{
			if (onPointerDown != null)
			{
				onPointerDown.OnCompleted();
			}
		}
	}
}
