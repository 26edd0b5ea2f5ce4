// Stand-in for UniRx.Triggers.ObservablePointerUpTrigger: the OnPointerUp events sent to an object, as a stream.
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
	/// <summary>Raised when the input sender calls the object's IPointerUpHandler components.</summary>
	public class ObservablePointerUpTrigger : ObservableTriggerBase, IPointerUpHandler
	{
		private Subject<PointerEventData> onPointerUp;

		void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
		{
			if (onPointerUp != null)
			{
				onPointerUp.OnNext(eventData);
			}
		}

		public IObservable<PointerEventData> OnPointerUpAsObservable()
		{
			return onPointerUp ?? (onPointerUp = new Subject<PointerEventData>());
		}

		protected override void RaiseOnCompletedOnDestroy()
		{
			if (onPointerUp != null)
			{
				onPointerUp.OnCompleted();
			}
		}
	}
}
