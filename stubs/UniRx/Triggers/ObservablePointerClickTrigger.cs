// Stand-in for UniRx.Triggers.ObservablePointerClickTrigger: the OnPointerClick events sent to an object, as a stream.
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
	/// <summary>Raised when the input sender calls the object's IPointerClickHandler components.</summary>
	public class ObservablePointerClickTrigger : ObservableTriggerBase, IPointerClickHandler
	{
		private Subject<PointerEventData> onPointerClick;

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			if (onPointerClick != null)
			{
				onPointerClick.OnNext(eventData);
			}
		}

		public IObservable<PointerEventData> OnPointerClickAsObservable()
		{
			return onPointerClick ?? (onPointerClick = new Subject<PointerEventData>());
		}

		protected override void RaiseOnCompletedOnDestroy()
		{
			if (onPointerClick != null)
			{
				onPointerClick.OnCompleted();
			}
		}
	}
}
