using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Home illustration change (MenuType.HomeIllustChange): the oshimen's cards and saving a choice.</summary>
	public class HomeIllustJobTests : ScreenFixture
	{
		static CardOverAllData Card(string id, int rare, string idol)
		{
			CardOverAllData card = new CardOverAllData();
			card.Values.CardId = id;
			card.Values.Rare = rare;
			card.Values.IllustCharaId = idol;
			return card;
		}

		[Fact]
		public void TheOshimensUltraRareCardsAreListedHighestFirstAndAChoiceIsSaved()
		{
			var cards = SingletonClass<CardDataManager>.Instance.CardList;
			cards.Clear();
			// Only idol "1" counts here, so u2 is excluded. s1 (rare 11) is excluded as well.
			cards.AddRange(new[] { Card("u1", 15, "1"), Card("s1", 11, "1"), Card("u2", 18, "2"), Card("u3", 18, "1") });
			HomeIllustChangeController screen = Start<HomeIllustChangeController>(MenuType.HomeIllustChange);
			var shown = ((System.Collections.IList)Get(screen, "illustObjectList")).Cast<IllustCardController>().ToList();
			// A leading entry with an empty id, then u3 (rare 18) before u1 (rare 15).
			Assert.Equal(new[] { "", "u3", "u1" }, shown.Select(i => i.IllustId));
			Reply("home/change_illust", "{\"illust_card_id\": \"u1\"}");
			// The third button belongs to u1.
			Tap("illustButton#3");
			PopupWindow window = Object.FindObjectsOfType<PopupWindow>().First(w => w.IsActive);
			var buttons = (PopupWindow.ButtonData[])Get(window, "buttonDatas");
			// The OK button must play the decision sound.
			Assert.Equal(CRI.Adx2.SoundSe.se_decision_01, buttons[0].SeType);
			Tap("popupOk");
			Assert.Equal("u1", SingletonClass<GameData>.Instance.UserData.ShowHomeCardId);
		}
	}
}
