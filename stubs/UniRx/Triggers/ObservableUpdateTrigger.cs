// Stand-in for UniRx.Triggers.ObservableUpdateTrigger: the engine's Update calls as a stream.
namespace UniRx.Triggers
{
	public class ObservableUpdateTrigger : ObservableTriggerBase
	{
		private Subject<Unit> update;

		/// <summary>Called by the engine once a frame while the component is active and enabled.</summary>
		private void Update()
		{
			if (update != null)
			{
				update.OnNext(Unit.Default);
			}
		}

		public IObservable<Unit> UpdateAsObservable()
		{
			return update ?? (update = new Subject<Unit>());
		}

		protected override void RaiseOnCompletedOnDestroy()
		{
			if (update != null)
			{
				update.OnCompleted();
			}
		}
	}
}
