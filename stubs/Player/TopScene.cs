// Stand-in for the scene files "Top" and "Menu" and the prefabs they refer to: the root objects
// with their components, the serialized fields a scene sets, everything else a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using CRI.Adx2;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX.Network;

namespace Player
{
	public static partial class SceneList
	{
		static partial void AddScenes()
		{
			Scenes["Top"] = BuildTop;
			Scenes["Menu"] = BuildMenu;
			BusyChecks.Add(() => NetworkManager.Instance != null && NetworkSetting.Instance.Request != null && NetworkSetting.Instance.Request.IsBusy);
			BusyChecks.Add(() => LoaderManager.Instance != null && LoaderManager.IsLoading);
			Placeholders.PrefabFields.Add("Top.registLandalin");
			Placeholders.PrefabFields.Add("GameGenerator.controller");
			// The buttons the tutorial picks up carry its marker (object id 0).
			foreach (string field in new[] { "MenuTop.gachaButton", "Menu.homeButton", "MenuFooter.decisionBtn", "BaseDeckController.recommendButton", "DeckSelectRecommendPopUpController.yesButton", "PackBoardController.playButton",
				"ScenarioCornerListItem.readButton" })
			{
				Placeholders.ExtraComponents[field] = new[] { typeof(TutorialObject) };
			}
		}

		static void BuildTop()
		{
			if (Resources.Load<TutorialManager>("TutorialManager") == null)
			{
				Resources.Register("TutorialManager", TutorialManagerPrefab());
			}
			GameGenerator generator = new GameObject("GameGenerator").AddComponent<GameGenerator>();
			generator.controller = GameControllerPrefab();

			GameObject canvas = new GameObject("Canvas");
			Top top = canvas.AddComponent<Top>();
			Placeholders.Set(top, "menuSceneName", "Menu");
			// Dialogs of the title screen start hidden; the code shows them.
			GameObject registObj = Hidden(canvas.transform, "registObj");
			Placeholders.Set(top, "registObj", registObj);
			Placeholders.Set(top, "newGameButton", Placeholders.MakeChild(registObj.transform, "newGameButton", typeof(Button)));
			Placeholders.Set(top, "continueGameButton", Placeholders.MakeChild(registObj.transform, "continueGameButton", typeof(Button)));
			Placeholders.Set(top, "usePolicyWindow", Hidden(canvas.transform, "usePolicyWindow", typeof(TopUsePolicyWindow)));
			Placeholders.Set(top, "registGame", Hidden(canvas.transform, "registGame", typeof(RegistGame)));
			Placeholders.Set(top, "downloadWindow", Hidden(canvas.transform, "downloadWindow", typeof(DownloadWindow)));
			Placeholders.Fill(canvas);
		}

		static void BuildMenu()
		{
			GameObject canvas = new GameObject("Menu");
			canvas.AddComponent<Menu>();
			AddMenuParts(canvas);
			Placeholders.Fill(canvas);
		}

		/// <summary>The GameController prefab with the managers that live as long as the app.</summary>
		static GameController GameControllerPrefab()
		{
			GameObject root = new GameObject("GameController");
			root.SetActive(false);
			GameController controller = root.AddComponent<GameController>();
			foreach (Type t in new[] { typeof(NetworkManager), typeof(LoginController), typeof(CriSoundManager), typeof(PopupWindowManager),
				typeof(TransitionManager), typeof(BgmManager), typeof(TipsManager), typeof(Manual.ManualManager) })
			{
				Placeholders.MakeChild(root.transform, t.Name, t);
			}
			Placeholders.Set(root.GetComponentInChildren<PopupWindowManager>(true), "popupWindowBase", PopupWindowPrefab());
			LoaderManager loader = (LoaderManager)Placeholders.MakeChild(root.transform, "LoaderManager", typeof(LoaderManager));
			List<CriCpkLoader> cpkLoaders = Enum.GetValues(typeof(BinderType)).Cast<BinderType>().Where(b => b != BinderType.All)
				.Select(b => (CriCpkLoader)Placeholders.MakeChild(loader.transform, "CriCpkLoader" + b, typeof(CriCpkLoader))).ToList();
			Placeholders.Set(loader, "cpkLoaderList", cpkLoaders);
			Placeholders.Fill(root);
			EngineLoop.MakePrefab(root);
			return controller;
		}

