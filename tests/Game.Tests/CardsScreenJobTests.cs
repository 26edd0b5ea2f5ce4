using System.Linq;
using System.Reflection;
using ItemExchange;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX;
using Xunit;
namespace Game.Tests
{
	/// <summary>Card screens and item exchange, opened as Menu opens them, against the server stand-in.</summary>
	public class CardsScreenJobTests : ScreenFixture
	{
		[Fact]
		public void ExchangeRowsGreyOutByLimitCapOrPointsAndTheConfirmClampsToWhatThePointsBuy()
		{
			// Four rows, one per alert: row 2's limit_count 0 gives LimitMax, row 3 (item type 6,
			// 99 held) gives PossessionMax, and row 4's need of 60 is over the 50 points, so it
			// gives Shortage. Row 1 holds 9998 of item type 2 and stays open.
			Reply("exchange/shop_list", "{\"item_count\": 4, \"show_count\": 10, \"exchange_point_count\": 50, \"exchange_item_list\": ["
				+ "{\"exchange_shop_item_id\": 1, \"item_type\": 2, \"limit_count\": 5, \"need_exchange_point\": 20, \"possession_count\": 9998},"
				+ "{\"exchange_shop_item_id\": 2, \"item_type\": 2, \"limit_count\": 0, \"need_exchange_point\": 20},"
				+ "{\"exchange_shop_item_id\": 3, \"item_type\": 6, \"limit_count\": 5, \"need_exchange_point\": 20, \"possession_count\": 99},"
				+ "{\"exchange_shop_item_id\": 4, \"item_type\": 1, \"limit_count\": 5, \"need_exchange_point\": 60, \"possession_count\": 99}]}");
			// An empty reply is enough for the buy to reach the complete screen.
			Reply("exchange/shop_buy", "{}");
			ItemExchangeShop shop = Start<ItemExchangeShop>(MenuType.ItemExchangeShop);
			var rows = ((Transform)Get(shop, "contentTarget")).GetComponentsInChildren<ItemExchangeShopItemList>();
			// Rows are read in list order, so the flags line up with exchange_shop_item_id 1 to 4.
			Assert.Equal(new[] { false, true, true, true }, rows.Select(r => ((GameObject)Get(r, "alertObj")).activeSelf));
			Assert.Equal(new[] { TextType.ExchangeShop.LimitMax, TextType.ExchangeShop.PossessionMax, TextType.ExchangeShop.Shortage }.Select(t => TextManager.Get(t)), rows.Skip(1).Select(r => ((Text)Get(r, "alertText")).text));

			Click((Button)Get(rows[0], "button"));
			ItemExchangeShopConfirm confirm = Object.FindObjectOfType<ItemExchangeShopConfirm>();
			// One unit, then a ten that would make 11. The count clamps to 2, the most 50 points
			// buy at 20 each (50 / 20 = 2, with 10 left over).
			Click((Button)Get(confirm, "unitsPlusButton"));
			Click((Button)Get(confirm, "tensPlusButton"));
			Assert.Equal(("0", "2"), (((Text)Get(confirm, "tensText")).text, ((Text)Get(confirm, "unitsText")).text));
			// At the clamp the plus button turns off, so no further count can be asked for.
			Assert.False(((Button)Get(confirm, "unitsPlusButton")).interactable);
			Player.Screen.Click("popupOk");
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<ItemExchangeShopComplete>() != null, 3000));
		}

		/// <summary>The user's cards, added as a received card is.</summary>
		static void Cards(params string[] cards)
		{
			// The entries are wrapped in the card-entry reply's own shape, so each field parses as
			// it would from the server.
			foreach (var card in JsonUtility.FromJson<NwDataCardEntry.OutParameter>("{\"get_card_list\": [" + string.Join(",", cards) + "]}").get_card_list)
			{
				SingletonClass<CardDataManager>.Instance.AddValueData(card);
			}
		}

		[Fact]
		public void TheTableListsInThePopupsSortAndFilterAndADetailStoresItsLock()
		{
			// The first order shown is newest create_at first (c3, c2, c1). After sorting by ap
			// and filtering to category 2, c2 (category 4) drops out and c3 (200) comes before c1
			// (300).
			Cards("{\"card_id\": \"c1\", \"category\": 2, \"ap\": 300, \"create_at\": \"2020-01-01 00:00:00\"}",
				"{\"card_id\": \"c2\", \"category\": 4, \"ap\": 100, \"create_at\": \"2020-01-02 00:00:00\"}",
				"{\"card_id\": \"c3\", \"category\": 2, \"ap\": 200, \"create_at\": \"2020-01-03 00:00:00\"}");
			// The lock reply names c3, and the stored lock is expected to come from this reply.
			Reply("card/lock", "{\"lock_card\": {\"card_id\": \"c3\", \"is_lock\": true}}");
			BaseTableController table = Start<BaseTableController>(MenuType.CardTable);
			System.Func<string[]> shown = () => ((System.Collections.Generic.List<CardIconController>)Get(table, "cardIconList")).Select(icon => icon.CardId).ToArray();
			Assert.Equal(new[] { "c3", "c2", "c1" }, shown());
			foreach (string button in new[] { "sortButton", "APRefine", "CategoryFilter", "Category2", "okButton" })
			{
				Do("click " + button);
			}
			Assert.Equal(new[] { "c3", "c1" }, shown());
			// The first card shown after the filter is c3, the card the lock reply names.
			Do("click BaseCard(Clone)");
			Do("click lockButton");
			Assert.True(SingletonClass<CardDataManager>.Instance.GetCardData("c3").Values.IsLock);
		}

		[Fact]
		public void TheTableTurnsToTheNextPageAndBackWhenNothingIsLoading()
		{
			// Thirty-one cards fill more than one page, and the test expects exactly two, so the
			// right arrow is off on page 2.
			Cards(Enumerable.Range(1, 31).Select(i => "{\"card_id\": \"c" + i + "\", \"create_at\": \"2020-01-01 00:00:00\"}").ToArray());
			BaseTableController table = Start<BaseTableController>(MenuType.CardTable);
			Do("click rightButton");
			// A few frames let the page load finish, because the arrows only turn the page while
			// nothing is loading.
			Do("frames 5");
			Assert.Equal(2, Get(table, "currentPageNum"));
			Assert.False(((Button)Get(table, "rightButton")).interactable);
			Do("click leftButton");
			Do("frames 5");
			Assert.Equal(1, Get(table, "currentPageNum"));
		}

		[Fact]
		public void ADeckSaveSendsTheSelectedDeckAndTakesTheServersCards()
		{
			DeckDataManager decks = SingletonClass<DeckDataManager>.Instance;
			foreach (int id in new[] { 1, 2 })
			{
				DeckOverAllData deck = new DeckOverAllData();
				deck.BaseDeckData.Set(id, "", "", "", "");
				decks.DeckDatas.Add(deck);
			}
			// SelectIdx is an index into DeckDatas, so 1 selects the second deck, whose id is 2.
			decks.SelectIdx = 1;
			Reply("card/deck_update", "{\"update_deck_list\": [{\"deck_id\": 2, \"card_id_list\": \"a,t,b,s\"}]}");
			bool saved = false;
			decks.PushDeckUpdate("a", "t", "b", "s", () => saved = true);
			Assert.True(EngineLoop.RunUntil(() => saved, 3000));
			// Only deck 2 takes the server's cards. Deck 1 keeps the empty tops it was built with.
			Assert.Equal(("", "t"), (decks.DeckDatas[0].BaseDeckData.TopsCardId, decks.DeckDatas[1].BaseDeckData.TopsCardId));
		}

		/// <summary>One deck (a1, t1, b1, s1) and a second tops t2 with more appeal; the save replies with t2 in place of t1.</summary>
		private DeckOverAllData ADeckWhoseTopsTheEditSwapsForT2()
		{
			// The categories 1, 2, 4 and 5 match the a, t, b and s slots. t2 has the higher ap
			// (300 against 100).
			Cards("{\"card_id\": \"t1\", \"category\": 2, \"ap\": 100, \"create_at\": \"2020-01-01 00:00:00\"}",
				"{\"card_id\": \"t2\", \"category\": 2, \"ap\": 300, \"create_at\": \"2020-01-02 00:00:00\"}",
				"{\"card_id\": \"b1\", \"category\": 4}", "{\"card_id\": \"s1\", \"category\": 5}", "{\"card_id\": \"a1\", \"category\": 1}");
			DeckOverAllData deck = new DeckOverAllData();
			// The card ids go in Set's slot order: a, t, b, s.
			deck.BaseDeckData.Set(1, "a1", "t1", "b1", "s1");
			SingletonClass<DeckDataManager>.Instance.DeckDatas.Add(deck);
			Reply("card/deck_list", "{\"user_data\": {\"main_deck_id\": 1}}");
			// The save reply puts t2 in the tops slot. The test checks that the deck takes the
			// reply's cards.
			Reply("card/deck_update", "{\"update_deck_list\": [{\"deck_id\": 1, \"card_id_list\": \"a1,t2,b1,s1\"}]}");
			return deck;
		}

		[Fact]
		public void TheDeckEditTakesACardChosenFromTheTableForASlotAndSavesTheDeck()
		{
			DeckOverAllData deck = ADeckWhoseTopsTheEditSwapsForT2();
			Start<DeckEditController>(MenuType.CardDeck);
			// The same click pair runs twice: once in the edit and once in the table that opens
			// for the slot.
			foreach (string command in new[] { "click BaseCard(Clone)#2", "click variableButton", "click BaseCard(Clone)#2", "click variableButton" })
			{
				Do(command);
			}
			// The deck's appeal shown follows the tops taken (ap 100 -> 300).
			Assert.Equal(300, Get(Object.FindObjectsOfType<DeckAPController>().Single(display => display.name == "DeckAp"), "apValue"));
			Assert.Equal(MenuType.CardDeck, Menu.CurMenuType);
			Do("click decisionButton");
			// The candidate list empties once the save has finished, so the wait ends on it.
			Assert.True(EngineLoop.RunUntil(() => SingletonClass<DeckDataManager>.Instance.CandidateCardList.Count == 0, 600));
			Assert.Equal("t2", deck.BaseDeckData.TopsCardId);
		}

		[Fact]
		public void HomeWithAnUnsavedDeckAfterAClosedBackPopupSavesAndGoesHome()
		{
			DeckOverAllData deck = ADeckWhoseTopsTheEditSwapsForT2();
			// Opened from the card menu, so back leads there and home elsewhere.
			Start<CardMenu>(MenuType.CardSelect);
			Menu.Instance.ChangeMenu(MenuType.CardDeck);
			// Taps are only sent once the menu change has finished; a tap during the change could
			// be lost.
			Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == MenuType.CardDeck && !Menu.IsBusy, 3000));
			foreach (string command in new[] { "click BaseCard(Clone)#2", "click variableButton", "click BaseCard(Clone)#2", "click variableButton" })
			{
				Do(command);
			}
			// Back with an unsaved deck opens the confirm, and closing it keeps the user in the
			// edit.
			Tap("returnBtn", () => Object.FindObjectOfType<DeckConfirmPopUpController>() != null);
			Tap("closeButton", () => Object.FindObjectOfType<DeckConfirmPopUpController>() == null && !Menu.IsBusy);
			// Home opens the confirm again, because the deck is still unsaved. Yes saves it, then
			// leaves for the top menu.
			Tap("homeButton", () => Object.FindObjectOfType<DeckConfirmPopUpController>() != null);
			Tap("yesButton", () => Menu.CurMenuType != MenuType.CardDeck && !Menu.IsBusy);
			Assert.Equal((MenuType.MenuTop, "t2"), (Menu.CurMenuType, deck.BaseDeckData.TopsCardId));
		}

		[Fact]
		public void TheCollectionPagesAsTheServerCountsAndStopsAtTheLastPage()
		{
			// A count of 25 at 10 per page makes 3 pages, even though only one card comes back.
			Reply("card/collection_list", "{\"card_count\": 25, \"show_count\": 10, \"card_list\": [{\"card_id\": \"c1\", \"possession_type\": 2}]}");
			CollectionListController collection = Start<CollectionListController>(MenuType.CollectionList);
			// The fields are private to BaseTableController, so they are looked up on that type. A
			// lookup through the derived type would not find them.
			Button right = (Button)typeof(BaseTableController).GetField("rightButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(collection);
			for (int page = 2; page <= 3; page++)
			{
				Click(right);
				// Each click waits for the server's page to arrive before the next one is made.
				Assert.True(EngineLoop.RunUntil(() => (int)typeof(BaseTableController).GetField("currentPageNum", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(collection) == page, 3000));
			}
			Assert.False(right.interactable);
		}

		[Fact]
		public void ALimitBreakIsOfferedOnlyWithThePointsItCostsAndRunsToItsAnimationsEndShowingTheNewLevel()
		{
			Cards("{\"card_id\": \"c1\", \"rare\": 1, \"ap\": 100, \"level\": 10, \"max_level\": 10, \"pile_count\": 1, \"compatibility\": \"1\", \"create_at\": \"2020-01-01 00:00:00\"}");
			Reply("card/detail", "{\"card_data\": {\"card_id\": \"c1\", \"evolution_data\": {\"next_evolution_type\": 1, \"material_list\": []}}}");
			// The points held and the points needed are both 100, so the button is expected to be
			// on.
			Reply("card/evolution_info", "{\"user_data\": {\"fan_club_point\": 100}, \"evolution_card_data\": {\"need_fan_club_point\": 100, \"level\": 10, \"max_level\": 20, \"ap\": 150, \"material_list\": []}}");
			Reply("card/evolution_play", "{\"base_evolution_card_data\": {\"card_id\": \"c1\"}, \"evolution_card_data\": {\"card_id\": \"c1a\", \"rare\": 2, \"ap\": 150, \"level\": 10, \"max_level\": 20, \"pile_count\": 1, \"compatibility\": \"1\"}}");
			Enhance.EnhanceTableController.EnhanceType = Enhance.EnhanceType.CardLimiteBreak;
			Start<Enhance.EnhanceTableController>(MenuType.CardEnhanceTable);
			Do("click BaseCard(Clone)");
			Do("click variableButton");
			var evolution = Object.FindObjectOfType<Enhance.SkillEnhanceOrEvolution.EvolutionController>();
			MethodInfo check = evolution.GetType().GetMethod("CheckEnableEvolution", BindingFlags.Instance | BindingFlags.NonPublic);
			// The check reads the points from GameData. Changing them and invoking the check again
			// tests the 99/100 edge without reopening the screen.
			SingletonClass<GameData>.Instance.UserData.Set(new NwDataCardEvolutionInfo.OutParameter.UserData { fan_club_point = 99 });
			check.Invoke(evolution, null);
			Assert.False(((Button)Get(evolution, "evolutionButton")).interactable);
			SingletonClass<GameData>.Instance.UserData.Set(new NwDataCardEvolutionInfo.OutParameter.UserData { fan_club_point = 100 });
			check.Invoke(evolution, null);
			// A tap starts the animation, the skip button ends it.
			foreach (string command in new[] { "click evolutionButton", "click popupOk", "tap", "press 320 568", "release" })
			{
				Do(command);
			}
			// The new level comes from evolution_card_data: level 10, max 20.
			Assert.Contains("afterLevel: Lv.10/20", Player.Screen.Texts());
		}

		[Fact]
		public void AnEvolutionRunsToItsAnimationsEndWithItsStampsAndTheResultReturnsToTheCards()
		{
			Cards("{\"card_id\": \"c1\", \"rare\": 11, \"brand_id\": 1, \"level\": 50, \"max_level\": 50, \"pile_count\": 1, \"compatibility\": \"1\", \"create_at\": \"2020-01-01 00:00:00\"}");
			SingletonClass<CardDataManager>.Instance.GetCardData("c1").Values.EvolutionType = (int)Card.Evolution.Dash;
			Reply("card/detail", "{\"card_data\": {\"card_id\": \"c1\", \"evolution_data\": {\"next_evolution_type\": 2, \"material_list\": []}}}");
			Reply("card/evolution_info", "{\"user_data\": {\"fan_club_point\": 100}, \"evolution_card_data\": {\"need_fan_club_point\": 100, \"level\": 50, \"max_level\": 60, \"ap\": 550, \"material_list\": []}}");
			Reply("card/evolution_play", "{\"base_evolution_card_data\": {\"card_id\": \"c1\"}, \"evolution_card_data\": {\"card_id\": \"c1e\", \"rare\": 12, \"brand_id\": 1, \"evolution_type\": 3, \"level\": 50, \"max_level\": 60, \"pile_count\": 1, \"compatibility\": \"1\", \"illust_chara_id\": \"1\"}}");
			Enhance.EnhanceTableController.EnhanceType = Enhance.EnhanceType.CardEvolution;
			Start<Enhance.EnhanceTableController>(MenuType.CardEnhanceTable);
			foreach (string command in new[] { "click BaseCard(Clone)", "click variableButton", "click evolutionButton", "click popupOk", "tap", "press 320 568", "release" })
			{
				Do(command);
			}
			var stamps = Object.FindObjectOfType<Enhance.SkillEnhanceOrEvolution.EvolutionAnimatorController>();
			Assert.True(((MeshRenderer)Get(stamps, "frontStamp")).gameObject.activeSelf && ((MeshRenderer)Get(stamps, "backStamp")).gameObject.activeSelf);
			// 50/60 is the evolved card's level and max from the play reply.
			Assert.Contains("afterLevel: Lv.50/60", Player.Screen.Texts());
			Do("click popupOk");
			// After the result, the screen goes back to the card table it was opened from.
			Assert.Equal(MenuType.CardEnhanceTable, Menu.CurMenuType);
		}

		[Fact]
		public void ASkillEnhanceRunsToItsAnimationsEndAndShowsTheNewLevel()
		{
			Cards("{\"card_id\": \"c1\", \"skill_data\": {\"skill_id\": 1, \"skill_level\": 1, \"max_skill_level\": 5}}");
			// The screen is started directly, not from the table, so EnhanceId names its card.
			SingletonClass<CardDataManager>.Instance.EnhanceId = "c1";
			// 100 points against a need of 100 and 2 materials against a need of 2 are both exact
			// fits.
			Reply("card/enhance_skill_info", "{\"user_data\": {\"fan_club_point\": 100}, \"enhance_card_data\": {\"need_fan_club_point\": 100, \"material_list\": [{\"material_id\": 1, \"possession_count\": 2, \"need_count\": 2}]}}");
			Reply("card/enhance_skill_play", "{\"enhance_card_data\": {\"skill_data\": {\"skill_id\": 1, \"skill_level\": 2, \"max_skill_level\": 5}}}");
			Start<Enhance.SkillEnhanceOrEvolution.EnhanceSkillController>(MenuType.CardSkillEnhance);
			Do("click enhanceButton");
			Do("click popupOk");
			Assert.Contains("afterLevel: Lv.2", Player.Screen.Texts());
		}

		[Fact]
		public void SkillEnhanceWithTooFewPointsStopsAtThePointsPopup()
		{
			Cards("{\"card_id\": \"c1\", \"skill_data\": {\"skill_id\": 1, \"skill_level\": 1, \"max_skill_level\": 5}}");
			SingletonClass<CardDataManager>.Instance.EnhanceId = "c1";
			// 99 points against a need of 100 stop the enhance at the points popup.
			Reply("card/enhance_skill_info", "{\"user_data\": {\"fan_club_point\": 99}, \"enhance_card_data\": {\"need_fan_club_point\": 100, \"material_list\": []}}");
			Start<Enhance.SkillEnhanceOrEvolution.EnhanceSkillController>(MenuType.CardSkillEnhance);
			Do("click enhanceButton");
			Assert.Contains(TextManager.Get(TextType.CardEnhance.NotEnoughFcPoint), Player.Screen.Texts());
		}

		[Fact]
		public void ReleaseStaysOffUntilCardsArePickedThenSendsThemAndReloadsTheList()
		{
			Cards("{\"card_id\": \"c1\", \"rare\": 1, \"pile_count\": 2}", "{\"card_id\": \"c2\", \"rare\": 3, \"pile_count\": 1}");
			// The card count is set before the list loads, since the release screen reads it from
			// GameData.
			SingletonClass<GameData>.Instance.UserData.Set(new NwDataCardRelease.OutParameter.UserData { card_count = 2 });
			Reply("card/release_list", "{\"card_count\": 2, \"card_list\": [{\"card_id\": \"c1\", \"code_id\": 11}, {\"card_id\": \"c2\", \"code_id\": 12}]}");
			Reply("card/release", "{\"user_data\": {\"card_count\": 2}, \"release_card_list\": [{\"card_id\": \"c1\", \"pile_count\": 1}, {\"card_id\": \"c2\", \"pile_count\": 3}]}");
			ReleaseTableController release = Start<ReleaseTableController>(MenuType.CardRelease);
			Button releaseButton = (Button)Get(release, "releaseButton");
			Assert.False(releaseButton.interactable);
			foreach (string command in new[] { "click BaseCard(Clone)#1", "click variableButton", "click BaseCard(Clone)#2", "click variableButton", "click releaseButton" })
			{
				Do(command);
			}
			// The confirm shows the points the picks bring, a price a card by its rarity (1 and 3).
			int[] prices = SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>().SaleFPPrices;
			// The sum is wrapped in the rich-text tag ends so it matches as a whole number, not as
			// part of a longer one.
			Assert.Contains(">" + (prices[0] + prices[2]) + "<", TextOf("detailText"));
			Do("click popupOk");
			// The pile count comes from the release reply (3), not from a count made on the
			// device.
			Assert.Equal(3, SingletonClass<CardDataManager>.Instance.GetCardData("c2").Values.PileCount);
			// The picks are cleared after the reload, so the button is off again.
			Assert.False(releaseButton.interactable);
		}
	}
}
