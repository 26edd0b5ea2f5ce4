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
			{ MenuType.CardEnhance, typeof(Enhance.Synthesis.EnhanceController) },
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
			CardParts();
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
			// The synthesis screen's item rows (five slots each) and its confirm's popups are prefabs.
			Placeholders.ArraySizes["EnhanceMaterialListController.materialCards"] = 5;
			Placeholders.ArraySizes["DetailPopUpObject.rarityStars"] = Enum.GetValues(typeof(Card.Rarity)).Length;
			Placeholders.ArrayNames["TextHelpController.texts"] = Enum.GetNames(typeof(TextHelpController.TextType));
			foreach (string prefab in new[] { "EnhanceMaterialSelectController.materialListPrefs", "EnhanceConfirmController.enhanceResultPrefs", "EnhanceConfirmController.textHelperPrefs" })
			{
				Placeholders.PrefabFields.Add(prefab);
			}
			Placeholders.ArrayNames["CardMenu.cardMenuButtons"] = new[] { "SynthesisButton", "LimitBreakButton", "EvolutionButton", "SkillEnhanceButton", "TableButton", "DeckButton", "RegistButton", "ReleaseButton" };
			Tabs("Friend", Enum.GetNames(typeof(Friend.TabKind)));
			Tabs("Shop", Enum.GetValues(typeof(Shop.ShopType)).Cast<Shop.ShopType>().Where(t => t != Shop.ShopType.None).Select(t => t.ToString()));
			Tabs("ItemExchangeShop", Enum.GetNames(typeof(ItemExchange.ItemExchangeShop.ExchangeShopType)).Skip(1));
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
			CardPrefabs(menu.GetComponentInChildren<CardPopUpWindow>());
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
			Action<Component> parts;
			if (Placeholders.Parts.TryGetValue(type, out parts))
			{
				parts(screen);
			}
			Placeholders.Fill(root);
			foreach (ItemExchange.ItemExchangeMainCardManager cards in root.GetComponentsInChildren<ItemExchange.ItemExchangeMainCardManager>(true))
			{
				CardObjs(cards);
			}
		}

		/// <summary>
		/// The card screens' parts: the close button of the popups that have none of their own, the sort popup's
		/// buttons, sort keys and filters, the serial entry of the registration screen, the enhance animations'
		/// material slots (renderers holding a blank material), a star per skill level.
		/// </summary>
		static void CardParts()
		{
			foreach (Type popUp in new[] { typeof(DetailPopUpController), typeof(DressDetailPopUpController), typeof(EnhanceSkillPopUpController) })
			{
				Placeholders.Parts[popUp] = c => Wire(c.transform, "closeButton", ((BasePopUpController)c).Close);
			}
			// The registration result's first line stands in its list (the other lines are its copies).
			Placeholders.Parts[typeof(RegistPopUpController)] = c => {
				Wire(c.transform, "closeButton", ((BasePopUpController)c).Close);
				GameObject content = (GameObject)Placeholders.MakeChild(c.transform, "content", typeof(GameObject));
				Placeholders.Set(c, "content", content);
				Placeholders.Set(c, "textObject", Placeholders.MakeChild(content.transform, "textObject", typeof(Text)));
			};
			Placeholders.Parts[typeof(SortPopupController)] = SortParts;
			// A filter's choice draws on the image of the button it requires.
			Placeholders.Parts[typeof(IconButton)] = c => c.GetComponent<Button>().targetGraphic = c.gameObject.AddComponent<Image>();
			Placeholders.Parts[typeof(RegistController)] = c => {
				GameObject serial = new GameObject("serialCode", typeof(RectTransform));
				serial.transform.SetParent(c.transform, false);
				RegistByUserInput input = serial.AddComponent<RegistByUserInput>();
				Placeholders.Set(input, "register", c);
				Placeholders.Set(input, "inputField", Placeholders.MakeChild(serial.transform, "serialInputField", typeof(InputField)));
				Placeholders.Fill(serial);
				Placeholders.Set(c, "serialCode", serial);
				ScrollRect view = (ScrollRect)Placeholders.MakeChild(c.transform, "scrollView", typeof(ScrollRect));
				view.content = (RectTransform)Placeholders.MakeChild(view.transform, "content", typeof(RectTransform));
				Placeholders.Set(c, "scrollView", view);
			};
			// The card get animation's spot light, a colour per genre.
			Placeholders.Values["CardGetAnimationController.spotLightColors"] = Enumerable.Repeat(Color.white, Enum.GetValues(typeof(Card.Genre)).Length - 1).ToArray();
			// The evolution's spot light, a colour for several characters (0) and for each.
			Placeholders.Values["EvolutionAnimatorController.characterColor"] = Enumerable.Repeat(Color.white, Enum.GetValues(typeof(Card.Compatibility)).Length + 1).ToArray();
			// The card tables place their icons in rows of five.
			Placeholders.Values["PlacementSettings.maxColumnNum"] = 5;
			const int materials = 3, maxSkillLevel = 5;
			Placeholders.ArraySizes["EnhanceSkillAnimationController.materialIconList"] = materials;
			Placeholders.ArraySizes["EnhanceSkillAnimationController.levelParticles"] = maxSkillLevel - 1;
			Placeholders.ArraySizes["EnhanceSkillController.levelStars"] = maxSkillLevel;
			Placeholders.Parts[typeof(Enhance.SkillEnhanceOrEvolution.EvolutionAnimatorController)] = c => {
				Placeholders.Set(c, "materialRenderers", Enumerable.Range(0, materials).Select(i => Renderer(c.transform, "materialRenderers" + i, 1)).ToArray());
				Placeholders.Set(c, "cardRenderer", Renderer(c.transform, "cardRenderer", 2));
				foreach (string stamp in new[] { "frontStamp", "backStamp", "backStampUR" })
				{
					Placeholders.Set(c, stamp, Renderer(c.transform, stamp, 1));
				}
			};
		}

		/// <summary>A mesh renderer holding blank materials.</summary>
		static MeshRenderer Renderer(Transform parent, string name, int materials)
		{
			MeshRenderer renderer = (MeshRenderer)Placeholders.MakeChild(parent, name, typeof(MeshRenderer));
			renderer.sharedMaterials = Enumerable.Range(0, materials).Select(i => new Material((Shader)null) { name = name + i }).ToArray();
			return renderer;
		}

		/// <summary>A button under the parent whose click the scene wires to the method.</summary>
		static Button Wire(Transform parent, string name, UnityEngine.Events.UnityAction call)
		{
			Button button = (Button)Placeholders.MakeChild(parent, name, typeof(Button));
			UnityEditor.Events.UnityEventTools.AddPersistentListener(button.onClick, call);
			return button;
		}

		/// <summary>
		/// The sort popup: OK, cancel and the ascending switch; a sort key per RefineType ("RareRefine"); a
		/// filter per narrowing ("CategoryFilter") with its choices ("Category2"; brands and styles from
		/// their data), the style filter in the dress deck's popup only.
		/// </summary>
		static void SortParts(Component c)
		{
			SortPopupController sort = (SortPopupController)c;
			Wire(c.transform, "okButton", sort.OK);
			Wire(c.transform, "cancelButton", sort.Cancel);
			Wire(c.transform, "ascendButton", sort.Ascend);
			Placeholders.Set(c, "refineControllers", Enum.GetValues(typeof(RefineType)).Cast<RefineType>().Select(type => {
				GameObject go = new GameObject(type + "Refine", typeof(RectTransform), typeof(Button));
				go.transform.SetParent(c.transform, false);
				RefineController refine = go.AddComponent<RefineController>();
				Placeholders.Set(refine, "refineType", type);
				Placeholders.Fill(go);
				return refine;
			}).ToArray());
			Dictionary<NarrowType, int> choices = new Dictionary<NarrowType, int> {
				{ NarrowType.Brand, 1 }, { NarrowType.Category, Enum.GetValues(typeof(CategoryType)).Length + 1 },
				{ NarrowType.Idol, Enum.GetValues(typeof(GameUnit.Name)).Length + 1 }, { NarrowType.Genre, Enum.GetValues(typeof(Card.Genre)).Length },
			};
			if (c.name == "CardMenuPopUp" + Card.MenuPopUp.DressEditSort)
			{
				choices[NarrowType.Style] = 1;
			}
			Placeholders.Set(c, "filterControllers", choices.Select(choice => {
				Type type = choice.Key == NarrowType.Brand ? typeof(BrandFilterController) : choice.Key == NarrowType.Style ? typeof(StyleFilterController) : typeof(FilterController);
				GameObject go = new GameObject(choice.Key + "Filter", typeof(RectTransform));
				go.transform.SetParent(c.transform, false);
				FilterController filter = (FilterController)go.AddComponent(type);
				Placeholders.Set(filter, "narrowType", choice.Key);
				Placeholders.Set(filter, "iconButtonList", Enumerable.Range(0, choice.Value).Select(i => (IconButton)Placeholders.MakeChild(go.transform, choice.Key.ToString() + i, typeof(IconButton))).ToList());
				Placeholders.Fill(go);
				return filter;
			}).ToArray());
		}

		/// <summary>The card icon the card tables clone (its level drawn on an image), its outlines, a card popup prefab per Card.MenuPopUp.</summary>
		static void CardPrefabs(CardPopUpWindow window)
		{
			if (!Resources.Load<CardIconController>("BaseCard"))
			{
				Placeholders.ExtraComponents["CardIconController.levelNum"] = new[] { typeof(Image) };
				Resources.Register("BaseCard", Placeholders.MakePrefab("BaseCard", typeof(CardIconController)));
				foreach (string outline in new[] { "CardOutline", "CardOutlineA" })
				{
					Resources.Register(outline, Placeholders.MakePrefab(outline, typeof(Animator)));
				}
			}
			Dictionary<Card.MenuPopUp, Type> popUps = new Dictionary<Card.MenuPopUp, Type> {
				{ Card.MenuPopUp.Regist, typeof(RegistPopUpController) }, { Card.MenuPopUp.Sort, typeof(SortPopupController) },
				{ Card.MenuPopUp.EditSort, typeof(SortPopupController) }, { Card.MenuPopUp.CollectionSort, typeof(SortPopupController) },
				{ Card.MenuPopUp.DeckConfirm, typeof(DeckConfirmPopUpController) }, { Card.MenuPopUp.DeckRecommend, typeof(DeckRecommendPopUpController) },
				{ Card.MenuPopUp.DeckSelectRecommend, typeof(DeckSelectRecommendPopUpController) }, { Card.MenuPopUp.BonusEditDetail, typeof(EditBonusDetailPopUpController) },
				{ Card.MenuPopUp.BonusSelectDetail, typeof(SelectBonusDetailPopUpController) }, { Card.MenuPopUp.SeriesList, typeof(SeriesListPopUpController) },
				{ Card.MenuPopUp.Detail, typeof(DetailPopUpController) }, { Card.MenuPopUp.SkillEnhanceCard, typeof(EnhanceSkillPopUpController) },
				{ Card.MenuPopUp.DressDetail, typeof(DressDetailPopUpController) }, { Card.MenuPopUp.DressEditSort, typeof(SortPopupController) },
				{ Card.MenuPopUp.PrevDeck, typeof(PrevDeckPopUpController) }, { Card.MenuPopUp.DressBattleMatchTable, typeof(DressBattleMatchTable) },
				{ Card.MenuPopUp.UserCardFullAttention, typeof(Gacha.CardFullAttention) },
			};
			Placeholders.Set(window, "popUpList", popUps.Select(p => (BasePopUpController)Placeholders.MakePrefab("CardMenuPopUp" + p.Key, p.Value)).ToArray());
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
