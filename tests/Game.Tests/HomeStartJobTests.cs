using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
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
			// The null entry in notification_list is skipped, so only n1 and n2 appear.
			Reply("home/index", "{\"comeback_item_message\": \"back\", \"approval_count\": 2, \"message_data\": {\"first_voice_id\": 1, \"first_message\": \"hi\"}, \"notification_list\": [{\"message\": \"n1\"}, null, {\"message\": \"n2\"}]}");
			// No guide is marked as read, so both guide popups are expected.
			UserDataLoader.SaveData.IsManualAlreadys = new bool[0];
			UserDataLoader.SaveData.IsReadIllustChangeRule = false;
			MenuTop top = Start<MenuTop>(MenuType.MenuTop);
			Assert.True(((GameObject)Get(top, "approvalFriendNum")).activeSelf);
			var shown = new List<string>();
			MonoBehaviour popup = null;
			// Each round takes the next open comeback popup or settled popup window and records
			// what it showed. It presses the first active button that is not cancel, then waits
			// for that popup to close. The loop ends when nothing opens within 120 steps.
			while (EngineLoop.RunUntil(() => (popup = (MonoBehaviour)Object.FindObjectsOfType<ComebackPopup>().FirstOrDefault(c => !c.IsClosed) ?? Object.FindObjectsOfType<PopupWindow>().FirstOrDefault(w => w.IsActive && !w.IsAnime)) != null, 120))
			{
				var manual = popup.GetComponentInChildren<Manual.ManualCustomParts>();
				shown.Add(popup is ComebackPopup ? "comeback" : manual ? "manual" : ((PopupWindow)popup).DetailText.text);
				Click(popup.GetComponentsInChildren<Button>().First(b => b.isActiveAndEnabled && b.name != "cancelButton"));
				// A separate local for the close check, because popup is reassigned by the loop
				// condition.
				MonoBehaviour closing = popup;
				Assert.True(EngineLoop.RunUntil(() => closing is ComebackPopup ? ((ComebackPopup)closing).IsClosed : !((PopupWindow)closing).IsActive, 120));
			}
			// Order matters: comeback first, notices in list order, then the two guides.
			Assert.Equal(new[] { "comeback", "n1", "n2", "manual", "manual" }, shown);
			Assert.True(top.CanPlayVoice);
			Assert.NotNull(Object.FindObjectOfType<BaseRuleController>());
		}

		[Fact]
		public void ANoticeTappedTwiceWhileClosingShowsTheNextNoticeBeforeTheGuides()
		{
			Reply("home/index", "{\"notification_list\": [{\"message\": \"n1\"}, {\"message\": \"n2\"}]}");
			UserDataLoader.SaveData.IsManualAlreadys = new bool[0];
			Start<MenuTop>(MenuType.MenuTop);
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<PopupWindow>().Any(w => w.IsActive && !w.IsAnime && w.DetailText.text == "n1"), 600));
			// Two clicks back to back while n1 is still closing. n2 must still appear and must
			// come before any guide.
			Player.Screen.Click("popupOk");
			Player.Screen.Click("popupOk");
			Assert.True(EngineLoop.RunUntil(() => Shows("n2"), 120));
			// With n2 open, 60 steps must pass with no guide shown.
			EngineLoop.Run(60);
			Assert.Null(Object.FindObjectOfType<Manual.ManualCustomParts>());
		}

		[Fact]
		public void HomeWithAnEventShowsTheEventButtonWithItsBlankIcon()
		{
			Reply("home/index", "{\"event_id\": 3}");
			MenuTop top = Start<MenuTop>(MenuType.MenuTop);
			Button eventButton = (Button)Get(top, "eventButton");
			Assert.True(eventButton.gameObject.activeSelf);
			// With an event id, the button shows and has a sprite even though the reply names no
			// icon.
			Assert.NotNull(eventButton.image.sprite);
		}

		[Fact]
		public void HomeShowsTheLoginBonusTheNoticesAndTheNewsAndTheBannersOpenTheirLinks()
		{
			Reply("home/index", "{\"event_id\": 3, \"login_bonus_data\": {\"description\": \"Day 2\", \"bonus_list\": [{\"item_type\": 4, \"item_count\": 100}, {\"item_type\": 4, \"item_count\": 200}]}, \"notification_list\": [{\"message\": \"n1\"}, {\"message\": \"n2\"}],"
				+ " \"event_banner_list\": [{\"banner_id\": 1, \"resource_path\": \"banner/1\", \"link_name\": \"http://a/\", \"link_type\": 3}, {\"banner_id\": 2, \"resource_path\": \"banner/2\", \"link_name\": \"http://b/\", \"link_type\": 3}]}");
			Reply("home/news_list", "{\"news_list\": [{\"news_id\": 1, \"caption\": \"Spring\", \"update_at\": \"2018-04-01\"}, {\"news_id\": 2, \"caption\": \"Cards\", \"update_at\": \"2018-04-02\"}]}");
			Reply("home/news_info", "{\"message\": \"Details\"}");
			Start<MenuTop>(MenuType.MenuTop);
			// The two bonus_list entries give two login bonus items.
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<LoginBonusItem>().Length == 2, 600));
			Tap("stopButton", () => Shows("n1"));
			Tap("popupOk", () => Shows("n2"));
			Tap("popupOk", () => Object.FindObjectsOfType<MenuNewsListBoard>().Length == 2);
			Tap("newsListBoardPrefab(Clone)#2", () => Object.FindObjectOfType<MenuNewsInfo>() != null);
			Assert.Contains("Details", Player.Screen.Texts());
			Tap("popupOk", () => Object.FindObjectOfType<MenuNewsInfo>() == null);

			MenuBanner banner = Object.FindObjectOfType<MenuBanner>();
			int shown = (int)Get(banner, "currentBannerIdx");
			Player.Screen.Click("arrowRButton");
			// With two banners the right arrow toggles 0 and 1.
			Assert.Equal(1 - shown, Get(banner, "currentBannerIdx"));
			var log = new List<string>();
			// The URL opening is observed through the "OpenURL: " log message it produces.
			Application.LogCallback opened = (text, trace, type) => log.Add(text);
			Application.logMessageReceived += opened;
			Tap("bannerButton");
			Application.logMessageReceived -= opened;
			Assert.Contains("OpenURL: " + new[] { "http://a/", "http://b/" }[1 - shown], log);
		}

		[Fact]
		public void ThePresentBoxReceivesOneThenAllWithAFailureAndStopsAtItsLastPage()
		{
			// present_count 3 with show_count 2 gives two pages.
			Reply("present/list", "{\"show_count\": 2, \"present_count\": 3, \"present_list\": [{\"present_id\": 1, \"present_name\": \"Points\", \"item_type\": 4, \"item_id\": \"1\", \"item_count\": 100, \"create_at\": \"2018-04-01 12:00:00\"}, {\"present_id\": 2, \"present_name\": \"Drinks\", \"item_type\": 1, \"item_id\": \"1\", \"item_count\": 5, \"create_at\": \"2018-04-02 12:00:00\"}]}");
			Reply("present/get", "{\"present_data\": {\"present_name\": \"Drinks\", \"item_id\": \"1\", \"item_type\": 1, \"item_count\": 5}}");
			Reply("present/get_all", "{\"present_data\": {\"get_item_count\": 2, \"failed_item_count\": 1}}");
			Start<MenuTop>(MenuType.MenuTop);
			Tap("presentButton", () => Object.FindObjectsOfType<PresentListItem>().Length == 2);
			Tap("pageRightButton");
			Button next = (Button)Get(Object.FindObjectOfType<PresentBoxPopUpController>(), "pageRightButton");
			// After one step right, the next-page button is disabled on the last page.
			Assert.False(next.enabled);
			Tap("receiveButton#2", () => Object.FindObjectOfType<PresentBoxDetailPopUpController>() != null);
			Assert.Equal("Drinks", ((Text)Get(Object.FindObjectOfType<PresentBoxDetailPopUpController>(), "itemName")).text);
			Tap("popupOk", () => Object.FindObjectOfType<PresentBoxDetailPopUpController>() == null);
			// get_all reports 2 received and 1 failed. The failure message is formatted with the
			// received count.
			Tap("receiveGetAllData", () => Shows(string.Format(TextManager.Get(TextType.Present.GetAllFailedMessage), 2)));
		}
	}
}
