using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Home illustration change (MenuType.HomeIllustChange): the oshimen's cards and saving a choice.</summary>
	public class HomeIllustJobTests : ScreenFixture, System.IDisposable
	{
		readonly string bundle = Path.Combine(Resources.RootPath, "card");

		/// <summary>The card bundle: each card's thumbnail (a) and its large images (b).</summary>
		public HomeIllustJobTests()
		{
			foreach (string part in new[] { "a", "b" })
			{
				foreach (string id in new[] { "u1", "u3" })
				{
					Directory.CreateDirectory(Path.Combine(bundle, part, id));
					File.WriteAllText(Path.Combine(bundle, part, id, id + ".json"), "{\"thumbnailFront\": \"home/home_chara_small_001/home_chara_small_001\", \"frontTex\": \"home/home_chara_small_001/home_chara_small_001\"}");
				}
			}
		}

		public new void Dispose()
		{
			Directory.Delete(bundle, true);
			base.Dispose();
		}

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
			cards.AddRange(new[] { Card("u1", 15, "1"), Card("s1", 11, "1"), Card("u2", 18, "2"), Card("u3", 18, "1") });
			HomeIllustChangeController screen = Open<HomeIllustChangeController>(MenuType.HomeIllustChange, s => Player.Placeholders.Set(s, "illustPrefab", Illust()));
			var shown = ((System.Collections.IList)Get(screen, "illustObjectList")).Cast<IllustCardController>().ToList();
			Assert.Equal(new[] { "", "u3", "u1" }, shown.Select(i => i.IllustId));
			Reply("home/change_illust", "{\"illust_card_id\": \"u1\"}");
			Click((Button)Get(shown[2], "illustButton"));
			EngineLoop.Run(30);
			PopupWindow window = Object.FindObjectsOfType<PopupWindow>().First(w => w.IsActive);
			var buttons = (PopupWindow.ButtonData[])Get(window, "buttonDatas");
			Assert.Equal(CRI.Adx2.SoundSe.se_decision_01, buttons[0].SeType);
			Click(buttons[0].Button);
			Assert.True(EngineLoop.RunUntil(() => SingletonClass<GameData>.Instance.UserData.ShowHomeCardId == "u1", 600));
		}

		/// <summary>The illustration card prefab: its button, image and confirmation popup.</summary>
		static IllustCardController Illust()
		{
			GameObject prefab = new GameObject("illust");
			IllustCardController illust = prefab.AddComponent<IllustCardController>();
			Player.Placeholders.Fill(prefab);
			return illust;
		}
	}
}
