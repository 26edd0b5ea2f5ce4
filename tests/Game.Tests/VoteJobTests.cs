using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vote;
using Xunit;

namespace Game.Tests
{
	/// <summary>Vote: the pick limit and the pairs that may not be voted together.</summary>
	public class VoteJobTests : ScreenFixture
	{
		readonly VoteToggleFunctionManager manager;
		readonly VoteToggleFunction[] toggles;

		public VoteJobTests()
		{
			GameObject root = new GameObject("toggles");
			root.SetActive(false);
			manager = root.AddComponent<VoteToggleFunctionManager>();
			toggles = Enumerable.Range(0, 4).Select(i => (VoteToggleFunction)Player.Placeholders.MakeChild(root.transform, "chara" + (i + 1), typeof(VoteToggleFunction))).ToArray();
			Player.Placeholders.Set(manager, "toggleFunctions", toggles);
			root.SetActive(true);
			EngineLoop.Step();
		}

		static bool Covered(VoteToggleFunction toggle)
		{
			return ((Image)Get(toggle, "coverImage")).gameObject.activeSelf;
		}

		void Tap(int index)
		{
			Click((Button)Get(toggles[index], "button"));
		}

		[Fact]
		public void TwoPicksCoverTheRestAndAPickCoversItsNgPartner()
		{
			manager.Init(new[] { "1,3" }, new[] { "same unit" }, 2);
			Tap(0);
			Assert.Equal(1, manager.SelectCounter);
			Assert.Equal(new[] { false, false, true, false }, toggles.Select(Covered));
			Tap(1);
			Assert.Equal(new[] { 1, 2, 0, 0 }, manager.GetSelectIdArray());
			Assert.Equal(new[] { false, false, true, true }, toggles.Select(Covered));
			Tap(1);
			Assert.Equal(1, manager.SelectCounter);
			Assert.Equal(new[] { false, false, true, false }, toggles.Select(Covered));
		}

		[Fact]
		public void WithOnePickTheNgIdsAreCoveredAtOnce()
		{
			manager.Init(new[] { "2", "4" }, new[] { "a", "b" }, 1);
			Assert.Equal(new[] { false, true, false, true }, toggles.Select(Covered));
			Tap(0);
			Assert.Equal(1, manager.GetSelectIdArray()[0]);
		}
	}
}
