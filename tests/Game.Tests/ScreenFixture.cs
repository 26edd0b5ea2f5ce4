using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VELBEVEX.Network;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// A logged-in app past the tutorial (the player's GameController prefab, entry and user data
	/// against the server stand-in), on which a menu screen is built and initialised as Menu does.
	/// Server replies come from JSON files the tests write.
	/// </summary>
	public abstract class ScreenFixture : IDisposable
	{
		protected readonly string folder = Path.Combine(Path.GetTempPath(), "screentest-" + Guid.NewGuid().ToString("N"));
		readonly GameServer server;

		protected ScreenFixture()
		{
			EngineLoop.Reset();
			Directory.CreateDirectory(folder);
			Application.persistentDataPath = folder;
			typeof(UserDataLoader).GetField("saveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			UserDataLoader.SaveData.TutorialSavePointId = -1;
			server = TestServer.Start(folder);
			Resources.Load<NwConfig>("NwConfig").BaseURL = server.Url;
			var prefab = (GameController)typeof(Player.SceneList).GetMethod("GameControllerPrefab", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			SingletonMonoBehaviour<GameController>.MakeInstance(prefab);
			Reply("title/get_user", "{\"user_data\": {\"nick_name\": \"Hanako\", \"user_code\": \"100000000001\", \"max_stamina\": 50, \"max_exp\": 500, \"exp\": 320, \"oshimen_id\": 1, \"home_illust_list\": [{\"idol_id\": 1, \"illust_card_id\": \"\"}]}}");
			Assert.Null(Run(NetworkManager.Initialize));
			Assert.Null(Run(NetworkManager.ExecEntry));
			bool done = false;
			LoginController.GetDefaultAsset(() => SingletonMonoBehaviour<LoginController>.Instance.GetUserInfo(() => done = true));
			Assert.True(EngineLoop.RunUntil(() => done, 1200));
		}

		public void Dispose()
		{
			server.Stop();
			EngineLoop.Reset();
			Directory.Delete(folder, true);
		}

		/// <summary>The server's reply to the API path (e.g. "friend/list"), as JSON.</summary>
		protected void Reply(string api, string json)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, api)));
			File.WriteAllText(Path.Combine(folder, api + ".json"), json);
		}

		protected static NetworkError Run(Action<Action<NetworkError>> call)
		{
			NetworkError result = null;
			bool done = false;
			call(e => { result = e; done = true; });
			Assert.True(EngineLoop.RunUntil(() => done, 3000));
			return result;
		}

		/// <summary>
		/// The menu scene (as the player builds it) opening the screen as its first page: the additive
		/// scene named after the MenuType holds the screen's root (blank placeholders in its serialized
		/// fields, then the layout), and Menu runs its Init.
		/// </summary>
		protected static T Open<T>(MenuType type, Action<T> layout = null) where T : MenuObject
		{
			T screen = null;
			SceneManager.SceneBuilder = name => {
				if (name == "Menu")
				{
					Player.SceneList.Build(name);
					Digits(Object.FindObjectOfType<Menu>().gameObject);
					return;
				}
				GameObject root = new GameObject(name);
				root.SetActive(false);
				screen = root.AddComponent<T>();
				Player.Placeholders.Fill(root);
				Digits(root);
				if (layout != null)
				{
					layout(screen);
				}
			};
			TextWriter console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			Menu.NextMenu = type;
			SceneManager.LoadScene("Menu");
			bool finished = EngineLoop.RunUntil(() => screen != null && Menu.CurMenuType == type && !Menu.IsChanging, 3000);
			Console.SetOut(console);
			Assert.True(finished, log + " " + Menu.CurMenuType + " " + Menu.IsChanging + " " + (screen && screen.IsInitFailed));
			return screen;
		}

		/// <summary>A typed command as the player takes it ("click NAME#N", "tap"), then the frames until the screen settles.</summary>
		protected static void Do(string command)
		{
			new Player.Screen().Execute(command);
		}

		/// <summary>The menu scene opening the screen as its first page, every scene as the player builds it; the guides and rule pages already read.</summary>
		protected static T Start<T>(MenuType type) where T : MenuObject
		{
			UserDataLoader.SaveData.IsManualAlreadys = Enumerable.Repeat(true, 64).ToArray();
			UserDataLoader.SaveData.IsReadIllustChangeRule = UserDataLoader.SaveData.IsReadFriendRule = true;
			SceneManager.SceneBuilder = Player.SceneList.Build;
			Menu.NextMenu = type;
			SceneManager.LoadScene("Menu");
			Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == type && !Menu.IsBusy, 3000), Menu.CurMenuType + " " + Player.Screen.Texts());
			return Object.FindObjectOfType<T>();
		}

		/// <summary>Taps the button of that name as the player's click does ("NAME#N": the N-th active one), then waits until the condition holds and the screen settles.</summary>
		protected static void Tap(string name, Func<bool> until = null)
		{
			Player.Screen.Click(name);
			Assert.True(EngineLoop.RunUntil(until ?? (() => true), 1200), name + " " + Menu.CurMenuType + " " + Player.Screen.Texts());
			new Player.Screen().Settle();
		}

		/// <summary>Whether a popup window shows the message.</summary>
		protected static bool Shows(string message)
		{
			return Object.FindObjectsOfType<PopupWindow>().Any(w => w.IsActive && w.DetailText.text == message);
		}

		/// <summary>The menu opening the screen as its first page, every scene built by the player's scene list; the screen settled.</summary>
		protected static T OpenScene<T>(MenuType type) where T : MenuObject
		{
			SceneManager.SceneBuilder = Player.SceneList.Build;
			Menu.NextMenu = type;
			SceneManager.LoadScene("Menu");
			Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == type && !Menu.IsChanging, 3000));
			new Player.Screen().Settle();
			return Object.FindObjectOfType<T>();
		}

		/// <summary>The text of the active Text of that name (the last one in tree order).</summary>
		protected static string TextOf(string name)
		{
			return Object.FindObjectsOfType<Text>().Last(t => t.name == name).text;
		}

		/// <summary>Number displays as the scene has them: a few digit images and the ten digit sprites.</summary>
		protected static void Digits(GameObject root)
		{
			foreach (NumberSpriteController number in root.GetComponentsInChildren<NumberSpriteController>(true))
			{
				Player.Placeholders.Set(number, "numberImages", Enumerable.Range(0, 6).Select(i => (Image)Player.Placeholders.MakeChild(number.transform, "digit" + i, typeof(Image))).ToArray());
				Player.Placeholders.Set(number, "numberSprites", Enumerable.Range(0, 10).Select(i => Sprite.Create(null, new Rect(), Vector2.zero)).ToList());
			}
		}

		/// <summary>Buttons under the object, as a scene's row of tabs.</summary>
		protected static Button[] Buttons(Component owner, string name, int count)
		{
			return Enumerable.Range(0, count).Select(i => {
				Button button = (Button)Player.Placeholders.MakeChild(owner.transform, name + i, typeof(Button));
				button.gameObject.AddComponent<Animator>();
				return button;
			}).ToArray();
		}

		protected static void Click(Button button)
		{
			button.OnPointerClick(new PointerEventData(EventSystem.current));
			EngineLoop.Run(5);
		}

		protected static object Get(object target, string field)
		{
			return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}
	}
}
