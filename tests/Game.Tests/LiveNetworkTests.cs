using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Server;
using UnityEngine;
using UnityEngine.UI;
using VELBEVEX.Network;
using Xunit;

namespace Game.Tests
{
	/// <summary>The live's commands through NetworkManager and the frame loop against the server stand-in.</summary>
	public class LiveNetworkTests : IDisposable
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), "livetest-" + Guid.NewGuid().ToString("N"));
		readonly GameServer server;

		public LiveNetworkTests()
		{
			EngineLoop.Reset();
			UserDataLoader.SaveData.TutorialSavePointId = -1;
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			server = new GameServer(port, folder);
			server.Start();
			Application.persistentDataPath = folder;
			typeof(SingletonClass<NetworkSetting>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			new GameObject("NetworkManager").AddComponent<NetworkManager>();
			NetworkSetting.Config.BaseURL = server.Url;
			bool done = false;
			NetworkManager.Initialize(e => done = true);
			Assert.True(EngineLoop.RunUntil(() => done, 3000));
			// Only its frame delay is used: Start would open the tips window.
			new GameObject("GameController").AddComponent<GameController>().enabled = false;
		}

		public void Dispose()
		{
			server.Stop();
			EngineLoop.Reset();
			Directory.Delete(folder, true);
		}

		void Answer(string api, string json)
		{
			string file = Path.Combine(folder, api.Trim('/') + ".json");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, json);
		}

		/// <summary>A component on an object that runs coroutines but not Start/Update.</summary>
		static T Idle<T>() where T : MonoBehaviour
		{
			var component = new GameObject(typeof(T).Name).AddComponent<T>();
			component.enabled = false;
			return component;
		}

		[Fact]
		public void TheLiveResultIsSentAgainAfterAnErrorAndItsReplyStartsTheResultCurtain()
		{
			Answer("/live/result/", "{\"error\": {\"code\": 300099, \"message\": \"busy\"}}");
			int errors = 0;
			Application.LogCallback onLog = (text, stack, type) =>
			{
				if (text.Contains("ErrorType.Others"))
				{
					errors++;
					Answer("/live/result/", "{\"is_transit_review\": true, \"result_data\": {\"high_score\": 1234}}");
				}
			};
			var curtain = Idle<ScreenCurtain>();
			var curtainImage = new GameObject("curtain").AddComponent<Image>();
			curtainImage.color = Color.clear;
			LiveJobTests.Set(curtain, "curtains", new[] { curtainImage });
			var main = Idle<LiveMain>();
			LiveData.Score = 1234;
			LiveData.ResultData = null;
			MenuTop.IsReviewGuide = false;

			Application.logMessageReceived += onLog;
			try
			{
				LiveJobTests.Call(main, "ExecResultApi");
				Assert.True(EngineLoop.RunUntil(() => LiveData.ResultData != null, 3000));
			}
			finally
			{
				Application.logMessageReceived -= onLog;
			}
			Assert.Equal(1, errors);
			Assert.Equal(1234, LiveData.ResultData.result_data.high_score);
			Assert.True((bool)typeof(MenuTop).GetField("isReviewGuide", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
			EngineLoop.Run(10);
			Assert.InRange(curtainImage.color.a, 0.01f, 0.99f);
		}
	}
}
