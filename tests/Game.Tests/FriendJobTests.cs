using System.Linq;
using UnityEngine;
using Xunit;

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
	}
}
