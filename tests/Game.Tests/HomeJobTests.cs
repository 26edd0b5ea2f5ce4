using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Home banners: the carousel's index wrap and the link dispatch into the menu.</summary>
	public class HomeJobTests : ScreenFixture
	{
		readonly List<string> loaded = new List<string>();
		readonly MenuBanner banner;

		public HomeJobTests()
		{
			Reply("friend/list", "{}");
			Open<Friend>(MenuType.Friend, f => Player.Placeholders.Set(f, "tabButtons", Buttons(f, "tab", 5)));
			SceneManager.SceneBuilder = loaded.Add;
			GameObject root = new GameObject("banner");
			root.SetActive(false);
			banner = root.AddComponent<MenuBanner>();
			Player.Placeholders.Fill(root);
			root.SetActive(true);
		}

		[Fact]
		public void TheArrowsWrapAroundAndATapFollowsTheShownBannersLink()
		{
			var links = new[] { "Shop", "12", "3" };
			var types = new[] { MenuBanner.ActionType.ChangeScene, MenuBanner.ActionType.VotePage, MenuBanner.ActionType.EventLive };
			var rows = Enumerable.Range(0, 3).Select(i => new NwDataHome.OutParameter.EventBanner { banner_id = i + 1, resource_path = "", link_name = links[i], link_type = (int)types[i] }).ToArray();
			MenuTop.NwData = new NwDataHome.OutParameter { event_id = 3 };
			bool ready = false;
			var tapped = new List<int>();
			banner.InitBanner(rows, () => ready = true, null, (id, type, link) => { tapped.Add(id); MenuBanner.ClickBanner(id, type, link); Menu.IsChanging = false; });
			Assert.True(EngineLoop.RunUntil(() => ready, 10));

			Click((Button)Get(banner, "arrowLButton"));
			Assert.Equal(2, Get(banner, "currentBannerIdx"));
			Click((Button)Get(banner, "bannerButton"));
			Assert.Equal(3, EventLiveTopController.SelectEventId);
			Click((Button)Get(banner, "arrowRButton"));
			Assert.Equal(0, Get(banner, "currentBannerIdx"));
			Click((Button)Get(banner, "bannerButton"));
			Click((Button)Get(banner, "arrowRButton"));
			Click((Button)Get(banner, "bannerButton"));
			Assert.Equal(new[] { 3, 1, 2 }, tapped);
			Assert.Equal(new[] { "EventLiveTop", "Shop", "Vote" }, loaded);
		}

		[Fact]
		public void ALinkThatNamesNoScreenOrNoNumberChangesNothing()
		{
			MenuBanner.ClickBanner(1, MenuBanner.ActionType.ChangeScene, "NoSuchScreen");
			MenuBanner.ClickBanner(1, MenuBanner.ActionType.VotePage, "x");
			MenuBanner.ClickBanner(1, MenuBanner.ActionType.EventLive, "");
			EngineLoop.Run(2);
			Assert.Empty(loaded);
			Assert.False(Menu.IsChanging);
		}
	}
}
