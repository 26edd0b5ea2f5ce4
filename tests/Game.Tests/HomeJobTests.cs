/*
 * Tests the home banner carousel against canned replies. Its arrow moves the shown index with
 * wrap-around, and a tap follows the shown banner's link type and name into the menu. Links that
 * match no screen or hold no number leave the menu unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Home banners: the carousel's index wrap and the link dispatch into the menu.</summary>
	public class HomeJobTests : ScreenFixture
	{
		[Fact]
		public void TheArrowsWrapAroundAndATapFollowsTheShownBannersLink()
		{
			// There are three banners, and the third links to type 5 with name 1.
			Reply("home/index", "{\"event_banner_list\": [{\"banner_id\": 1, \"link_name\": \"Shop\", \"link_type\": 1}, {\"banner_id\": 2, \"link_name\": \"12\", \"link_type\": 7}, {\"banner_id\": 3, \"link_name\": \"1\", \"link_type\": 5}]}");
			Reply("live/event_info", "{\"event_data\": {\"event_id\": 1, \"event_type\": 2, \"open_type\": 1}}");
			MenuBanner banner = Start<MenuTop>(MenuType.MenuTop).GetComponentInChildren<MenuBanner>();
			Tap("arrowLButton");
			// From the first banner, the left arrow wraps to the last index, 2.
			Assert.Equal(2, Get(banner, "currentBannerIdx"));
			Tap("bannerButton", () => Menu.CurMenuType == MenuType.EventLiveTop);
			// The third banner's link name becomes the selected event id.
			Assert.Equal(1, EventLiveTopController.SelectEventId);
		}

		[Fact]
		public void ANewsBannerOpensItsNewsAndTheNewsLinkOpensOnce()
		{
			Reply("home/index", "{\"event_banner_list\": [{\"banner_id\": 4, \"link_name\": \"9\", \"link_type\": 4}]}");
			Reply("home/news_info", "{\"caption\": \"Sale\", \"message\": \"Details\", \"link_name\": \"http://n/\"}");
			Start<MenuTop>(MenuType.MenuTop);
			Tap("bannerButton", () => Object.FindObjectOfType<MenuNewsInfo>() != null);
			var log = new List<string>();
			Application.LogCallback opened = (text, trace, type) => log.Add(text);
			Application.logMessageReceived += opened;
			// Closing the news popup opens its link, and the log records that open.
			Tap("popupNo", () => Object.FindObjectOfType<MenuNewsInfo>() == null);
			Application.logMessageReceived -= opened;
			// The link must be opened exactly once.
			Assert.Single(log.Where(text => text == "OpenURL: http://n/"));
		}

		[Fact]
		public void ALinkThatNamesNoScreenOrNoNumberChangesNothing()
		{
			Start<MenuTop>(MenuType.MenuTop);
			MenuBanner.ClickBanner(1, MenuBanner.ActionType.ChangeScene, "NoSuchScreen");
			MenuBanner.ClickBanner(1, MenuBanner.ActionType.VotePage, "x");
			MenuBanner.ClickBanner(1, MenuBanner.ActionType.EventLive, "");
			EngineLoop.Run(2);
			// None of the three calls starts a menu change.
			Assert.False(Menu.IsChanging);
		}
	}
}
