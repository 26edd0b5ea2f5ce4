using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Rule sheets (BaseRuleController), as the friend screen opens its shipped rules on a first visit.</summary>
	public class RuleJobTests : ScreenFixture
	{
		static void Tap()
		{
			Input.PressMouseButton(0, Vector3.zero);
			EngineLoop.Step();
			Input.ReleaseMouseButton(0);
			EngineLoop.Run(2);
		}

		[Fact]
		public void TapsPageThroughTheRulesThenTheCloseButtonClosesThem()
		{
			UserDataLoader.SaveData.IsReadFriendRule = false;
			Friend friend = Open<Friend>(MenuType.Friend, f => {
				Player.Placeholders.Set(f, "tabButtons", Buttons(f, "tab", 5));
				BaseRuleController rule = new GameObject("rule").AddComponent<BaseRuleController>();
				Player.Placeholders.Fill(rule.gameObject);
				Player.Placeholders.Set(rule, "pageSprites", Enumerable.Range(0, 3).Select(i => Sprite.Create(null, new Rect(), Vector2.zero)).ToArray());
				Player.Placeholders.Set(f, "rulePrefab", rule);
			});
			Click((Button)Get(friend, "helpButton"));
			BaseRuleController shown = null;
			Assert.True(EngineLoop.RunUntil(() => (shown = (BaseRuleController)Get(friend, "ruleController")) != null && (bool)Get(shown, "isOpened"), 600));
			Assert.Equal("MenuRule.Friend1", ((Text)Get(shown, "ruleText")).text);
			Tap();
			Assert.Equal("MenuRule.Friend2", ((Text)Get(shown, "ruleText")).text);
			Tap();
			Assert.True(((Button)Get(shown, "closeButton")).gameObject.activeSelf);
			Assert.False(((Image)Get(shown, "arrow")).gameObject.activeSelf);
			Click((Button)Get(shown, "closeButton"));
			Assert.True(EngineLoop.RunUntil(() => Get(friend, "ruleController") == null, 600));
			Assert.True(UserDataLoader.SaveData.IsReadFriendRule);
		}
	}
}
