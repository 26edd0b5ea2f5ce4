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
	/// against the server stand-in), its guides and rule pages already read, on which the menu opens a screen.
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
			UserDataLoader.SaveData.IsManualAlreadys = Enumerable.Repeat(true, 64).ToArray();
			UserDataLoader.SaveData.IsReadIllustChangeRule = UserDataLoader.SaveData.IsReadFriendRule = true;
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

		/// <summary>A typed command as the player takes it ("click NAME#N", "tap"), then the frames until the screen settles.</summary>
		protected static void Do(string command)
		{
			new Player.Screen().Execute(command);
		}

		/// <summary>The menu scene opening the screen as its first page, every scene as the player builds it.</summary>
		protected static T Start<T>(MenuType type) where T : MenuObject
		{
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

		/// <summary>The text of the active Text of that name (the last one in tree order).</summary>
		protected static string TextOf(string name)
		{
			return Object.FindObjectsOfType<Text>().Last(t => t.name == name).text;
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
