using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AnimationDestructorTests
	{
		public AnimationDestructorTests()
		{
			EngineLoop.Reset();
		}

		[Fact]
		public void TheTargetIsDestroyedWhenTheStartedPlaybackEnds()
		{
			GameObject root = new GameObject("Root");
			GameObject effect = new GameObject("Effect");
			effect.transform.SetParent(root.transform);
			effect.SetActive(false);
			Animation animation = effect.AddComponent<Animation>();
			animation.playAutomatically = false;
			AnimationDestructor destructor = effect.AddComponent<AnimationDestructor>();
			destructor.destructorTarget = root;
			effect.SetActive(true);

			EngineLoop.Run(90);
			// A destroyed Unity object compares equal to null, so these checks tell whether the
			// target still exists.
			Assert.True(root != null);

			animation.wrapMode = WrapMode.Loop;
			EngineLoop.Run(30);
			Assert.True(root != null);
			// The looping wrap mode kept the target alive; disabling the Animation ends playback,
			// and one frame later the target is gone.
			animation.enabled = false;
			EngineLoop.Run(1);
			Assert.True(root == null);
		}
	}
}
