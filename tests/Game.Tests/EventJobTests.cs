using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Event top and rankings: the event's reply, its assets from the shipped event bundle, the ranking lists.</summary>
	public class EventJobTests : ScreenFixture
	{
		public EventJobTests()
		{
			// The selected event is static and is set for every test, so each top opens event 1.
			EventLiveTopController.SelectEventId = 1;
		}

		[Fact]
		public void TheEventTopShowsTheEventsRankAndNextReward()
		{
			// 1200 points lie between the 1000 and 1500 rewards, so "b" is the next one. A ranking
			// of 0 gives the no-rank text, filled with need_ranking_event_point (50).
			Reply("live/event_info", "{\"user_data\": {\"live_ticket\": 3}, \"event_data\": {\"event_id\": 1, \"event_type\": 2, \"open_type\": 1, \"event_point\": 1200, \"ranking\": 0, \"need_ranking_event_point\": 50, \"is_use_live_ticket\": true, \"point_reward_list\": [{\"event_point\": 1000, \"item_name\": \"a\"}, {\"event_point\": 1500, \"item_name\": \"b\"}]}}");
			EventLiveTopController top = Start<EventLiveTopController>(MenuType.EventLiveTop);
			Assert.Equal("b", ((Text)Get(top, "nextRewardName")).text);
			Assert.Equal(EventLiveTopController.OpenType.Opened, EventLiveTopController.OpenStatus);
			Assert.True(((Button)Get(top, "moveLive")).enabled);
			Assert.Equal(8f, ((HorizontalOrVerticalLayoutGroup)Get(top, "eventBoardUILayout")).spacing);
			Assert.Equal(string.Format(TextManager.Get(TextType.EventRanking.NoRankIn), 50), Get(top, "rankString"));

			Reply("live/event_ranking_info", "{\"event_ranking_data\": {\"ranking\": 0, \"user_ranking_info_list\": [{\"user_code\": \"A1\", \"ranking\": 1}, {\"user_code\": \"B2\", \"ranking\": 2}]}}");
			Tap("detailButton", () => Menu.CurMenuType == MenuType.EventRanking && !Menu.IsBusy);
			EventRanking ranking = Object.FindObjectOfType<EventRanking>();
			Assert.Equal(2, ((Transform)Get(ranking, "listTarget")).childCount);
			Assert.Equal(string.Format(TextManager.Get(TextType.EventRanking.NoRankIn), 50), ((Text)Get(ranking, "myNoRankText")).text);
		}

		[Fact]
		public void AnEventWithoutDedicateCardsOrSpecialAwardsShowsItsTopWithoutThoseButtons()
		{
			// The shipped resources are copied so one rule file can be replaced without touching
			// the originals.
			string shipped = Resources.RootPath, root = Path.Combine(folder, "Resources");
			foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(root, Path.GetRelativePath(shipped, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			// The rule data only names eventRule, so the top is expected to hide the dedicate-card
			// and special-award buttons.
			File.WriteAllText(Path.Combine(root, "event/event_001/EventRuleData.json"), "{\"m_Script\": \"EventRuleData\", \"eventRule\": \"event/event_001/EventRule\"}");
			Resources.RootPath = root;
			try
			{
				Reply("live/event_info", "{\"event_data\": {\"event_id\": 1, \"event_type\": 1, \"open_type\": 1}}");
				EventLiveTopController top = Start<EventLiveTopController>(MenuType.EventLiveTop);
				Assert.False(((Button)Get(top, "dedicateCardsButton")).gameObject.activeSelf);
				Assert.False(((Button)Get(top, "specialAwardsButton")).gameObject.activeSelf);
			}
			finally
			{
				// The root is reset in finally, so a failed assert does not leave later tests
				// reading the copy.
				Resources.RootPath = null;
			}
		}

		[Fact]
		public void TheRankingsShowTheirRowsAndBorderListAndTheScoreRankingItsRewards()
		{
			Reply("live/event_info", "{\"event_data\": {\"event_id\": 1, \"event_type\": 2, \"open_type\": 1, \"event_point\": 1200, \"has_score_ranking\": true, \"point_reward_list\": []}}");
			Reply("live/event_ranking_info", "{\"event_ranking_data\": {\"ranking\": 3, \"user_ranking_info_list\": [{\"user_name\": \"Aoi\", \"ranking\": 1, \"illust_card_id\": \"\"}, {\"user_name\": \"Beni\", \"ranking\": 2}, {\"user_name\": \"Hanako\", \"ranking\": 3, \"is_my_account\": true}]}, \"ranking_border_data\": {\"border_player_info_list\": [{\"user_name\": \"Dai\", \"ranking\": 100}, {\"user_name\": \"Emi\", \"ranking\": 1000}]}}");
			string level = "\"score_ranking_data\": {\"score\": 80000, \"ranking\": 12, \"user_ranking_info_list\": [{\"user_name\": \"Aoi\", \"ranking\": 1}]}, \"ranking_border_data\": {\"border_player_info_list\": []}";
			Reply("live/event_score_ranking_info", "{\"score_ranking_list\": [{\"music_name\": \"Song\", \"level_type\": 2, " + level + "}, {\"level_type\": 3, " + level + "}]}");
			Reply("live/event_score_ranking_reward", "{\"score_reward_list\": [{\"level_type\": 2, \"ranking_reward_list\": [{\"start_ranking\": 1, \"end_ranking\": 10, \"reward_list\": [{\"item_name\": \"Trophy\", \"item_type\": 1, \"item_id\": \"5\"}]}, {\"start_ranking\": 11, \"end_ranking\": 100, \"reward_list\": [{\"item_name\": \"Medal\", \"item_type\": 1, \"item_id\": \"6\"}]}]}]}");
			Start<EventLiveTopController>(MenuType.EventLiveTop);
			Tap("detailButton", () => Menu.CurMenuType == MenuType.EventRanking && !Menu.IsBusy);
			// There are three rows, one per user in the ranking reply. The border popup adds two
			// more, making five.
			Assert.Equal(3, Object.FindObjectsOfType<RankingList>().Length);
			Tap("borderButton", () => Object.FindObjectsOfType<RankingList>().Length == 5);
			Tap("popupOk");
			Tap("returnBtn", () => Menu.CurMenuType == MenuType.EventLiveTop && !Menu.IsBusy);
			Tap("scoreRankingButton", () => Menu.CurMenuType == MenuType.EventScoreRanking && !Menu.IsBusy);
			// Level type 2 has two reward bands, ranks 1 to 10 and 11 to 100.
			Tap("rewardButton", () => Object.FindObjectsOfType<RankingRewardGroup>().Length == 2);
			Assert.Contains("rewardItemName: Medal", Player.Screen.Texts());
			// Every icon on screen must have its image assigned.
			Assert.All(Object.FindObjectsOfType<Icon.IconBoard>(), icon => Assert.NotNull(Get(icon, "iconImage")));
		}

		[Fact]
		public void TheBoostRateListCostsRatePercentOfTheTicketsAndGreysOutRowsBeyondTheTickets()
		{
			Reply("live/event_info", "{\"event_data\": {\"event_id\": 1, \"event_type\": 2, \"open_type\": 1, \"is_use_live_ticket\": true}}");
			// The rates are percents of 20 tickets: 20, 30 and 50. Only 50 is more than the 40
			// held, so the third row is greyed out.
			Reply("live/list", "{\"user_data\": {\"live_ticket\": 40, \"event_boost_second\": 600}, \"music_list\": [{\"music_id\": 1, \"music_type\": 2, \"play_mode\": 1, \"genre\": 1, \"brand\": 1, \"level_list\": [{\"master_id\": 7, \"level_type\": 1, \"level\": 1, \"use_live_ticket\": 20, \"boost_rates\": \"100,150,250\", \"event_point_icon_list\": [{\"item_id\": \"0\"}]}]}]}");
			Start<EventLiveTopController>(MenuType.EventLiveTop);
			Tap("moveLive", () => Menu.CurMenuType == MenuType.LiveSelect && !Menu.IsBusy);
			Tap("decisionBtn", () => Object.FindObjectsOfType<StaminaRateList>().Length == 3);
			Assert.Equal(new[] { true, true, false }, Object.FindObjectsOfType<StaminaRateList>().Select(r => r.GetComponent<Button>().interactable));
			// The second row is the 150 rate, and choosing it stores that rate in the live play
			// data.
			Tap("listItem(Clone)#2", () => LivePlayData.SaveData.StaminaRate == 150);
		}
	}
}
