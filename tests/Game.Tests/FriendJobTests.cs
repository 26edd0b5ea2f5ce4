/*
 * Exercises the friend screens against canned replies: the list, approval and search tabs, the
 * common confirm and result popups, paging, the friend room and the goods room. Tests reach
 * private fields through Get and wait on a condition after each tap, so every step checks the
 * state the screen reached. Rows is a single reply that holds the list, approval and search keys,
 * so one string serves each of those requests. Popup and CloseTopPopup wait for a specific popup,
 * and SearchEmisId repeats the id search that two tests need.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Friends (MenuType.Friend): the list tab, requests and approvals.</summary>
	public class FriendJobTests : ScreenFixture
	{
		[Fact]
		public void TheFriendScreenOpensOnTheListTabWithTheServersFriends()
		{
			// The reply has two friends, the second with a greeting flag and no level, so a row is
			// built for each shape.
			Reply("friend/list", "{\"friend_list\": [{\"user_code\": \"A1\", \"user_name\": \"Aoi\", \"user_level\": 3}, {\"user_code\": \"B2\", \"user_name\": \"Beni\", \"is_greeting\": true}], \"show_count\": 2, \"friend_count\": 2}");
			Friend friend = Start<Friend>(MenuType.Friend);
			// The list's rows are the children of the view controller's list target.
			Transform list = (Transform)Get(Get(friend, "viewController"), "listTarget");
			Assert.Equal(2, list.childCount);
			// The screen opens on the list tab.
			Assert.Equal(Friend.TabKind.List, (Friend.TabKind)Get(friend, "selectTab"));
		}

		[Fact]
		public void TheSearchNameIsCutToTheNicknameLimitAndARefusedNameKeepsThePreviousOne()
		{
			Friend friend = Start<Friend>(MenuType.Friend);
			Tap("SearchTab");
			InputField name = (InputField)Get(Get(friend, "searchController"), "inputNameField");
			// Twelve characters are assigned, and the field keeps only the first ten.
			name.text = "\uFF28\uFF41\uFF4E\uFF41\uFF4B\uFF4F\uFF39\uFF41\uFF4D\uFF41\uFF44\uFF41";
			Assert.Equal("\uFF28\uFF41\uFF4E\uFF41\uFF4B\uFF4F\uFF39\uFF41\uFF4D\uFF41", name.text);
			// The field refuses this three-character value and keeps the ten characters it already
			// held.
			name.text = "\u306F\u306A\u3053";
			Assert.Equal("\uFF28\uFF41\uFF4E\uFF41\uFF4B\uFF4F\uFF39\uFF41\uFF4D\uFF41", name.text);
		}

		/// <summary>The popup open on top, its message; closing it with its button.</summary>
		static string CloseTopPopup()
		{
			PopupWindow window = null;
			// Waits for an active popup that is no longer animating; the assignment inside the
			// condition keeps the found window for the steps below.
			Assert.True(EngineLoop.RunUntil(() => (window = Object.FindObjectsOfType<PopupWindow>().FirstOrDefault(w => w.IsActive && !w.IsAnime)) != null, 120));
			string message = window.DetailText.text;
			// The popup's first button closes it.
			Click(((PopupWindow.ButtonData[])Get(window, "buttonDatas"))[0].Button);
			Assert.True(EngineLoop.RunUntil(() => !window.IsActive, 120));
			// Two more loop steps run after the popup goes inactive, before the caller opens the
			// next popup.
			EngineLoop.Run(2);
			return message;
		}

		[Fact]
		public void RequestAndApprovalLimitsShowTheirMessagesAndACancelledRequestIsRemoved()
		{
			Start<Friend>(MenuType.Friend);
			bool succeeded = false;
			// A success shows no popup: the callback has already run when the call returns, with
			// no loop step in between.
			FriendPopup.PopupRequestStatus((int)FriendPopup.RequestStatusCode.Succeed, "Aoi", () => succeeded = true);
			Assert.True(succeeded);
			FriendPopup.PopupRequestStatus((int)FriendPopup.RequestStatusCode.TargetApprovalMax, "Aoi");
			// The target-side limit formats the user's name into its message.
			Assert.Equal(string.Format(TextManager.Get(TextType.FriendException.TargetApprovalMax), "Aoi"), CloseTopPopup());
			FriendPopup.PopupRequestStatus((int)FriendPopup.RequestStatusCode.MyFriendsMax, "Aoi");
			// The user's own friend limit uses a message without the name.
			Assert.Equal(TextManager.Get(TextType.FriendException.FriendMax), CloseTopPopup());
			bool? removed = null;
			// The last argument receives whether the approval row is to be removed, and it is set
			// by the time the popup has closed.
			FriendPopup.PopupApprovalStatus((int)FriendPopup.ApprovalStatusCode.RequestUserFriendsMax, "Aoi", null, r => removed = r);
			Assert.Equal(string.Format(TextManager.Get(TextType.FriendException.RequestUserFriendsMax), "Aoi"), CloseTopPopup());
			// When the requester has reached their friend limit, the row stays.
			Assert.False(removed);
			FriendPopup.PopupApprovalStatus((int)FriendPopup.ApprovalStatusCode.UserNone, "Aoi", null, r => removed = r);
			Assert.Equal(string.Format(TextManager.Get(TextType.FriendException.AlreadyNoApproval), "Aoi"), CloseTopPopup());
			// When the requester no longer exists, the message says there is no approval and the
			// row is removed.
			Assert.True(removed);
		}

		/// <summary>
		/// One reply holds friend, approval and search lists of two users each, so friend/list,
		/// friend/approval_list and friend/search each read their own keys from it; the friend list
		/// shows 20 per page and has a remain count of 8.
		/// </summary>
		const string Rows = "{\"friend_list\": [{\"user_code\": \"100000000002\", \"user_name\": \"Aoi\", \"user_level\": 3, \"oshimen_id\": 1}, {\"user_code\": \"100000000003\", \"user_name\": \"Beni\", \"oshimen_id\": 2}], \"show_count\": 20, \"friend_count\": 2, \"remain_count\": 8,"
			+ " \"approval_list\": [{\"user_code\": \"100000000004\", \"user_name\": \"Chika\", \"oshimen_id\": 1}, {\"user_code\": \"100000000005\", \"user_name\": \"Dai\", \"oshimen_id\": 2}], \"approval_count\": 2,"
			+ " \"search_user_list\": [{\"user_code\": \"100000000006\", \"user_name\": \"Emi\", \"oshimen_id\": 1}, {\"user_code\": \"100000000007\", \"user_name\": \"Fumi\", \"oshimen_id\": 2}], \"hit_user_count\": 2}";

		/// <summary>The common popup showing the message about the user, with the button (decideButton for a confirm, closeButton for a result).</summary>
		static Func<bool> Popup(TextType.Friend message, string user, string button)
		{
			// The message matches only when the user's name, wrapped in size 36 tags, is formatted
			// into the message text; the named button must also be active, which tells a confirm
			// popup from a result popup.
			return () => Object.FindObjectsOfType<FriendCommonPopup>().Any(p => ((Text)Get(p, "messageText")).text == string.Format(TextManager.Get(message), "<size=36>" + user + "</size>") && ((Button)Get(p, button)).gameObject.activeInHierarchy);
		}

		/// <summary>The search tab's search by Emi's id, until the reply's two rows are listed.</summary>
		static void SearchEmisId()
		{
			Tap("SearchTab");
			((InputField)Get(Object.FindObjectOfType<FriendSearchController>(), "inputIdField")).text = "100000000006";
			// The reply lists two rows whatever id was typed, so the wait counts rows instead of
			// checking which user was found.
			Tap("searchIdButton", () => Object.FindObjectsOfType<FriendRequestListItem>().Length == 2);
		}

		[Fact]
		public void AFriendIsGreetedAndDeletedAndARequestIsApproved()
		{
			// The friend list and the approval list both read from Rows.
			foreach (string api in new[] { "friend/list", "friend/approval_list" })
			{
				Reply(api, Rows);
			}
			Reply("friend/greeting", "{\"get_fan_club_point\": 10}");
			Reply("friend/approval", "{\"status_code\": 1}");
			Start<Friend>(MenuType.Friend);
			// After the greeting, the first greeting button turns non-interactable.
			Tap("greetingButton", () => !Object.FindObjectsOfType<Button>().First(b => b.name == "greetingButton").interactable);
			// The #2 name picks the second row's remove button, which belongs to the second friend
			// in Rows.
			Tap("removeButton#2", Popup(TextType.Friend.FriendDeleteConfirm, "Beni", "decideButton"));
			Tap("decideButton", Popup(TextType.Friend.FriendDeleteFinished, "Beni", "closeButton"));
			Tap("closeButton", () => Object.FindObjectOfType<FriendCommonPopup>() == null);
			// The approval tab lists the two approval rows from Rows.
			Tap("ApprovalTab", () => Object.FindObjectsOfType<FriendApprovalListItem>().Length == 2);
			Tap("acceptButton#2", Popup(TextType.Friend.ApprovalConfirm, "Dai", "decideButton"));
			Tap("decideButton", Popup(TextType.Friend.ApprovalFinished, "Dai", "closeButton"));
		}

		[Fact]
		public void RemovingTheLastFriendOfAPageStepsBackAndTheNextRemovalStaysOnThatPage()
		{
			const string Aoi = "{\"user_code\": \"100000000002\", \"user_name\": \"Aoi\", \"oshimen_id\": 1}", Beni = "{\"user_code\": \"100000000003\", \"user_name\": \"Beni\", \"oshimen_id\": 2}";
			// Three friends at two per page: page one holds two and page two holds one.
			Reply("friend/list", "{\"friend_list\": [" + Aoi + ", " + Beni + "], \"show_count\": 2, \"friend_count\": 3}");
			Friend friend = Start<Friend>(MenuType.Friend);
			Reply("friend/list", "{\"friend_list\": [{\"user_code\": \"100000000004\", \"user_name\": \"Chika\", \"oshimen_id\": 1}], \"show_count\": 2, \"friend_count\": 3}");
			// The next page's reply holds only the third friend.
			Tap("nextButton", () => Object.FindObjectsOfType<FriendViewListItem>().Length == 1);
			// Before the delete, the list reply drops to two friends, and both fit on page one.
			Reply("friend/list", "{\"friend_list\": [" + Aoi + ", " + Beni + "], \"show_count\": 2, \"friend_count\": 2}");
			Tap("removeButton", Popup(TextType.Friend.FriendDeleteConfirm, "Chika", "decideButton"));
			Tap("decideButton", Popup(TextType.Friend.FriendDeleteFinished, "Chika", "closeButton"));
			// With page two empty after the delete, the list steps back and shows two rows again.
			Tap("closeButton", () => Object.FindObjectsOfType<FriendViewListItem>().Length == 2);
			// The second removal leaves one friend, still on the first page.
			Reply("friend/list", "{\"friend_list\": [" + Aoi + "], \"show_count\": 2, \"friend_count\": 1}");
			Tap("removeButton#2", Popup(TextType.Friend.FriendDeleteConfirm, "Beni", "decideButton"));
			Tap("decideButton", Popup(TextType.Friend.FriendDeleteFinished, "Beni", "closeButton"));
			Tap("closeButton", () => Object.FindObjectsOfType<FriendViewListItem>().Length == 1);
			// The page index is still 0, so the second removal did not step back below the first
			// page.
			Assert.Equal(0, Get(friend, "currentPageIndex"));
		}

		[Fact]
		public void UsersAreFoundByIdAndByName()
		{
			// The search reply's two users are listed for both the id search and the name search.
			Reply("friend/search", Rows);
			Start<Friend>(MenuType.Friend);
			Tap("SearchTab");
			FriendSearchController search = Object.FindObjectOfType<FriendSearchController>();
			((InputField)Get(search, "inputIdField")).text = "100000000006";
			Tap("searchIdButton", () => Object.FindObjectsOfType<FriendRequestListItem>().Length == 2);
			// Confirming the popup that appears empties the listed rows before the name search.
			Tap("popupOk", () => Object.FindObjectsOfType<FriendRequestListItem>().Length == 0);
			((InputField)Get(search, "inputNameField")).text = "\uFF25\uFF4D\uFF49";
			// The name search lists the same two rows from the reply.
			Tap("searchNameButton", () => Object.FindObjectsOfType<FriendRequestListItem>().Length == 2);
		}

		[Fact]
		public void AFoundUserWithoutGreetingsLeftGetsTheRequestAndAnEmptiedSearchStillReopensTheScreen()
		{
			Reply("friend/search", Rows);
			// The found user's room reply has status code 4 and a remain count of 0.
			Reply("friend/room", "{\"user_name\": \"Emi\", \"status_code\": 4, \"remain_count\": 0, \"oshimen_id\": 1, \"deck_card_list\": [{\"card_id\": \"4\", \"category\": 1, \"genre\": 1}, {\"card_id\": \"1\", \"category\": 2, \"genre\": 1}, {\"card_id\": \"2\", \"category\": 4, \"genre\": 2}, {\"card_id\": \"3\", \"category\": 5, \"genre\": 3}], \"room_info\": [{\"goods_list\": []}]}");
			Reply("friend/request", "{\"status_code\": 1}");
			Start<Friend>(MenuType.Friend);
			SearchEmisId();
			Tap("transitButton", () => Menu.CurMenuType == MenuType.FriendRoom && !Menu.IsBusy);
			// The room's variable button offers a friend request to the found user.
			Tap("variableButton", Popup(TextType.Friend.RequestConfirm, "Emi", "decideButton"));
			Tap("decideButton", Popup(TextType.Friend.RequestFinished, "Emi", "closeButton"));
			// No greeting-limit message appears after the request, even though the remain count is
			// 0.
			Assert.False(Shows(TextManager.Get(TextType.FriendException.LimitGreetCount)));
			Tap("closeButton", () => Object.FindObjectOfType<FriendCommonPopup>() == null);
			// The search reply is emptied before returning, and the friend screen must still open.
			Reply("friend/search", "{\"search_user_list\": []}");
			Tap("returnBtn", () => Menu.CurMenuType == MenuType.Friend && !Menu.IsBusy);
		}

		[Fact]
		public void ANewSearchAfterLeavingTheListOnItsSecondPageStartsOnTheFirstPage()
		{
			// Three hits at two per page give two pages of search results.
			Reply("friend/search", "{\"search_user_list\": [{\"user_code\": \"100000000006\", \"user_name\": \"Emi\", \"oshimen_id\": 1}, {\"user_code\": \"100000000007\", \"user_name\": \"Fumi\", \"oshimen_id\": 2}], \"hit_user_count\": 3, \"show_count\": 2}");
			Reply("friend/room", "{\"user_name\": \"Emi\", \"status_code\": 4, \"oshimen_id\": 1, \"deck_card_list\": [{\"card_id\": \"4\", \"category\": 1, \"genre\": 1}, {\"card_id\": \"1\", \"category\": 2, \"genre\": 1}, {\"card_id\": \"2\", \"category\": 4, \"genre\": 2}, {\"card_id\": \"3\", \"category\": 5, \"genre\": 3}], \"room_info\": [{\"goods_list\": []}]}");
			Start<Friend>(MenuType.Friend);
			SearchEmisId();
			// The search list moves to its second page, index 1.
			Tap("nextButton", () => (int)Get(Object.FindObjectOfType<FriendSearchList>(), "currentPageIndex") == 1);
			Tap("transitButton", () => Menu.CurMenuType == MenuType.FriendRoom && !Menu.IsBusy);
			Tap("homeButton", () => Menu.CurMenuType == MenuType.MenuTop && !Menu.IsBusy);
			Tap("friendButton", () => Menu.CurMenuType == MenuType.Friend && !Menu.IsBusy);
			SearchEmisId();
			// After leaving for the room and home and coming back, the new search starts on page
			// index 0.
			Assert.Equal(0, Get(Object.FindObjectOfType<FriendSearchList>(), "currentPageIndex"));
		}

		[Fact]
		public void AFriendsRoomShowsTheirDeckAndOpensTheirGoodsRoom()
		{
			Reply("friend/list", Rows);
			// The friend's room has status code 1, a four-card deck and two goods.
			Reply("friend/room", "{\"user_name\": \"Aoi\", \"status_code\": 1, \"oshimen_id\": 1, \"deck_card_list\": [{\"card_id\": \"4\", \"category\": 1, \"genre\": 1}, {\"card_id\": \"1\", \"category\": 2, \"genre\": 1}, {\"card_id\": \"2\", \"category\": 4, \"genre\": 2}, {\"card_id\": \"3\", \"category\": 5, \"genre\": 3}],"
				+ " \"room_info\": [{\"goods_list\": [{\"goods_type\": 1, \"goods_id\": 1}, {\"goods_type\": 2, \"goods_id\": 2}]}]}");
			Start<Friend>(MenuType.Friend);
			Tap("visitButton", () => Menu.CurMenuType == MenuType.FriendRoom && !Menu.IsBusy);
			// Each of the four deck cards gets one card icon.
			Assert.Equal(4, Object.FindObjectOfType<DeckSettingController>().GetComponentsInChildren<CardIconController>().Length);
			Tap("roomButton", () => Menu.CurMenuType == MenuType.FriendGoodsRoom && !Menu.IsBusy);
		}

		[Fact]
		public void AnEmptyGoodsSlotBeforeAPlacedPosterLeavesOnlyThatSlotBlank()
		{
			Reply("friend/list", Rows);
			// There are two poster slots of goods type 7: the first with id -1 and the second with
			// id 1.
			Reply("friend/room", "{\"user_name\": \"Aoi\", \"status_code\": 1, \"oshimen_id\": 1, \"deck_card_list\": [{\"card_id\": \"4\", \"category\": 1, \"genre\": 1}, {\"card_id\": \"1\", \"category\": 2, \"genre\": 1}, {\"card_id\": \"2\", \"category\": 4, \"genre\": 2}, {\"card_id\": \"3\", \"category\": 5, \"genre\": 3}], \"room_info\": [{\"goods_list\": [{\"goods_type\": 7, \"goods_id\": -1}, {\"goods_type\": 7, \"goods_id\": 1}]}]}");
			// The poster image array is sized to two for this test so that both slots exist.
			Player.Placeholders.ArraySizes["FriendGoodsRoom.posterImages"] = 2;
			try
			{
				Start<Friend>(MenuType.Friend);
				Tap("visitButton", () => Menu.CurMenuType == MenuType.FriendRoom && !Menu.IsBusy);
				Tap("roomButton", () => Menu.CurMenuType == MenuType.FriendGoodsRoom && !Menu.IsBusy);
				RawImage[] posters = (RawImage[])Get(Object.FindObjectOfType<FriendGoodsRoom>(), "posterImages");
				// Only the first slot, with id -1, is disabled, and the poster after it is still
				// shown.
				Assert.Equal(new[] { false, true }, posters.Select(p => p.enabled));
			}
			finally
			{
				// The size is removed in finally, so later tests get the default size even if this
				// one fails.
				Player.Placeholders.ArraySizes.Remove("FriendGoodsRoom.posterImages");
			}
		}
	}
}
