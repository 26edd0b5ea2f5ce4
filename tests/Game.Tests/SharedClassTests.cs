using MonoBehaviourExtension;
using UnityEngine;
using VELBEVEX;
using Xunit;

namespace Game.Tests
{
	public class SharedClassTests
	{
		public SharedClassTests()
		{
			EngineLoop.Reset();
		}

		[Fact]
		public void DelayTimeFiresOnceThatMuchEngineTimeHasPassed()
		{
			var host = new GameObject("host").AddComponent<BgCamera>();
			bool fired = false;
			host.DelayTime(0.5f, () => fired = true);
			// 20 frames at 1/60 s is about 0.33 s, short of 0.5. The next 20 frames pass it.
			EngineLoop.Run(20);
			Assert.False(fired);
			Assert.True(EngineLoop.RunUntil(() => fired, 20));
		}

		[Fact]
		public void DelayFrameFiresAfterThatManyFrames()
		{
			var host = new GameObject("host").AddComponent<BgCamera>();
			bool fired = false;
			host.DelayFrame(3, () => fired = true);
			// Two frames are too few. It must fire within the next three.
			EngineLoop.Run(2);
			Assert.False(fired);
			Assert.True(EngineLoop.RunUntil(() => fired, 3));
		}

		[Fact]
		public void DelayStopsWithItsObject()
		{
			var host = new GameObject("host").AddComponent<BgCamera>();
			bool fired = false;
			host.DelayFrame(2, () => fired = true);
			// Destroying the host stops the pending callback.
			Object.Destroy(host.gameObject);
			EngineLoop.Run(5);
			Assert.False(fired);
		}

		[Fact]
		public void TextMissingFromTheTableIsItsKey()
		{
			TextManager.Initialize();
			// A key missing from the table comes back as "Category.Key".
			Assert.Equal("Top.CacheClearConfirm", TextManager.Get(TextType.Top.CacheClearConfirm));
			Assert.Equal("Rarity.Gold", TextManager.Get("Rarity", "Gold"));
		}
	}
}