		/// <summary>The popup window: an ok and a no button, the single-button sprites, the three sizes.</summary>
		static PopupWindow PopupWindowPrefab()
		{
			GameObject root = new GameObject("PopupWindow");
			root.SetActive(false);
			PopupWindow window = root.AddComponent<PopupWindow>();
			// The window's parts sort on its body canvas; the title's image hides with the title.
			Placeholders.Set(window, "bodyCanvas", root.AddComponent<Canvas>());
			GameObject title = (GameObject)Placeholders.MakeChild(root.transform, "titleObj", typeof(GameObject));
			Placeholders.Set(window, "titleObj", title);
			Placeholders.Set(window, "titleImage", Placeholders.MakeChild(title.transform, "titleImage", typeof(Image)));
			Placeholders.Set(window, "buttonDatas", new[] { "popupOk", "popupNo" }.Select(name => {
				PopupWindow.ButtonData data = new PopupWindow.ButtonData();
				Button button = (Button)Placeholders.MakeChild(root.transform, name, typeof(Button));
				button.gameObject.AddComponent<Image>();
				button.gameObject.AddComponent<TutorialObject>();
				Placeholders.Set(data, "button", button);
				Placeholders.Set(data, "image", Placeholders.MakeChild(button.transform, "image", typeof(Image)));
				return data;
			}).ToArray());
			// One blank sprite for each single-button type: the closing kinds are cancel buttons, the others decide.
			Placeholders.Set(window, "buttonSingleSpriteDatas", Enum.GetValues(typeof(PopupWindow.ButtonSingleSpriteType)).Cast<PopupWindow.ButtonSingleSpriteType>().Select(type => {
				PopupWindow.ButtonSingleSprite data = new PopupWindow.ButtonSingleSprite();
				Placeholders.Set(data, "sprite", Sprite.Create(null, new Rect(0f, 0f, 0f, 0f), Vector2.zero));
				Placeholders.Set(data, "type", type == PopupWindow.ButtonSingleSpriteType.Decision || type == PopupWindow.ButtonSingleSpriteType.Yes
					? PopupWindow.ButtonType.Decision : PopupWindow.ButtonType.Cancel);
				Placeholders.Set(data, "singleType", type);
				return data;
			}).ToArray());
			// The buttons' sprites for each button kind: none, a closing button, or a deciding and a cancelling button.
			Placeholders.Set(window, "buttonSpriteDatas", Enum.GetValues(typeof(PopupWindow.ButtonSpriteType)).Cast<PopupWindow.ButtonSpriteType>().Select(type => {
				PopupWindow.ButtonType[] types = type == PopupWindow.ButtonSpriteType.None ? new PopupWindow.ButtonType[0]
					: type == PopupWindow.ButtonSpriteType.Close ? new[] { PopupWindow.ButtonType.Cancel } : new[] { PopupWindow.ButtonType.Decision, PopupWindow.ButtonType.Cancel };
				PopupWindow.ButtonSpriteData data = new PopupWindow.ButtonSpriteData();
				Placeholders.Set(data, "sprites", types.Select(t => Sprite.Create(null, new Rect(0f, 0f, 0f, 0f), Vector2.zero)).ToArray());
				Placeholders.Set(data, "types", types);
				return data;
			}).ToArray());
			Placeholders.Set(window, "sizeDatas", new[] { new PopupWindow.WindowSize(), new PopupWindow.WindowSize(), new PopupWindow.WindowSize() });
			Placeholders.Fill(root);
			EngineLoop.MakePrefab(root);
			return window;
		}

		/// <summary>The tutorial's overlay (blocker, message board, popups).</summary>
		static GameObject TutorialManagerPrefab()
		{
			GameObject root = new GameObject("TutorialManager");
			root.SetActive(false);
			TutorialManager manager = root.AddComponent<TutorialManager>();
			// The blocker's canvas (its image covering the screen, blocking once a step asks) sorts above
			// the scenes' canvases (0) and below the popup windows' (2 and up).
			GameObject blocker = new GameObject("blockerObject", typeof(Canvas), typeof(CanvasGroup), typeof(CanvasCameraSetter));
			blocker.transform.SetParent(root.transform, false);
			blocker.GetComponent<Canvas>().sortingOrder = 1;
			blocker.GetComponent<CanvasGroup>().blocksRaycasts = false;
			Placeholders.Set(manager, "blockerObject", blocker);
			Placeholders.Set(manager, "blockerImage", blocker.AddComponent<Image>());
			// The message board (hidden until a message opens) holds the message text.
			Component board = Hidden(root.transform, "messageBoardAnime", typeof(Animator));
			Placeholders.Set(manager, "messageBoardAnime", board);
			Placeholders.Set(manager, "messageText", Placeholders.MakeChild(board.transform, "messageText", typeof(Text)));
			// The tracking events sent at the save points, one a save point of the tutorial data.
			int[] events = Enumerable.Range(1, 6).ToArray();
			Placeholders.Set(manager, "tutorialEventIdForIOS", events);
			Placeholders.Set(manager, "tutorialEventIdForAndroid", events);
			Placeholders.Fill(root);
			EngineLoop.MakePrefab(root);
			return root;
		}

		static GameObject Hidden(Transform parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.SetActive(false);
			return go;
		}

		static Component Hidden(Transform parent, string name, Type type)
		{
			return Hidden(parent, name).AddComponent(type);
		}
	}
}
