using System;
using System.Linq;
using Scenario;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VELBEVEX.Network;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// Scenario lists through NetworkManager against the server stand-in; a story read from the
	/// player's chapter list with the shipped script.
	/// </summary>
	public class ScenarioJobTests : ScreenFixture, IDisposable
	{
		public ScenarioJobTests()
		{
			// ScenarioListApi keeps lists cached, so release them here and in Dispose. Otherwise
			// one test's list would serve the next.
			ScenarioListApi.Release();
		}

		public new void Dispose()
		{
			ScenarioListApi.Release();
			base.Dispose();
		}

		void Serve(string api, string json)
		{
			Reply("scenario/" + api, json);
		}

		/// <summary>
		/// Turns a callback call into a result. An error callback fails the test, and the wait is
		/// capped at 3000 frames.
		/// </summary>
		static T Get<T>(Action<Action<T>, Action<NetworkError>> call)
		{
			T result = default(T);
			bool done = false;
			call(d => { result = d; done = true; }, e => { Assert.Fail(e.ErrorMessage); });
			Assert.True(EngineLoop.RunUntil(() => done, 3000));
			return result;
		}

		static void Click(string name)
		{
			// A "#n" suffix picks among clones of the same name. The wait matches the bare name
			// and needs an enabled button before the click.
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<Button>().Any(b => b.name == name.Split('#')[0] && b.enabled), 600), name);
			Player.Screen.Click(name);
		}

		static GameObject[] NewMarks()
		{
			// Inactive marks are included, so a hidden mark reads as false instead of going
			// missing.
			return Object.FindObjectOfType<ScenarioMainListItem>().GetComponentsInChildren<Image>(true).Where(i => i.name == "newImage").Select(i => i.gameObject).ToArray();
		}

		[Fact]
		public void AnUnreadStoryIsReadLineByLineToItsEndThenRewardedAndListedAsRead()
		{
			// Replace fills {0}, because the JSON's braces rule out string.Format. Of status codes
			// 1, 0 and 2, only the first shows a new mark.
			string chapter = "{\"scenario_list\": [{\"chapter_id\": 1, \"corner_id\": 1, \"corner_volume_id\": 1, \"story_list\": [{\"story_id\": 1, \"status_code\": {0}}, {\"story_id\": 2, \"status_code\": 0}, {\"story_id\": 3, \"status_code\": 2}]}]}";
			Serve("main_list", chapter.Replace("{0}", "1"));
			Serve("main_play", "{\"reward_list\": [{\"item_name\": \"Ticket\", \"item_count\": 1}]}");
			SceneManager.SceneBuilder = Player.SceneList.Build;
			Menu.NextMenu = MenuType.ScenarioMainList;
			SceneManager.LoadScene("Menu");
			Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == MenuType.ScenarioMainList && !Menu.IsBusy, 1200), Menu.CurMenuType + " " + Menu.IsChanging + Player.Screen.Tree());
			Assert.Equal(new[] { true, false, false }, NewMarks().Select(m => m.activeSelf));

			// The list served after reading must already hold the read status, so it goes in
			// before the click.
			Serve("main_list", chapter.Replace("{0}", "0"));
			Click("readButton");
			ScenarioManager manager = null;
			// The script's sounds and voice are downloads, which take real time.
			Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return (manager = Object.FindObjectOfType<ScenarioManager>()) != null && manager.CurrentState == ScenarioManager.State.Message; }, 3000));
			Assert.Contains("It is the first day.", Player.Screen.Texts());
			int shown = 0;
			// At most 20 taps, so a story that never ends fails the test instead of looping
			// forever.
			while (manager.CurrentState != ScenarioManager.State.End && shown++ < 20)
			{
				Click("nextButton");
				EngineLoop.Run(20);
			}
			// CommandProgress stops at the last command's index, Count - 1.
			Assert.Equal(ScenarioAssetLoader.Script.CommandList.Count - 1, manager.CommandProgress);
			Assert.True(EngineLoop.RunUntil(() => Player.Screen.Texts().Contains("itemNameText: Ticket"), 600));
			Click("popupOk");
			Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == MenuType.ScenarioMainList && !Menu.IsBusy && Object.FindObjectOfType<ScenarioMainListItem>(), 1200));
			Assert.Equal(new[] { false, false, false }, NewMarks().Select(m => m.activeSelf));
		}

		[Fact]
		public void ACornerThatFailsToLoadEndsTheCornerListWithAnError()
		{
			// The second corner cannot load. The expected result is an active error popup, not a
			// partial list.
			Serve("main_list", "{\"scenario_list\": [{\"chapter_id\": 1, \"corner_id\": 1, \"story_list\": []}, {\"chapter_id\": 2, \"corner_id\": 999, \"story_list\": []}]}");
			SceneManager.SceneBuilder = Player.SceneList.Build;
			Menu.NextMenu = MenuType.ScenarioTop;
			SceneManager.LoadScene("Menu");
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<PopupWindow>().Any(w => w.IsActive), 1200), Player.Screen.Texts());
		}

		/// <summary>The event list from the scene list, then the first event's stories.</summary>
		private void OpenTheFirstEventsStories()
		{
			SceneManager.SceneBuilder = Player.SceneList.Build;
			Menu.NextMenu = MenuType.ScenarioEventList;
			SceneManager.LoadScene("Menu");
			Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == MenuType.ScenarioEventList && !Menu.IsBusy, 1200));
			Click("baseItem(Clone)");
			Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == MenuType.ScenarioEventStoryList && !Menu.IsBusy, 1200));
		}

		[Fact]
		public void ALockedEventStoryWithTooFewItemsOffersTheShop()
		{
			// One item held against three needed, so the shortage message names 3.
			Serve("event_list", "{\"scenario_count\": 1, \"show_count\": 3, \"possession_unlock_item_count\": 1, \"scenario_list\": [{\"chapter_id\": 1, \"story_list\": [{\"story_id\": 1}, {\"story_id\": 2, \"status_code\": 2, \"need_unlock_item_count\": 3}]}]}");
			OpenTheFirstEventsStories();
			Click("readButton#2");
			Assert.Contains("attentionText: " + string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.ScenarioUnlock.NumShortageMessage), 3), Player.Screen.Texts());
			Click("transit");
			Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == MenuType.Shop, 1200));
		}

		[Fact]
		public void AfterAnUnlockTheNextLockedStoryOffersOnlyTheItemsLeft()
		{
			// Five items held. Unlocking story 2 costs three, and the reply leaves two. Story 3
			// also needs three, so it must show the shortage.
			Serve("event_list", "{\"scenario_count\": 1, \"show_count\": 3, \"possession_unlock_item_count\": 5, \"scenario_list\": [{\"chapter_id\": 1, \"story_list\": [{\"story_id\": 1}, {\"story_id\": 2, \"status_code\": 2, \"need_unlock_item_count\": 3}, {\"story_id\": 3, \"status_code\": 2, \"need_unlock_item_count\": 3}]}]}");
			Serve("event_unlock", "{\"possession_item_count\": 2}");
			OpenTheFirstEventsStories();
			Click("readButton#2");
			string done = VELBEVEX.TextManager.Get(VELBEVEX.TextType.ScenarioUnlock.SuccessedMessage);
			// The first OK confirms the unlock and waits for the success text. The second
			// dismisses it.
			Tap("popupOk", () => Shows(done));
			Tap("popupOk", () => !Shows(done));
			Click("readButton#3");
			Assert.Contains("haveText: " + string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.ScenarioUnlock.HaveNum), 2), Player.Screen.Texts());
			Assert.Contains("attentionText: " + string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.ScenarioUnlock.NumShortageMessage), 3), Player.Screen.Texts());
		}

		[Fact]
		public void TheMainListIsCachedUntilReleased()
		{
			Serve("main_list", "{\"scenario_list\": [{\"chapter_id\": 1, \"story_list\": [{\"story_id\": 2, \"status_code\": 1}]}]}");
			var first = Get<NwDataScenarioMainList.OutParameter>(ScenarioListApi.GetMainList);
			Assert.Equal(2, first.scenario_list[0].story_list[0].story_id);

			// The reply changes to an empty list. Until the release, the cached object must still
			// come back.
			Serve("main_list", "{\"scenario_list\": []}");
			Assert.Same(first, Get<NwDataScenarioMainList.OutParameter>(ScenarioListApi.GetMainList));
			ScenarioListApi.Release(ScenarioType.Main);
			Assert.Empty(Get<NwDataScenarioMainList.OutParameter>(ScenarioListApi.GetMainList).scenario_list);
		}

		[Fact]
		public void AnEventUnlockPatchesTheCachedPage()
		{
			// Flags start as read, so the final check proves that the unlock marks everything
			// unread.
			SingletonClass<GameData>.Instance.UserData.Set(new UnreadFlags(false, "", false));
			Serve("event_list", "{\"possession_unlock_item_count\": 5, \"scenario_list\": [{\"chapter_id\": 9, \"story_list\": [{\"story_id\": 1}, {\"story_id\": 2, \"need_unlock_item_count\": 3}]}]}");
			Serve("event_unlock", "{\"possession_item_count\": 2}");
			var page = Get<NwDataScenarioEventList.OutParameter>((s, f) => ScenarioListApi.GetEventList(1, s, f));

			bool unlocked = false;
			ScenarioListApi.UnlockEventStory(1, 0, 1, () => unlocked = true, () => Assert.Fail("refresh"));
			Assert.True(EngineLoop.RunUntil(() => unlocked, 3000));
			var story = page.scenario_list[0].story_list[1];
			// The unlocked story needs 0 and gets status 1. The page takes the reply's two items
			// without a new list fetch.
			Assert.Equal((0, 1, 2), (story.need_unlock_item_count, story.status_code, page.possession_unlock_item_count));
			Assert.True(SingletonClass<GameData>.Instance.UserData.UnreadFlags.IsUnreadAll());
		}
	}
}
