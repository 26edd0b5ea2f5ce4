using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class LiveTests
	{
		public LiveTests()
		{
			EngineLoop.Reset();
		}

		private static void Set(object target, string field, object value)
		{
			// Searches instance non-public fields of the exact type only, which is where these
			// components keep their serialized references.
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		private static NumberSprites Digits(string name)
		{
			var numbers = new GameObject(name).AddComponent<NumberSprites>();
			Set(numbers, "numberImgs", new[] { new GameObject("digit").AddComponent<Image>() });
			// One slot for each digit.
			Set(numbers, "numberSprites", new Sprite[10]);
			return numbers;
		}

		private static BoostTime Boost(GameObject root)
		{
			var boost = new GameObject("BoostTime").AddComponent<BoostTime>();
			Set(boost, "root", root.transform);
			Set(boost, "minuteNumber", Digits("min"));
			Set(boost, "secondNumber", Digits("sec"));
			return boost;
		}

		[Fact]
		public void BoostTimeCountsDownWithTheFramesAndHidesItsRootWhenOver()
		{
			var root = new GameObject("root");
			var boost = Boost(root);
			boost.SetTime(1);
			boost.StartBoostTime();

			// SetTime takes seconds. Thirty frames leave about half of one second, so the loop
			// steps at roughly 1/60 s.
			EngineLoop.Run(30);
			Assert.InRange(boost.EventBoostTime, 0.4f, 0.6f);
			Assert.True(root.activeSelf);
			Assert.True(EngineLoop.RunUntil(() => boost.IsFinishedBoostTime, 60));
			// The root hides a frame or two after the finished flag is set, not in the same frame.
			EngineLoop.Run(2);
			Assert.False(root.activeSelf);
		}

		[Fact]
		public void TakingMoreBoostTimeThanLeftStopsAtZero()
		{
			var boost = Boost(new GameObject("root"));
			boost.SetTime(90);
			// Adding a positive amount takes time away: 90 - 30 = 60.
			boost.AddBoostLeftTime(30);
			Assert.Equal(60f, boost.EventBoostTime);
			// Taking 100 from 60 stops at 0 and counts as finished.
			boost.AddBoostLeftTime(100);
			Assert.Equal(0f, boost.EventBoostTime);
			Assert.True(boost.IsFinishedBoostTime);
		}

		[Fact]
		public void EachTouchPlaysTheNextTapEffectOfTheRing()
		{
			new GameObject("UITouchManager").AddComponent<UITouchManager>();
			var cameraObject = new GameObject("TapCamera");
			cameraObject.AddComponent<Camera>();
			// The camera object stays inactive while the fields are filled, so TapEffectManager
			// wakes with the effects and removeTime already set.
			cameraObject.SetActive(false);
			var manager = cameraObject.AddComponent<TapEffectManager>();
			var effects = new TapEffect[2];
			for (int i = 0; i < effects.Length; i++)
			{
				effects[i] = new GameObject("tap" + i).AddComponent<TapEffect>();
				Set(effects[i], "particles", new[] { effects[i].gameObject.AddComponent<ParticleSystem>() });
				// Effects start inactive, and activation shows which one a touch played.
				effects[i].gameObject.SetActive(false);
			}
			Set(manager, "tapEffects", effects);
			Set(manager, "removeTime", 10f);
			cameraObject.SetActive(true);

			Input.PressMouseButton(0, new Vector3(10f, 20f, 0f));
			EngineLoop.Step();
			Input.ReleaseMouseButton(0);
			EngineLoop.Step();
			Assert.True(effects[0].gameObject.activeSelf);
			Assert.False(effects[1].gameObject.activeSelf);
			Assert.Equal(100f, effects[0].transform.position.z);

			effects[0].Stop();
			Input.PressMouseButton(0, new Vector3(30f, 40f, 0f));
			EngineLoop.Step();
			Input.ReleaseMouseButton(0);
			EngineLoop.Step();
			Assert.True(effects[1].gameObject.activeSelf);
		}
	}
}
