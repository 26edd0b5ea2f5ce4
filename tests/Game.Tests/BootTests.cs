using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
	/// The program's start: scene "Top" built by the player's scene list, run by the frame loop
	/// against the server stand-in, up to the request for the menu scene.
	/// </summary>
	public class BootTests : IDisposable
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), "boottest-" + Guid.NewGuid().ToString("N"));
		readonly string serverData;
		readonly List<string> scenes = new List<string>();
		GameServer server;

		public BootTests()
		{
			serverData = Path.Combine(folder, "server");
			Directory.CreateDirectory(serverData);
			server = TestServer.Start(serverData);
		}

		public void Dispose()
		{
			server.Stop();
			EngineLoop.Reset();
			Directory.Delete(folder, true);
		}

		/// <summary>A fresh start of the app on the same data folder; the menu scene is only recorded.</summary>
		void Start()
		{
			EngineLoop.Reset();
			scenes.Clear();
			Application.persistentDataPath = folder;
			typeof(UserDataLoader).GetField("saveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// The account-link prompt (once a run) is left out.
			Top.isCheckLandalinLogin = true;
			Resources.Load<NwConfig>("NwConfig").BaseURL = server.Url;
			SceneManager.SceneBuilder = name => { scenes.Add(name); if (name != "Menu") Player.SceneList.Build(name); };
			SceneManager.LoadScene("Top");
		}

		/// <summary>Runs frames until the object's button is there, then taps it.</summary>
		static void Click(string name)
		{
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == name && b.IsInteractable()), 600), name + Player.Screen.Texts());
			EngineLoop.Run(5);
			Player.Screen.Click(name);
		}

		void RunToMenu()
		{
			Assert.True(EngineLoop.RunUntil(() => scenes.Contains("Menu"), 1200));
		}

		void NewUser()
		{
			Start();
			Assert.True(EngineLoop.RunUntil(() => LoginController.IsInitialized, 600));
			Click("touchNext");
			// A new user taken up at the tutorial's last save point, where it goes back to the title to register.
			UserDataLoader.SaveData.TutorialSavePointId = 6;
			Click("acceptButton");
			EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<InputField>().Any(), 600);
			Player.Screen.Input("inputField", "Ｈａｎａｋｏ");
			Click("nextButton");
			Click("okButton");
			RunToMenu();
		}

		[Fact]
		public void ANewUserPlaysTheTutorialStartRegistersAndReachesTheMenuThenLogsInWithTheStoredAccount()
		{
			NewUser();
			string userId = NetworkSetting.Instance.Auth.UserId;
			Assert.NotEmpty(userId);
			Assert.True(Tutorial.TutorialManager.IsEnd);

			Start();
			Assert.True(EngineLoop.RunUntil(() => LoginController.IsInitialized, 600));
			Assert.Equal(userId, NetworkSetting.Instance.Auth.UserId);
			Click("touchNext");
			Click("acceptButton");
			RunToMenu();
			Assert.True(LoginController.IsLogin);
			Assert.Equal(userId, NetworkSetting.Instance.Auth.UserId);
		}

		[Fact]
		public void AWrongPasswordAtLoginResetsTheUserAndGoesBackToTop()
		{
			NewUser();
			Directory.CreateDirectory(Path.Combine(serverData, "user"));
			File.WriteAllText(Path.Combine(serverData, "user", "login.json"), "{\"error\": {\"code\": 300001, \"message\": \"wrong password\"}}");

			Start();
			Assert.True(EngineLoop.RunUntil(() => LoginController.IsInitialized, 600));
			Click("touchNext");
			Click("acceptButton");
			Click("popupOk");
			Assert.True(EngineLoop.RunUntil(() => scenes.Count(s => s == "Top") == 2, 600));
			Assert.False(LoginController.IsExistAccount);
			Assert.Equal(0, UserDataLoader.SaveData.TutorialSavePointId);
			Assert.DoesNotContain("Menu", scenes);
		}

		[Fact]
		public void AFailedBootAsksAgainAndTheRetryGoesOn()
		{
			Directory.CreateDirectory(Path.Combine(serverData, "application"));
			string boot = Path.Combine(serverData, "application", "boot.json");
			File.WriteAllText(boot, "{\"error\": {\"code\": 100001, \"message\": \"busy\"}}");
			Start();
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == "popupOk"), 600));
			Assert.False(LoginController.IsInitialized);

			File.Delete(boot);
			Click("popupOk");
			Assert.True(EngineLoop.RunUntil(() => LoginController.IsInitialized, 600));
			Click("touchNext");
		}
	}
}
