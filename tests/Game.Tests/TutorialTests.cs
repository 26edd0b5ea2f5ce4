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
	/// Taking up the tutorial again from its save point on the title screen, with tutorial data
	/// written here: Start, ChangeScene, save points resuming in Live, Menu and Top, Completed.
	/// </summary>
	public class TutorialTests : IDisposable
	{
		const string Steps = "[{\"actionType\": 0}, {\"actionType\": 1, \"actionName\": \"Top\"}, "
			+ "{\"actionType\": 3, \"isSavePoint\": true, \"savePointId\": 1, \"resumeSceneType\": 2}, "
			+ "{\"actionType\": 3, \"isSavePoint\": true, \"savePointId\": 2, \"resumeSceneType\": 1, \"resumeMenuType\": \"ScenarioMainList\", \"resumeApiType\": 9}, "
			+ "{\"actionType\": 3, \"isSavePoint\": true, \"savePointId\": 3, \"resumeSceneType\": 0}, {\"actionType\": 99}]";
		readonly string folder = Path.Combine(Path.GetTempPath(), "tuttest-" + Guid.NewGuid().ToString("N"));
		readonly List<string> scenes = new List<string>();
		readonly GameServer server;
		readonly string dataFile, shippedData;

		public TutorialTests()
		{
			string resources = Path.Combine(folder, "Resources");
			foreach (string file in Directory.GetFiles(Resources.RootPath, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(resources, Path.GetRelativePath(Resources.RootPath, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			dataFile = Path.Combine(resources, "tutorial", "tutorialdata", "TutorialData.json");
			shippedData = File.ReadAllText(dataFile);
			var data = Newtonsoft.Json.Linq.JObject.Parse(shippedData);
			data["scenarioList"] = Newtonsoft.Json.Linq.JArray.Parse(Steps);
			var responses = Enumerable.Repeat("{}", 10).ToArray();
			responses[0] = (string)data["apiResponse"][0];
			responses[9] = "{\"scenario_list\": [{\"chapter_id\": 4}]}";
			data["apiResponse"] = new Newtonsoft.Json.Linq.JArray(responses);
			File.WriteAllText(dataFile, data.ToString());
			server = TestServer.Start(Path.Combine(folder, "server"));
			EngineLoop.Reset();
			Resources.RootPath = resources;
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
			Resources.RootPath = null;
			ScenarioListApi.Release();
			Directory.Delete(folder, true);
		}

		static void Click(string name)
		{
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == name && b.IsInteractable()), 600), name);
			EngineLoop.Run(5);
			Player.Screen.Click(name);
		}

		/// <summary>Starts the title on the shipped tutorial data and accepts the terms.</summary>
		static void Title()
		{
			SceneManager.SceneBuilder = Player.SceneList.Build;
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
			File.WriteAllText(dataFile, shippedData);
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

		/// <summary>
		/// An unknown save point starts over; Live without a saved live starts over and plays on;
		/// Menu opens the save point's menu with its canned responses; Top plays on to the end.
		/// </summary>
		[Theory]
		[InlineData(7, "Top", 0)]
		[InlineData(1, "Top,Top", 0)]
		[InlineData(2, "Top,Menu", 2)]
		[InlineData(3, "Top", -1)]
		public void TheTutorialResumesFromItsSavePoint(int savePointId, string sceneList, int savedAfter)
		{
			UserDataLoader.SaveData.TutorialSavePointId = savePointId;
			SceneManager.SceneBuilder = name => { scenes.Add(name); if (name != "Menu") Player.SceneList.Build(name); };
			SceneManager.LoadScene("Top");
			Assert.True(EngineLoop.RunUntil(() => LoginController.IsInitialized, 600));
			Click("touchNext");
			Click("acceptButton");
			Assert.True(EngineLoop.RunUntil(() => string.Join(",", scenes) == sceneList && UserDataLoader.SaveData.TutorialSavePointId == savedAfter
				&& (savedAfter != 0 || UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == (scenes.Count == 1 ? "newGameButton" : "touchNext"))), 1200),
				string.Join(",", scenes) + " " + UserDataLoader.SaveData.TutorialSavePointId);
			Assert.Equal(savePointId == 3, TutorialManager.IsEnd);
			if (savePointId == 2)
			{
				Assert.Equal(MenuType.ScenarioMainList, Menu.NextMenu);
				Assert.False(TutorialManager.IsCompleted());
				Assert.Equal(4, TutorialManager.GetApiResponse<NwDataScenarioMainList.OutParameter>(ApiType.ScenarioMainList).scenario_list[0].chapter_id);
				NwDataScenarioMainList.OutParameter list = null;
				ScenarioListApi.GetMainList(d => list = d, e => Assert.Fail(e.ErrorMessage));
				Assert.True(EngineLoop.RunUntil(() => list != null, 600));
				Assert.Equal(4, list.scenario_list[0].chapter_id);
			}
		}

		/// <summary>
		/// A stored user reply without its lists and texts reads them as empty, as Unity's JSON
		/// does: taking up the tutorial at Top plays on to its end with no cards and no name.
		/// </summary>
		[Fact]
		public void AStoredUserReplyWithoutItsListsPlaysOn()
		{
			string dataFile = Path.Combine(folder, "Resources", "tutorial", "tutorialdata", "TutorialData.json");
			var data = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(dataFile));
			data["apiResponse"][0] = "{\"user_data\": {\"oshimen_id\": 1}}";
			File.WriteAllText(dataFile, data.ToString());
			UserDataLoader.SaveData.TutorialSavePointId = 3;
			SceneManager.SceneBuilder = Player.SceneList.Build;
			SceneManager.LoadScene("Top");
			Assert.True(EngineLoop.RunUntil(() => LoginController.IsInitialized, 600));
			Click("touchNext");
			Click("acceptButton");
			Assert.True(EngineLoop.RunUntil(() => TutorialManager.IsEnd, 1200));
			Assert.Empty(SingletonClass<CardDataManager>.Instance.CardList);
			Assert.Equal("", SingletonClass<GameData>.Instance.UserData.NickName);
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
