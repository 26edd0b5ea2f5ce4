using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The live's commands through NetworkManager and the frame loop against the server stand-in.</summary>
	public class LiveNetworkTests : ScreenFixture, IDisposable
	{
		/// <summary>
		/// Empties PopupWindowManager's static popup list, so popups queued by an earlier test are
		/// not shown or counted here.
		/// </summary>
		public LiveNetworkTests()
		{
			((System.Collections.IList)typeof(PopupWindowManager).GetField("popupInfoList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		}

		/// <summary>Leaves no review guide behind for the next test.</summary>
		void IDisposable.Dispose()
		{
			MenuTop.IsReviewGuide = false;
			Dispose();
		}

		/// <summary>A component on an object that runs coroutines but not Start/Update.</summary>
		static T Idle<T>() where T : MonoBehaviour
		{
			var component = new GameObject(typeof(T).Name).AddComponent<T>();
			component.enabled = false;
			return component;
		}

		[Fact]
		public void TheLiveResultIsSentAgainAfterAnErrorAndItsReplyStartsTheResultCurtain()
		{
			Reply("live/result", "{\"error\": {\"code\": 300099, \"message\": \"busy\"}}");
			int errors = 0;
			Application.LogCallback onLog = (text, stack, type) =>
			{
				// The error path logs ErrorType.Others. The hook swaps in a success reply at that
				// moment, so the retried live/result succeeds.
				if (text.Contains("ErrorType.Others"))
				{
					errors++;
					Reply("live/result", "{\"is_transit_review\": true, \"result_data\": {\"high_score\": 1234}}");
				}
			};
			var curtain = Idle<ScreenCurtain>();
			var curtainImage = new GameObject("curtain").AddComponent<Image>();
			curtainImage.color = Color.clear;
			LiveJobTests.Set(curtain, "curtains", new[] { curtainImage });
			var main = Idle<LiveMain>();
			LiveData.Score = 1234;
			LiveData.ResultData = null;
			MenuTop.IsReviewGuide = false;

			Application.logMessageReceived += onLog;
			try
			{
				LiveJobTests.Call(main, "ExecResultApi");
				Assert.True(EngineLoop.RunUntil(() => LiveData.ResultData != null, 3000));
			}
			finally
			{
				Application.logMessageReceived -= onLog;
			}
			// Exactly one failed attempt came before the reply that succeeded.
			Assert.Equal(1, errors);
			Assert.Equal(1234, LiveData.ResultData.result_data.high_score);
			// is_transit_review true in the reply sets the private isReviewGuide field.
			Assert.True((bool)typeof(MenuTop).GetField("isReviewGuide", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
			EngineLoop.Run(10);
			// Ten frames in, the curtain is partway through its fade, neither clear nor opaque.
			Assert.InRange(curtainImage.color.a, 0.01f, 0.99f);
		}
	}
}
