// Stand-in for UniRx.Triggers.ObservableStateMachineTrigger: an animator state's updates as a stream.
using UnityEngine;

namespace UniRx.Triggers
{
	/// <summary>The Animator raises OnStateUpdate once a frame while it plays a state.</summary>
	public class ObservableStateMachineTrigger : StateMachineBehaviour
	{
		public class OnStateInfo
		{
			public OnStateInfo(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
			{
				StateInfo = stateInfo;
			}

			public AnimatorStateInfo StateInfo { get; private set; }
		}

		private Subject<OnStateInfo> onStateUpdate;

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (onStateUpdate != null)
			{
				onStateUpdate.OnNext(new OnStateInfo(animator, stateInfo, layerIndex));
			}
		}

		public IObservable<OnStateInfo> OnStateUpdateAsObservable()
		{
			return onStateUpdate ?? (onStateUpdate = new Subject<OnStateInfo>());
		}
	}
}
