using System;
using Gacha;
using Purchase;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Gacha ticket and purchase age rules, on the game's own classes.</summary>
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
