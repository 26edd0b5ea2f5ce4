using System.Linq;
using ItemExchange;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Shop and item exchange: a row bought or exchanged with a count picked within its limit.</summary>
	public class ShopJobTests : ScreenFixture
	{
		/// <summary>Taps the count buttons in turn; the count the popup shows after each.</summary>
		static string[] Counts(params string[] buttons)
		{
			return buttons.Select(b => {
				Player.Screen.Click(b);
				// Only the active popup's digits are read. The count is the tens text followed by
				// the units text.
				Text tens = Object.FindObjectsOfType<Text>().First(t => t.name == "tensText" && t.isActiveAndEnabled);
				Text units = Object.FindObjectsOfType<Text>().First(t => t.name == "unitsText" && t.isActiveAndEnabled);
				return tens.text + units.text;
			}).ToArray();
		}

		[Fact]
		public void AShopItemIsBoughtWithACountThatStopsAtItsLimit()
		{
			Reply("shop/list", "{\"user_data\": {\"fan_club_point\": 1000}, \"show_count\": 2, \"item_count\": 3, \"shop_item_list\": [{\"shop_item_id\": 1, \"need_fan_club_point\": 10, \"item_name\": \"Drink\", \"item_type\": 1, \"item_id\": 1, \"possession_count\": 2, \"limit_count\": 5}, {\"shop_item_id\": 2, \"need_fan_club_point\": 50, \"item_name\": \"Poster\", \"item_type\": 2, \"item_id\": 2, \"limit_count\": 1}]}");
			Reply("shop/buy", "{\"is_succeeded\": true}");
			Start<Shop>(MenuType.Shop);
			ShopItemListBoard board = Object.FindObjectsOfType<ShopItemListBoard>().First();
			Tap("button", () => Object.FindObjectOfType<ShopBuyConfirmPopup>() != null);
			// The count starts at 1. A step past the limit of 5 leaves it unchanged, so tens plus
			// stays 01 and the last plus stays 05.
			Assert.Equal(new[] { "01", "02", "03", "04", "05", "05" }, Counts("tensPlusButton", "unitsPlusButton", "unitsPlusButton", "unitsPlusButton", "unitsPlusButton", "unitsPlusButton"));
			Tap("popupOk", () => Object.FindObjectOfType<ShopBuyCompletePopup>() != null);
			Assert.Equal(5, Get(board, "buyCount"));
		}

		[Fact]
		public void ACountLeftInACancelledPopupIsNotBoughtWhenItOpensAgain()
		{
			Reply("shop/list", "{\"user_data\": {\"fan_club_point\": 1000}, \"show_count\": 1, \"item_count\": 1, \"shop_item_list\": [{\"shop_item_id\": 1, \"need_fan_club_point\": 10, \"item_name\": \"Drink\", \"item_type\": 1, \"item_id\": 1, \"limit_count\": 5}]}");
			Reply("shop/buy", "{\"is_succeeded\": true}");
			Start<Shop>(MenuType.Shop);
			ShopItemListBoard board = Object.FindObjectsOfType<ShopItemListBoard>().First();
			Tap("button", () => Object.FindObjectOfType<ShopBuyConfirmPopup>() != null);
			// The plus taps raise the count to 3, which is then cancelled.
			Assert.Equal(new[] { "02", "03" }, Counts("unitsPlusButton", "unitsPlusButton"));
			Tap("popupNo", () => Object.FindObjectOfType<ShopBuyConfirmPopup>() == null);
			Tap("button", () => Object.FindObjectOfType<ShopBuyConfirmPopup>() != null);
			Tap("popupOk", () => Object.FindObjectOfType<ShopBuyCompletePopup>() != null);
			// Reopening starts again at 1, so the cancelled 3 is not bought.
			Assert.Equal(1, Get(board, "buyCount"));
		}

		[Fact]
		public void AnExchangeTakesTensAndUnitsWithinItsLimit()
		{
			Reply("exchange/shop_list", "{\"item_count\": 2, \"show_count\": 2, \"exchange_point_count\": 100, \"exchange_item_list\": [{\"exchange_shop_item_id\": 1, \"item_id\": \"1\", \"item_name\": \"Drink\", \"item_type\": 1, \"limit_count\": 25, \"need_exchange_point\": 2, \"possession_count\": 3}, {\"exchange_shop_item_id\": 2, \"item_id\": \"2\", \"item_name\": \"Material\", \"item_type\": 2, \"limit_count\": 3, \"need_exchange_point\": 5}]}");
			Reply("exchange/info", "{\"asset_id\": 1, \"exchange_point_count\": 100, \"open_type\": 1, \"show_card_list\": [{\"card_id\": \"1\"}]}");
			Start<ItemExchangeTop>(MenuType.ItemExchangeTop);
			Tap("moveItemExchangeShopButton", () => Object.FindObjectsOfType<ItemExchangeShopItemList>().Length == 2);
			ItemExchangeShopItemList row = Object.FindObjectsOfType<ItemExchangeShopItemList>().First();
			Tap("button", () => Object.FindObjectOfType<ItemExchangeShopConfirm>() != null);
			// With a limit of 25: 1 → 11 → 21. A third tens step would reach 31, so it is refused.
			// Then 22 → 21 → 11.
			Assert.Equal(new[] { "11", "21", "21", "22", "21", "11" }, Counts("tensPlusButton", "tensPlusButton", "tensPlusButton", "unitsPlusButton", "unitsMinusButton", "tensMinusButton"));
			Tap("popupOk", () => Object.FindObjectOfType<ItemExchangeShopComplete>() != null);
			Assert.Equal(11, Get(row, "buyCount"));
		}

		[Fact]
		public void AnExchangeReopenedAfterACancelTakesTheOneItShows()
		{
			Reply("exchange/shop_list", "{\"item_count\": 1, \"show_count\": 1, \"exchange_point_count\": 100, \"exchange_item_list\": [{\"exchange_shop_item_id\": 1, \"item_id\": \"1\", \"item_name\": \"Drink\", \"item_type\": 1, \"limit_count\": 25, \"need_exchange_point\": 2, \"possession_count\": 3}]}");
			Reply("exchange/info", "{\"asset_id\": 1, \"exchange_point_count\": 100, \"open_type\": 1, \"show_card_list\": [{\"card_id\": \"1\"}]}");
			Start<ItemExchangeTop>(MenuType.ItemExchangeTop);
			Tap("moveItemExchangeShopButton", () => Object.FindObjectsOfType<ItemExchangeShopItemList>().Length == 1);
			ItemExchangeShopItemList row = Object.FindObjectOfType<ItemExchangeShopItemList>();
			Tap("button", () => Object.FindObjectOfType<ItemExchangeShopConfirm>() != null);
			Assert.Equal(new[] { "11" }, Counts("tensPlusButton"));
			Tap("popupNo", () => Object.FindObjectOfType<ItemExchangeShopConfirm>() == null);
			Tap("button", () => Object.FindObjectOfType<ItemExchangeShopConfirm>() != null);
			Tap("popupOk", () => Object.FindObjectOfType<ItemExchangeShopComplete>() != null);
			// The cancelled 11 does not carry over, and the reopened popup buys its starting 1.
			Assert.Equal(1, Get(row, "buyCount"));
		}
	}
}
