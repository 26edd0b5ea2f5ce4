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
	/// Title jobs after the boot: account transfer and link through the browser and the deep link,
	/// and the offer to resume an interrupted live, from scene "Top" against the server stand-in.
	/// </summary>
	public class TitleJobTests : IDisposable
	{
		/// <summary>
		/// A new GUID per instance gives each test its own data folder, which Dispose deletes
		/// whole.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "titletest-" + Guid.NewGuid().ToString("N"));
		readonly List<string> scenes = new List<string>();
		readonly GameServer server;

		public TitleJobTests()
		{
			Directory.CreateDirectory(folder);
			server = TestServer.Start(Path.Combine(folder, "server"));
			// These two replies supply the browser URLs that the transfer and link steps later
			// expect to find in the OpenURL log.
			Reply("title/bnmigration_info", "{\"landalin_url\": \"https://id.example/migrate\"}");
			Reply("title/bnlogin_info", "{\"landalin_url\": \"https://id.example/link\"}");
		}

		public void Dispose()
		{
			server.Stop();
			EngineLoop.Reset();
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Writes the reply for an API path to server/&lt;api&gt;.json, creating subfolders such as
		/// "title". It overwrites any earlier reply, so a test can change an answer mid-run.
		/// </summary>
		void Reply(string api, string json)
		{
			string file = Path.Combine(folder, "server", api + ".json");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, json);
		}

		/// <summary>A fresh start of the app on the same data folder (as BootTests); the live and menu scenes are only recorded.</summary>
		void Start(bool linkOffered = false)
		{
			EngineLoop.Reset();
			scenes.Clear();
			Application.persistentDataPath = folder;
			// Clears the private static save cache by reflection, so the next access reads the
			// file an earlier Save stored, as a fresh app start would.
			typeof(UserDataLoader).GetField("saveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// Drops any handler left from an earlier start, because the tests wait for it to be
			// set again as the sign that the browser step ran.
			UrlSchemeReceiver.BnServerResponseEvent = null;
			// Set to the negation of linkOffered; only the link test passes true, and only it then
			// expects the transfer messages after the terms.
			Top.isCheckLandalinLogin = !linkOffered;
			Resources.Load<NwConfig>("NwConfig").BaseURL = server.Url;
			// Only "Top" is built; any other name is just appended to scenes, which RunTo and the
			// DoesNotContain checks read.
			SceneManager.SceneBuilder = name => { scenes.Add(name); if (name == "Top") Player.SceneList.Build(name); };
			SceneManager.LoadScene("Top");
			Assert.True(EngineLoop.RunUntil(() => LoginController.IsInitialized, 600));
		}

		static void Click(string name)
		{
			// Waits until a button of that name is interactable, then lets 5 more updates run
			// before tapping. The failure message appends the screen's texts.
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == name && b.IsInteractable()), 600), name + Player.Screen.Texts());
			EngineLoop.Run(5);
			Player.Screen.Click(name);
		}

		static string Popup()
		{
			PopupWindow window = null;
			// Skips popups still animating, so the text read is the settled one.
			Assert.True(EngineLoop.RunUntil(() => (window = UnityEngine.Object.FindObjectsOfType<PopupWindow>().FirstOrDefault(w => w.IsActive && !w.IsAnime)) != null, 600));
			return window.DetailText.text;
		}

		/// <summary>Taps the popup's button and waits for the popup to close.</summary>
		static void Answer(string button)
		{
			// Takes the popup before the tap, so the wait can see that same window close;
			// "!window" also covers a destroyed Unity object.
			PopupWindow window = UnityEngine.Object.FindObjectsOfType<PopupWindow>().First(w => w.IsActive);
			Click(button);
			Assert.True(EngineLoop.RunUntil(() => !window || !window.IsActive, 600));
		}

		void RunTo(string scene)
		{
			Assert.True(EngineLoop.RunUntil(() => scenes.Contains(scene), 1200), string.Join(",", scenes) + Player.Screen.Texts());
		}

		/// <summary>An account made by entry, past the tutorial, stored for the next start.</summary>
		void Account()
		{
			Start();
			UserDataLoader.SaveData.TutorialSavePointId = -1;
			// The error starts non-null, so the wait ends only once the entry callback has run and
			// passed null.
			NetworkError error = new NetworkError(NetworkError.ClientType.InvalidAuthParameter);
			NetworkManager.ExecEntry(e => error = e);
			Assert.True(EngineLoop.RunUntil(() => error == null, 600));
			UserDataLoader.Save();
		}

		/// <summary>Title, terms, "continue" (transfer): the browser opens the server's page, the deep link brings the code.</summary>
		void Transfer()
		{
			Start();
			Click("touchNext");
			Click("acceptButton");
			var log = new List<string>();
			// The listener is attached only around the tap, so the OpenURL line checked comes from
			// this step.
			Application.LogCallback opened = (text, trace, type) => log.Add(text);
			Application.logMessageReceived += opened;
			Click("continueGameButton");
			Assert.True(EngineLoop.RunUntil(() => UrlSchemeReceiver.BnServerResponseEvent != null, 600));
			Application.logMessageReceived -= opened;
			Assert.Contains("OpenURL: https://id.example/migrate", log);
			// The deep link delivers the code to the handler set while the browser step ran.
			Player.Screen.Open("app://landalin?code=MIGRATE1");
		}

		[Fact]
		public void ATransferByTheDeepLinkCodeStoresTheAccountLogsInAndReachesTheMenuAndIsRefusedOnceAnAccountIsThere()
		{
			Transfer();
			Assert.Equal("Top.LandalinMigrationSucceeded", Popup());
			string userId = NetworkSetting.Instance.Auth.UserId;
			Assert.NotEmpty(userId);
			Answer("popupOk");
			RunTo("Menu");
			Assert.True(LoginController.IsLogin);

			// With an account already stored, a second migration must be refused as
			// AlreadyRegistered and leave the user id unchanged.
			NetworkError error = null;
			NetworkManager.ExecMigration("AGAIN", e => error = e);
			Assert.Equal(NetworkError.ClientType.AlreadyRegistered, error.ClientErrorType);
			Assert.Equal(userId, NetworkSetting.Instance.Auth.UserId);
		}

		[Fact]
		public void TheLinkOfferedAfterLoginOpensTheBrowserAndTheDeepLinkCodeLogsInThenTheTitleGoesOn()
		{
			Account();
			Start(linkOffered: true);
			Click("touchNext");
			Click("acceptButton");
			Assert.Equal("Top.TransferMessage1", Popup());
			Answer("popupOk");
			Assert.Equal("Top.TransferMessage2", Popup());
			Answer("popupOk");
			// The third popup's text is not checked; answering it with logging on captures the
			// browser opening.
			Popup();
			var log = new List<string>();
			Application.LogCallback opened = (text, trace, type) => log.Add(text);
			Application.logMessageReceived += opened;
			Answer("popupOk");
			Assert.True(EngineLoop.RunUntil(() => UrlSchemeReceiver.BnServerResponseEvent != null, 600));
			Application.logMessageReceived -= opened;
			Assert.Contains("OpenURL: https://id.example/link", log);

			// A launch without the code marker is ignored; the reply decides the message.
			Player.Screen.Open("app://open");
			// Gives the ignored launch 30 updates to show a popup if it were going to.
			EngineLoop.Run(30);
			Assert.Null(UnityEngine.Object.FindObjectsOfType<PopupWindow>().FirstOrDefault(w => w.IsActive));
			Player.Screen.Open("app://landalin?code=LINK1");
			Assert.Equal("Top.LandalinLoginFailed", Popup());
			Answer("popupOk");
			// Before this reply exists, the same code gives LoginFailed; with is_succeeded true it
			// gives LoginSucceeded.
			Reply("title/login_landalin", "{\"is_succeeded\": true}");
			Player.Screen.Open("app://landalin?code=LINK1");
			Assert.Equal("Top.LandalinLoginSucceeded", Popup());
			Answer("popupOk");

			// After the link the title continues, so the title and terms are tapped again before
			// the menu.
			Click("touchNext");
			Click("acceptButton");
			RunTo("Menu");
		}

		[Fact]
		public void ALoginWhoseAccountHasNoPlayerRegisteredAsksForTheNickname()
		{
			// A login reply with is_login_ktid false leads to the nickname prompt instead of the
			// menu.
			Reply("user/login", "{\"is_login_ktid\": false}");
			Transfer();
			Popup();
			Answer("popupOk");
			Assert.True(EngineLoop.RunUntil(() => Player.Screen.Texts().Contains("Top.NickNameInputMessage"), 600), Player.Screen.Texts());
			Assert.DoesNotContain("Menu", scenes);
		}

		[Fact]
		public void AMusicPackThatCannotBeSavedOffersTheRetryInsteadOfTheMenu()
		{
			// A folder in the place of the pack's file: the download cannot be saved.
			Directory.CreateDirectory(Path.Combine(folder, "cpk_bgm_bgm_coordinate_battle.cpk"));
			Transfer();
			Popup();
			Answer("popupOk");
			Assert.Equal("Top.LoadAssetFailedMessage", Popup());
			Assert.DoesNotContain("Menu", scenes);
		}

		/// <summary>An account whose last live was cut off (2D live, deck 2), logging in from the title.</summary>
		void InterruptedLive()
		{
			// The live fields are stored with the account by Save, and the next Start reads them
			// back.
			LivePlayData.SaveData.MasterId = 5;
			LivePlayData.SaveData.DeckId = 2;
			LivePlayData.SaveData.IsRetry = true;
			LivePlayData.SaveData.PlayMode = (int)Live.PlayType.TwoDLiveGame;
			UserDataLoader.Save();
			Start();
			Click("touchNext");
			Click("acceptButton");
		}

		[Fact]
		public void AnInterruptedLiveIsOfferedAfterLoginWithTheServersResumeDataAndItsDeck()
		{
			Account();
			Reply("live/resume", "{\"back_costume_ids\": \"1,1,1,1\", \"full_combo_count\": 12}");
			InterruptedLive();
			Assert.Equal("Top.ResumeLiveConfirm", Popup());
			// The saved DeckId 2 shows up as SelectIdx 1, and FullComboCount 12 comes from the
			// resume reply.
			Assert.Equal(1, SingletonClass<DeckDataManager>.Instance.SelectIdx);
			Assert.Equal(12, LivePlayData.FullComboCount);
			Assert.True(LivePlayData.IsRetry);
			Assert.DoesNotContain("Menu", scenes);
		}

		[Fact]
		public void ADeclinedOrUnknownResumeClearsTheRetryAndGoesToTheMenu()
		{
			Account();
			Reply("live/resume", "{\"back_costume_ids\": \"1,1,1,1\"}");
			InterruptedLive();
			Popup();
			Answer("popupNo");
			RunTo("Menu");
			Assert.False(LivePlayData.IsRetry);

			// An error reply means no resume offer: the title goes straight to Menu.
			// InterruptedLive sets IsRetry again first, so clearing it is checked anew.
			Reply("live/resume", "{\"error\": {\"code\": 300002, \"message\": \"no live\"}}");
			InterruptedLive();
			RunTo("Menu");
			Assert.False(LivePlayData.IsRetry);
		}
	}
}
