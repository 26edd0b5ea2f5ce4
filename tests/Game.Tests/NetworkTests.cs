using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MsgPack;
using Server;
using UnityEngine;
using VELBEVEX.Network;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The network layer through NetworkManager and the frame loop against the server stand-in.
	/// </summary>
	public class NetworkTests : IDisposable
	{
		readonly string folder = Path.Combine(Path.GetTempPath(), "nwtest-" + Guid.NewGuid().ToString("N"));
		readonly GameServer server;

		public NetworkTests()
		{
			Directory.CreateDirectory(folder);
			UserDataLoader.SaveData.TutorialSavePointId = -1;
			
			server = TestServer.Start(folder);
			StartClient();
		}

		public void Dispose()
		{
			// The server serves replies from the folder, so it stops before the folder is deleted.
			server.Stop();
			EngineLoop.Reset();
			Directory.Delete(folder, true);
		}

		static NwAuthBase Auth { get { return NetworkSetting.Instance.Auth; } }

		/// <summary>A fresh start: a new NetworkSetting and NetworkManager, as after a restart.</summary>
		void StartClient()
		{
			EngineLoop.Reset();
			Application.persistentDataPath = folder;
			// Clearing the singleton forces a new NetworkSetting, so the account must be loaded
			// back from storage.
			typeof(SingletonClass<NetworkSetting>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			new GameObject("NetworkManager").AddComponent<NetworkManager>();
			NetworkSetting.Config.BaseURL = server.Url;
		}

		/// <summary>
		/// Waits up to 3000 frames for the callback and fails the test if it never comes. A null
		/// result means success.
		/// </summary>
		static NetworkError Run(Action<Action<NetworkError>> call)
		{
			NetworkError result = null;
			bool done = false;
			call(e => { result = e; done = true; });
			Assert.True(EngineLoop.RunUntil(() => done, 3000));
			return result;
		}

		[Fact]
		public void EntryThenLoginStoresTheAccountAndANextStartLogsInWithIt()
		{
			Assert.Null(Run(NetworkManager.Initialize));
			Assert.Null(Run(NetworkManager.ExecEntry));
			Assert.True(Auth.IsLogin);
			string userId = Auth.UserId;
			Assert.NotEmpty(PlayerPrefs.GetString(NetworkManager.LocalPrefsKey));

			StartClient();
			Assert.Equal(userId, Auth.UserId);
			// The stored account restores the user id but not the session, so login must run
			// again.
			Assert.False(Auth.IsLogin);
			Assert.Null(Run(NetworkManager.Initialize));
			Assert.Null(Run(NetworkManager.ExecLogin));
			Assert.True(Auth.IsLogin);
		}

		[Fact]
		public void ACommandGetsTheDataFolderValues()
		{
			Directory.CreateDirectory(Path.Combine(folder, "home"));
			File.WriteAllText(Path.Combine(folder, "home", "index.json"),
				"{\"event_id\": 7, \"user_data\": {\"stamina\": 42}, \"event_banner_list\": [{\"banner_id\": 3, \"link_name\": \"shop\"}]}");
			Assert.Null(Run(NetworkManager.Initialize));
			var cmd = new NwCmdHome(true);
			NwDataHome.OutParameter data = null;
			cmd.SucceededEvent = d => data = d;

			Assert.Null(Run(e => NetworkManager.ExecCmd(cmd, e)));
			Assert.Equal(7, data.event_id);
			Assert.Equal(42, data.user_data.stamina);
			Assert.Equal("shop", data.event_banner_list[0].link_name);
			// A list absent from the reply comes back empty, not null.
			Assert.Empty(data.event_login_bonus_list);
		}

		[Fact]
		public void AReplyFieldTheClientDoesNotKnowIsSkippedWithItsValue()
		{
			// OutParameter has no new_list. Its whole array must be skipped so that event_id,
			// packed after it, still parses.
			byte[] reply = new ObjectPacker().Pack(new Dictionary<string, object> { { "new_list", new object[] { 1, 2 } }, { "event_id", 7 } });
			Assert.Equal(7, new NwParse().ToObject<NwDataHome.OutParameter>(reply).event_id);
		}

		[Fact]
		public void AReplySignedWithAnotherKeyIsAResponseHashError()
		{
			Assert.Null(Run(NetworkManager.Initialize));
			// A different token makes the reply's signature fail to match.
			Auth.Token = "another key";

			NetworkError error = Run(e => NetworkManager.ExecCmd(new NwCmdGachaList(), e));
			Assert.Equal(NetworkError.ClientType.ResponseHashError, error.ClientErrorType);
		}

		[Fact]
		public void AServerErrorCodeReachesTheCallerAsItsType()
		{
			Directory.CreateDirectory(Path.Combine(folder, "gacha"));
			File.WriteAllText(Path.Combine(folder, "gacha", "list.json"), "{\"error\": {\"code\": 500003, \"message\": \"closed\"}}");
			Assert.Null(Run(NetworkManager.Initialize));

			NetworkError error = Run(e => NetworkManager.ExecCmd(new NwCmdGachaList(), e));
			Assert.Equal(NetworkError.ErrorType.Maintenance, error.Type);
			Assert.Equal(3, error.ErrorId);
			Assert.Equal(700, error.ApiNumber);
		}

		[Fact]
		public void AMaintenanceReplySignedWithTheFixedKeyReachesTheCallerAsMaintenance()
		{
			Directory.CreateDirectory(Path.Combine(folder, "gacha"));
			File.WriteAllText(Path.Combine(folder, "gacha", "list.json"), "{\"error\": {\"code\": 500003, \"message\": \"closed\"}}");
			Assert.Null(Run(NetworkManager.Initialize));
			// The reply still arrives as Maintenance despite the wrong token, because it is
			// checked against the fixed key.
			Auth.Token = "another key";

			NetworkError error = Run(e => NetworkManager.ExecCmd(new NwCmdGachaList(), e));
			Assert.Equal(NetworkError.ErrorType.Maintenance, error.Type);
		}

		[Fact]
		public void TheRequestIsSignedOverItsHeadersInHkeysOrderThenTheApiName()
		{
			var cmd = new NwCmdCardList(new System.Collections.Generic.List<string> { "a", "b c" });
			cmd.ExecCmd();

			// A list goes into one header as indexed pairs. The space stays raw here and is
			// escaped only when signing.
			Assert.Equal("card_id_list[0]=a&card_id_list[1]=b c", cmd.HeaderParam["card_id_list"]);
			Assert.Equal("uid,cver,atime,device,User-Agent,apstage,sid,api_version,card_id_list", cmd.GetHkeys());
			string atime = cmd.HeaderKeyRules[NetworkSetting.ActionTimeKey]();
			// The shape is eight digits, 't', six digits, a signed hh:mm offset, then three more
			// digits.
			Assert.Matches(new Regex(@"^\d{8}t\d{6}[+-]\d\d:\d\d\d{3}$"), atime);
			var source = new StringBuilder();
			foreach (string key in cmd.GetHkeys().Split(','))
			{
				string value = key == "card_id_list" ? cmd.HeaderParam[key] : cmd.HeaderKeyRules[key]();
				// Each key and value is escaped and followed by '&'. The last '&' is dropped
				// before the API path is appended.
				source.Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(value)).Append('&');
			}
			source.Length--;
			source.Append("/card/list/");
			// The HMAC-SHA256 is keyed with the session token and compared as lowercase hex.
			byte[] hash = HMACSHA256.HashData(Encoding.UTF8.GetBytes(Auth.Token), Encoding.UTF8.GetBytes(source.ToString()));
			Assert.Equal(Convert.ToHexString(hash).ToLowerInvariant(), cmd.GetHash());
		}
	}
}
