using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VELBEVEX.Network;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The live as the program joins it: from home the live button opens the song list the server
	/// sends, and the decision takes the chosen song to the deck select.
	/// </summary>
	public class LiveFromHomeTests : IDisposable
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), "livetest-" + Guid.NewGuid().ToString("N"));
		readonly GameServer server;

		public LiveFromHomeTests()
		{
			Directory.CreateDirectory(Path.Combine(folder, "server", "live"));
			File.WriteAllText(Path.Combine(folder, "server", "live", "list.json"), "{\"user_data\": {\"stamina\": 50}, \"music_list\": [{\"music_id\": 1, \"music_type\": 1, \"name\": \"Song\", \"play_mode\": 1, \"genre\": 1, \"level_list\": [{\"master_id\": 7, \"level_type\": 1, \"level\": 1, \"use_stamina\": 10}]}]}");
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			server = new GameServer(port, Path.Combine(folder, "server"));
			server.Start();
		}

		public void Dispose()
		{
			server.Stop();
			EngineLoop.Reset();
			Directory.Delete(folder, true);
		}

		static void Click(string name)
		{
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == name && b.IsInteractable()), 1200), name);
			EngineLoop.Run(5);
			Player.Screen.Click(name);
		}

		static void RunUntilShown(MenuType type)
		{
			Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == type && !Menu.IsBusy, 1200), type.ToString());
		}

		[Fact]
		public void TheLiveButtonListsTheSongsAndTheDecisionTakesTheSongToTheDeckSelect()
		{
			EngineLoop.Reset();
			Application.persistentDataPath = Path.Combine(folder, "app");
			typeof(UserDataLoader).GetField("saveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Top.isCheckLandalinLogin = true;
			Resources.Load<NwConfig>("NwConfig").BaseURL = server.Url;
			Player.Program.Start();
			Assert.True(EngineLoop.RunUntil(() => LoginController.IsInitialized, 600));
			Click("touchNext");
			// A new user taken up at the tutorial's last save point, where it goes back to the title to register.
			UserDataLoader.SaveData.TutorialSavePointId = 6;
			Click("acceptButton");
			EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<InputField>().Any(), 600);
			Player.Screen.Input("inputField", "Ｈａｎａｋｏ");
			Click("nextButton");
			Click("okButton");
			RunUntilShown(MenuType.MenuTop);

			Click("liveButton");
			RunUntilShown(MenuType.LiveSelect);
			Assert.Contains("musicTitle: Song", Player.Screen.Texts());

			Click("decisionBtn");
			Assert.True(EngineLoop.RunUntil(() => Menu.SelectMenu == MenuType.SelectDeck && SceneManager.GetSceneByName("SelectDeck").isLoaded, 600));
			Assert.Equal(7, LiveSelect.CurrentMasterId);
			Assert.Equal(Live.LevelType.Easy, LiveSelect.SelectLevelType);
		}
	}
}
