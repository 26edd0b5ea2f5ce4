using System.Linq;
using Manual;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Manuals (shown once after the tutorial) and the loading tips.</summary>
	public class ManualJobTests : ScreenFixture
	{
		[Fact]
		public void TheManualPopsUpOnceAndThenCompletesAtOnce()
		{
			// No manual is recorded as seen, so CardSell pops up.
			UserDataLoader.SaveData.IsManualAlreadys = new bool[0];
			bool done = false;
			ManualManager.Instance.Show(ManualType.CardSell, () => done = true);
			ManualCustomParts manual = null;
			Assert.True(EngineLoop.RunUntil(() => (manual = Object.FindObjectOfType<ManualCustomParts>()) != null, 600));
			Assert.NotNull(((RawImage)Get(manual, "descriptionImage")).texture);
			PopupWindow window = Object.FindObjectsOfType<PopupWindow>().First(w => w.IsActive);
			Assert.True(EngineLoop.RunUntil(() => !window.IsAnime, 120));
			Click(((PopupWindow.ButtonData[])Get(window, "buttonDatas"))[0].Button);
			Assert.True(EngineLoop.RunUntil(() => done, 120));
			// Closing records the manual as seen. A second Show then completes at once, without
			// running a frame.
			Assert.False(ManualManager.Instance.IsShow(ManualType.CardSell));
			done = false;
			ManualManager.Instance.Show(ManualType.CardSell, () => done = true);
			Assert.True(done);
		}

		[Fact]
		public void ATipOpensFromTheTipsListAndClosesWhenItsAnimationEnds()
		{
			TipsManager.Instance.Open();
			EngineLoop.Run(2);
			Assert.Equal("Tips", ((Text)Get(TipsManager.Instance, "tipsTitleNoImage")).text);
			Assert.True(((GameObject)Get(TipsManager.Instance, "windowCanvas")).activeSelf);
			bool closed = false;
			TipsManager.Instance.Close(() => closed = true);
			Assert.True(EngineLoop.RunUntil(() => closed, 600));
			Assert.False(TipsManager.Instance.gameObject.activeSelf);
		}
	}
}
