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
			Reply("exchange/shop_list", "{\"item_count\": 4, \"show_count\": 10, \"exchange_point_count\": 50, \"exchange_item_list\": ["
				+ "{\"exchange_shop_item_id\": 1, \"item_type\": 2, \"limit_count\": 5, \"need_exchange_point\": 20, \"possession_count\": 9998},"
				+ "{\"exchange_shop_item_id\": 2, \"item_type\": 2, \"limit_count\": 0, \"need_exchange_point\": 20},"
				+ "{\"exchange_shop_item_id\": 3, \"item_type\": 6, \"limit_count\": 5, \"need_exchange_point\": 20, \"possession_count\": 99},"
				+ "{\"exchange_shop_item_id\": 4, \"item_type\": 1, \"limit_count\": 5, \"need_exchange_point\": 60, \"possession_count\": 99}]}");
			Reply("exchange/shop_buy", "{}");
			ItemExchangeShop shop = Open<ItemExchangeShop>(MenuType.ItemExchangeShop, s => Player.Placeholders.Set(s, "tabButtons", Buttons(s, "tab", 3)));
			var rows = ((Transform)Get(shop, "contentTarget")).GetComponentsInChildren<ItemExchangeShopItemList>();
			Assert.Equal(new[] { false, true, true, true }, rows.Select(r => ((GameObject)Get(r, "alertObj")).activeSelf));
			Assert.Equal(new[] { TextType.ExchangeShop.LimitMax, TextType.ExchangeShop.PossessionMax, TextType.ExchangeShop.Shortage }.Select(t => TextManager.Get(t)), rows.Skip(1).Select(r => ((Text)Get(r, "alertText")).text));

			// The confirm and complete prefabs as their files hold them.
			foreach (string prefab in new[] { "exchangeConfirmPrefab", "exchangeCompletePrefab" })
			{
				Component part = (Component)Get(rows[0], prefab);
				Player.Placeholders.Fill(part.gameObject);
				Player.Placeholders.Fill(((Component)Get(part, "iconPrefab")).gameObject);
			}
			Click((Button)Get(rows[0], "button"));
			ItemExchangeShopConfirm confirm = Object.FindObjectOfType<ItemExchangeShopConfirm>();
			Click((Button)Get(confirm, "unitsPlusButton"));
			Click((Button)Get(confirm, "tensPlusButton"));
			Assert.Equal(("0", "2"), (((Text)Get(confirm, "tensText")).text, ((Text)Get(confirm, "unitsText")).text));
			Assert.False(((Button)Get(confirm, "unitsPlusButton")).interactable);
			Player.Screen.Click("popupOk");
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<ItemExchangeShopComplete>() != null, 3000));
		}

		[Fact]
		public void TheDetailLockButtonStoresTheServersLockOnTheCard()
		{
			CardOverAllData card = new CardOverAllData();
			card.Values.CardId = "c1";
			SingletonClass<CardDataManager>.Instance.CardList.Add(card);
			Reply("card/lock", "{\"lock_card\": {\"card_id\": \"c1\", \"is_lock\": true}}");
			GameObject root = new GameObject("DetailPopUp");
			DetailPopUpObject detail = root.AddComponent<DetailPopUpObject>();
			Player.Placeholders.Fill(root);
			typeof(DetailPopUpObject).GetField("detailCard", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(detail, card);
			typeof(DetailPopUpObject).GetMethod("OnLockButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(detail, null);
			Assert.True(EngineLoop.RunUntil(() => card.Values.IsLock, 3000));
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
			decks.SelectIdx = 1;
			Reply("card/deck_update", "{\"update_deck_list\": [{\"deck_id\": 2, \"card_id_list\": \"t,b,s,a\"}]}");
			bool saved = false;
			decks.PushDeckUpdate("a", "t", "b", "s", () => saved = true);
			Assert.True(EngineLoop.RunUntil(() => saved, 3000));
			Assert.Equal(("", "t"), (decks.DeckDatas[0].BaseDeckData.TopsCardId, decks.DeckDatas[1].BaseDeckData.TopsCardId));
		}

		[Fact]
		public void TheCollectionPagesAsTheServerCountsAndStopsAtTheLastPage()
		{
			BaseCard();
			Reply("card/collection_list", "{\"card_count\": 25, \"show_count\": 10, \"card_list\": [{\"card_id\": \"c1\", \"possession_type\": 2}]}");
			CollectionListController collection = Open<CollectionListController>(MenuType.CollectionList);
			Button right = (Button)typeof(BaseTableController).GetField("rightButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(collection);
			for (int page = 2; page <= 3; page++)
			{
				Click(right);
				Assert.True(EngineLoop.RunUntil(() => (int)typeof(BaseTableController).GetField("currentPageNum", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(collection) == page, 3000));
			}
			Assert.False(right.interactable);
		}

		/// <summary>The card icon prefab, blank.</summary>
		static void BaseCard()
		{
			GameObject icon = new GameObject("BaseCard");
			icon.AddComponent<CardIconController>();
			Player.Placeholders.Fill(icon);
			Digits(icon);
			foreach (NumberSpriteController number in icon.GetComponentsInChildren<NumberSpriteController>(true))
			{
				number.gameObject.AddComponent<Image>();
			}
			Resources.Register("BaseCard", icon);
			// The game keeps loaded prefabs for its whole run; the emptied world has destroyed the last one.
			((System.Collections.IDictionary)typeof(ResourceManager).GetField("loadedUnityObjects", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Remove("BaseCard");
		}

		[Fact]
		public void LimitBreakIsOfferedOnlyWithTheFanClubPointsItCosts()
		{
			BaseCard();
			CardOverAllData card = new CardOverAllData();
			card.Values.CardId = "c1";
			SingletonClass<CardDataManager>.Instance.CardList.Add(card);
			SingletonClass<CardDataManager>.Instance.EnhanceId = "c1";
			Reply("card/evolution_info", "{\"user_data\": {\"fan_club_point\": 100}, \"evolution_card_data\": {\"need_fan_club_point\": 100, \"material_list\": []}}");
			Enhance.EnhanceTableController.EnhanceType = Enhance.EnhanceType.CardLimiteBreak;
			var evolution = Open<Enhance.SkillEnhanceOrEvolution.EvolutionController>(MenuType.CardEvolution);
			Enhance.EnhanceTableController.EnhanceType = Enhance.EnhanceType.None;
			Assert.True(((Button)Get(evolution, "evolutionButton")).interactable);
			SingletonClass<GameData>.Instance.UserData.Set(new NwDataCardEvolutionInfo.OutParameter.UserData { fan_club_point = 99 });
			evolution.GetType().GetMethod("CheckEnableEvolution", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(evolution, null);
			Assert.False(((Button)Get(evolution, "evolutionButton")).interactable);
		}

		[Fact]
		public void SkillEnhanceWithTooFewPointsStopsAtThePointsPopup()
		{
			BaseCard();
			CardOverAllData card = new CardOverAllData();
			card.Values.CardId = "c1";
			card.SkillValues.Set(1, 1, 5);
			SingletonClass<CardDataManager>.Instance.CardList.Add(card);
			SingletonClass<CardDataManager>.Instance.EnhanceId = "c1";
			Reply("card/enhance_skill_info", "{\"user_data\": {\"fan_club_point\": 99}, \"enhance_card_data\": {\"need_fan_club_point\": 100, \"material_list\": []}}");
			var skill = Open<Enhance.SkillEnhanceOrEvolution.EnhanceSkillController>(MenuType.CardSkillEnhance);
			Click((Button)Get(skill, "enhanceButton"));
			Assert.Contains(TextManager.Get(TextType.CardEnhance.NotEnoughFcPoint), Player.Screen.Texts());
		}
	}
}
