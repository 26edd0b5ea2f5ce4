using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BaseLoaderTests
	{
		private class Loader : BaseLoader
		{
			public void Request(string name, List<int> slots)
			{
				StartCoroutine(WaitForGetFreeRequest(name, slots.Add));
			}
		}

		public BaseLoaderTests()
		{
			EngineLoop.Reset();
		}

		[Fact]
		public void ARequestWaitsForAFreeSlotOfTheTenAndTakesItAFrameLater()
		{
			Loader loader = new GameObject("Loader").AddComponent<Loader>();
			List<int> slots = new List<int>();
			// Eleven requests against ten slots: the first ten take indices 0 to 9 at once, and
			// the eleventh waits.
			for (int i = 0; i < 11; i++)
			{
				loader.Request("asset" + i, slots);
			}
			Assert.Equal(10, slots.Count);
			Assert.Equal(10, loader.RequestCount);

			EngineLoop.Run(3);
			Assert.Equal(10, slots.Count);

			// Freeing asset3's slot lets the waiting request take index 3, but not on the first
			// step; the other slots stay taken.
			loader.ResetOnRequest("asset3");
			Assert.True(loader.OnRequest("asset4"));
			EngineLoop.Step();
			Assert.Equal(10, slots.Count);
			EngineLoop.Step();
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 3 }, slots);
			Assert.True(loader.OnRequest("asset10"));
		}
	}
}
