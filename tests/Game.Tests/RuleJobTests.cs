using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Rule sheets (BaseRuleController), as the friend screen opens its shipped rules on a first visit.</summary>
	public class RuleJobTests : ScreenFixture
	{
		[Fact]
		public void TapsPageThroughTheRulesThenTheCloseButtonClosesThem()
		{
			Start<MenuTop>(MenuType.MenuTop);
			// A cleared flag makes the friend screen open its rules first.
			UserDataLoader.SaveData.IsReadFriendRule = false;
			Tap("friendButton", () => Object.FindObjectOfType<BaseRuleController>() != null);
			Assert.Equal("MenuRule.Friend1", TextOf("ruleText"));
			Do("tap");
			Assert.Equal("MenuRule.Friend2", TextOf("ruleText"));
			Do("tap");
			BaseRuleController shown = Object.FindObjectOfType<BaseRuleController>();
			// On the last page the close button shows in place of the page arrow.
			Assert.True(((Button)Get(shown, "closeButton")).gameObject.activeSelf);
			Assert.False(((Image)Get(shown, "arrow")).gameObject.activeSelf);
			Tap("closeButton", () => Object.FindObjectOfType<BaseRuleController>() == null);
			// Only closing the sheet marks the rules as read.
			Assert.True(UserDataLoader.SaveData.IsReadFriendRule);
		}
	}
}
