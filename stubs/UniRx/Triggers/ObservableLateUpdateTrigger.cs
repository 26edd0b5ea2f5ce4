// Stand-in for UniRx.Triggers.ObservableLateUpdateTrigger: the engine's LateUpdate calls as a stream.
namespace UniRx.Triggers
{
	public class ObservableLateUpdateTrigger : ObservableTriggerBase
	{
		private Subject<Unit> lateUpdate;

		/// <summary>Called by the engine once a frame after every Update.</summary>
		private void LateUpdate()
		{
			if (lateUpdate != null)
			{
				lateUpdate.OnNext(Unit.Default);
			}
		}

		public IObservable<Unit> LateUpdateAsObservable()
		{
			return lateUpdate ?? (lateUpdate = new Subject<Unit>());
		}

		protected override void RaiseOnCompletedOnDestroy()
		{
			if (lateUpdate != null)
			{
				lateUpdate.OnCompleted();
			}
		}
	}
}
