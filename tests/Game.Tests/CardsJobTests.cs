using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CRI.Adx2;
using Gacha;
using Purchase;
using Server;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX.Network;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Card, gacha, present, shop and exchange jobs through NetworkManager against the server stand-in.
	/// </summary>
	public class CardsJobTests : IDisposable
	{
		/// <summary>
		/// One folder per test instance, holding both the server's reply files and the app's
		/// persistent data.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "cardtest-" + Guid.NewGuid().ToString("N"));
		readonly GameServer server;

		public CardsJobTests()
		{
			Directory.CreateDirectory(folder);
			UserDataLoader.SaveData.TutorialSavePointId = -1;
			server = TestServer.Start(folder);
			EngineLoop.Reset();
			Application.persistentDataPath = folder;
			// Sets the private static field behind SingletonClass<NetworkSetting>.Instance to null
			// through reflection, so settings from an earlier test do not carry over; if the field
			// is renamed, GetField gives null and SetValue throws.
			typeof(SingletonClass<NetworkSetting>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// The card list is emptied so counts asserted later, such as CardList.Count == 1,
			// start from zero.
			SingletonClass<CardDataManager>.Instance.CardList.Clear();
			Player.SceneList.Build("Menu");
			// The managers the app keeps for its whole run, as the player's GameController prefab holds them.
			GameController controller = (GameController)typeof(Player.SceneList).GetMethod("GameControllerPrefab", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			// A copy of the prefab is placed and switched on; the object the reflected call
			// returned is not itself activated.
			UnityEngine.Object.Instantiate(controller.gameObject).SetActive(true);
			NetworkSetting.Config.BaseURL = server.Url;
			bool done = false;
			// Initialize reports an error argument; done turns true only when it is null, so a
			// failed start runs out the wait and fails the assert.
			NetworkManager.Initialize(e => done = e == null);
			Assert.True(EngineLoop.RunUntil(() => done, 3000));
			// done is reused for the second wait and so is cleared first; left true, RunUntil
			// would pass at once.
			done = false;
			LoginController.GetDefaultAsset(() => done = true);
			Assert.True(EngineLoop.RunUntil(() => done, 3000));
		}

		/// <summary>
		/// Stops the server, resets the engine state the test left, then deletes the folder the
		/// server was reading from.
		/// </summary>
		public void Dispose()
		{
			server.Stop();
			EngineLoop.Reset();
			Directory.Delete(folder, true);
		}

		void Serve(string api, string json)
		{
			// Example: Serve("gacha/list", json) writes folder/gacha/list.json for the server
			// started on the same folder. Writing the same api again overwrites the file, so a
			// request gets the last reply written before it.
			string file = Path.Combine(folder, api + ".json");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, json);
		}

		/// <summary>A screen's scene as the player builds it.</summary>
		static T Screen<T>(MenuType type) where T : Component
		{
			// The scene's root object carries the enum's name, so Find with the same string gets
			// it; a missing root gives null and the loop below throws.
			Player.SceneList.Build(type.ToString());
			GameObject root = GameObject.Find(type.ToString());
			// A button made in the editor draws with its own image.
			foreach (Button button in root.GetComponentsInChildren<Button>(true))
			{
				// The true argument above includes inactive buttons; ?? keeps a target graphic the
				// scene already set and fills only the empty ones.
				button.targetGraphic = button.targetGraphic ?? button.GetComponent<Image>();
			}
			return root.GetComponent<T>();
		}

		/// <summary>A part (row, popup) of a screen, its fields filled as the scene has them.</summary>
		static T Part<T>(string name) where T : Component
		{
			GameObject root = new GameObject(name);
			// The component goes on before Fill runs, so Fill finds it on the root whose fields it
			// fills.
			T part = root.AddComponent<T>();
			Player.Placeholders.Fill(root);
			return part;
		}

		static void Call(object target, string method, params object[] args)
		{
			target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		static T Get<T>(object target, string field)
		{
			// Finds a public or private instance field by name and casts it to T. These flags see
			// private fields declared on the runtime type itself, not private ones of a base
			// class. A missing name gives a null FieldInfo and a NullReferenceException; a wrong T
			// gives an InvalidCastException.
			return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		/// <summary>The gacha scene as the player builds it, its list loaded.</summary>
		static GachaController Gacha()
		{
			GachaController gacha = Screen<GachaController>(MenuType.Gacha);
			bool ready = false;
			// Init is called by hand and the wait is on its callback, so gacha/list must be served
			// before Gacha() is called.
			gacha.Init(() => ready = true);
			Assert.True(EngineLoop.RunUntil(() => ready, 3000));
			return gacha;
		}

		/// <summary>A typed command of the player, run until the screen settles.</summary>
		static void Do(string command)
		{
			// A new Player.Screen for each command; the commands used here are "click name", "tap"
			// and "input name text".
			new Player.Screen().Execute(command);
		}

		[Fact]
		public void AFreePackIsDrawnWithATicketShownAndClosedBackToTheGachaScreen()
		{
			// Three tickets: pack 1 costs 1 ticket for 1 card, pack 2 costs 10 tickets for 10
			// cards.
			Serve("gacha/list", "{\"user_data\": {\"carddass_ticket\": 3}, \"gacha_list\": [{\"gacha_id\": 5, \"gacha_type\": 1, \"pack_list\": [{\"pack_id\": 1, \"use_ticket_count\": 1, \"get_card_count\": 1}, {\"pack_id\": 2, \"use_ticket_count\": 10, \"get_card_count\": 10}]}]}");
			// The play reply leaves 2 tickets (3 − 1) and one new card, c1, which the test reads
			// back from CardList and UserData.
			Serve("gacha/play", "{\"user_data\": {\"carddass_ticket\": 2}, \"get_card_list\": [{\"card_id\": \"c1\", \"category\": 1, \"rare\": 1, \"is_new\": true}], \"update_card_list\": [{\"card_id\": \"c1\", \"category\": 1, \"rare\": 1, \"pile_count\": 1}]}");
			GachaController gacha = Gacha();
			Assert.Equal(3, SingletonClass<GameData>.Instance.UserData.CarddassTicket);
			// Three tickets do not pay for the ten-ticket pack.
			Assert.Equal(new[] { true, false }, gacha.GetComponentsInChildren<PackBoardController>().Select(board => board.PlayButton.PlayButton.IsInteractable()));

			Do("click playButton");
			Do("click popupOk");
			// The card list fills only once the play reply is in, hence a wait rather than a
			// direct assert.
			Assert.True(EngineLoop.RunUntil(() => SingletonClass<CardDataManager>.Instance.CardList.Count == 1, 3000));
			Assert.Equal("c1", SingletonClass<CardDataManager>.Instance.CardList[0].Values.CardId);
			Assert.Equal(2, SingletonClass<GameData>.Instance.UserData.CarddassTicket);
			// A tap starts the reveal, a second skips to its end; the card's popup closes back to the gacha screen.
			Do("tap");
			Do("tap");
			// The card's popup is recognised by this key among the screen's texts.
			Assert.Contains("DricaShop.GetAddInfo", Player.Screen.Texts());
			Do("click popupNo");
			// Assert.Null compares the reference, so animationObj must be set to null, not just
			// have its object destroyed; the active uiCanvas shows the gacha screen is back.
			Assert.Null(Get<GameObject>(gacha, "animationObj"));
			Assert.True(Get<CanvasGroup>(gacha, "uiCanvas").gameObject.activeSelf);
		}

		[Fact]
		public void APremiumPackWithoutTicketsAsksAValidBirthdayThenTheStoreDeclines()
		{
			// Reset clears what an earlier test left in the static PurchaseManager, then
			// Initialize registers pack_1, the product_id the served pack names.
			PurchaseManager.Reset();
			SingletonMonoBehaviour<PurchaseManager>.Instance.Initialize(new[] { "pack_1" }, null, null);
			// With the unconfirmed rank, the paid pack asks for a birthday first, which the
			// under20LimitText assert then checks.
			SingletonClass<GameData>.Instance.UserData.Set(new NwDataPurchaseItemList.OutParameter.UserData { product_rank = (int)ProductRank.Unconfirmed });
			Serve("gacha/list", "{\"gacha_list\": [{\"gacha_id\": 6, \"gacha_type\": 2, \"pack_list\": [{\"pack_id\": 1, \"product_id\": \"pack_1\", \"use_ticket_count\": 1, \"get_card_count\": 1}]}]}");
			Serve("purchase/get_product", "{\"product_id\": \"pack_1\", \"limit_product_count\": 20000}");
			Gacha();
			Do("click playButton");
			Do("click popupOk");
			Assert.Contains("under20LimitText", Player.Screen.Texts());

			// The register button takes eight digits only.
			Do("input inputField 1990010");
			Assert.False(GameObject.Find("popupOk").GetComponent<Button>().IsInteractable());
			// "19900101" is read as year 1990, month 01, day 01, and the confirm text shows it
			// without leading zeros as "1990 1 1".
			Do("input inputField 19900101");
			Do("click popupOk");
			Assert.Contains("confirmText: 1990 1 1", Player.Screen.Texts());
			Do("click popupOk");
			Assert.Contains("SystemError.IAPPurchaseFailed", Player.Screen.Texts());
			Do("click popupOk");
			// Closing the error grants no card, so the list the constructor emptied stays empty.
			Assert.Empty(SingletonClass<CardDataManager>.Instance.CardList);
		}

		[Fact]
		public void TheOddsPopupOpensWithARarityThatHasNoCards()
		{
			Serve("gacha/list", "{\"gacha_list\": [{\"gacha_id\": 6, \"gacha_type\": 2, \"pack_list\": [{\"pack_id\": 1, \"use_ticket_count\": 1, \"get_card_count\": 1}]}]}");
			// The super-rare list holds rarity 11 at 0% with an empty card_list; opening the popup
			// with that empty list is the case under test.
			Serve("gacha/info", "{\"rare_rate_list\": [{\"rare\": 1, \"rate\": \"100%\", \"card_list\": [{\"card_id\": \"c1\", \"card_name\": \"Card\", \"category\": 1, \"genre\": 1, \"rate\": \"100%\"}]}], \"super_rare_rate_list\": [{\"rare\": 11, \"rate\": \"0%\", \"card_list\": []}]}");
			Gacha();
			Do("click lineUp");
			// Passes if any PopupWindow found is active.
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<PopupWindow>(), window => window.IsActive);
		}

		/// <summary>The synthesis screen on base card "1" (level 2 of 30) with material cards "2" (rare 1) and "3" (rare 2), as the enhance table leaves it.</summary>
		Enhance.Synthesis.EnhanceController Synthesis(int fanClubPoint)
		{
			// Card "1" (rare 3, level 2) is the base; "2" (rare 1) and "3" (rare 2) are materials.
			// Each has one copy and a max level of 30.
			foreach (var (id, rare) in new[] { ("1", 3), ("2", 1), ("3", 2) })
			{
				CardOverAllData card = new CardOverAllData();
				card.Values.CardId = id;
				card.Values.Rare = rare;
				card.Values.Level = id == "1" ? 2 : 1;
				card.Values.MaxLevel = 30;
				card.Values.PileCount = 1;
				SingletonClass<CardDataManager>.Instance.CardList.Add(card);
			}
			SingletonClass<CardDataManager>.Instance.EnhanceId = "1";
			// Each selected material costs 100 fan-club points; the base holds 30 exp; level 3
			// needs 100 and level 4 150 more; rare 1 and rare 2 cards give 50 and 80 exp; the two
			// item kinds, 3 and 6 owned, give 10 each.
			Serve("card/enhance_info", "{\"user_data\": {\"fan_club_point\": " + fanClubPoint + "}, \"use_fan_club_point\": 100, \"current_exp\": 30,"
				+ "\"card_exp_list\": [{\"level\": 3, \"need_exp\": 100, \"ap\": 320}, {\"level\": 4, \"need_exp\": 150, \"ap\": 340}],"
				+ "\"enhance_rarity_list\": [{\"rare\": 1, \"base_get_exp\": 50}, {\"rare\": 2, \"base_get_exp\": 80}],"
				+ "\"enhance_item_list\": [{\"item_id\": 1, \"item_count\": 3, \"base_get_exp\": 10}, {\"item_id\": 2, \"item_count\": 6, \"base_get_exp\": 10}]}");
			var synthesis = Screen<Enhance.Synthesis.EnhanceController>(MenuType.CardEnhance);
			bool ready = false;
			synthesis.Init(() => ready = true);
			Assert.True(EngineLoop.RunUntil(() => ready, 3000));
			// The item rows take taps once their icons have loaded.
			Assert.True(EngineLoop.RunUntil(() => synthesis.GetComponentInChildren<Enhance.Synthesis.EnhanceMaterialSelectController>().SelectList.Count == 2, 3000));
			return synthesis;
		}

		static Button[] ItemSlots(Enhance.Synthesis.EnhanceController synthesis)
		{
			return synthesis.GetComponentsInChildren<Enhance.Synthesis.EnhanceMaterialCardController>().Select(slot => Get<Button>(slot, "materialButton")).ToArray();
		}

		[Fact]
		public void SynthesisPicksTwoCardsAndAnItemAndTheConfirmSendsThemForTheNewLevel()
		{
			var synthesis = Synthesis(1000);
			Serve("card/enhance_play", "{\"user_data\": {\"fan_club_point\": 700}, \"update_card_list\": [{\"card_id\": \"1\", \"rare\": 3, \"level\": 3, \"max_level\": 30, \"ap\": 320, \"pile_count\": 1}, {\"card_id\": \"2\", \"pile_count\": 0}, {\"card_id\": \"3\", \"pile_count\": 0}]}");
			// Material cards are picked in the card detail popup, which adds them to the selection.
			SingletonClass<CardDataManager>.Instance.SelectCardList.Add(new System.Collections.Generic.KeyValuePair<string, int>("2", 0));
			SingletonClass<CardDataManager>.Instance.SelectCardList.Add(new System.Collections.Generic.KeyValuePair<string, int>("3", 0));
			// The first item slot adds one item worth 10 exp; the two frames let the labels
			// update.
			ItemSlots(synthesis)[0].onClick.Invoke();
			EngineLoop.Run(2);
			// Traced: 50 + 80 + 10 = 140 exp; three materials at 100 points make 300. Then 30 +
			// 140 = 170 passes level 3's 100, and the 70 left fall short of level 4's 150, so
			// Lv.3.
			Assert.Equal(("140", "300", "Lv.3"), (Get<Text>(synthesis, "getExpText").text, Get<Text>(synthesis, "needFpText").text, Get<Text>(synthesis, "levelText").text));

			Get<Button>(synthesis, "decideButton").onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<Enhance.Synthesis.EnhanceConfirmController>() != null, 3000));
			EngineLoop.Run(2);
			var confirm = UnityEngine.Object.FindObjectOfType<Enhance.Synthesis.EnhanceConfirmController>();
			// The confirm screen lists only the two cards; the item is not among the material
			// cards.
			Assert.Equal(new[] { "2", "3" }, Get<Enhance.Synthesis.CardList>(confirm, "materialCardList").cards.Select(card => card.id));
			Get<Button>(confirm, "enhanceButton").onClick.Invoke();
			// A rare material asks first.
			Player.Screen.Click("popupOk");
			var cards = SingletonClass<CardDataManager>.Instance;
			// Card "1"'s level changes only when update_card_list in the play reply is applied, so
			// the test waits for it.
			Assert.True(EngineLoop.RunUntil(() => cards.GetCardData("1").Values.Level == 3, 3000));
			// Cards "2" and "3" came back with pile_count 0 and are gone (GetCardData gives null);
			// the points follow the reply's 700.
			Assert.Equal((null, null, 700), (cards.GetCardData("2"), cards.GetCardData("3"), SingletonClass<GameData>.Instance.UserData.FanClubPoint));
			Assert.True(EngineLoop.RunUntil(() => Player.Screen.Texts().Contains("afterLevel: Lv.3/30"), 3000));
		}

		[Fact]
		public void SynthesisRefusesASixthItemAndTooFewPointsKeepTheEnhanceOff()
		{
			// 499 points is one short of the 500 that five items cost.
			var synthesis = Synthesis(499);
			Button[] slots = ItemSlots(synthesis);
			// The first row has three usable slots (three owned), the second five.
			foreach (Button slot in slots.Skip(3).Concat(slots.Take(1)))
			{
				// Row 2's slots are tapped first, then row 1's first slot as a sixth pick, which
				// is refused, so the counts end at 0 and 5.
				slot.onClick.Invoke();
			}
			EngineLoop.Run(2);
			Assert.Equal(new[] { 0, 5 }, synthesis.GetComponentsInChildren<Enhance.Synthesis.EnhanceMaterialListController>().Select(row => row.SelectCount));
			// 5 items × 100 points = 500, against the 499 owned.
			Assert.Equal("500", Get<Text>(synthesis, "needFpText").text);

			Get<Button>(synthesis, "decideButton").onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<Enhance.Synthesis.EnhanceConfirmController>() != null, 3000));
			// With too few points, the confirm screen's enhance button is not interactable.
			Assert.False(Get<Button>(UnityEngine.Object.FindObjectOfType<Enhance.Synthesis.EnhanceConfirmController>(), "enhanceButton").interactable);
		}

		[Fact]
		public void SynthesisWithoutALevelUpEndsTheBarAtTheExpReached()
		{
			var synthesis = Synthesis(1000);
			// The reply keeps level 2 and leaves 900 points, 1000 less the 100 for the single
			// item.
			Serve("card/enhance_play", "{\"user_data\": {\"fan_club_point\": 900}, \"update_card_list\": [{\"card_id\": \"1\", \"rare\": 3, \"level\": 2, \"max_level\": 30, \"pile_count\": 1}]}");
			ItemSlots(synthesis)[0].onClick.Invoke();
			EngineLoop.Run(2);
			Get<Button>(synthesis, "decideButton").onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<Enhance.Synthesis.EnhanceConfirmController>() != null, 3000));
			EngineLoop.Run(2);
			var confirm = UnityEngine.Object.FindObjectOfType<Enhance.Synthesis.EnhanceConfirmController>();
			Get<Button>(confirm, "enhanceButton").onClick.Invoke();
			// The texts are passed as the failure message, so a timeout shows what the screen
			// held.
			Assert.True(EngineLoop.RunUntil(() => Player.Screen.Texts().Contains("afterLevel: Lv.2/30"), 3000), Player.Screen.Texts());
			// 30 of the level's 100 exp were held and 10 gained, so the bar ends at 40 of 100.
			Assert.Equal(0.4f, Get<Image>(confirm, "expBar").fillAmount, 3);
		}

		[Fact]
		public void PresentBoxPagesThenClaimsOneAndAllIntoTheCardList()
		{
			// show_count 10 of present_count 25 makes three pages (10, 10, 5); the same list file
			// answers every page request.
			Serve("present/list", "{\"show_count\": 10, \"present_count\": 25, \"present_list\": [{\"present_id\": 7, \"item_type\": 5, \"create_at\": \"2020-01-02 03:04:05\"}]}");
			Serve("present/get", "{\"user_data\": {\"present_count\": 24}, \"get_card_data\": {\"card_id\": \"c1\", \"pile_count\": 1}}");
			Serve("present/get_all", "{\"user_data\": {\"present_count\": 0}, \"present_data\": {\"get_item_count\": 24}, \"get_card_list\": [{\"card_id\": \"c2\", \"pile_count\": 1}]}");
			// The box is a bare part with placeholder fields, not built from a scene; LoadData
			// fetches the first page before SetWindow puts it in a popup window.
			PresentBoxPopUpController box = Part<PresentBoxPopUpController>("PresentBox");
			bool loaded = false;
			box.LoadData(() => loaded = true);
			Assert.True(EngineLoop.RunUntil(() => loaded, 3000));
			box.SetWindow(PopupWindowManager.OpenCustom(box.gameObject), () => { });
			Button left = Get<Button>(box, "pageLeftButton");
			Button right = Get<Button>(box, "pageRightButton");
			// On page 1 only the right arrow is enabled.
			Assert.Equal((false, true), (left.enabled, right.enabled));

			for (int page = 2; page <= 3; page++)
			{
				right.onClick.Invoke();
				// Each page turn sends a request; waiting until the request is no longer busy
				// keeps the next click from overlapping it.
				Assert.True(EngineLoop.RunUntil(() => !NetworkSetting.Instance.Request.IsBusy, 3000));
			}
			Assert.False(right.enabled);
			Assert.Equal((true, 3), (left.enabled, Get<int>(box, "currentPage")));

			// The last row's receive button claims one present, and the present/get reply adds
			// card c1.
			box.GetComponentsInChildren<PresentListItem>().Last().GetComponentsInChildren<Button>().First(b => b.name == "receiveButton").onClick.Invoke();
			var cards = SingletonClass<CardDataManager>.Instance.CardList;
			Assert.True(EngineLoop.RunUntil(() => cards.Count == 1, 3000));
			// Receive-all then adds c2 from get_card_list, so the list holds both cards in the
			// order they were claimed.
			Get<Button>(box, "receiveGetAllData").onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => cards.Count == 2, 3000));
			Assert.Equal(new[] { "c1", "c2" }, cards.Select(c => c.Values.CardId));
		}

		[Fact]
		public void ShopRowsGreyOutOverTheLimitTheCapOrThePointsAndTheRestBuys()
		{
			// 100 points is exactly row 1's price and one short of row 4's 101.
			SingletonClass<GameData>.Instance.UserData.Set(new NwDataShopList.OutParameter.UserData { fan_club_point = 100 });
			var items = JsonUtility.FromJson<NwDataShopList.OutParameter>("{\"shop_item_list\": ["
				+ "{\"shop_item_id\": 1, \"item_type\": 1, \"need_fan_club_point\": 100, \"limit_count\": 1, \"possession_count\": 9998},"
				+ "{\"shop_item_id\": 2, \"item_type\": 2, \"need_fan_club_point\": 10, \"limit_count\": 0},"
				+ "{\"shop_item_id\": 3, \"item_type\": 2, \"need_fan_club_point\": 10, \"limit_count\": 5, \"possession_count\": 99},"
				+ "{\"shop_item_id\": 4, \"item_type\": 1, \"need_fan_club_point\": 101, \"limit_count\": 5}]}").shop_item_list;
			int refreshed = 0;
			ShopItemListBoard[] rows = items.Select(item =>
			{
				ShopItemListBoard row = Part<ShopItemListBoard>("Row");
				// refreshed counts calls of the row's callback; the buy below must call it once.
				row.Init(item, () => refreshed++);
				return row;
			}).ToArray();
			// Row 1 (limit 1, holding 9998) shows no alert; row 2 (limit_count 0) shows the limit
			// text, row 3 (holding 99) the item-maximum text and row 4 (needs 101) the
			// points-shortage text.
			Assert.Equal(new[] { false, true, true, true }, rows.Select(r => Get<GameObject>(r, "alertObj").activeSelf));
			Assert.Equal(new[] { "Shop.DontBuyLimitMax", "Shop.DontBuyItemMax", "Shop.FPShortage" }, rows.Skip(1).Select(r => Get<Text>(r, "alertText").text));

			// An empty JSON object is the whole shop/buy reply here.
			Serve("shop/buy", "{}");
			Get<Button>(rows[0], "button").onClick.Invoke();
			Player.Screen.Click("popupOk");
			Assert.True(EngineLoop.RunUntil(() => refreshed == 1, 3000));
		}

		[Fact]
		public void AnItemPurchaseTheStoreLeavesUnpaidGrantsNothing()
		{
			PurchaseManager purchase = SingletonMonoBehaviour<PurchaseManager>.Instance;
			int granted = 0;
			// Both the callback given to Initialize and those given to ItemPurchase bump granted,
			// so any of them running fails the final assert.
			purchase.Initialize(new[] { "item_1" }, null, () => granted++);
			EngineLoop.Run(2);
			Serve("purchase/play_item", "{}");

			// Under twenty, an amount over the day's remaining limit stops at the limit popup.
			purchase.ItemPurchase("item_1", -1, () => granted++);
			// The first attempt leaves the limit popup on screen.
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PurchaseMaximumPopup>());
			SingletonClass<GameData>.Instance.UserData.Set(new NwDataPurchaseItemList.OutParameter.UserData { product_rank = (int)ProductRank.Older20 });
			// With the Older20 rank the same call goes through again, and 60 frames later nothing
			// has been granted.
			purchase.ItemPurchase("item_1", -1, () => granted++);
			EngineLoop.Run(60);
			Assert.Equal(0, granted);
		}
	}
}
