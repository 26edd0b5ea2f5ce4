// Stand-in for UniRx.Triggers.ObservableEnableTrigger: the engine's OnDisable calls as a stream.
namespace UniRx.Triggers
{
	public class ObservableEnableTrigger : ObservableTriggerBase
	{
		private Subject<Unit> onDisable;

		/// <summary>Called by the engine when the component or its object is disabled or destroyed.</summary>
		private void OnDisable()
		{
			if (onDisable != null)
			{
				onDisable.OnNext(Unit.Default);
			}
		}

		public IObservable<Unit> OnDisableAsObservable()
		{
			return onDisable ?? (onDisable = new Subject<Unit>());
		}

		protected override void RaiseOnCompletedOnDestroy()
		{
			if (onDisable != null)
			{
				onDisable.OnCompleted();
			}
		}
	}
}
