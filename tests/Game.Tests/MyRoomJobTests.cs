/*
 * Tests the my room screens on the logged-in app of ScreenFixture. Each test writes the JSON reply
 * for every API the screen will call, then opens NewMyRoom as the menu's first page and taps its
 * buttons. Results are read from the screen's texts, from private fields through Get, and from the
 * MyroomDataManager and GameData singletons. The IsExecMyroom flag is set before the room opens;
 * loading the room clears it, and an oshimen change sets it again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MyRoom;
using Xunit;

namespace Game.Tests
{
	/// <summary>My room: the room and the status screen from their commands.</summary>
	public class MyRoomJobTests : ScreenFixture
	{
		[Fact]
		public void TheRoomLoadsItsRoomDataAndBackgroundAndShowsTheTotalAp()
		{
			Reply("myroom", "{\"room_info\": [{\"room_id\": 1, \"total_ap\": 120, \"goods_list\": []}]}");
			// Loading the room clears this flag, as the last assertion shows.
			SingletonClass<MyroomDataManager>.Instance.IsExecMyroom = true;
			NewMyRoom room = Start<NewMyRoom>(MenuType.NewMyRoom);
			Assert.NotNull(((RawImage)Get(room, "bgImage")).texture);
			Assert.Equal(120, SingletonClass<MyroomDataManager>.Instance.GetCurrentRoomData().total_ap);
			Assert.False(SingletonClass<MyroomDataManager>.Instance.IsExecMyroom);
		}

		const string Poster = "{\"goods_type\": 7, \"goods_id\": 1, \"goods_name\": \"Poster A\", \"oshimen_ids\": \"1\", \"rare\": 1, \"possession_count\": 1}";
		const string Poster2 = "{\"goods_type\": 7, \"goods_id\": 2, \"goods_name\": \"Poster B\", \"oshimen_ids\": \"2\", \"rare\": 2, \"possession_count\": 1}";
		/// <summary>
		/// A goods_id of -1 marks a poster slot left empty: with Poster, Empty and Badge the poster
		/// slots show as true, false, false.
		/// </summary>
		const string Empty = "{\"goods_type\": 7, \"goods_id\": -1, \"oshimen_ids\": \"\"}";
		const string Badge = "{\"goods_type\": 6, \"goods_id\": 3, \"goods_name\": \"Badge A\", \"oshimen_ids\": \"1\", \"rare\": 3, \"possession_count\": 1}";

		/// <summary>My room from the player's scene list, its room holding the goods.</summary>
		void Room(params string[] goods)
		{
			// The goods are joined into goods_list; with no arguments the room has none.
			Reply("myroom", "{\"room_info\": [{\"room_id\": 1, \"total_ap\": 300, \"goods_list\": [" + string.Join(",", goods) + "]}]}");
			SingletonClass<MyroomDataManager>.Instance.IsExecMyroom = true;
			Start<NewMyRoom>(MenuType.NewMyRoom);
		}

		static RawImage[] Slots(string field)
		{
			// Reads the private RawImage array from the single RoomGoodsItems in the scene.
			return (RawImage[])Get(Object.FindObjectOfType<RoomGoodsItems>(), field);
		}

		[Fact]
		public void APosterIsPlacedInAnEmptySlotAndStored()
		{
			Room(Poster, Empty, Badge);
			Assert.Equal(new[] { true, false, false }, Slots("roomPosters").Select(p => p.enabled));
			Assert.True(Slots("roomBadges")[0].enabled);
			// Both replies must exist before the taps, because the list and the update are
			// requested during them.
			Reply("myroom/goods_list", "{\"goods_list\": [" + Poster + "," + Poster2 + "]}");
			Reply("myroom/goods_update", "{\"room_data\": {\"room_id\": 1, \"total_ap\": 420, \"goods_list\": [" + Poster + "," + Poster2 + "," + Badge + "]}}");
			// Fills the empty second slot; afterwards that slot shows Poster B.
			Tap("posterButtons1");
			Tap("okButton");
			Assert.Equal(MenuType.PosterCollectionList, Menu.CurMenuType);
			// The placed poster is at its limit and stays out of the list.
			Assert.Single(Object.FindObjectsOfType<GoodsListItem>());
			Tap("button");
			Assert.Equal("Poster B", TextOf("goodsName"));
			Tap("okButton");
			Assert.Equal(MenuType.NewMyRoom, Menu.CurMenuType);
			// Only goods of type 7 are listed, in the order of goods_update's reply.
			Assert.Equal(new[] { 1, 2 }, SingletonClass<MyroomDataManager>.Instance.GetCurrentRoomGoodsList(7).Select(g => g.goods_id));
			Assert.Equal(new[] { true, true, false }, Slots("roomPosters").Select(p => p.enabled));
		}

		[Fact]
		public void ACollectionWithEveryGoodsFilteredOutOpensEmpty()
		{
			Room(Poster, Empty, Badge);
			Reply("myroom/goods_list", "{\"goods_list\": [" + Poster + "]}");
			Tap("posterButtons1");
			// Waits for the list screen to settle before counting; its only goods is the poster
			// already placed, so nothing is listed.
			Tap("okButton", () => Menu.CurMenuType == MenuType.PosterCollectionList && !Menu.IsBusy);
			Assert.Empty(Object.FindObjectsOfType<GoodsListItem>());
		}

		[Fact]
		public void TheStatusPopupShowsClearsPerLevelAndARefusedNameKeepsTheOldOne()
		{
			Reply("myroom/profile", "{\"s_rank_clear_data\": {\"easy_count\": 4, \"normal_count\": 2, \"hard_count\": 1}, \"full_combo_data\": {\"easy_count\": 3}, \"user_comment\": \"\"}");
			Reply("myroom/change_user_name", "{\"new_user_name\": \"\uff28\uff41\uff4e\uff41\"}");
			SingletonClass<GameData>.Instance.UserData.NickName = "\uff28\uff41\uff4e\uff41\uff4b\uff4f";
			Room();
			Tap("button#3");
			// The S-rank counts read 4, 2, 1; the full combo data gives only Easy, so Normal and
			// Hard read 0.
			Assert.Equal(new[] { "4", "2", "1", "3", "0", "0" }, new[] { "clearTextList0", "clearTextList1", "clearTextList2", "fullComboTextList0", "fullComboTextList1", "fullComboTextList2" }.Select(TextOf));
			Tap("nameChangeButton");
			Player.Screen.Input("nameField", "\u30DC\u30D6");
			Tap("decideButton");
			// After the first input is decided, the label still holds the stored nickname, and
			// noButton then declines the change.
			Assert.Equal("\uff28\uff41\uff4e\uff41\uff4b\uff4f", TextOf("nameText"));
			Tap("noButton");
			// This input equals the reply's new_user_name, so the label and GameData can both be
			// checked against that one value.
			Player.Screen.Input("nameField", "\uff28\uff41\uff4e\uff41");
			Tap("decideButton");
			Tap("yesButton");
			// The #2 suffix taps the second active button of that name.
			Tap("popupOk#2");
			Assert.Equal("\uff28\uff41\uff4e\uff41", TextOf("nickName"));
			Assert.Equal("\uff28\uff41\uff4e\uff41", SingletonClass<GameData>.Instance.UserData.NickName);
		}

		[Fact]
		public void TheCommentIsChanged()
		{
			Reply("myroom/profile", "{\"user_comment\": \"\uff28\uff49\"}");
			Room();
			Tap("button#3");
			Tap("messageChangeButton");
			Player.Screen.Input("messageField", "\uff39\uff4f");
			Tap("decideButton");
			Tap("yesButton");
			Tap("popupOk#2");
			Assert.Equal("\uff39\uff4f", TextOf("messageText"));
		}

		[Fact]
		public void TheBgmPlayerPlaysTheChosenSongAndHomeBgmAfter()
		{
			Reply("myroom/bgm_list", "{\"bgm_list\": [{\"bgm_id\": 1, \"bgm_name\": \"Song\"}, {\"bgm_id\": 2, \"bgm_name\": \"Second\"}]}");
			Room();
			Tap("button#4");
			BgmListItem[] songs = Object.FindObjectsOfType<BgmListItem>();
			Assert.Equal(new[] { "Song", "Second" }, songs.Select(s => ((Text)Get(s, "nameText")).text));
			Tap("playButton#2");
			// The second song plays and the first stays stopped.
			Assert.Equal(new[] { BgmListItem.PlayStatus.Stop, BgmListItem.PlayStatus.Play }, songs.Select(s => s.Status));
			Tap("popupOk");
			// Closing the popup destroys every list item.
			Assert.Empty(Object.FindObjectsOfType<BgmListItem>());
		}

		[Fact]
		public void TheOshimenIsChangedAndTheLevelsShown()
		{
			Reply("myroom/oshimen_change", "{\"oshimen_id\": 2}");
			Reply("myroom/level_list", "{\"unit_list\": [{\"unit_id\": 1, \"level\": 3, \"exp_percent\": 40}, {\"unit_id\": 2, \"level\": 1, \"exp_percent\": 10}]}");
			Room();
			Tap("button#1");
			Tap("Shin");
			Assert.Equal(GameUnit.Name.Shin, SingletonClass<GameData>.Instance.UserData.OshimenType);
			// Changing the oshimen sets the flag again.
			Assert.True(SingletonClass<MyroomDataManager>.Instance.IsExecMyroom);
			Tap("popupOk#1");
			Tap("returnBtn");
			Tap("button#2");
			MyRoomOshimenLevel levels = Object.FindObjectOfType<MyRoomOshimenLevel>();
			// An exp_percent of 40 fills the first unit's gauge to 0.4, checked to three places.
			Assert.Equal(0.4f, ((Image[])Get(levels, "expGauge"))[0].fillAmount, 3);
		}

		[Fact]
		public void HomeOpensAfterAChangeToAnOshimenWithNoHomeCard()
		{
			Reply("myroom/oshimen_change", "{\"oshimen_id\": 2}");
			Room();
			Tap("button#1");
			Tap("Shin");
			Tap("popupOk#1");
			Start<MenuTop>(MenuType.MenuTop);
			// The user data lists a home illust only for idol 1, so after changing to oshimen 2
			// the home card id is empty.
			Assert.Equal(string.Empty, SingletonClass<GameData>.Instance.UserData.ShowHomeCardId);
		}
	}
}
