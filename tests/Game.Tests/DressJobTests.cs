/*
 * Drives the dress battle screens end to end against canned server replies. The constructor loads
 * the user through the login controller and sets the event and deck replies that every test
 * shares. Each test then starts the dress top and taps through the history, the reward exchange or
 * a battle. Flick and Battle are shared helpers: Flick passes the deck edit and drags the cards,
 * and Battle builds the reply that the flick's battle request receives. Each wait is bounded, so a
 * screen that never reaches the expected state fails an assertion instead of hanging.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Dress battle: its top with the history, the exchange, the deck edit's flick to the battle, through the player's scene list.</summary>
	public class DressJobTests : ScreenFixture
	{
		/// <summary>A battle with two of five left, the user's four cards in a dress deck.</summary>
		public DressJobTests()
		{
			// The event reply reports two of five battles left and a theme with two clothing
			// styles; its start and end times are what the top's term text is built from.
			Reply("dress/info", "{\"dress_battle_id\": 1, \"open_type\": 1, \"dress_point\": 300, \"start_date\": \"2020-04-01 12:00:00\", \"end_date\": \"2020-04-15 20:59:00\", \"remind_battle_count\": 2, \"max_battle_count\": 5, \"dress_theme_data\": {\"theme\": \"Picnic\", \"clothing_style1_id\": 1, \"clothing_style2_id\": 5}}");
			// The user owns four cards, one in each of categories 2, 4, 5 and 1, and these are the
			// cards the dress deck below refers to.
			Reply("title/get_user", "{\"user_data\": {\"nick_name\": \"Hanako\", \"oshimen_id\": 1, \"home_illust_list\": [{\"idol_id\": 1, \"illust_card_id\": \"\"}]}, \"card_list\": [{\"card_id\": \"c2\", \"category\": 2, \"pile_count\": 1}, {\"card_id\": \"c3\", \"category\": 4, \"pile_count\": 1}, {\"card_id\": \"c5\", \"category\": 5, \"pile_count\": 1}, {\"card_id\": \"c4\", \"category\": 1, \"pile_count\": 1}]}");
			bool done = false;
			SingletonMonoBehaviour<LoginController>.Instance.GetUserInfo(() => done = true);
			// Login must finish before any test starts a screen; the callback sets done, and the
			// bounded wait fails the constructor if the callback never runs.
			Assert.True(EngineLoop.RunUntil(() => done, 1200));
			// The deck lists the same four cards in category order 1, 2, 4, 5.
			Reply("dress/deck_info", "{\"main_deck_id\": 1, \"deck_list\": [{\"deck_id\": 1, \"card_id_list\": \"c4,c2,c3,c5\"}]}");
		}

		[Fact]
		public void TheDressTopShowsTheThemeAndItsHistoryListsTheRows()
		{
			// The reply has two history rows, the second with the user's score below the
			// opponent's, so rows with both outcomes are built.
			Reply("dress/battle_history", "{\"history_list\": [{\"battle_result_rank\": 1, \"my_score\": 5200, \"opponent_data\": {\"name\": \"Aoi\", \"chara_id\": 2, \"score\": 4100}}, {\"battle_result_rank\": 4, \"my_score\": 3000, \"opponent_data\": {\"name\": \"Beni\", \"chara_id\": 3, \"score\": 3900}}]}");
			Dress.DressTop top = Start<Dress.DressTop>(MenuType.DressTop);
			Assert.Equal("Picnic", ((Text)Get(top, "themeTitleText")).text);
			// The term shows the start day without its time and the end day with hour and minute,
			// in slash form joined by a wave dash.
			Assert.Equal("2020/04/01〜2020/04/15 20:59", TextOf("termText"));
			// The tap waits until both history rows exist.
			Tap("historyButton", () => Object.FindObjectsOfType<DressBattleHistoryList>().Length == 2);
			// Texts returns the screen's texts as one string of name and text pairs, so this finds
			// the second row's opponent name.
			Assert.Contains("opNameText: Beni", Player.Screen.Texts());
		}

		[Fact]
		public void AnAffordableItemIsExchangedAndTheOtherShowsItsPointShortage()
		{
			// With 300 points, the first item's cost of 100 is affordable and the second's cost of
			// 500 is not, so only the second row should show the shortage alert.
			Reply("dress/reward_info", "{\"dress_point_count\": 300, \"show_count\": 10, \"item_count\": 2, \"reward_item_list\": [{\"reward_shop_item_id\": 1, \"need_dress_point\": 100, \"item_name\": \"Drink\", \"item_type\": 1, \"item_id\": \"1\", \"have_count\": 2, \"limit_count\": 5}, {\"reward_shop_item_id\": 2, \"need_dress_point\": 500, \"item_name\": \"Ribbon\", \"item_type\": 1, \"item_id\": \"8\", \"limit_count\": 1}]}");
			Reply("dress/reward_exchange", "{\"user_data\": {}}");
			Start<Dress.DressTop>(MenuType.DressTop);
			Tap("exchangeButton", () => Menu.CurMenuType == MenuType.DressExchange && !Menu.IsBusy);
			Text[] alerts = Object.FindObjectsOfType<Dress.DressExchangeList>().Select(row => (Text)Get(row, "alertText")).ToArray();
			// An alert that is inactive in the hierarchy counts as empty, so the expected pair is
			// no alert for the first row and the shortage text for the second.
			Assert.Equal(new[] { "", TextManager.Get(TextType.Dress.ExchangePtShortage) }, alerts.Select(a => a.gameObject.activeInHierarchy ? a.text : ""));
			// The tapped button opens the exchange confirm; its OK then sends reward_exchange, and
			// a reply with empty user data is enough to reach the complete popup.
			Tap("button", () => Object.FindObjectOfType<ExchangeConfirm>() != null);
			Tap("popupOk", () => Object.FindObjectOfType<ExchangeComplete>() != null);
		}

		/// <summary>The deck edit's decision, then the flick of the cards upwards.</summary>
		static void Flick()
		{
			Start<Dress.DressTop>(MenuType.DressTop);
			Tap("startButton", () => Menu.CurMenuType == MenuType.DressDeckEdit && !Menu.IsBusy);
			Tap("decisionBtn");
			// The drag goes from y 300 to y 600 at the same x, with two loop steps after the press
			// and after the move so each input is handled before the release.
			Player.Screen.Press(new Vector2(320, 300));
			EngineLoop.Run(2);
			Player.Screen.Move(new Vector2(320, 600));
			EngineLoop.Run(2);
			Player.Screen.Release();
		}

		/// <summary>The battle's reply: the user wins, both units in the same four cards; the series effect of that id.</summary>
		static string Battle(int seriesCompAnimeId)
		{
			// Both units share this card list and a style bonus of 300, so the two sides differ
			// only in names, characters and points.
			string unit = "\"deck_card_list\": [{\"card_id\": \"c4\", \"category\": 1, \"costume_id\": 4}, {\"card_id\": \"c2\", \"category\": 2, \"costume_id\": 1}, {\"card_id\": \"c3\", \"category\": 4, \"costume_id\": 2}, {\"card_id\": \"c5\", \"category\": 5, \"costume_id\": 3}], \"style1_match_bonus\": 300";
			// The user's total of 5200 beats the opponent's 4100; only the series effect id varies
			// between callers.
			return "{\"style1_id\": 1, \"battle_result_id\": 2, \"get_coord_point\": 120, \"series_comp_anime_id\": " + seriesCompAnimeId + ", \"unit_info_list\": [{\"total_battle_point\": 5200, \"default_battle_point\": 4900, \"user_data\": {\"user_name\": \"Hanako\", \"model_chara_id\": 1}, " + unit + "}, {\"total_battle_point\": 4100, \"default_battle_point\": 3800, \"user_data\": {\"user_name\": \"Aoi\", \"model_chara_id\": 2}, " + unit + "}]}";
		}

		[Fact]
		public void TheFlickFightsTheBattleOnItsStageToTheResultAndBackToTheDressTop()
		{
			Reply("dress/battle", Battle(0));
			Flick();
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Stage.LiveStageMain>() != null && Object.FindObjectOfType<Dress.DressBattle>() != null, 1200));
			Dress.Dress2DUIController ui = Object.FindObjectOfType<Dress.Dress2DUIController>();
			// The 2D UI must reflect the battle before the test waits for the menu to return to
			// the top.
			Assert.True(EngineLoop.RunUntil(() => ui.IsReflected, 3000));
			// If the wait fails, the screen's texts are the failure message, showing where the
			// flow stopped.
			Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == MenuType.DressTop && !Menu.IsBusy, 3000), Player.Screen.Texts());
		}

		[Fact]
		public void ABattleWhoseSeriesEffectFailsToLoadStillEndsAtTheDressTop()
		{
			Reply("dress/battle", Battle(9));
			Flick();
			// This bound is twice the other battle test's, because a single wait covers the whole
			// battle and the failed effect load.
			Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == MenuType.DressTop && !Menu.IsBusy, 6000), Player.Screen.Texts());
		}

		[Fact]
		public void TheFlickSendsTheBattleAndItsServerErrorShowsTheMessageAndGoesBackToTheTop()
		{
			Reply("dress/battle", "{\"error\": {\"code\": 100001, \"message\": \"The battle has ended.\"}}");
			Flick();
			// The popup's detail text only has to end with the server's message, so any prefix the
			// popup adds is allowed.
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<PopupWindow>().Any(w => w.IsActive && w.DetailText.text.EndsWith("The battle has ended.")), 1200), Player.Screen.Texts());
			// The popup's OK leads back to an idle dress top rather than to the deck edit.
			Tap("popupOk", () => Menu.CurMenuType == MenuType.DressTop && !Menu.IsBusy);
		}
	}
}
