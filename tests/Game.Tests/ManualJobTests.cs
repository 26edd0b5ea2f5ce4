using System.Linq;
using Manual;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Manuals: a screen's manual shows once after the tutorial, then never again.</summary>
	public class ManualJobTests : ScreenFixture
	{
		[Fact]
		public void TheManualPopsUpOnceAndThenCompletesAtOnce()
		{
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
			Assert.False(ManualManager.Instance.IsShow(ManualType.CardSell));
			done = false;
			ManualManager.Instance.Show(ManualType.CardSell, () => done = true);
			Assert.True(done);
		}
	}
}
