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
			Reply("friend/list", "{\"friend_list\": [{\"user_code\": \"A1\", \"user_name\": \"Aoi\", \"user_level\": 3}, {\"user_code\": \"B2\", \"user_name\": \"Beni\", \"is_greeting\": true}], \"show_count\": 2, \"friend_count\": 2}");
			Friend friend = Open<Friend>(MenuType.Friend, f => Player.Placeholders.Set(f, "tabButtons", Buttons(f, "tab", 5)));
			Transform list = (Transform)Get(Get(friend, "viewController"), "listTarget");
			Assert.Equal(2, list.childCount);
			Assert.Equal(Friend.TabKind.List, (Friend.TabKind)Get(friend, "selectTab"));
		}

		[Fact]
		public void TheSearchNameIsCutToTheNicknameLimitAndARefusedNameKeepsThePreviousOne()
		{
			Button[] tabs = null;
			Friend friend = Open<Friend>(MenuType.Friend, f => Player.Placeholders.Set(f, "tabButtons", tabs = Buttons(f, "tab", 5)));
			Click(tabs[(int)Friend.TabKind.Search]);
			InputField name = (InputField)Get(Get(friend, "searchController"), "inputNameField");
			name.text = "\uFF28\uFF41\uFF4E\uFF41\uFF4B\uFF4F\uFF39\uFF41\uFF4D\uFF41\uFF44\uFF41";
			Assert.Equal("\uFF28\uFF41\uFF4E\uFF41\uFF4B\uFF4F\uFF39\uFF41\uFF4D\uFF41", name.text);
			name.text = "Hanako";
			Assert.Equal("\uFF28\uFF41\uFF4E\uFF41\uFF4B\uFF4F\uFF39\uFF41\uFF4D\uFF41", name.text);
		}

		/// <summary>The popup open on top, its message; closing it with its button.</summary>
		static string CloseTopPopup()
		{
			PopupWindow window = null;
			Assert.True(EngineLoop.RunUntil(() => (window = Object.FindObjectsOfType<PopupWindow>().FirstOrDefault(w => w.IsActive && !w.IsAnime)) != null, 120));
			string message = window.DetailText.text;
			Click(((PopupWindow.ButtonData[])Get(window, "buttonDatas"))[0].Button);
			Assert.True(EngineLoop.RunUntil(() => !window.IsActive, 120));
			EngineLoop.Run(2);
			return message;
		}

		[Fact]
		public void RequestAndApprovalLimitsShowTheirMessagesAndACancelledRequestIsRemoved()
		{
			UserDataLoader.SaveData.IsReadFriendRule = true;
			Open<Friend>(MenuType.Friend, f => Player.Placeholders.Set(f, "tabButtons", Buttons(f, "tab", 5)));
			bool succeeded = false;
			FriendPopup.PopupRequestStatus((int)FriendPopup.RequestStatusCode.Succeed, "Aoi", () => succeeded = true);
			Assert.True(succeeded);
			FriendPopup.PopupRequestStatus((int)FriendPopup.RequestStatusCode.TargetApprovalMax, "Aoi");
			Assert.Equal(string.Format(TextManager.Get(TextType.FriendException.TargetApprovalMax), "Aoi"), CloseTopPopup());
			FriendPopup.PopupRequestStatus((int)FriendPopup.RequestStatusCode.MyFriendsMax, "Aoi");
			Assert.Equal(TextManager.Get(TextType.FriendException.FriendMax), CloseTopPopup());
			bool? removed = null;
			FriendPopup.PopupApprovalStatus((int)FriendPopup.ApprovalStatusCode.RequestUserFriendsMax, "Aoi", null, r => removed = r);
			Assert.Equal(string.Format(TextManager.Get(TextType.FriendException.RequestUserFriendsMax), "Aoi"), CloseTopPopup());
			Assert.False(removed);
			FriendPopup.PopupApprovalStatus((int)FriendPopup.ApprovalStatusCode.UserNone, "Aoi", null, r => removed = r);
			Assert.Equal(string.Format(TextManager.Get(TextType.FriendException.AlreadyNoApproval), "Aoi"), CloseTopPopup());
			Assert.True(removed);
		}
	}
}
