// Stand-in for the scene files of the menu screens and the game scenes: each scene's root object
// with its component, the serialized fields a scene sets, everything else a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using Stage;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class SceneList
	{
		/// <summary>Each menu screen: the additive scene named after the MenuType, its root the screen's MenuObject.</summary>
		public static readonly Dictionary<MenuType, Type> MenuScreens = new Dictionary<MenuType, Type>
		{
			{ MenuType.MenuTop, typeof(MenuTop) },
			{ MenuType.LiveSelect, typeof(LiveSelect) },
			{ MenuType.SelectDeck, typeof(SelectDeckController) },
			{ MenuType.MenuResult, typeof(MenuResult) },
			{ MenuType.MenuResultChara, typeof(MenuResultChara) },
			{ MenuType.MenuResultTargetList, typeof(MenuResultTargetList) },
			{ MenuType.EventLiveTop, typeof(EventLiveTopController) },
			{ MenuType.EventRanking, typeof(EventRanking) },
			{ MenuType.EventScoreRanking, typeof(EventScoreRanking) },
			{ MenuType.Gacha, typeof(Gacha.GachaController) },
			{ MenuType.Shop, typeof(Shop) },
			{ MenuType.ItemExchangeTop, typeof(ItemExchange.ItemExchangeTop) },
			{ MenuType.ItemExchangeShop, typeof(ItemExchange.ItemExchangeShop) },
			{ MenuType.CardSelect, typeof(CardMenu) },
			{ MenuType.TableTop, typeof(TableTopController) },
			{ MenuType.CardTable, typeof(BaseTableController) },
			{ MenuType.CollectionList, typeof(CollectionListController) },
			{ MenuType.CardDeck, typeof(DeckEditController) },
			{ MenuType.CardRegist, typeof(RegistController) },
			{ MenuType.CardRelease, typeof(ReleaseTableController) },
			{ MenuType.CardEnhanceTable, typeof(Enhance.EnhanceTableController) },
			{ MenuType.CardSkillEnhance, typeof(Enhance.SkillEnhanceOrEvolution.EnhanceSkillController) },
			{ MenuType.CardEvolution, typeof(Enhance.SkillEnhanceOrEvolution.EvolutionController) },
			{ MenuType.DressTop, typeof(Dress.DressTop) },
			{ MenuType.DressDeckEdit, typeof(Dress.DressDeckEditController) },
			{ MenuType.DressExchange, typeof(Dress.DressExchange) },
			{ MenuType.ScenarioTop, typeof(Scenario.ScenarioCornerList) },
			{ MenuType.ScenarioMainList, typeof(Scenario.ScenarioMainList) },
			{ MenuType.ScenarioEventList, typeof(Scenario.ScenarioEventList) },
			{ MenuType.ScenarioEventStoryList, typeof(Scenario.ScenarioEventStoryList) },
			{ MenuType.Scenario, typeof(Scenario.Scenario) },
			{ MenuType.NewMyRoom, typeof(MyRoom.NewMyRoom) },
			{ MenuType.MyRoomOshimenSelect, typeof(MyRoom.MyRoomOshimenSelect) },
			{ MenuType.MyRoomOshimenLevel, typeof(MyRoom.MyRoomOshimenLevel) },
			{ MenuType.MyRoomItem, typeof(MyRoom.MyRoomItem) },
			{ MenuType.MyRoomProfile, typeof(MyRoom.MyRoomProfile) },
			{ MenuType.MyRoomStatus, typeof(MyRoom.MyRoomStatus) },
			{ MenuType.MyRoomBadge, typeof(GoodsAreaZoom) },
			{ MenuType.MyRoomDoll, typeof(GoodsAreaZoom) },
			{ MenuType.PosterCollectionList, typeof(GoodsCollectionList) },
			{ MenuType.BadgeCollectionList, typeof(GoodsCollectionList) },
			{ MenuType.DollCollectionList, typeof(GoodsCollectionList) },
			{ MenuType.HomeIllustChange, typeof(HomeIllustChangeController) },
			{ MenuType.Friend, typeof(Friend) },
			{ MenuType.FriendRoom, typeof(FriendRoomController) },
			{ MenuType.FriendGoodsRoom, typeof(FriendGoodsRoom) },
			{ MenuType.Vote, typeof(Vote.VoteController) },
			{ MenuType.Option, typeof(MenuOption) },
			{ MenuType.OptionSupport, typeof(MenuOptionSupport) },
		};

		/// <summary>Screens whose footer shows the decision button beside the back button.</summary>
		static readonly HashSet<string> DecisionFooters = new HashSet<string> { "LiveSelect", "MenuResult", "MenuResultChara" };

		static void AddGameScenes()
		{
			foreach (KeyValuePair<MenuType, Type> screen in MenuScreens)
			{
				Type type = screen.Value;
				string name = screen.Key.ToString();
				Scenes[name] = () => BuildScreen(name, type);
			}
			Scenes["SelectDeck"] = () => { CharacterModels(); BuildScreen("SelectDeck", typeof(SelectDeckController)); };
			// The menu's cameras, one for each CameraType; the live select carousel's jacket slots.
			Placeholders.ArraySizes["MenuCameraManager.menuCameras"] = Enum.GetValues(typeof(CameraType)).Length;
			Placeholders.Values["LiveSelectJacketManager.jacketNum"] = 5;
			Scenes["Live"] = () => BuildRoot("Live", typeof(LiveMain));
			Scenes["Live2D"] = () => BuildRoot("Live2D", typeof(Live2DMain));
			Scenes["LiveMovie"] = () => BuildRoot("LiveMovie", typeof(LiveMovieMain));
			Scenes["LiveResult"] = () => BuildRoot("LiveResult", typeof(LiveResult));
			Scenes["DressBattle"] = () => BuildRoot("DressBattle", typeof(Dress.DressBattle));
			Placeholders.ArraySizes["MenuBanner.bannerImage"] = 2;
			foreach (string part in new[] { "presentListCustomParts", "loginBonusCustomParts", "eventLoginBonusCustomParts", "cardGetAnime", "NewUserLoginBonus", "premiumLoginBonus" })
			{
				Placeholders.PrefabFields.Add("MenuTop." + part);
			}
			AddScreenParts();
			GachaParts();
			foreach (LiveStageType stage in Enum.GetValues(typeof(LiveStageType)))
			{
				Scenes[stage.ToString()] = BuildOutdoorStage;
			}
		}

		/// <summary>The screens' fixed sets: a button per menu entry or tab (tab buttons animated by their state), the banners' two images.</summary>
		static void AddScreenParts()
		{
			Placeholders.ArraySizes["ShopBanner.bannerImage"] = 2;
			// A number's digits, as many as an int shows under the NumberSprites cap; the friend screens' greeting popup, a prefab the code never places.
			Placeholders.ArraySizes["NumberSprites.numberImgs"] = 9;
			foreach (string owner in new[] { "FriendRoomController", "FriendViewController", "FriendViewListItem" })
			{
				Placeholders.PrefabFields.Add(owner + ".greetingCompPop");
			}
			// The exchange screen's card slots are set after filling (CardObjs).
			Placeholders.ArraySizes["ItemExchangeMainCardManager.cardObjs"] = 0;
			Placeholders.PrefabFields.Add("BaseDeckController.baseModel");
			Placeholders.ArrayNames["CardMenu.cardMenuButtons"] = new[] { "SynthesisButton", "LimitBreakButton", "EvolutionButton", "SkillEnhanceButton", "TableButton", "DeckButton", "RegistButton", "ReleaseButton" };
			Tabs("Friend", Enum.GetNames(typeof(Friend.TabKind)));
			Tabs("Shop", Enum.GetValues(typeof(Shop.ShopType)).Cast<Shop.ShopType>().Where(t => t != Shop.ShopType.None).Select(t => t.ToString()));
			Tabs("ItemExchangeShop", Enum.GetNames(typeof(ItemExchange.ItemExchangeShop.ExchangeShopType)).Skip(1));
		}

		/// <summary>
		/// The gacha screen: a tab per gacha the list can hold (one of each type), the card get
		/// animation prefab with a spotlight colour per genre, the lineup, shop description and
		/// specified transactions buttons holding their popup prefabs, the lineup's two rate tabs.
		/// </summary>
		static void GachaParts()
		{
			Placeholders.ArraySizes["GachaController.tabButtons"] = Enum.GetValues(typeof(Gacha.GachaType)).Length;
			Placeholders.Values["CardGetAnimationController.spotLightColors"] = new[] { Color.white, Color.white, Color.white, Color.white };
			Placeholders.ArraySizes["LineupPopup.provisionTabControllers"] = 2;
			Placeholders.ArraySizes["LineupPopup.tabButtons"] = 2;
			// A rate row per base rarity (Normal to UltraRare).
			Placeholders.ArraySizes["ProvisionTabController.rareRateObjList"] = CardOverAllData.BaseRarities.Length - 2;
			Placeholders.ArraySizes["ProvisionTabController.rareTextList"] = CardOverAllData.BaseRarities.Length - 2;
			Scenes["Gacha"] = () =>
			{
				BuildScreen("Gacha", typeof(Gacha.GachaController));
				Gacha.GachaController gacha = UnityEngine.Object.FindObjectOfType<Gacha.GachaController>();
				Placeholders.Set(gacha, "animationPrefab", ((Component)Placeholders.MakePrefab("animationPrefab", typeof(CardGetAnimationController))).gameObject);
				Type[] popUps = { typeof(Gacha.LineupPopup), typeof(GachaShopDescriptionPopup), typeof(DisplaySpecifiedTrancationsPopup) };
				string[] buttons = { "lineUp", "shopDetail", "specifiedTransact" };
				for (int i = 0; i < buttons.Length; i++)
				{
					Component button = (Component)Placeholders.SerializedFields(gacha.GetType()).First(f => f.Name == buttons[i]).GetValue(gacha);
					Placeholders.Set(button, "isOutSideSet", true);
					Placeholders.Set(button, "setValue", Placeholders.MakePrefab(popUps[i].Name, popUps[i]));
				}
			};
		}

		static void Tabs(string screen, IEnumerable<string> tabs)
		{
			string[] names = tabs.Select(t => t + "Tab").ToArray();
			Placeholders.ArrayNames[screen + ".tabButtons"] = names;
			Placeholders.ArraySizes[screen + ".tabMarks"] = names.Length;
			Placeholders.ExtraComponents[screen + ".tabButtons"] = new[] { typeof(Animator) };
		}

		/// <summary>The parts of the Menu scene beside the shell: the card popup window, the news popup, the purchase managers, the cameras, the option popups.</summary>
		static void AddMenuParts(GameObject menu)
		{
			foreach (Type t in new[] { typeof(CardPopUpWindow), typeof(MenuNewsPopup), typeof(Purchase.PurchaseManager), typeof(Purchase.IAPManager), typeof(MenuCameraManager) })
			{
				Placeholders.MakeChild(menu.transform, t.Name, t);
			}
			// The option screens' popup window (woken before the option screen that clears it), a popup prefab per option menu.
			Component options = (Component)Placeholders.MakeChild(menu.transform, "OptionPopUpWindow", typeof(OptionPopUpWindow));
			Type[] popUps = { typeof(MenuVolumeSet), typeof(AdjustTopOptionPopUpController), typeof(AdjustExampleOptionPopUpController), typeof(AdjustTapOptionPopUpController), typeof(PolicyOptionPopUpController), typeof(HelpOptionPopUpController) };
			Placeholders.Set(options, "popUpList", popUps.Select((t, i) => ((Component)Placeholders.MakePrefab("OptionMenuPopUp" + (Option.MenuPopUp)i, t)).gameObject).ToArray());
		}

		/// <summary>A menu screen; the home screen also has the live button its scene wires to OnLive.</summary>
		static void BuildScreen(string name, Type type)
		{
			GameObject root = new GameObject(name, typeof(RectTransform));
			Component screen = root.AddComponent(type);
			// The screen comes in and goes out through its transition object; some screens wire their buttons when it has come in.
			TransitionObject transition = (TransitionObject)Placeholders.MakeChild(root.transform, "transition", typeof(TransitionObject));
			foreach (string anim in new[] { "InAnim", "OutAnim" })
			{
				transition.cmdDatas.Add(new TransitionObject.CmdData { name = anim, stateName = anim });
			}
			((MenuObject)screen).objs = new[] { transition };
			if (screen is MenuTop)
			{
				Button live = (Button)Placeholders.MakeChild(root.transform, "liveButton", typeof(Button));
				live.onClick.AddListener(((MenuTop)screen).OnLive);
			}
			else
			{
				// The other screens show the home button and the footer's back button.
				Placeholders.Set(screen, "homeButtonType", Menu.ChangeType.Show);
				Placeholders.Set(screen, "footerType", DecisionFooters.Contains(name) ? MenuFooter.Type.ReturnDecision : MenuFooter.Type.Return);
			}
			Placeholders.Fill(root);
			foreach (ItemExchange.ItemExchangeMainCardManager cards in root.GetComponentsInChildren<ItemExchange.ItemExchangeMainCardManager>(true))
			{
				CardObjs(cards);
			}
		}

		/// <summary>The exchange screen's four card slots (center, right, back, left), each a card image with its message and stamp.</summary>
		static void CardObjs(ItemExchange.ItemExchangeMainCardManager cards)
		{
			ItemExchange.ItemExchangeMainCardManager.CardObjData[] slots = new ItemExchange.ItemExchangeMainCardManager.CardObjData[4];
			for (int i = 0; i < slots.Length; i++)
			{
				RawImage card = (RawImage)Placeholders.MakeChild(cards.transform, "cardObjs" + i, typeof(RawImage));
				slots[i].cardImage = card;
				slots[i].messageImage = (Image)Placeholders.MakeChild(card.transform, "messageImage", typeof(Image));
				slots[i].stampImage = (Image)Placeholders.MakeChild(card.transform, "stampImage", typeof(Image));
			}
			Placeholders.Set(cards, "cardObjs", slots);
		}

		/// <summary>The character models the game loads by name: each character's default hair.</summary>
		static void CharacterModels()
		{
			foreach (GameUnit.Name chara in Enum.GetValues(typeof(GameUnit.Name)))
			{
				Resources.Register("CharaModel/Hair/" + chara + "/norm/Hair", Placeholders.MakePrefab("Hair", typeof(HairModel)));
			}
		}

		static void BuildRoot(string name, Type type)
		{
			GameObject root = new GameObject(name);
			root.AddComponent(type);
			Placeholders.Fill(root);
		}

		/// <summary>The outdoor stage: the stage's root with its model.</summary>
		static void BuildOutdoorStage()
		{
			GameObject root = new GameObject("Stage");
			LiveStageMain stage = root.AddComponent<LiveStageMain>();
			Placeholders.Set(stage, "stageModel", Placeholders.MakeChild(root.transform, "stageModel", typeof(LiveStageOutDoor)));
			Placeholders.Fill(root);
		}
	}
}
