using System.Collections.Generic;
using UniRx;
using UniRxExtension;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	public class ObservableKeepPointerDownTriggerTests
	{
		private readonly ObservableKeepPointerDownTrigger trigger;
		private readonly List<float> held = new List<float>();
		private int ups;
		private bool heldCompleted;

		public ObservableKeepPointerDownTriggerTests()
		{
			EngineLoop.Reset();
			trigger = new GameObject("Arrow").AddComponent<ObservableKeepPointerDownTrigger>();
			trigger.OnPointerDownAsObservable().Subscribe(t => held.Add(t), () => heldCompleted = true);
			trigger.OnPointerUpAsObservable().Subscribe(_ => ups++);
		}

		private void Press()
		{
			((IPointerDownHandler)trigger).OnPointerDown(new PointerEventData(null));
		}

		[Fact]
		public void HoldingEmitsThePressTimeEachFrameUntilRelease()
		{
			// One frame runs before the press, so the press starts from a frame that has already
			// begun.
			EngineLoop.Step();
			Press();
			EngineLoop.Run(3);
			((IPointerUpHandler)trigger).OnPointerUp(new PointerEventData(null));
			// These two frames after the release must add nothing: the count has to stay at three.
			EngineLoop.Run(2);
			Assert.Equal(3, held.Count);
			// Each emission is the time held. Three frames of 1/60 s give 3/60 on the third.
			Assert.Equal(3f / 60f, held[2], 4);
			Assert.Equal(1, ups);
		}

		[Fact]
		public void DisablingWhilePressedReleasesAndForgetsThePress()
		{
			Press();
			EngineLoop.Step();
			// Disabling counts as a release, and the press is dropped. Two frames after
			// reactivating add no further hold.
			trigger.gameObject.SetActive(false);
			trigger.gameObject.SetActive(true);
			EngineLoop.Run(2);
			Assert.Single(held);
			Assert.Equal(1, ups);
		}

		[Fact]
		public void DestroyingCompletesOnlyThePressStream()
		{
			bool upCompleted = false;
			trigger.OnPointerUpAsObservable().Subscribe(_ => { }, () => upCompleted = true);
			Object.Destroy(trigger.gameObject);
			// Destroy applies at the end of the frame. Without this step neither stream would have
			// seen it.
			EngineLoop.Step();
			Assert.True(heldCompleted);
			Assert.False(upCompleted);
		}
	}
}
