using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AnimatorDestructorStateMachineTests
	{
		public AnimatorDestructorStateMachineTests()
		{
			EngineLoop.Reset();
		}

		[Fact]
		public void TheAnimatorsObjectIsDestroyedOnceItsStatePassesTheEnd()
		{
			GameObject effect = new GameObject("Effect");
			Animator animator = effect.AddComponent<Animator>();
			// The returned behaviour is not kept; only the call is needed before the state is
			// played.
			animator.GetBehaviour<AnimatorDestructorStateMachine>();
			animator.Play("Burst");

			// Fifty-five frames fall short of the 60-frame clip, so the object stays and the state
			// is still Burst.
			EngineLoop.Run(55);
			Assert.True(effect != null);
			Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Burst"));

			// A clip of unknown length lasts one second: 60 frames.
			EngineLoop.Run(10);
			Assert.True(effect == null);
		}

		[Fact]
		public void AHiddenAnimatorDoesNotRunItsState()
		{
			GameObject effect = new GameObject("Effect");
			Animator animator = effect.AddComponent<Animator>();
			animator.GetBehaviour<AnimatorDestructorStateMachine>();
			animator.Play("Burst");
			effect.SetActive(false);

			// No frame counts while the object is inactive: 120 frames pass, and only 65 frames
			// after reactivation end the 60-frame clip.
			EngineLoop.Run(120);
			Assert.True(effect != null);

			effect.SetActive(true);
			EngineLoop.Run(65);
			Assert.True(effect == null);
		}
	}
}
