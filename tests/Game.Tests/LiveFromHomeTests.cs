using System;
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
			server = TestServer.Start(Path.Combine(folder, "server"));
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

		void Reply(string api, string json)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, "server", api)));
			File.WriteAllText(Path.Combine(folder, "server", api + ".json"), json);
		}

		/// <summary>The user's cards ("id:category", genre 1, the one-piece "o" of appeal 30, the others 10) and two decks of a, t, b, s.</summary>
		void User(params string[] cards)
		{
			Reply("title/get_user", "{\"user_data\": {\"nick_name\": \"Hanako\", \"max_stamina\": 50, \"oshimen_id\": 1, \"home_illust_list\": [{\"idol_id\": 1, \"illust_card_id\": \"\"}]}, \"card_list\": ["
				+ string.Join(", ", cards.Select(c => "{\"card_id\": \"" + c[0] + "\", \"category\": " + c[2] + ", \"genre\": 1, \"rare\": 1, \"ap\": " + (c[0] == 'o' ? 30 : 10) + ", \"pile_count\": 1}"))
				+ "], \"deck_list\": [{\"deck_id\": 1, \"card_id_list\": \"a,t,b,s\"}, {\"deck_id\": 2, \"card_id_list\": \"a,t,b,s\"}]}");
		}

		/// <summary>
		/// From home with two decks, songs of the play modes given: the live list, the decision, the deck
		/// select's decision and the flick (press, up, release); the deck select as it stands after it.
		/// </summary>
		SelectDeckController Flick(string play, bool dragToSecondSong, params int[] playModes)
		{
			User("t:2", "b:4", "s:5", "a:1");
			Reply("live/list", "{\"user_data\": {\"stamina\": 50}, \"music_list\": [" + string.Join(", ", playModes.Select((m, i) => "{\"music_id\": " + (i + 1) + ", \"music_type\": 1, \"name\": \"Song" + (i + 1) + "\", \"play_mode\": " + m + ", \"priority\": " + i + ", \"genre\": 1, \"brand\": 1, \"level_list\": [{\"master_id\": " + (i + 1) + ", \"level_type\": 1, \"level\": 1, \"use_stamina\": 10}]}")) + "]}");
			Reply("live/deck_select", "{\"main_deck_id\": 1, \"deck_list\": [{\"total_ap\": 40}, {\"total_ap\": 40}]}");
			Reply("live/play", play);
			Login();
			Click("liveButton");
			RunUntilShown(MenuType.LiveSelect);
			if (dragToSecondSong)
			{
				TurnToTheNextSong();
			}
			Click("decisionBtn");
			RunUntilShown(MenuType.SelectDeck);
			SelectDeckController deckSelect = UnityEngine.Object.FindObjectOfType<SelectDeckController>();
			Click("decisionBtn");
			Assert.True(EngineLoop.RunUntil(() => ((GameObject)typeof(SelectDeckController).GetField("flickCanvas", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(deckSelect)).activeSelf, 1200));
			EngineLoop.Run(5);
			Player.Screen.Press(new Vector2(320, 300));
			EngineLoop.Run(5);
			Player.Screen.Move(new Vector2(320, 600));
			EngineLoop.Run(5);
			Player.Screen.Release();
			return deckSelect;
		}

		[Fact]
		public void TheFlickOfTheSecondSongSendsThePlayRequestForTheSceneOfItsPlayMode()
		{
			SelectDeckController deckSelect = Flick("{\"back_costume_ids\": \"1,1,1,1\", \"score_target_list\": [{\"score\": 100}, {\"score\": 200}]}", true, 1, 3);
			Assert.True(EngineLoop.RunUntil(() => !string.IsNullOrEmpty(deckSelect.liveSceneName), 1200));
			Assert.Equal(2, LivePlayData.SaveData.MasterId);
			Assert.Equal(new[] { 100, 200 }, LivePlayData.RankScores);
			Assert.Equal("Live2D", deckSelect.liveSceneName);
		}

		/// <summary>
		/// A song of the play mode flicked, its play and result replies with four score, combo and clear targets (the
		/// play reply's own fields before them), started in its scene.
		/// </summary>
		void StartLive(string play, int playMode, string scene)
		{
			string targets = "\"score_target_list\": [{\"score\": 10}, {\"score\": 20}, {\"score\": 40}, {\"score\": 80}]";
			Reply("live/result", "{\"result_data\": {" + targets + ", \"combo_target_list\": [{\"combo\": 2}, {\"combo\": 4}, {\"combo\": 6}, {\"combo\": 8}], \"clear_target_list\": [{\"clear_count\": 1}, {\"clear_count\": 2}, {\"clear_count\": 3}, {\"clear_count\": 4}]}}");
			Flick("{\"back_costume_ids\": \"1,1,1,1\", " + play + targets + "}", false, playMode);
			Assert.True(EngineLoop.RunUntil(() => LiveData.IsLiveStart, 6000));
			Assert.Equal(scene, SceneManager.GetActiveScene().name);
		}

		/// <summary>Every note hit on time; the live runs to its result.</summary>
		static void HitEveryNoteToTheResult()
		{
			foreach (var note in LiveData.CurRhythmScript.rhythmDatas)
			{
				LiveStageTests.Hit(0f)(note);
			}
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName("LiveResult").name != null, 6000));
		}

		[Fact]
		public void TheFlickOfA3DSongPlaysTheLiveToItsResult()
		{
			StartLive("\"full_perfect_bonus_point\": 1000, ", 1, "Live");
			// Paused, the live goes on once the pause window has played its hiding in unscaled time.
			Player.Screen.Click("pauseButton");
			EngineLoop.Run(30);
			Player.Screen.Click("resumeButton");
			HitEveryNoteToTheResult();
			Assert.Equal(8, LiveData.EvaluateTypes[RhythmEvaluateType.Perfect]);
			Assert.Equal(8 * 4 + 1000, LiveData.Score);  // the deck's appeal 40 at the rate 0.1 a perfect, and the full perfect bonus
			EngineLoop.Run(60);
			Assert.Contains("scoreText: 1,032", Player.Screen.Texts());
		}

		[Fact]
		public void TheFlickOfAMovieSongPlaysTheMovieLiveToItsResult()
		{
			StartLive(string.Empty, 2, "LiveMovie");
			HitEveryNoteToTheResult();
			EngineLoop.Run(60);
			Assert.Contains("scoreText: 32", Player.Screen.Texts());
		}

		[Fact]
		public void TheRecommendedDeckTakesAOnePieceCardIntoTheTopsSlotAndLeavesTheBottomsEmpty()
		{
			User("t:2", "b:4", "s:5", "a:1", "o:3");
			Reply("live/deck_select", "{\"main_deck_id\": 1, \"deck_list\": [{\"total_ap\": 40}, {\"total_ap\": 40}]}");
			Login();
			Click("liveButton");
			RunUntilShown(MenuType.LiveSelect);
			Click("decisionBtn");
			RunUntilShown(MenuType.SelectDeck);
			Click("recommendButton");
			Click("yesButton");
			Assert.True(EngineLoop.RunUntil(() => SingletonClass<DeckDataManager>.Instance.SelectDeck.BaseDeckData.TopsCardId == "o", 600));
			DeckCardData deck = SingletonClass<DeckDataManager>.Instance.SelectDeck.BaseDeckData;
			Assert.Equal(("a", "", "s"), (deck.AccessoryCardId, deck.BottomsCardId, deck.ShoesCardId));
		}

		[Fact]
		public void StaminaNotEnoughForThePlayGoesBackToTheLiveSelect()
		{
			Flick("{\"error\": {\"code\": 300202, \"message\": \"Stamina\"}}", false, 1);
			Assert.True(EngineLoop.RunUntil(() => Player.Screen.Texts().Contains("detailText: Stamina"), 1200));
			while (Player.Screen.Texts().Contains("detailText: Stamina"))
			{
				Player.Screen.Click("popupOk");
				EngineLoop.Run(60);
			}
			RunUntilShown(MenuType.LiveSelect);
		}

		[Fact]
		public void AfterALevelChangeTheTargetButtonOfAJacketAnswersOnce()
		{
			Reply("live/list", "{\"user_data\": {\"stamina\": 50}, \"music_list\": [{\"music_id\": 1, \"music_type\": 1, \"name\": \"Song1\", \"play_mode\": 1, \"genre\": 1, \"level_list\": [{\"master_id\": 1, \"level_type\": 1, \"level\": 1, \"use_stamina\": 10}, {\"master_id\": 2, \"level_type\": 2, \"level\": 2, \"use_stamina\": 10}]}, {\"music_id\": 2, \"music_type\": 1, \"name\": \"Song2\", \"play_mode\": 1, \"priority\": 1, \"genre\": 1, \"level_list\": [{\"master_id\": 3, \"level_type\": 1, \"level\": 1, \"use_stamina\": 10}]}]}");
			Login();
			Click("liveButton");
			RunUntilShown(MenuType.LiveSelect);
			Click("NormalButton");
			EngineLoop.Run(30);
			// The second song has no Normal level, so its jacket's target button answers with a log line.
			LiveSelectJacket jacket = UnityEngine.Object.FindObjectsOfType<LiveSelectJacket>().First(j => typeof(LiveSelectJacket).GetField("levelData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(j) == null);
			int answers = 0;
			Application.LogCallback onLog = (message, trace, type) => answers += message == "ShowMusicTargetList levelData is null." ? 1 : 0;
			Application.logMessageReceived += onLog;
			try
			{
				((Button)typeof(LiveSelectJacket).GetField("targetButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(jacket)).onClick.Invoke();
				EngineLoop.Run(5);
			}
			finally
			{
				Application.logMessageReceived -= onLog;
			}
			Assert.Equal(1, answers);
		}

		[Fact]
		public void TheDecisionFollowsTheCostOfTheSongTurnedTo()
		{
			Reply("live/list", "{\"user_data\": {\"stamina\": 50, \"live_ticket\": 0}, \"music_list\": [{\"music_id\": 1, \"music_type\": 1, \"name\": \"Song1\", \"play_mode\": 1, \"genre\": 1, \"level_list\": [{\"master_id\": 1, \"level_type\": 1, \"level\": 1, \"use_live_ticket\": 1}]}, {\"music_id\": 2, \"music_type\": 1, \"name\": \"Song2\", \"play_mode\": 1, \"priority\": 1, \"genre\": 1, \"level_list\": [{\"master_id\": 2, \"level_type\": 1, \"level\": 1, \"use_stamina\": 10}]}]}");
			Login();
			Click("liveButton");
			RunUntilShown(MenuType.LiveSelect);
			Func<bool> decision = () => UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == "decisionBtn" && b.IsInteractable());
			Assert.False(decision());
			TurnToTheNextSong();
			Assert.Contains("musicTitle: Song2", Player.Screen.Texts());
			Assert.True(decision());
		}

		/// <summary>
		/// The song's detail with two bonus series of two cards each, the cards read straight from the
		/// shipped data (the local mode), where none of them is: one report, failed, after the last card.
		/// </summary>
		[Fact]
		public void TheSongDetailReportsOnceAfterTheLastCardOfEverySeries()
		{
			Login();
			Click("liveButton");
			RunUntilShown(MenuType.LiveSelect);
			MusicInfo info = (MusicInfo)typeof(LiveSelect).GetField("musicInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UnityEngine.Object.FindObjectOfType<LiveSelect>());
			var detail = new NwDataLiveDetail.OutParameter { description = "About", bonus_series_list = new[] {
				new NwDataLiveDetail.OutParameter.BonusSeries { series_name = "A", brand_id = 1, series_card_ids = "1,2" },
				new NwDataLiveDetail.OutParameter.BonusSeries { series_name = "B", brand_id = 1, series_card_ids = "3,4" } } };
			var reports = new System.Collections.Generic.List<bool>();
			NetworkSetting.Config.IsLocalConnect = true;
			try
			{
				info.SetData(detail, new NwDataLiveList.OutParameter.Music { name = "Song", genre = 1 }, null, reports.Add);
			}
			finally
			{
				NetworkSetting.Config.IsLocalConnect = false;
			}
			Assert.Equal(new[] { false }, reports);
		}

		/// <summary>Drags the song list up by one song.</summary>
		static void TurnToTheNextSong()
		{
			Player.Screen.Press(new Vector2(100, 500));
			EngineLoop.Run(5);
			Player.Screen.Move(new Vector2(100, 600));
			EngineLoop.Run(5);
			Player.Screen.Release();
			EngineLoop.Run(120);
		}

		void Login()
		{
			EngineLoop.Reset();
			// The game keeps loaded prefabs for its whole run; the emptied world has destroyed the last ones.
			((System.Collections.IDictionary)typeof(ResourceManager).GetField("loadedUnityObjects", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
			Application.persistentDataPath = Path.Combine(folder, "app");
			typeof(UserDataLoader).GetField("saveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Top.isCheckLandalinLogin = true;
			Resources.Load<NwConfig>("NwConfig").BaseURL = server.Url;
			Player.Program.Start();
			Assert.True(EngineLoop.RunUntil(() => LoginController.IsInitialized, 600));
			Click("touchNext");
			// A new user taken up at the tutorial's last save point, where it goes back to the title to register; the home's guides already read.
			UserDataLoader.SaveData.TutorialSavePointId = 6;
			UserDataLoader.SaveData.IsManualAlreadys = Enumerable.Repeat(true, 64).ToArray();
			Click("acceptButton");
			EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<InputField>().Any(), 600);
			Player.Screen.Input("inputField", "Ｈａｎａｋｏ");
			Click("nextButton");
			Click("okButton");
			RunUntilShown(MenuType.MenuTop);
		}

		[Fact]
		public void TheLiveButtonListsTheSongsAndTheDecisionTakesTheSongToTheDeckSelect()
		{
			Login();
			Click("liveButton");
			RunUntilShown(MenuType.LiveSelect);
			Assert.Contains("musicTitle: Song", Player.Screen.Texts());

			Click("decisionBtn");
			Assert.True(EngineLoop.RunUntil(() => Menu.SelectMenu == MenuType.SelectDeck && SceneManager.GetSceneByName("SelectDeck").name != null, 600));
			Assert.Equal(7, LiveSelect.CurrentMasterId);
			Assert.Equal(Live.LevelType.Easy, LiveSelect.SelectLevelType);
		}
	}
}
