using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Scenario;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using VELBEVEX.Network;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// The scenario demo started by name as the player starts it (--scene), with a fresh data folder
	/// and a server whose user has one deck.
	/// </summary>
	public class DebugSceneTests : IDisposable
	{
		/// <summary>
		/// Each test gets its own temp folder, so runs never share server or app data.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "debugscenetest-" + Guid.NewGuid().ToString("N"));
		readonly GameServer server;

		public DebugSceneTests()
		{
			Directory.CreateDirectory(Path.Combine(folder, "server", "title"));
			File.WriteAllText(Path.Combine(folder, "server", "title", "get_user.json"), "{\"card_list\": [{\"card_id\": \"c2\", \"category\": 2, \"pile_count\": 1}, {\"card_id\": \"c3\", \"category\": 4, \"pile_count\": 1}, {\"card_id\": \"c4\", \"category\": 1, \"pile_count\": 1}, {\"card_id\": \"c5\", \"category\": 5, \"pile_count\": 1}],"
				+ " \"deck_list\": [{\"deck_id\": 1, \"card_id_list\": \"c4,c2,c3,c5\"}]}");
			server = TestServer.Start(Path.Combine(folder, "server"));
			EngineLoop.Reset();
			Application.persistentDataPath = Path.Combine(folder, "app");
			// The cached save data is static and outlives a test, so it is cleared for this test
			// to start without one.
			typeof(UserDataLoader).GetField("saveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// The config is pointed at this test's server.
			Resources.Load<NwConfig>("NwConfig").BaseURL = server.Url;
		}

		public void Dispose()
		{
			server.Stop();
			EngineLoop.Reset();
			Directory.Delete(folder, true);
		}

		static void Until(Func<bool> done)
		{
			// The short sleep gives the server time between frames. A failure reports the scene
			// and the screen tree.
			Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return done(); }, 6000), SceneManager.GetActiveScene().name + " " + Player.Screen.Tree());
		}

		[Fact]
		public void TheScenarioDemoPlaysTheShippedScriptToItsEndInTheMenu()
		{
			Player.Program.Start("ScenarioDemo");
			ScenarioManager manager = null;
			Until(() => Menu.CurMenuType == MenuType.Scenario && (manager = Object.FindObjectOfType<ScenarioManager>()) != null && manager.CurrentState == ScenarioManager.State.Message);
			Assert.Equal("m001_001", global::Scenario.Scenario.PlayData.ScriptName);
			// The clicks are capped at 20, so a script that never ends fails the assert rather
			// than looping.
			for (int shown = 0; manager.CurrentState != ScenarioManager.State.End && shown < 20; shown++)
			{
				Player.Screen.Click("nextButton");
				EngineLoop.Run(20);
			}
			// At the end, the progress sits on the last command's index.
			Assert.Equal(ScenarioAssetLoader.Script.CommandList.Count - 1, manager.CommandProgress);
			Until(() => Menu.CurMenuType == MenuType.MenuTop);
		}
	}
}
