using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FollowObjectTests
	{
		public FollowObjectTests()
		{
			EngineLoop.Reset();
		}

		[Fact]
		public void ClonedFollowerTracksTheClonedTargetAfterUpdate()
		{
			GameObject prefab = new GameObject("Rig");
			Transform target = new GameObject("Target").transform;
			target.SetParent(prefab.transform);
			FollowObject follower = new GameObject("Follower").AddComponent<FollowObject>();
			follower.transform.SetParent(prefab.transform);
			follower.target = target;
			follower.isFollowRotation = false;

			GameObject parent = new GameObject("Parent");
			parent.transform.position = new Vector3(10f, 0f, 0f);
			// Instantiate remaps references inside the copied hierarchy, so the clone's target is
			// the cloned Target, not the prefab's.
			GameObject clone = Object.Instantiate(prefab, parent.transform);
			Transform cloneTarget = clone.transform.Find("Target");
			FollowObject cloneFollower = clone.GetComponentInChildren<FollowObject>();
			Assert.Same(cloneTarget, cloneFollower.target);
			Assert.False(cloneFollower.isFollowRotation);

			cloneTarget.localPosition = new Vector3(1f, 2f, 0f);
			EngineLoop.Step();
			// Parent at x = 10 plus local (1, 2, 0) gives world (11, 2, 0). The prefab's follower
			// stays at the origin.
			Assert.Equal(new Vector3(11f, 2f, 0f), cloneFollower.transform.position);
			Assert.Equal(Vector3.zero, follower.transform.position);

			// An inactive object gets no Update, so the follower keeps its last position.
			clone.SetActive(false);
			cloneTarget.localPosition = Vector3.zero;
			EngineLoop.Step();
			Assert.Equal(new Vector3(11f, 2f, 0f), cloneFollower.transform.position);
		}
	}
}
