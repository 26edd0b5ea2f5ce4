using System;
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
			SingletonClass<GameData>.Instance.UserData.Set(new NwDataHome.OutParameter.UserData { carddass_ticket = 1, premium_ticket = 2 });
			Assert.True(new GachaData.Pack(1, "", 1, 1, "").CanTicketPlay(GachaType.Free));
			Assert.False(new GachaData.Pack(1, "", 2, 1, "").CanTicketPlay(GachaType.Free));
			Assert.True(new GachaData.Pack(2, "", 2, 1, "").CanTicketPlay(GachaType.Premium));
			// Pack 3 is paid from the ten-pack ticket balance, which is empty here.
			Assert.False(new GachaData.Pack(3, "", 2, 10, "").CanTicketPlay(GachaType.LimitedTime));
			Assert.False(new GachaData.Pack(1, "", -1, 1, "").CanTicketPlay(GachaType.Free));
		}

		[Fact]
		public void RecommendTakesTheBestAppealOfTheGenreElseOfAnyGenre()
		{
			var cards = SingletonClass<CardDataManager>.Instance.CardList;
			cards.Clear();
			cards.Add(Card("a", CategoryType.Tops, 1, 300));
			cards.Add(Card("b", CategoryType.Tops, 2, 500));
			cards.Add(Card("c", CategoryType.Tops, 1, 400));
			cards.Add(Card("d", CategoryType.Tops, 1, 400));
			var deck = SingletonClass<DeckDataManager>.Instance;
			Assert.Equal("c", deck.GetRecommend(1, CategoryType.Tops).Values.CardId);
			Assert.Equal("b", deck.GetRecommend(3, CategoryType.Tops).Values.CardId);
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
			int year = DateTime.Now.Year;
			Assert.False(new PurchaseManager.Birthday((year - 20) + "0315").IsInvalid);
			Assert.True(new PurchaseManager.Birthday(year + "0101").IsInvalid);
			Assert.True(new PurchaseManager.Birthday((year - 100) + "0101").IsInvalid);
			Assert.True(new PurchaseManager.Birthday((year - 20) + "0230").IsInvalid);
		}
	}
}
