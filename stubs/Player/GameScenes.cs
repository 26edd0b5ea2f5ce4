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
			{ MenuType.MovieViewer, typeof(MovieViewer.MovieViewer) },
		};

		/// <summary>Screens whose footer shows the decision button beside the back button.</summary>
		static readonly HashSet<string> DecisionFooters = new HashSet<string> { "LiveSelect", "SelectDeck", "MenuResultChara" };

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
			// The live's score gauge: a label for each of the four score targets.
			Placeholders.ArraySizes["LiveScoreBoard.rankLabels"] = 4;
			// The live's two curtains (the loading one and the start one), the 2D monitor's two cards (front and back).
			Placeholders.ArraySizes["ScreenCurtain.curtains"] = 2;
			Placeholders.ArraySizes["MonitorCardViewController.showCards"] = 2;
			// The mini game's effect, voice and face for each grade; its shape textures and the result's character pictures (and their level-up ones), one for each character.
			foreach (string texs in new[] { "MiniGameObject.unitTexs", "MiniGameObject.playerTexs", "CharaExpGauge.charaTexs", "CharaExpGauge.charaUpTexs" })
			{
				Placeholders.Values[texs] = Enum.GetValues(typeof(GameUnit.Name)).Cast<GameUnit.Name>().Select(c => (Texture)new Texture2D(1, 1) { name = texs + c }).ToArray();
			}
			// The result: a text per judgement, a label and a rating per score target, a sound per rank.
			Placeholders.ArraySizes["LiveResult.evaluateTexts"] = Enum.GetValues(typeof(RhythmEvaluateType)).Length;
			Placeholders.ArraySizes["LiveResult.rankLabels"] = 4;
			Placeholders.ArraySizes["LiveResult.ratingObjs"] = 4;
			Placeholders.ArraySizes["LiveResult.gradePassEffImage"] = 4;
			foreach (string sounds in new[] { "clearVoiceNames", "clearSeNames", "clearNarratorNames" })
			{
				Placeholders.Values["LiveResult." + sounds] = Enumerable.Repeat(string.Empty, Enum.GetValues(typeof(Live.Rank)).Length).ToArray();
			}
			// The menu's results: a card gauge per deck slot and three reward slots (each hidden until its card or reward is set),
			// the reward detail with a text for the item's name, the exp gauges filling a full gauge a second, their level-up effects animated.
			Placeholders.ArraySizes["ResultReward.cardExpGauges"] = Enum.GetValues(typeof(PartsType)).Length;
			Placeholders.ArraySizes["ResultReward.rewardItems"] = 3;
			Placeholders.Parts[typeof(CardExpGauge)] = Placeholders.Parts[typeof(ResultRewardItem)] = slot => slot.gameObject.SetActive(false);
			Placeholders.Parts[typeof(ResultReward)] = reward => {
				Animator detail = (Animator)Placeholders.MakeChild(reward.transform, "itemDetailAnime", typeof(Animator));
				Placeholders.MakeChild(detail.transform, "itemName", typeof(Text));
				Placeholders.Set(reward, "itemDetailAnime", detail);
			};
			foreach (string gauge in new[] { "PlayerExpGauge", "CharaExpGauge", "CardExpGauge" })
			{
				Placeholders.Values[gauge + ".gaugeupSpeed"] = 1f;
			}
			Placeholders.ExtraComponents["CharaExpGauge.levelupEffect"] = Placeholders.ExtraComponents["CardExpGauge.levelupEffect"] = new[] { typeof(Animator) };
			// Number images: ten digits, the comma and the plus sign.
			Placeholders.Values["ImageValue.valSpr"] = Enumerable.Range(0, 12).Select(i => Sprite.Create(null, new Rect(0f, 0f, 0f, 0f), Vector2.zero)).ToArray();
			int grades = Enum.GetValues(typeof(Live.MiniGame.EvaluateType)).Length;
			Placeholders.ArraySizes["MiniGameManager.effectAnimes"] = grades;
			Placeholders.Values["MiniGameManager.voiceNameFormats"] = Enumerable.Repeat(string.Empty, grades).ToArray();
			Placeholders.Values["MiniGameManager.facialTypes"] = new CharacterMotions.Facial[grades];
			Scenes["Live"] = () => BuildLive("Live", typeof(LiveMain), typeof(LiveUnit), typeof(LiveEffect3D), typeof(LiveLightingManager), typeof(LiveStartAction), typeof(Monitor), typeof(LiveFanser), typeof(LiveSeriesComp), typeof(SpecialEffectManager));
			Scenes["Live2D"] = () => BuildLive("Live2D", typeof(Live2DMain), typeof(Live2DMonitor));
			Scenes["LiveMovie"] = () => BuildLive("LiveMovie", typeof(LiveMovieMain), typeof(CriMovieController));
			Scenes["LiveResult"] = BuildLiveResult;
			// The live is played against its clock from its start to its end.
			TimedChecks.Add(() => LiveData.IsLiveStart && LiveData.ResultData == null && LiveMain.Instance != null);
			Scenes["DressBattle"] = () => BuildRoot("DressBattle", typeof(Dress.DressBattle));
			Placeholders.ArraySizes["MenuBanner.bannerImage"] = 2;
			foreach (string part in new[] { "presentListCustomParts", "loginBonusCustomParts", "eventLoginBonusCustomParts", "cardGetAnime", "NewUserLoginBonus", "premiumLoginBonus" })
			{
				Placeholders.PrefabFields.Add("MenuTop." + part);
			}
			AddScreenParts();
			GachaParts();
			CardParts();
			AddLiveSelectParts();
			AddModelParts();
			ScenarioParts();
			HomeParts();
			MyRoomParts();
			VoteParts();
			EventParts();
			DressParts();
			foreach (LiveStageType stage in Enum.GetValues(typeof(LiveStageType)))
			{
				Scenes[stage.ToString()] = BuildOutdoorStage;
			}
			AddModelScenes();
			Live3DParts();
		}

		/// <summary>The other scenes that build character models and deck cards register them as the deck select does.</summary>
		static void AddModelScenes()
		{
			foreach (string name in new[] { "CardDeck", "DressDeckEdit", "DressBattle", "Live", "Live2D", "LiveMovie", "FriendRoom" })
			{
				Action build = Scenes[name];
				Scenes[name] = () => { CharacterModels(); build(); };
			}
		}

		/// <summary>
		/// The 3D live's parts: the unit's character model a prefab with a stage slot per dancer of the
		/// shipped script, the camera rig's base controller, the stage effects' meshes, a wait time per
		/// laser animator, the beam's colour and material.
		/// </summary>
		static void Live3DParts()
		{
			Placeholders.PrefabFields.Add("LiveUnit.baseModel");
			Placeholders.ArraySizes["LiveUnit.unitTrans"] = 3;
			Placeholders.Values["LiveCamera.baseController"] = new AnimatorOverrideController { name = "baseController" };
			Placeholders.Values["LaserBeam.waitTime"] = new float[1];
			Placeholders.Values["LiveEffect3D.beamColors"] = new[] { Color.white };
			Placeholders.Values["LiveEffect3D.beamMaterial"] = new Material((Shader)null) { name = "beamMaterial" };
			// The start action: a card place for each of the four deck cards, its five unit motions and four camera motions.
			Placeholders.Values["LiveStartAction.cardDefaultPos"] = new Vector3[4];
			Placeholders.Values["LiveStartAction.unitAnimes"] = Enumerable.Range(0, 5).Select(i => new AnimationClip { name = "unitAnime" + i }).ToArray();
			Placeholders.Values["LiveStartAction.cameraAnimes"] = Enumerable.Range(0, 4).Select(i => new AnimationClip { name = "cameraAnime" + i }).ToArray();
			// The costume change: its five camera motions, a face motion per character, the places of three or four cards flying in.
			Placeholders.Values["CostumeChange.cameraAnimes"] = Enumerable.Range(0, 5).Select(i => new AnimationClip { name = "cameraAnime" + i }).ToArray();
			Placeholders.Values["CostumeChange.facialAnimes"] = Enum.GetNames(typeof(GameUnit.Name)).Select(c => new AnimationClip { name = "coschange_" + c }).ToArray();
			// The floating cards are particles coloured in the member's colour.
			Placeholders.ExtraComponents["LiveStartAction.floatingCards"] = new[] { typeof(ParticleSystem), typeof(ParticleUnitColor) };
			// A live card's renderer carries its front and back material.
			Placeholders.Parts[typeof(LiveCard)] = card => {
				MeshRenderer renderer = (MeshRenderer)Placeholders.MakeChild(card.transform, "cardRenderer", typeof(MeshRenderer));
				renderer.sharedMaterials = new[] { new Material((Shader)null) { name = "front" }, new Material((Shader)null) { name = "back" } };
				Placeholders.Set(card, "cardRenderer", renderer);
			};
			// The spotlight's cone: its tip and a ring of 32.
			Placeholders.Parts[typeof(SpotLightMesh)] = light => light.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[33] };
			Placeholders.Parts[typeof(MeshWave)] = wave => wave.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		}

		/// <summary>The screens' fixed sets: a button per menu entry or tab (tab buttons animated by their state), the banners' two images.</summary>
		static void AddScreenParts()
		{
			Placeholders.ArraySizes["ShopBanner.bannerImage"] = 2;
			// A number's digits, as many as an int shows under the NumberSprites cap; the friend screens' greeting popup, a prefab the code never places.
			Placeholders.ArraySizes["NumberSprites.numberImgs"] = 9;
			// A number image's digits, as many as the appeals and counts it shows need.
			Placeholders.ArraySizes["NumberSpriteController.numberImages"] = 7;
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
			// The rhythm popups' guide animations, one a beat of the four-beat bar.
			Placeholders.ArraySizes["AdjustExampleOptionPopUpController.guideAnime"] = 4;
			Placeholders.ArraySizes["AdjustTapOptionPopUpController.guideAnime"] = 4;
		}

		/// <summary>The scenario screens' parts: a chapter row's story slots (built hidden, each a read button holding its new mark and texts), the reader's text rows (as many as a message has) and their
		/// material, the event chapters' page buttons, the reader's canvas; each scenario screen comes with the corner effect prefab the corner data refers to.</summary>
		static void ScenarioParts()
		{
			Placeholders.Parts[typeof(Scenario.ScenarioMainListItem)] = item => Placeholders.Set(item, "storyDatas", Enumerable.Range(0, 3).Select(i => StoryBoard(item)).ToArray());
			Placeholders.ArraySizes["ScenarioMenu.messageTexts"] = 3;
			Placeholders.Values["ScenarioMenu.messageBaseMaterial"] = new Material((Shader)null) { name = "messageBaseMaterial" };
			Placeholders.ArraySizes["ScenarioEventList.pageButtons"] = 10;
			foreach (MenuType type in new[] { MenuType.ScenarioTop, MenuType.ScenarioMainList, MenuType.ScenarioEventList, MenuType.ScenarioEventStoryList, MenuType.Scenario })
			{
				string name = type.ToString();
				Scenes[name] = () =>
				{
					if (!Resources.Load<CornerEffect>("scenario/CornerEffect"))
					{
						Resources.Register("scenario/CornerEffect", Placeholders.MakePrefab("CornerEffect", typeof(CornerEffect)));
					}
					BuildScreen(name, MenuScreens[type]);
				};
			}
			Scenes["ScenarioEventList"] += () => EventChapterBanner(UnityEngine.Object.FindObjectsOfType<Scenario.ScenarioEventList>().Last());
			// The reader's canvas sorts above the tutorial's blocker (1), which stays up while the tutorial's story is read.
			Placeholders.Parts[typeof(Scenario.Scenario)] = c => c.gameObject.AddComponent<Canvas>().sortingOrder = 2;
		}

		/// <summary>A chapter row's story slot: its read button, inactive until a shown story sets it, holds the new mark and the texts.</summary>
		static Scenario.ScenarioMainListItem.StoryData StoryBoard(Component item)
		{
			Scenario.ScenarioMainListItem.StoryData story = new Scenario.ScenarioMainListItem.StoryData();
			Button button = (Button)Placeholders.MakeChild(item.transform, "readButton", typeof(Button));
			button.gameObject.SetActive(false);
			// The tutorial picks it up (its marker, object id 0).
			button.gameObject.AddComponent<Tutorial.TutorialObject>();
			Placeholders.Set(story, "readButton", button);
			foreach (string part in new[] { "newImage", "titleText", "storyText" })
			{
				Placeholders.Set(story, part, Placeholders.MakeChild(button.transform, part, part == "newImage" ? typeof(Image) : typeof(Text)));
			}
			return story;
		}

		/// <summary>The event chapter template: a banner picture as a button, with its New and Lock marks.</summary>
		static void EventChapterBanner(Scenario.ScenarioEventList list)
		{
			GameObject banner = (GameObject)Placeholders.MakePrefab("baseItem", typeof(GameObject));
			banner.AddComponent<Button>().targetGraphic = banner.AddComponent<RawImage>();
			Placeholders.MakeChild(banner.transform, "New", typeof(GameObject));
			Placeholders.MakeChild(banner.transform, "Lock", typeof(GameObject));
			Placeholders.Set(list, "baseItem", banner);
		}

		/// <summary>Home and the friend screens: the banner images animated in and out, the news rows, the two-item purchase list, the friend popups and the friend room's deck parts.</summary>
		static void HomeParts()
		{
			Placeholders.ExtraComponents["MenuBanner.bannerImage"] = new[] { typeof(Animator) };
			foreach (string list in new[] { "MenuNewsList", "MenuHistoryNewsList" })
			{
				Placeholders.ExtraComponents[list + ".newsListBoardPrefab"] = new[] { typeof(MenuNewsListBoard), typeof(Button) };
			}
			// The header's item purchase list: two items, each its buy button, count and price.
			foreach (string part in new[] { "buttons", "itemCounts", "purchaseCountTexts" })
			{
				Placeholders.ArraySizes["LiveItemPurchase." + part] = 2;
			}
			// The friend tabs' confirm popup, a prefab as their rows have it.
			foreach (string tab in new[] { "FriendViewController", "FriendApplicateController", "FriendApprovalController" })
			{
				Placeholders.PrefabFields.Add(tab + ".commonPop");
			}
			// One genre image and one card slot per deck part (the friend room's deck).
			Placeholders.ArraySizes["DeckCardGenreController.genreImage"] = Placeholders.ArraySizes["DeckSettingController.deckRes"] = Enum.GetValues(typeof(PartsType)).Length;
		}

		/// <summary>
		/// My room's fixed sets: three slots of each goods kind in the room and in a goods zoom, the
		/// collection's page (a data asset), a clear and a full combo count per level, a rarity mark per
		/// goods rarity, a button, picture and level display per character.
		/// </summary>
		static void MyRoomParts()
		{
			foreach (string slots in new[] { "RoomGoodsItems.posterButtons", "RoomGoodsItems.roomPosters", "RoomGoodsItems.roomBadges", "RoomGoodsItems.roomDolls", "GoodsAreaZoom.goodsButtons" })
			{
				Placeholders.ArraySizes[slots] = 3;
			}
			Placeholders.ExtraComponents["GoodsAreaZoom.goodsButtons"] = new[] { typeof(RawImage) };
			PlacementSettings page = ScriptableObject.CreateInstance<PlacementSettings>();
			Placeholders.Set(page, "maxRowNum", 2);
			Placeholders.Set(page, "maxColumnNum", 3);
			Placeholders.Values["GoodsCollectionList.placeSetting"] = page;
			Placeholders.Values["PlacementController.settings"] = page;
			Placeholders.ArraySizes["MyStatusPopup.clearTextList"] = 3;
			Placeholders.ArraySizes["MyStatusPopup.fullComboTextList"] = 3;
			Placeholders.ArraySizes["GoodsListItem.rareImages"] = Enum.GetValues(typeof(MyroomDataManager.GoodsRarity)).Length;
			Placeholders.ArraySizes["RareRank.stars"] = Enum.GetValues(typeof(MyroomDataManager.GoodsRarity)).Length;
			string[] charas = Enum.GetNames(typeof(GameUnit.Name));
			foreach (string screen in new[] { "MyRoomOshimenSelect", "MyRoomOshimenLevel" })
			{
				Placeholders.ArrayNames[screen + ".oshimenButtons"] = charas;
				Placeholders.ArraySizes[screen + ".oshimenImages"] = charas.Length;
				foreach (string textures in new[] { ".oshimenTextureOff", ".oshimenTextureOn" })
				{
					Placeholders.Values[screen + textures] = charas.Select(c => (Texture)new Texture2D(1, 1)).ToArray();
				}
			}
			foreach (string levels in new[] { "oshimenLevelMax", "levelCounts", "expGauge" })
			{
				Placeholders.ArraySizes["MyRoomOshimenLevel." + levels] = charas.Length;
			}
		}

		/// <summary>
		/// The vote screen's fixed sets: a pick toggle per character, a picture per character and a mark
		/// between two in a pair, the result's three rank rows.
		/// </summary>
		static void VoteParts()
		{
			string[] charas = Enum.GetNames(typeof(GameUnit.Name));
			Placeholders.ArrayNames["VoteToggleFunctionManager.toggleFunctions"] = charas;
			Placeholders.ArraySizes["VoteCombinationObject.charaImageArray"] = charas.Length;
			Placeholders.ArraySizes["VoteCombinationObject.markImageArray"] = charas.Length - 1;
			Placeholders.ArraySizes["VoteResultPopup.rankObjectArray"] = 3;
		}

		/// <summary>The event score ranking's normal and hard lists, each inside its view.</summary>
		static void EventParts()
		{
			Scenes["EventScoreRanking"] = () =>
			{
				BuildScreen("EventScoreRanking", typeof(EventScoreRanking));
				EventScoreRanking ranking = UnityEngine.Object.FindObjectsOfType<EventScoreRanking>().Last();
				foreach (string level in new[] { "normal", "hard" })
				{
					GameObject view = (GameObject)typeof(EventScoreRanking).GetField(level + "ViewObj", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(ranking);
					Transform list = (Transform)typeof(EventScoreRanking).GetField(level + "ListTarget", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(ranking);
					list.SetParent(view.transform, false);
				}
			};
		}

		/// <summary>The dress screens: the deck edit's decision button (to the flick), the exchange's tab per exchange type.</summary>
		static void DressParts()
		{
			DecisionFooters.Add("DressDeckEdit");
			// The flick cards fly off by their animation, as the deck select's do.
			foreach (string card in new[] { "flickCardPrefab", "flickCardThreePrefab" })
			{
				Placeholders.ExtraComponents["DressDeckEditController." + card] = new[] { typeof(Animator) };
			}
			// The battle scene: its parts beside the effects and the curtain the live shares; the camera's motions.
			Placeholders.Values["DressCamera.baseController"] = new AnimatorOverrideController();
			// The opening's four flying cards and its motions (the unit's and the camera's, blank).
			Placeholders.Values["StartAction.cardDefaultPos"] = new Vector3[Enum.GetValues(typeof(PartsType)).Length];
			foreach (string motions in new[] { "StartAction.unitAnimes", "StartAction.cameraAnimes" })
			{
				Placeholders.Values[motions] = Enumerable.Range(0, 5).Select(i => new AnimationClip { name = motions + i }).ToArray();
			}
			// The floating cards are particles coloured in the member's colour.
			Placeholders.ExtraComponents["StartAction.floatingCards"] = new[] { typeof(ParticleSystem), typeof(ParticleUnitColor) };
			// The battle point gauges take half a second to rise.
			Placeholders.Values["Dress2DUIController.requireTime"] = 0.5f;
			// A card slot per deck part on each side of the battle.
			Placeholders.ArraySizes["UnitDeckController.parentObjs"] = Enum.GetValues(typeof(PartsType)).Length;
			Scenes["DressBattle"] = () =>
			{
				GameObject root = new GameObject("DressBattle");
				root.SetActive(false);
				foreach (Type part in new[] { typeof(LiveEffect3D), typeof(LiveEffect2D), typeof(ScreenCurtain) })
				{
					Placeholders.MakeChild(root.transform, part.Name, part);
				}
				Placeholders.Set(root.GetComponentInChildren<LiveEffect2D>(true), "touchEffectBaseObjArray", Effects("touchEffect", (int)TouchEffectType.Max));
				Placeholders.Set(root.GetComponentInChildren<LiveEffect2D>(true), "reelEffectBaseObjArray", Effects("reelEffect", 2));
				Dress.DressBattle battle = root.AddComponent<Dress.DressBattle>();
				Placeholders.Fill(root);
				// The series complete effect plays in the battle's opening, with the battle's effects.
				Dress.SeriesComp series = root.GetComponentInChildren<Dress.SeriesComp>(true);
				Placeholders.Set(series, "startAction", root.GetComponentInChildren<Dress.StartAction>(true));
				Placeholders.Set(series, "effectController", typeof(Dress.DressBattle).GetField("effectController", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(battle));
				BlankMaterials(root);
				root.SetActive(true);
			};
			Tabs("DressExchange", Enum.GetNames(typeof(Dress.DressExchange.ExchangeType)).Skip(1));
		}

		/// <summary>
		/// The live select's fixed sets: a level button per difficulty (LevelType 1 up), a music type button per
		/// MusicType, the carousel's arc and drag rates, the boost rate rows and a card image per part in a song
		/// detail's series row.
		/// </summary>
		static void AddLiveSelectParts()
		{
			Placeholders.ArrayNames["LiveSelectBoard.levelButtons"] = Enum.GetNames(typeof(Live.LevelType)).Skip(1).Select(l => l + "Button").ToArray();
			string[] musicTypes = Enum.GetNames(typeof(Live.MusicType)).Select(m => m + "MusicButton").ToArray();
			Placeholders.ArrayNames["LiveSelectBoard.musicTypeButtons"] = musicTypes;
			Placeholders.ArraySizes["LiveSelectBoard.musicTypeTextImages"] = musicTypes.Length;
			Placeholders.Values["LiveSelectJacketManager.startAngle"] = 120f;
			Placeholders.Values["LiveSelectJacketManager.endAngle"] = 240f;
			Placeholders.Values["LiveSelectJacketManager.radiusDist"] = new Vector2(400f, 600f);
			Placeholders.Values["LiveSelectJacketManager.dragRate"] = 0.002f;
			Placeholders.Values["LiveSelectJacketManager.revisionRate"] = 10f;
			Placeholders.ArraySizes["MusicSeriesInfo.cardImage"] = Enum.GetValues(typeof(PartsType)).Length;
			// The carousel takes drags over the whole screen.
			Placeholders.Parts[typeof(LiveSelectJacketManager)] = jackets => ((RectTransform)jackets.transform).sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
			// The event song's boost rate rows, each a button.
			Placeholders.ExtraComponents["ChangeStaminaRate.listItem"] = new[] { typeof(Button) };
			// The live items' rows hang in their list, which the list window shows.
			Placeholders.Parts[typeof(LiveSelectItemManager)] = items =>
			{
				GameObject list = (GameObject)Placeholders.MakeChild(items.transform, "itemListObj", typeof(GameObject));
				Placeholders.Set(items, "itemListObj", list);
				Placeholders.Set(items, "itemTarget", Placeholders.MakeChild(list.transform, "itemTarget", typeof(Transform)));
			};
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
			CardPrefabs(menu.GetComponentInChildren<CardPopUpWindow>());
			// The option screens' popup window (woken before the option screen that clears it), a popup prefab per option menu.
			Component options = (Component)Placeholders.MakeChild(menu.transform, "OptionPopUpWindow", typeof(OptionPopUpWindow));
			Type[] popUps = { typeof(MenuVolumeSet), typeof(AdjustTopOptionPopUpController), typeof(AdjustExampleOptionPopUpController), typeof(AdjustTapOptionPopUpController), typeof(PolicyOptionPopUpController), typeof(HelpOptionPopUpController) };
			GameObject[] popUpList = popUps.Select((t, i) => ((Component)Placeholders.MakePrefab("OptionMenuPopUp" + (Option.MenuPopUp)i, t)).gameObject).ToArray();
			Placeholders.Set(options, "popUpList", popUpList);
			// The volume popup: sliders from mute to max and its decide, reset and cancel buttons, joined as the scene joins them; decide and cancel also close it.
			MenuVolumeSet volume = popUpList[(int)Option.MenuPopUp.VolumeSetting].GetComponent<MenuVolumeSet>();
			BaseOptionPopUpController volumePopUp = volume.gameObject.AddComponent<BaseOptionPopUpController>();
			foreach (string[] slider in new[] { new[] { "bgmSlider", "SetBgmVolume" }, new[] { "seSlider", "SetSeVolume" }, new[] { "voiceSlider", "SetVoiceVolume" } })
			{
				Join(Range((Slider)typeof(MenuVolumeSet).GetField(slider[0], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(volume), 0, 10), volume, slider[1]);
			}
			foreach (string[] button in new[] { new[] { "decideButton", "Decide", "Close" }, new[] { "resetButton", "Reset" }, new[] { "cancelButton", "Revoke", "Close" } })
			{
				Button source = (Button)Placeholders.MakeChild(volume.transform, button[0], typeof(Button));
				Join(source, volume, button[1]);
				if (button.Length > 2)
				{
					Join(source, volumePopUp, button[2]);
				}
			}
			// The rhythm adjust slider: frames early (below zero) or late.
			foreach (MenuRhythmAdjust adjust in popUpList.Select(p => p.GetComponentInChildren<MenuRhythmAdjust>(true)).Where(a => a != null))
			{
				Join(Range((Slider)typeof(MenuRhythmAdjust).GetField("slider", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(adjust), -10, 10), adjust, "SetValue");
			}
			// Each guide animation is an animated object.
			foreach (GameObject popUp in popUpList)
			{
				System.Reflection.FieldInfo guides = popUp.GetComponent<MonoBehaviour>().GetType().GetField("guideAnime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				foreach (GameObject guide in guides == null ? new GameObject[0] : (GameObject[])guides.GetValue(popUp.GetComponent<MonoBehaviour>()))
				{
					guide.AddComponent<Animator>();
				}
			}
			Placeholders.Values["MenuOption.qualityPopup"] = ((Component)Placeholders.MakePrefab("qualityPopup", typeof(OptionQualityPopup))).gameObject;
			// The help list's item: a button with its label.
			Button helpItem = (Button)Placeholders.MakePrefab("helpItem", typeof(Button));
			Placeholders.MakeChild(helpItem.transform, "helpItemText", typeof(Text));
			HelpOptionPopUpController help = popUpList[(int)Option.MenuPopUp.Help].GetComponent<HelpOptionPopUpController>();
			Placeholders.Set(help, "addItemParts", helpItem.gameObject);
			// Its lists' contents are objects of the popup, not prefabs.
			foreach (string[] content in new[] { new[] { "head1ContentBase", "head1ScrollViewRoot" }, new[] { "head2ContentBase", "head2ScrollViewRoot" }, new[] { "detailContentBase", "detailScrollViewRoot" } })
			{
				object root = typeof(HelpOptionPopUpController).GetField(content[1], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(help);
				Transform parent = root is GameObject ? ((GameObject)root).transform : ((Component)root).transform;
				Placeholders.Set(help, content[0], Placeholders.MakeChild(parent, content[0], typeof(GameObject)));
			}
		}

		static Slider Range(Slider slider, float min, float max)
		{
			slider.minValue = min;
			slider.maxValue = max;
			slider.wholeNumbers = true;
			return slider;
		}

		/// <summary>Joins a button's or a slider's event to a method of a component of the same prefab, as a scene file's persistent listener does.</summary>
		static void Join(Selectable source, Component target, string method)
		{
			Slider slider = source as Slider;
			if (slider != null)
			{
				UnityEditor.Events.UnityEventTools.AddPersistentListener(slider.onValueChanged, (UnityEngine.Events.UnityAction<float>)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction<float>), target, method));
			}
			else
			{
				UnityEditor.Events.UnityEventTools.AddPersistentListener(((Button)source).onClick, (UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), target, method));
			}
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
				live.gameObject.AddComponent<Tutorial.TutorialObject>();
			}
			else
			{
				// The other screens show the home button and the footer's back button; the result's footer comes when its reward sequence ends.
				Placeholders.Set(screen, "homeButtonType", Menu.ChangeType.Show);
				Placeholders.Set(screen, "footerType", screen is MenuResult ? MenuFooter.Type.None : DecisionFooters.Contains(name) ? MenuFooter.Type.ReturnDecision : MenuFooter.Type.Return);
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
		/// buttons, sort keys and filters, the deck edit's appeal displays, the serial entry of the registration screen, the enhance animations'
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
			// The deck edit's appeal displays: the deck's appeal and each bonus the edit computes.
			Placeholders.Parts[typeof(DeckEditController)] = edit => Placeholders.Set(edit.GetComponent<DeckCostumeController>(), "apControllers",
				new[] { DeckAPType.Deck, DeckAPType.TotalBonus, DeckAPType.Series, DeckAPType.Brand, DeckAPType.Genre, DeckAPType.Oshimen }.Select(type => {
					DeckAPController display = (DeckAPController)Placeholders.MakeChild(edit.transform, type + "Ap", typeof(DeckAPController));
					Placeholders.Set(display, "apType", type);
					return display;
				}).ToArray());
			// The deck select's, as the deck edit's (its genre appeal net of the discordance).
			Placeholders.Parts[typeof(SelectDeckController)] = Placeholders.Parts[typeof(DeckEditController)];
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
				Placeholders.Set(c, "scrollView", Placeholders.MakeChild(c.transform, "scrollView", typeof(ScrollRect)));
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
				// The background and the spot light lie behind the skip button.
				foreach (string back in new[] { "backGround", "spotLight", "spotCircle" })
				{
					Placeholders.Set(c, back, Placeholders.MakeChild(c.transform, back, back == "backGround" ? typeof(RawImage) : typeof(Image)));
				}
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

		/// <summary>
		/// The character model prefab as the game's model code reads it: the motion controller (with its Animator)
		/// on a child and the eye controller beside the model; a face per character, each with the eye bones the eye
		/// controller looks up by name; the motions (a blank base controller and blank clips, one set per character).
		/// </summary>
		static void AddModelParts()
		{
			Placeholders.Parts[typeof(CharaModel)] = model => {
				Placeholders.MakeChild(model.transform, "Motion", typeof(CharacterMotionController));
				model.gameObject.AddComponent<EyeController>();
			};
			Placeholders.Parts[typeof(CharacterMotionController)] = motion => {
				if (motion.GetComponent<Animator>() == null)
				{
					motion.gameObject.AddComponent<Animator>();
				}
			};
			int charas = Enum.GetValues(typeof(GameUnit.Name)).Length;
			Placeholders.PrefabFields.Add("CharaModel.faceModels");
			Placeholders.ArraySizes["CharaModel.faceModels"] = charas;
			Placeholders.ArrayNames["FaceModel.childs"] = new[] { "RightIris_BB", "LeftIris_BB", "RightEye_BB", "LeftEye_BB" };
			Placeholders.Values["FaceModel.tallRate"] = 1f;
			Placeholders.Values["CharaModel.motionData"] = MotionData(charas);
			// The deck select's flick cards fly off by their animation.
			Placeholders.ExtraComponents["SelectDeckController.flickCardPrefab"] = new[] { typeof(Animator) };
			Placeholders.ExtraComponents["SelectDeckController.flickCardThreePrefab"] = new[] { typeof(Animator) };
		}

		static UnitMotionData MotionData(int charas)
		{
			UnitMotionData data = ScriptableObject.CreateInstance<UnitMotionData>();
			data.name = "motionData";
			Func<Type, AnimationClip[]> clips = e => Enum.GetValues(e).Cast<object>().Select(v => new AnimationClip { name = e.Name + v }).ToArray();
			UnitMotionData.MotionDatas[] motions = Enumerable.Range(0, charas).Select(i => new UnitMotionData.MotionDatas {
				resultAnime = new AnimationClip(), defaultAnime = new AnimationClip(), smileAnime = new AnimationClip(), angerAnime = new AnimationClip(),
				sadAnime = new AnimationClip(), kimeAnime = new AnimationClip(), surpriseAnime = new AnimationClip(), popsAnime = new AnimationClip(),
				danceAnime = new AnimationClip(), melodyAnime = new AnimationClip(), rockAnime = new AnimationClip(),
				mouthOpenAnimes = clips(typeof(CharacterMotions.MouthType)), mouthCloseAnimes = clips(typeof(CharacterMotions.MouthType)),
				eyeSaccadeAnimes = clips(typeof(CharacterMotions.EyeSaccadeType)), lidShotAnimes = clips(typeof(CharacterMotions.LidShotType)),
			}).ToArray();
			Placeholders.Set(data, "baseController", new RuntimeAnimatorController { name = "baseController" });
			Placeholders.Set(data, "motions", motions);
			return data;
		}

		/// <summary>The character models the game loads by name: each character's default hair.</summary>
		static void CharacterModels()
		{
			foreach (GameUnit.Name chara in Enum.GetValues(typeof(GameUnit.Name)))
			{
				Resources.Register("CharaModel/Hair/" + chara + "/norm/Hair", Placeholders.MakePrefab("Hair", typeof(HairModel)));
			}
		}

		/// <summary>
		/// A live scene: its main with the parts every live has (pause, UI, sound, the rhythm game and
		/// its two touch halves, effects, cameras, skills, the curtain) and the parts of its kind.
		/// </summary>
		static void BuildLive(string name, Type main, params Type[] parts)
		{
			GameObject root = new GameObject(name);
			root.SetActive(false);
			Type[] common = { typeof(UICamera), typeof(RhythmCamera), typeof(UITouchManager), typeof(LivePause), typeof(LiveSound), typeof(LiveUI), typeof(RhythmManager), typeof(LiveEffect2D), typeof(LiveCameraManager), typeof(Skill.SkillManager), typeof(ScreenCurtain), typeof(TapEffectManager) };
			foreach (Type part in common.Concat(parts))
			{
				Placeholders.MakeChild(root.transform, part.Name, part);
			}
			// The tap effects are placed by the camera they hang on.
			root.GetComponentInChildren<TapEffectManager>(true).gameObject.AddComponent<Camera>();
			root.AddComponent(main);
			LiveEffect2D effects = root.GetComponentInChildren<LiveEffect2D>(true);
			Placeholders.Set(effects, "touchEffectBaseObjArray", Effects("touchEffect", (int)TouchEffectType.Max));
			Placeholders.Set(effects, "reelEffectBaseObjArray", Effects("reelEffect", 2));
			RhythmLayout(root.GetComponentInChildren<RhythmManager>(true));
			PauseLayout(root.GetComponentInChildren<LivePause>(true));
			Placeholders.Fill(root);
			BlankMaterials(root);
			root.SetActive(true);
		}

		/// <summary>
		/// The particles' renderers, the other renderers' mesh filters, blank materials for all: on
		/// the objects under root and on the templates their fields hold.
		/// </summary>
		static void BlankMaterials(GameObject root)
		{
			BlankMaterials(root, new HashSet<GameObject>());
		}

		static void BlankMaterials(GameObject root, HashSet<GameObject> done)
		{
			if (!done.Add(root))
			{
				return;
			}
			foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.GetType().Assembly == typeof(LiveMain).Assembly))
			{
				foreach (object value in Placeholders.SerializedFields(c.GetType()).Select(f => f.GetValue(c)))
				{
					IEnumerable<object> held = value is System.Collections.IList ? ((System.Collections.IList)value).Cast<object>() : new[] { value };
					foreach (UnityEngine.Object o in held.Select(h => h is LiveEffect2D.FeverAnime ? ((LiveEffect2D.FeverAnime)h).effect : h).OfType<UnityEngine.Object>().Where(o => o))
					{
						GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
						if (go != null && go.transform.root != root.transform)
						{
							BlankMaterials(go.transform.root.gameObject, done);
						}
					}
				}
			}
			foreach (ParticleSystem particle in root.GetComponentsInChildren<ParticleSystem>(true).Where(p => p.GetComponent<Renderer>() == null))
			{
				particle.gameObject.AddComponent<Renderer>();
			}
			foreach (Renderer mesh in root.GetComponentsInChildren<Renderer>(true).Where(m => m.GetComponent<MeshFilter>() == null && m.GetComponent<ParticleSystem>() == null))
			{
				mesh.gameObject.AddComponent<MeshFilter>();
			}
			foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>(true).Where(r => r.sharedMaterial == null))
			{
				renderer.sharedMaterial = new Material((Shader)null);
			}
		}

		/// <summary>Particle effect prefabs, one for each kind.</summary>
		static ParticleSortingLayer[] Effects(string name, int count)
		{
			return Enumerable.Range(0, count).Select(i => (ParticleSortingLayer)Placeholders.MakePrefab(name + i, typeof(ParticleSortingLayer))).ToArray();
		}

		/// <summary>The pause button, and the pause window (animated in unscaled time) with its texts and buttons: back to the live, retire to the menu.</summary>
		static void PauseLayout(LivePause pause)
		{
			Button pauseButton = (Button)Placeholders.MakeChild(pause.transform, "pauseButton", typeof(Button));
			pauseButton.onClick.AddListener(pause.OnPauseEvent);
			Placeholders.Set(pause, "pauseBtn", pauseButton.gameObject);
			GameObject window = (GameObject)Placeholders.MakeChild(pause.transform, "pauseWindow", typeof(GameObject));
			((Button)Placeholders.MakeChild(window.transform, "resumeButton", typeof(Button))).onClick.AddListener(pause.OnPauseEvent);
			((Button)Placeholders.MakeChild(window.transform, "retireButton", typeof(Button))).onClick.AddListener(pause.OnBackMenu);
			foreach (string text in new[] { "titleText", "messageText" })
			{
				Placeholders.Set(pause, text, Placeholders.MakeChild(window.transform, text, typeof(Text)));
			}
			window.SetActive(false);
			Placeholders.Set(pause, "pauseWindow", window);
			// The window's animation plays while the live's time stands still.
			Animator anime = window.AddComponent<Animator>();
			anime.updateMode = AnimatorUpdateMode.UnscaledTime;
			Placeholders.Set(pause, "pauseAnime", anime);
			Placeholders.Set(pause, "menuSceneName", "Menu");
		}

		/// <summary>
		/// The rhythm game: a touch half each side (left, right), the six lanes (left and right of
		/// the middle, top and bottom rows), the judgement window, a lane texture per fever step.
		/// </summary>
		static void RhythmLayout(RhythmManager rhythm)
		{
			LiveTouch[] touches = new LiveTouch[2];
			for (int i = 0; i < touches.Length; i++)
			{
				touches[i] = (LiveTouch)Placeholders.MakeChild(rhythm.transform, (CheckerType)i + "Touch", typeof(LiveTouch));
				Placeholders.Set(touches[i], "isLeft", i == (int)CheckerType.Left);
			}
			Placeholders.Set(rhythm, "touches", touches);
			RhythmManager.PathData[] paths = Enum.GetValues(typeof(RhythmManager.PathType)).Cast<RhythmManager.PathType>().Select(path => new RhythmManager.PathData
			{
				lane = ((MeshRenderer)Placeholders.MakeChild(rhythm.transform, path.ToString(), typeof(MeshRenderer))).transform,
				checkerType = (int)path % 2 == 0 ? CheckerType.Left : CheckerType.Right,
			}).ToArray();
			foreach (RhythmManager.PathData path in paths)
			{
				path.lane.gameObject.SetActive(false);
			}
			Placeholders.Set(rhythm, "pathDatas", paths);
			// The notes: prefabs laid out on the rhythm canvas.
			foreach (Type note in new[] { typeof(TapNote), typeof(FlickNote), typeof(LongTapNote), typeof(LongTapEndNote) })
			{
				GameObject prefab = new GameObject(note.Name, typeof(RectTransform));
				prefab.SetActive(false);
				prefab.AddComponent(note);
				Placeholders.Fill(prefab);
				EngineLoop.MakePrefab(prefab);
				Placeholders.Set(rhythm, char.ToLowerInvariant(note.Name[0]) + note.Name.Substring(1), prefab.GetComponent(note));
			}
			Placeholders.Set(rhythm, "maxEvaluateTime", 0.2f);
			Placeholders.Set(rhythm, "laneMaterial", new Material((Shader)null));
			Placeholders.Set(rhythm, "laneTextures", Enum.GetValues(typeof(Live.FeverType)).Cast<Live.FeverType>().Select(f => new Texture2D(1, 1) { name = "lane" + f }).ToArray());
		}

		/// <summary>The live result; its number images are copies of a UI image.</summary>
		static void BuildLiveResult()
		{
			GameObject root = new GameObject("LiveResult");
			root.SetActive(false);
			root.AddComponent<LiveResult>();
			Placeholders.Fill(root);
			foreach (ImageValue number in root.GetComponentsInChildren<ImageValue>(true))
			{
				GameObject digit = new GameObject("imgBase", typeof(RectTransform));
				digit.SetActive(false);
				Image image = digit.AddComponent<Image>();
				EngineLoop.MakePrefab(digit);
				Placeholders.Set(number, "imgBase", image);
			}
			root.SetActive(true);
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
			GameObject root = new GameObject("LiveStage");
			root.SetActive(false);
			LiveStageMain stage = root.AddComponent<LiveStageMain>();
			Placeholders.Set(stage, "stageModel", Placeholders.MakeChild(root.transform, "stageModel", typeof(LiveStageOutDoor)));
			Placeholders.Fill(root);
			// The monitor and the moving screens are meshes, the cyalumes particles.
			foreach (Component mesh in root.GetComponentsInChildren<LiveStageMonitor>(true).Cast<Component>().Concat(root.GetComponentsInChildren<LiveStageUVObject>(true)))
			{
				mesh.gameObject.AddComponent<MeshRenderer>();
			}
			foreach (ParticleCyalume cyalume in root.GetComponentsInChildren<ParticleCyalume>(true))
			{
				cyalume.gameObject.AddComponent<ParticleSystem>();
			}
			BlankMaterials(root);
			root.SetActive(true);
		}
	}
}
