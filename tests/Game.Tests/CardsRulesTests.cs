using System;
using System.Linq;
using System.Reflection;
using Gacha;
using Purchase;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Gacha ticket, deck recommend and purchase age rules, on the game's own classes.</summary>
	public class CardsRulesTests
	{
		public CardsRulesTests()
		{
			EngineLoop.Reset();
		}

		[Fact]
		public void TicketPacksNeedTheTicketOfTheirGachaType()
		{
			// The user holds one carddass ticket and two premium tickets, so the pack's ticket
			// cost is checked against the balance of its gacha type.
			SingletonClass<GameData>.Instance.UserData.Set(new NwDataHome.OutParameter.UserData { carddass_ticket = 1, premium_ticket = 2 });
			Assert.True(new GachaData.Pack(1, "", 1, 1, "").CanTicketPlay(GachaType.Free));
			// A free pack costing two tickets cannot be played with one carddass ticket.
			Assert.False(new GachaData.Pack(1, "", 2, 1, "").CanTicketPlay(GachaType.Free));
			Assert.True(new GachaData.Pack(2, "", 2, 1, "").CanTicketPlay(GachaType.Premium));
			// Pack 3 is paid from the ten-pack ticket balance, which is empty here.
			Assert.False(new GachaData.Pack(3, "", 2, 10, "").CanTicketPlay(GachaType.LimitedTime));
			// A negative ticket cost is refused.
			Assert.False(new GachaData.Pack(1, "", -1, 1, "").CanTicketPlay(GachaType.Free));
		}

		[Fact]
		public void RecommendTakesTheBestAppealOfTheGenreElseOfAnyGenre()
		{
			var cards = SingletonClass<CardDataManager>.Instance.CardList;
			cards.Clear();
			// Of the genre 1 cards, c and d tie at 400; c, the earlier in the list, is the
			// recommendation.
			cards.Add(Card("a", CategoryType.Tops, 1, 300));
			cards.Add(Card("b", CategoryType.Tops, 2, 500));
			cards.Add(Card("c", CategoryType.Tops, 1, 400));
			cards.Add(Card("d", CategoryType.Tops, 1, 400));
			var deck = SingletonClass<DeckDataManager>.Instance;
			Assert.Equal("c", deck.GetRecommend(1, CategoryType.Tops).Values.CardId);
			// No card has genre 3, so the best appeal of any genre wins: b with 500.
			Assert.Equal("b", deck.GetRecommend(3, CategoryType.Tops).Values.CardId);
			// With no card in the category, the result is null.
			Assert.Null(deck.GetRecommend(1, CategoryType.Shoes));
		}

		private static CardOverAllData Card(string id, CategoryType category, int genre, int appeal)
		{
			CardOverAllData card = new CardOverAllData();
			card.Values.CardId = id;
			card.Values.Category = (int)category;
			card.Values.Genre = genre;
			card.Values.AppealPoint = appeal;
			return card;
		}

		[Fact]
		public void BirthdayMustFallWithinTheLastHundredYears()
		{
			// The dates are built from today's year, so the check moves with the clock.
			int year = DateTime.Now.Year;
			Assert.False(new PurchaseManager.Birthday((year - 20) + "0315").IsInvalid);
			// A birthday in the current year is invalid, as is one a hundred years back.
			Assert.True(new PurchaseManager.Birthday(year + "0101").IsInvalid);
			Assert.True(new PurchaseManager.Birthday((year - 100) + "0101").IsInvalid);
			// February 30 does not exist and is invalid.
			Assert.True(new PurchaseManager.Birthday((year - 20) + "0230").IsInvalid);
		}

		[Fact]
		public void TheTableSortsByTheChosenKeyThenNarrowsByGenreAndIdol()
		{
			BaseTableController table = new GameObject("CardTable").AddComponent<BaseTableController>();
			var list = new System.Collections.Generic.List<CardOverAllData> { Card("a", CategoryType.Tops, 1, 300), Card("b", CategoryType.Tops, 2, 500), Card("c", CategoryType.Tops, 1, 400), Card("d", CategoryType.Tops, 1, 900) };
			// Idol ids are comma lists: a and c list idol 2, d lists only 1, and b is of genre 2.
			foreach (var (card, idols) in list.Zip(new[] { "1,2", "2", "3,2", "1" }))
			{
				card.Values.Compatibility = idols;
			}
			typeof(BaseTableController).GetField("cardDataList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(table, list);
			new GameObject("Menu").AddComponent<Menu>();
			CardSortSetting sort = SingletonClass<CardDataManager>.Instance.SortSetting;
			sort.IsRefines = new[] { false, false, false, true, false };
			sort.IsAscendingOrder = false;
			sort.SelectIds[(int)NarrowType.Genre] = 1;
			sort.SelectIds[(int)NarrowType.Idol] = 2;

			typeof(BaseTableController).GetMethod("SortSettingOrder", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(table, null);
			var shown = (System.Collections.Generic.List<CardOverAllData>)typeof(BaseTableController).GetField("cardDataList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(table);
			// Only a and c are genre 1 with idol 2, and in descending appeal c (400) comes before
			// a (300).
			Assert.Equal(new[] { "c", "a" }, shown.Select(c => c.Values.CardId));
		}

		[Fact]
		public void EachEnhanceTypeHidesTheCardsItCannotTake()
		{
			var table = new GameObject("CardEnhanceTable").AddComponent<Enhance.EnhanceTableController>();
			MethodInfo exclude = typeof(Enhance.EnhanceTableController).GetMethod("CheckExclude", BindingFlags.Instance | BindingFlags.NonPublic);
			CardOverAllData maxed = Card("x", CategoryType.Tops, 1, 100);
			maxed.Values.Level = maxed.Values.MaxLevel = 50;
			maxed.Values.Rare = 5;
			CardOverAllData growing = Card("y", CategoryType.Tops, 1, 100);
			growing.Values.Level = 10;
			growing.Values.MaxLevel = 50;
			// EnhanceType is static, so each check sets it first, and the test ends by setting it
			// back to None.
			Func<Enhance.EnhanceType, CardOverAllData, bool> hidden = (type, card) => { Enhance.EnhanceTableController.EnhanceType = type; return (bool)exclude.Invoke(table, new object[] { card }); };

			// With no enhance type, a card at its max level is hidden; with limit break, only such
			// a card is shown.
			Assert.Equal((true, false), (hidden(Enhance.EnhanceType.None, maxed), hidden(Enhance.EnhanceType.None, growing)));
			Assert.Equal((false, true), (hidden(Enhance.EnhanceType.CardLimiteBreak, maxed), hidden(Enhance.EnhanceType.CardLimiteBreak, growing)));
			// Evolution needs a broken limit first; skill enhance needs a skill.
			Assert.True(hidden(Enhance.EnhanceType.CardEvolution, maxed));
			Assert.True(hidden(Enhance.EnhanceType.SkillEnhance, maxed));
			Enhance.EnhanceTableController.EnhanceType = Enhance.EnhanceType.None;
		}

		[Fact]
		public void ReleaseLeavesOutLockedCardsAndTheLastCopyOfADeckCard()
		{
			var release = new GameObject("CardRelease").AddComponent<ReleaseTableController>();
			var listed = (System.Collections.Generic.List<CardOverAllData>)typeof(BaseTableController).GetField("cardDataList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(release);
			DeckOverAllData deck = new DeckOverAllData();
			deck.BaseDeckData.Set(1, "", "n3", "", "");
			SingletonClass<DeckDataManager>.Instance.DeckDatas.Add(deck);
			// No home card is set, so only the lock, the pile count and the deck decide.
			Assert.Empty(SingletonClass<GameData>.Instance.UserData.ShowHomeCardId);
			MethodInfo exclude = typeof(ReleaseTableController).GetMethod("CheckExclude", BindingFlags.Instance | BindingFlags.NonPublic);
			// A card left in view is added to the listed cards, which the next check for the same
			// id sees.
			Func<string, int, bool, bool> shown = (id, pile, locked) => {
				CardOverAllData card = Card(id, CategoryType.Tops, 1, 100);
				card.Values.PileCount = pile;
				card.Values.IsLock = locked;
				bool hidden = (bool)exclude.Invoke(release, new object[] { card });
				if (!hidden)
				{
					listed.Add(card);
				}
				return !hidden;
			};

			Assert.False(shown("n1", 1, true));
			Assert.True(shown("n2", 2, false));
			// Of a deck card held twice, one copy may go and the other stays for the deck.
			Assert.Equal((true, false), (shown("n3", 2, false), shown("n3", 2, false)));
			// The deck list is shared, so the deck added here is removed.
			SingletonClass<DeckDataManager>.Instance.DeckDatas.Clear();
		}
	}
}
