using System.Linq;
using UnityEngine.UI;
using Vote;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Vote: reached from a home banner; the pick limit and the pairs that may not be voted together.</summary>
	public class VoteJobTests : ScreenFixture
	{
		VoteToggleFunctionManager manager;
		VoteToggleFunction[] toggles;

		/// <summary>The vote screen from the scene list on a vote of that pick count and NG entries, its rule page closed.</summary>
		void Open(int picks, string ng)
		{
			// The start and end times surround the present, so the vote is open. Five vote items
			// are held.
			Reply("vote/info", "{\"vote_set_id\": 1, \"vote_list\": [{\"asset_id\": 1, \"select_unit_count\": " + picks + ", \"start_time\": \"2000-01-01 00:00:00\", \"end_time\": \"2099-12-31 23:59:00\", \"open_type\": 1, \"vote_item_data\": {\"item_id\": 5, \"possession_item_count\": 5}, \"decided_unit_list\": [" + ng + "]}]}");
			// The vote id is set before the screen starts.
			VoteController.VoteId = 1;
			Start<VoteController>(MenuType.Vote);
			// The rule page shown on opening must be closed before the toggles are tapped.
			Tap("closeButton");
			manager = Object.FindObjectOfType<VoteToggleFunctionManager>();
			toggles = (VoteToggleFunction[])Get(manager, "toggleFunctions");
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
			// Unit ids are one-based, so the NG pair "1,3" covers toggle index 2 once unit 1 is
			// picked.
			Open(2, "{\"unit_id_list\": \"1,3\", \"description\": \"same unit\"}");
			Tap(0);
			Assert.Equal(1, manager.SelectCounter);
			Assert.Equal(new[] { false, false, true, false, false, false, false }, toggles.Select(Covered));
			Tap(1);
			// The select array always has seven slots, with 0 for an empty slot.
			Assert.Equal(new[] { 1, 2, 0, 0, 0, 0, 0 }, manager.GetSelectIdArray());
			// At the pick limit every unpicked toggle is covered. Unpicking one uncovers them
			// again, except the NG partner.
			Assert.Equal(new[] { false, false, true, true, true, true, true }, toggles.Select(Covered));
			Tap(1);
			Assert.Equal(1, manager.SelectCounter);
			Assert.Equal(new[] { false, false, true, false, false, false, false }, toggles.Select(Covered));
		}

		[Fact]
		public void WithOnePickTheNgIdsAreCoveredAtOnce()
		{
			// With only one pick, each single-id NG entry is covered before anything is chosen.
			Open(1, "{\"unit_id_list\": \"2\"}, {\"unit_id_list\": \"4\"}");
			Assert.Equal(new[] { false, true, false, true, false, false, false }, toggles.Select(Covered));
			Tap(0);
			Assert.Equal(1, manager.GetSelectIdArray()[0]);
		}

		[Fact]
		public void AVoteFromTheHomeBannerRefusesAnNgPairCastsThreePointsAndShowsHistoryAndResult()
		{
			Reply("home/index", "{\"event_banner_list\": [{\"banner_id\": 1, \"resource_path\": \"banner/vote.png\", \"link_name\": \"1\", \"link_type\": 7}]}");
			Reply("vote/info", "{\"vote_set_id\": 1, \"vote_list\": ["
				+ "{\"asset_id\": 1, \"select_unit_count\": 2, \"start_time\": \"2000-01-01 00:00:00\", \"end_time\": \"2099-12-31 23:59:00\", \"open_type\": 1, \"vote_item_data\": {\"item_id\": 5, \"possession_item_count\": 5},"
				+ " \"decided_unit_list\": [{\"unit_id_list\": \"1,2\", \"description\": \"same unit\", \"is_show\": true}]},"
				+ "{\"asset_id\": 2, \"select_unit_count\": 2, \"start_time\": \"2026-11-01 00:00:00\", \"end_time\": \"2026-11-30 23:59:00\", \"open_type\": 3, \"vote_item_data\": {\"item_id\": 5, \"possession_item_count\": 5}}]}");
			Reply("vote/cast", "{\"item_id\": 5, \"vote_item_count\": 2}");
			Reply("vote/history", "{\"vote_history_list\": [{\"unit_id_list\": \"1,3\", \"vote_count\": 3}, {\"unit_id_list\": \"2,4\", \"vote_count\": 1}]}");
			Reply("vote/result", "{\"vote_result_list\": [{\"unit_id_list\": \"1,3\", \"vote_count\": 1200}, {\"unit_id_list\": \"2,4\", \"vote_count\": 800}, {\"unit_id_list\": \"5,6\", \"vote_count\": 300}]}");
			Start<MenuTop>(MenuType.MenuTop);
			Tap("bannerButton");
			Assert.Equal(MenuType.Vote, Menu.CurMenuType);
			Tap("closeButton");
			VoteToggleFunctionManager picks = Object.FindObjectOfType<VoteToggleFunctionManager>();
			Tap("button#2");
			// The second pick is half of the NG pair "1,2". Its reason appears, and the counter
			// stays at 1.
			Tap("button#3");
			Assert.Equal("same unit", TextOf("detailText"));
			Assert.Equal(1, picks.SelectCounter);
			Tap("popupOk");
			Tap("button#4");
			// Two plus taps raise the vote from 1 to 3 points. The reply's 2 is the count left of
			// the 5 held.
			Tap("voteArrawPlusButton");
			Tap("voteArrawPlusButton");
			Tap("voteButton");
			Assert.Equal("3", TextOf("text"));
			Tap("popupOk");
			Assert.Equal("2", TextOf("havePointNum"));
			Tap("popupOk");
			Tap("voteSituationButton");
			Assert.Equal(new[] { "3", "1" }, Object.FindObjectsOfType<Text>().Where(t => t.name == "votePointText").Select(t => t.text));
			Tap("popupOk");
			Tap("selectionUnitListButton");
			Assert.Equal("same unit", TextOf("reasonText"));
			Tap("popupOk");
			Tap("rightArrowButton");
			Tap("bannerButton");
			// The result shows counts with a thousands separator: 1200 becomes "1,200".
			Assert.Equal(new[] { "1,200", "800", "300" }, Object.FindObjectsOfType<Text>().Where(t => t.name == "votePointText").Select(t => t.text));
		}
	}
}
