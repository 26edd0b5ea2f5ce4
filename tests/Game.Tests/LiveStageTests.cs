using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The live as the program joins it: the shipped song played from the player's scene list to its result.</summary>
	public class LiveStageTests : ScreenFixture
	{
		static readonly string[] Keys = { "stageDataPathFormat=stage/stage_{0:D3}", "stageDataNameFormat=LiveStageData_{0:D3}", "stageDataExtraNameFormat=LiveStageData_{0:D3}_{1}",
			"musicPathFormat=music/music_{0:D3}", "musicNameFormat=music_{0:D3}", "monitorScriptPathFormat=monitor/monitor_{0:D3}", "monitorScriptNameFormat=MonitorScript_{0:D3}",
			"seriesCompPathFormat=seriescomp/seriescomp_{0:D3}", "seriesCompNameFormat=SeriesCompleteData_{0:D3}", "seriesCompSoundPathFormat=sound/seriescomp_{0:D3}", "seriesCompSoundFileFormat=seriescomp_{0:D3}",
			"musicVideoPathFormat=movie/{0}", "musicVideoCpkFormat=movie_{0:D3}", "musicVideoNameFormat=movie_{0:D3}.usm", "costumePathFormat=costume/{0}" };

		public LiveStageTests()
		{
			var names = GameMaster.GetData<AssetName>();
			foreach (var key in Keys)
			{
				var kv = key.Split('=');
				typeof(AssetName).GetField(kv[0], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(names, kv[1]);
			}
			Reply("title/get_user", "{\"user_data\": {\"nick_name\": \"Hanako\", \"max_stamina\": 50, \"max_exp\": 500, \"exp\": 320, \"oshimen_id\": 1, \"home_illust_list\": [{\"idol_id\": 1, \"illust_card_id\": \"\"}]}," +
				" \"card_list\": [{\"card_id\": \"t\", \"category\": 2, \"rare\": 1, \"ap\": 100, \"pile_count\": 1}, {\"card_id\": \"b\", \"category\": 4, \"rare\": 1, \"ap\": 100, \"pile_count\": 1}, {\"card_id\": \"s\", \"category\": 5, \"rare\": 1, \"ap\": 100, \"pile_count\": 1}, {\"card_id\": \"a\", \"category\": 1, \"rare\": 1, \"ap\": 100, \"pile_count\": 1}]," +
				" \"deck_list\": [{\"deck_id\": 1, \"card_id_list\": \"t,b,s,a\"}]}");
			bool done = false;
			SingletonMonoBehaviour<LoginController>.Instance.GetUserInfo(() => done = true);
			Assert.True(EngineLoop.RunUntil(() => done, 1200));
		}

		/// <summary>Hits the note at its time on its side of the screen: a tap, a held long tap let go at its end, an upward flick.</summary>
		static void Play(RhythmData note)
		{
			var at = new Vector3(Screen.width * (note.checkerType == CheckerType.Left ? 0.25f : 0.75f), Screen.height * 0.3f, 0f);
			Func<float, bool> reached = time => EngineLoop.RunUntil(() => time <= SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime, 3000);
			Assert.True(reached(note.startTime));
			Input.PressMouseButton(0, at);
			EngineLoop.Step();
			if (note.type == RhythmType.LongTap)
			{
				Assert.True(reached(note.endTime));
			}
			else if (note.type == RhythmType.Flick)
			{
				Input.mousePosition = at + new Vector3(0f, 100f, 0f);
				EngineLoop.Step();
			}
			Input.ReleaseMouseButton(0);
			EngineLoop.Step();
		}

		[Fact]
		public void TheShippedSongPlaysToItsResult()
		{
			Reply("live/resume", "{\"full_combo_count\": 8, \"full_combo_bonus_point\": 500, \"full_perfect_bonus_point\": 1000, \"back_costume_ids\": \"1,2,3,4\", \"score_target_list\": [{\"score\": 100}, {\"score\": 200}, {\"score\": 400}, {\"score\": 800}]}");
			LivePlayData.SetDebug(1, 1, Live.LevelType.Easy, 0, "");
			LivePlayData.SaveData.PlayMode = 3;
			Assert.Null(Run(cb => SingletonMonoBehaviour<LoginController>.Instance.RetryLivePlay(() => cb(null), () => Assert.Fail("resume"))));
			bool loaded = false;
			LiveData.LoadLive2DData(ok => loaded = ok);
			Assert.True(EngineLoop.RunUntil(() => loaded, 3000));
			SceneManager.SceneBuilder = Player.SceneList.Build;
			SceneManager.LoadScene("Live2D");
			Assert.True(EngineLoop.RunUntil(() => LiveData.IsLiveStart, 3000));
			foreach (var note in LiveData.CurRhythmScript.rhythmDatas)
			{
				Play(note);
			}
			Assert.True(EngineLoop.RunUntil(() => LiveData.ResultData != null, 6000));
			Console.WriteLine("DBG score=" + LiveData.Score + " combo=" + LiveData.MaxCombo + " " + string.Join(",", LiveData.EvaluateTypes.Select(p => p.Key + ":" + p.Value)));
		}
	}
}
