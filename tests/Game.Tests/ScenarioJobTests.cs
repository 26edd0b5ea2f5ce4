using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Scenario;
using Server;
using UnityEngine;
using VELBEVEX.Network;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Scenario lists through NetworkManager against the server stand-in.
	/// </summary>
	public class ScenarioJobTests : IDisposable
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), "scntest-" + Guid.NewGuid().ToString("N"));
		readonly GameServer server;

		public ScenarioJobTests()
		{
			Directory.CreateDirectory(Path.Combine(folder, "scenario"));
			UserDataLoader.SaveData.TutorialSavePointId = -1;
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			server = new GameServer(port, folder);
			server.Start();
			EngineLoop.Reset();
			Application.persistentDataPath = folder;
			typeof(SingletonClass<NetworkSetting>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			new GameObject("NetworkManager").AddComponent<NetworkManager>();
			NetworkSetting.Config.BaseURL = server.Url;
			ScenarioListApi.Release();
			bool done = false;
			NetworkManager.Initialize(e => done = e == null);
			Assert.True(EngineLoop.RunUntil(() => done, 3000));
		}

		public void Dispose()
		{
			ScenarioListApi.Release();
			server.Stop();
			EngineLoop.Reset();
			Directory.Delete(folder, true);
		}

		void Serve(string api, string json)
		{
			File.WriteAllText(Path.Combine(folder, "scenario", api + ".json"), json);
		}

		static T Get<T>(Action<Action<T>, Action<NetworkError>> call)
		{
			T result = default(T);
			bool done = false;
			call(d => { result = d; done = true; }, e => { Assert.Fail(e.ErrorMessage); });
			Assert.True(EngineLoop.RunUntil(() => done, 3000));
			return result;
		}

		[Fact]
		public void TheMainListIsCachedUntilReleased()
		{
			Serve("main_list", "{\"scenario_list\": [{\"chapter_id\": 1, \"story_list\": [{\"story_id\": 2, \"status_code\": 1}]}]}");
			var first = Get<NwDataScenarioMainList.OutParameter>(ScenarioListApi.GetMainList);
			Assert.Equal(2, first.scenario_list[0].story_list[0].story_id);

			Serve("main_list", "{\"scenario_list\": []}");
			Assert.Same(first, Get<NwDataScenarioMainList.OutParameter>(ScenarioListApi.GetMainList));
			ScenarioListApi.Release(ScenarioType.Main);
			Assert.Empty(Get<NwDataScenarioMainList.OutParameter>(ScenarioListApi.GetMainList).scenario_list);
		}

		[Fact]
		public void AnEventUnlockPatchesTheCachedPage()
		{
			SingletonClass<GameData>.Instance.UserData.Set(new UnreadFlags(false, "", false));
			Serve("event_list", "{\"possession_unlock_item_count\": 5, \"scenario_list\": [{\"chapter_id\": 9, \"story_list\": [{\"story_id\": 1}, {\"story_id\": 2, \"need_unlock_item_count\": 3}]}]}");
			Serve("event_unlock", "{\"possession_item_count\": 2}");
			var page = Get<NwDataScenarioEventList.OutParameter>((s, f) => ScenarioListApi.GetEventList(1, s, f));

			bool unlocked = false;
			ScenarioListApi.UnlockEventStory(1, 0, 1, () => unlocked = true, () => Assert.Fail("refresh"));
			Assert.True(EngineLoop.RunUntil(() => unlocked, 3000));
			var story = page.scenario_list[0].story_list[1];
			Assert.Equal((0, 1, 2), (story.need_unlock_item_count, story.status_code, page.possession_unlock_item_count));
			Assert.True(SingletonClass<GameData>.Instance.UserData.UnreadFlags.IsUnreadAll());
		}
	}
}
