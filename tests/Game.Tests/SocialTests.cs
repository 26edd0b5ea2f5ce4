using System.Reflection;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The menu shell's footer and the my room long press.</summary>
	public class SocialTests
	{
		public SocialTests()
		{
			EngineLoop.Reset();
		}

		private static void Set(object target, string field, object value)
		{
			// The footer's buttons are private fields, and with no scene to wire them they are set
			// by reflection.
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		private static void Click(Button button)
		{
			button.OnPointerClick(new PointerEventData(EventSystem.current));
		}

		[Fact]
		public void FooterBackRunsThePageHandlersUntilTheActionsAreReset()
		{
			var footer = new GameObject("Footer").AddComponent<MenuFooter>();
			var decision = new GameObject("Decision").AddComponent<Button>();
			var back = new GameObject("Return").AddComponent<Button>();
			Set(footer, "decisionBtn", decision);
			Set(footer, "returnBtn", back);
			EngineLoop.Step();
			string log = "";
			footer.ReturnEvent += () => log += "page,";
			footer.ReturnEvent += () => log += "prev,";
			footer.SetType(MenuFooter.Type.Return);
			// The return type hides the decision button.
			Assert.False(decision.gameObject.activeSelf);
			Click(back);
			// Handlers run in the order they were added.
			Assert.Equal("page,prev,", log);
			// ResetAction drops both handlers, so later clicks add nothing to the log.
			footer.ResetAction();
			Click(back);
			Click(decision);
			Assert.Equal("page,prev,", log);
		}

		[Fact]
		public void LongPressRaisesOnceAfterHalfASecondAndNotOnAShortTap()
		{
			var trigger = new GameObject("Oshimen").AddComponent<ObservableLongPointerDownTrigger>();
			int raised = 0;
			trigger.OnLongPointerDownAsObservable().Subscribe(_ => raised++);
			((IPointerDownHandler)trigger).OnPointerDown(new PointerEventData(null));
			// 20 frames is about 0.33 s. Releasing before half a second must not raise, even after
			// 40 more frames.
			EngineLoop.Run(20);
			((IPointerUpHandler)trigger).OnPointerUp(new PointerEventData(null));
			EngineLoop.Run(40);
			Assert.Equal(0, raised);
			((IPointerDownHandler)trigger).OnPointerDown(new PointerEventData(null));
			// A full 60-frame hold (1 s) passes the threshold and raises exactly once.
			EngineLoop.Run(60);
			Assert.Equal(1, raised);
		}
	}
}
