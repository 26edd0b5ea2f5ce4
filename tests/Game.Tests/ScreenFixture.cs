using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VELBEVEX.Network;
using Xunit;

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
			foreach (Type t in new[] { typeof(NetworkSetting), typeof(GameData) })
			{
				typeof(SingletonClass<>).MakeGenericType(t).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			}
			typeof(UserDataLoader).GetField("saveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			UserDataLoader.SaveData.TutorialSavePointId = -1;
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			server = new GameServer(port, folder);
			server.Start();
			Resources.Load<NwConfig>("NwConfig").BaseURL = server.Url;
			var prefab = (GameController)typeof(Player.SceneList).GetMethod("GameControllerPrefab", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			SingletonMonoBehaviour<GameController>.MakeInstance(prefab);
			Reply("title/get_user", "{\"user_data\": {\"nick_name\": \"Hanako\", \"max_stamina\": 50, \"max_exp\": 500, \"exp\": 320}}");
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

		/// <summary>The screen's root as its scene holds it (blank placeholders in the serialized fields), after Init.</summary>
		protected static T Open<T>(string name, Action<T> layout = null) where T : MenuObject
		{
			GameObject root = new GameObject(name);
			root.SetActive(false);
			T screen = root.AddComponent<T>();
			Player.Placeholders.Fill(root);
			// Number displays as the scene has them: a few digit images and the ten digit sprites.
			foreach (NumberSpriteController number in root.GetComponentsInChildren<NumberSpriteController>(true))
			{
				Player.Placeholders.Set(number, "numberImages", Enumerable.Range(0, 6).Select(i => (Image)Player.Placeholders.MakeChild(number.transform, "digit" + i, typeof(Image))).ToArray());
				Player.Placeholders.Set(number, "numberSprites", Enumerable.Range(0, 10).Select(i => Sprite.Create(null, new Rect(), Vector2.zero)).ToList());
			}
			if (layout != null)
			{
				layout(screen);
			}
			root.SetActive(true);
			bool done = false;
			screen.Init(() => done = true);
			Assert.True(EngineLoop.RunUntil(() => done, 3000));
			Assert.False(screen.IsInitFailed);
			return screen;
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
