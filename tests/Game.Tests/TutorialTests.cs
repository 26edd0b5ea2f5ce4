using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Scenario;
using Server;
using Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VELBEVEX.Network;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The shipped tutorial from the title screen: a new game's whole route, and taking it up again
	/// at its save points (Live, Menu and Top) or starting over.
	/// </summary>
	public class TutorialTests : IDisposable
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), "tuttest-" + Guid.NewGuid().ToString("N"));
		readonly List<string> scenes = new List<string>();
		readonly GameServer server;

		public TutorialTests()
		{
			server = TestServer.Start(Path.Combine(folder, "server"));
			EngineLoop.Reset();
			Application.persistentDataPath = folder;
			typeof(UserDataLoader).GetField("saveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Top.isCheckLandalinLogin = true;
			Resources.Load<NwConfig>("NwConfig").BaseURL = server.Url;
			ScenarioListApi.Release();
		}

		public void Dispose()
		{
			server.Stop();
			EngineLoop.Reset();
			ScenarioListApi.Release();
			Directory.Delete(folder, true);
		}

		static void Click(string name)
		{
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == name && b.IsInteractable()), 600), name);
			EngineLoop.Run(5);
			Player.Screen.Click(name);
		}

		/// <summary>Starts the title, every scene as the player builds it and recorded, and accepts the terms.</summary>
		void Title()
		{
			SceneManager.SceneBuilder = name => { scenes.Add(name); Player.SceneList.Build(name); };
			SceneManager.LoadScene("Top");
			Assert.True(EngineLoop.RunUntil(() => LoginController.IsInitialized, 600));
			Click("touchNext");
			Click("acceptButton");
		}

		/// <summary>Waits for the tutorial's message and taps it away.</summary>
		static void TapMessage(string text)
		{
			Assert.True(EngineLoop.RunUntil(() => Player.Screen.Texts().Contains(text), 3600), text + " " + SceneManager.GetActiveScene().name + " " + Player.Screen.Texts());
			EngineLoop.Run(200);
			Input.PressMouseButton(0, Vector3.zero);
			EngineLoop.Run(2);
			Input.ReleaseMouseButton(0);
		}

		/// <summary>
		/// A new game on the shipped data, typed as the README's first example: home, a live, the
		/// story, the gacha and home, each save point kept on the way, then the registration and the menu.
		/// </summary>
		[Fact]
		public void ANewGameWalksTheWholeRouteToTheRegistrationAndTheMenu()
		{
			Title();
			Click("newGameButton");
			TapMessage("This is your home.");
			Assert.Equal(1, UserDataLoader.SaveData.TutorialSavePointId);
			TapMessage("Let's play a live.");
			// At the live's step the gacha button, not picked up, lies under the tutorial's blocker: its click is refused.
			var route = new[] {
				(2, "click gachaButton,click liveButton,click decisionBtn,click rightButton,click closeButton,click recommendButton,click yesButton,click decisionBtn", "Flick the card up"),
				(3, "press 320 300,move 320 600,release,frames 1800,tap,tap,click decisionBtn,click decisionBtn", "The story opens here."),
				(4, "click readButton,click readButton,click nextButton,click nextButton,click nextButton,click nextButton,click nextButton,click nextButton", "Let's get a new card."),
				(5, "click gachaButton,click playButton,click popupOk,frames 120,tap,frames 120,tap", "You got a card!"),
				(5, "click popupNo,frames 200,click homeButton", "Now register your name."),
				(6, "frames 300,input inputField Ｈａｎａｋｏ,click nextButton,click okButton", null) };
			foreach (var (savePoint, commands, message) in route)
			{
				Assert.True(EngineLoop.RunUntil(() => savePoint == UserDataLoader.SaveData.TutorialSavePointId, 600), savePoint + " " + Menu.CurMenuType + " " + Player.Screen.Texts());
				foreach (string command in commands.Split(','))
				{
					if (command.StartsWith("click "))
					{
						// A pickup arms its button after the step's wait.
						EngineLoop.Run(90);
						Click(command.Substring(6));
					}
					else
					{
						new Player.Screen().Execute(command);
					}
				}
				if (message != null)
				{
					TapMessage(message);
				}
			}
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Menu", 1200), Player.Screen.Texts());
			Assert.True(TutorialManager.IsEnd);
			Assert.InRange(UserDataLoader.SaveData.TutorialGachaCardIndex, 1, 3);
		}

		/// <summary>A banner list ending in a blank line: the listed banner downloads and the tutorial goes on to home.</summary>
		[Fact]
		public void TheTutorialDownloadPassesOverABlankLineInTheBannerList()
		{
			Title();
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == "newGameButton"), 600));
			TutorialManager.TutorialData.ResourcePathsWithHash = "banner/1.png,1\n";
			try
			{
				Click("newGameButton");
				TapMessage("This is your home.");
				Assert.True(File.Exists(Path.Combine(folder, "banner", "1.png")));
			}
			finally
			{
				TutorialManager.TutorialData.ResourcePathsWithHash = null;
			}
		}

		/// <summary>
		/// An unknown save point starts over; Live without a saved live starts over and plays on to
		/// home; Menu opens the save point's menu with its canned responses; Top plays on to the end.
		/// </summary>
		[Theory]
		[InlineData(7, "Top", 0)]
		[InlineData(3, "Top,Menu,MenuTop", 1)]
		[InlineData(4, "Top,Menu,ScenarioTop", 4)]
		[InlineData(6, "Top,Top", -1)]
		public void TheTutorialResumesFromItsSavePoint(int savePointId, string sceneList, int savedAfter)
		{
			UserDataLoader.SaveData.TutorialSavePointId = savePointId;
			Title();
			Assert.True(EngineLoop.RunUntil(() => string.Join(",", scenes) == sceneList && UserDataLoader.SaveData.TutorialSavePointId == savedAfter
				&& (savedAfter != 0 || UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == "newGameButton")), 1200),
				string.Join(",", scenes) + " " + UserDataLoader.SaveData.TutorialSavePointId);
			Assert.Equal(savePointId == 6, TutorialManager.IsEnd);
			if (savePointId == 4)
			{
				Assert.False(TutorialManager.IsCompleted());
				NwDataScenarioMainList.OutParameter list = null;
				ScenarioListApi.GetMainList(d => list = d, e => Assert.Fail(e.ErrorMessage));
				Assert.True(EngineLoop.RunUntil(() => list != null, 600));
				Assert.Equal(1, list.scenario_list[0].chapter_id);
			}
		}

		[Fact]
		public void AManualShowsOnlyAfterTheTutorialAndOnlyOnce()
		{
			var manual = new GameObject("Manual").AddComponent<Manual.ManualManager>();
			UserDataLoader.SaveData.TutorialSavePointId = 2;
			UserDataLoader.SaveData.IsManualAlreadys = new bool[1];
			Assert.False(manual.IsShow(Manual.ManualType.CardSell));
			Assert.Equal(7, UserDataLoader.SaveData.IsManualAlreadys.Length);

			UserDataLoader.SaveData.TutorialSavePointId = -1;
			Assert.True(manual.IsShow(Manual.ManualType.CardSell));
			UserDataLoader.SaveData.IsManualAlreadys[6] = true;
			bool done = false;
			manual.Show(Manual.ManualType.CardSell, () => done = true);
			Assert.True(done);
		}
	}
}
