using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Home start-up: MenuTop.Init with the Home reply, then the entry popups one after another.</summary>
	public class HomeStartJobTests : ScreenFixture
	{
		[Fact]
		public void HomeStartsAndOpensTheEntryPopupsOneAfterAnother()
		{
			Reply("home/index", "{\"comeback_item_message\": \"back\", \"approval_count\": 2, \"message_data\": {\"first_voice_id\": 1, \"first_message\": \"hi\"}, \"notification_list\": [{\"message\": \"n1\"}, null, {\"message\": \"n2\"}]}");
			MenuTop top = Open<MenuTop>(MenuType.MenuTop);
			Assert.True(((GameObject)Get(top, "approvalFriendNum")).activeSelf);
			var shown = new List<string>();
			MonoBehaviour popup = null;
			while (EngineLoop.RunUntil(() => (popup = (MonoBehaviour)Object.FindObjectsOfType<ComebackPopup>().FirstOrDefault(c => !c.IsClosed) ?? Object.FindObjectsOfType<PopupWindow>().FirstOrDefault(w => w.IsActive && !w.IsAnime)) != null, 120))
			{
				var manual = popup.GetComponentInChildren<Manual.ManualCustomParts>();
				shown.Add(popup is ComebackPopup ? "comeback" : manual ? "manual" : ((PopupWindow)popup).DetailText.text);
				Click(popup.GetComponentsInChildren<Button>().First(b => b.isActiveAndEnabled && b.name != "cancelButton"));
				MonoBehaviour closing = popup;
				Assert.True(EngineLoop.RunUntil(() => closing is ComebackPopup ? ((ComebackPopup)closing).IsClosed : !((PopupWindow)closing).IsActive, 120));
			}
			Assert.Equal(new[] { "comeback", "n1", "n2", "manual", "manual" }, shown);
			Assert.True(top.CanPlayVoice);
			Assert.NotNull(Object.FindObjectOfType<BaseRuleController>());
		}

		[Fact]
		public void HomeWithAnEventShowsTheEventButtonWithItsBlankIcon()
		{
			Reply("home/index", "{\"event_id\": 3}");
			MenuTop top = Open<MenuTop>(MenuType.MenuTop);
			Button eventButton = (Button)Get(top, "eventButton");
			Assert.True(eventButton.gameObject.activeSelf);
			Assert.NotNull(eventButton.image.sprite);
		}
	}
}
