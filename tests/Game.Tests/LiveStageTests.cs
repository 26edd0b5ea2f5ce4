using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The live as the program joins it: an unfinished live resumed from the server, the shipped
	/// song's 2D live built from the player's scene list, played by touches on the two halves of the
	/// screen at the notes' times, its result sent and shown.
	/// </summary>
	public class LiveStageTests : ScreenFixture
	{
		public LiveStageTests()
		{
			Reply("title/get_user", "{\"user_data\": {\"nick_name\": \"Hanako\", \"max_stamina\": 50, \"oshimen_id\": 1, \"home_illust_list\": [{\"idol_id\": 1, \"illust_card_id\": \"\"}]}," +
				" \"card_list\": [{\"card_id\": \"t\", \"category\": 2, \"rare\": 1, \"pile_count\": 1}, {\"card_id\": \"b\", \"category\": 4, \"rare\": 1, \"pile_count\": 1}," +
				" {\"card_id\": \"s\", \"category\": 5, \"rare\": 1, \"pile_count\": 1}, {\"card_id\": \"a\", \"category\": 1, \"rare\": 1, \"pile_count\": 1}]," +
				" \"deck_list\": [{\"deck_id\": 1, \"card_id_list\": \"a,t,b,s\"}]}");
			Assert.Null(Run(cb => SingletonMonoBehaviour<LoginController>.Instance.GetUserInfo(() => cb(null))));
			Reply("live/resume", "{\"full_combo_count\": 8, \"full_combo_bonus_point\": 500, \"full_perfect_bonus_point\": 1000, \"back_costume_ids\": \"1,2,3,4\"," +
				" \"score_target_list\": [{\"score\": 100}, {\"score\": 200}, {\"score\": 400}, {\"score\": 800}]}");
			Reply("live/result", "{\"result_data\": {\"clear_count\": 1, \"score_target_list\": [{\"score\": 100}, {\"score\": 200}, {\"score\": 400}, {\"score\": 800}]," +
				" \"combo_target_list\": [{\"combo\": 2}, {\"combo\": 4}, {\"combo\": 6}, {\"combo\": 8}], \"clear_target_list\": [{\"clear_count\": 1}, {\"clear_count\": 2}, {\"clear_count\": 3}, {\"clear_count\": 4}]," +
				" \"update_card_list\": [{\"card_id\": \"t\", \"before_level\": 1, \"after_level\": 1}], \"unit_exp_list\": [{\"unit_id\": 1, \"before_level\": 1, \"after_level\": 1, \"after_exp_percent\": 50}]," +
				" \"get_item_list\": [{\"item_name\": \"Drink\"}, {\"item_name\": \"Ticket\"}]}}");
		}

		/// <summary>
		/// Resumes the saved Easy live of the first song (deck 1, 2D play mode), loads its scene and
		/// plays each note with the given touch, until the result has been sent and answered.
		/// </summary>
		static void PlayLive(Action<RhythmData> touch)
		{
			LivePlayData.SetDebug(1, 1, Live.LevelType.Easy, 0, "");
			LivePlayData.SaveData.PlayMode = (int)Live.PlayType.TwoDLiveGame;
			Assert.Null(Run(cb => SingletonMonoBehaviour<LoginController>.Instance.RetryLivePlay(() => cb(null), () => Assert.Fail("resume"))));
			bool loaded = false;
			LiveData.LoadLive2DData(ok => loaded = ok, false);
			Assert.True(EngineLoop.RunUntil(() => loaded, 3000));
			SceneManager.SceneBuilder = Player.SceneList.Build;
			SceneManager.LoadScene("Live2D");
			Assert.True(EngineLoop.RunUntil(() => LiveData.IsLiveStart, 3000));
			foreach (var note in LiveData.CurRhythmScript.rhythmDatas)
			{
				touch(note);
			}
			Assert.True(EngineLoop.RunUntil(() => LiveData.ResultData != null, 6000));
		}

		static bool Reached(float time)
		{
			return EngineLoop.RunUntil(() => time <= SingletonMonoBehaviour<LiveSound>.Instance.FinalBgmTime, 3000);
		}

		/// <summary>Touches the note late by the given seconds on its side of the screen: a tap, a long tap held to its end, an upward flick.</summary>
		internal static Action<RhythmData> Hit(float late)
		{
			return note =>
			{
				var at = new Vector3(Screen.width * (note.checkerType == CheckerType.Left ? 0.25f : 0.75f), Screen.height * 0.3f, 0f);
				Assert.True(Reached(note.startTime + late));
				Input.PressMouseButton(0, at);
				EngineLoop.Step();
				if (note.type == RhythmType.LongTap)
				{
					Assert.True(Reached(note.endTime + late));
				}
				else if (note.type == RhythmType.Flick)
				{
					Input.mousePosition = at + new Vector3(0f, 100f, 0f);
					EngineLoop.Step();
				}
				Input.ReleaseMouseButton(0);
				EngineLoop.Step();
			};
		}

		static void Tap()
		{
			Input.PressMouseButton(0, Vector3.zero);
			EngineLoop.Step();
			Input.ReleaseMouseButton(0);
			EngineLoop.Step();
		}

		[Fact]
		public void EveryNoteHitAtItsTimeIsPerfectAndTheResultLeadsToTheMenuResults()
		{
			PlayLive(Hit(0f));
			Assert.Equal(8, LiveData.EvaluateTypes[RhythmEvaluateType.Perfect]);
			Assert.Equal(8, LiveData.MaxCombo);
			Assert.Equal(8 * 100 + 1000, LiveData.Score);  // appeal 1000 at the rate 0.1 a perfect, and the full perfect bonus
			Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName("LiveResult").name != null, 600));
			EngineLoop.Run(60);
			Assert.Contains("scoreText: 1,800", Player.Screen.Texts());
			Tap();
			EngineLoop.Run(5);
			Tap();
			foreach (var next in new[] { MenuType.MenuResult, MenuType.MenuResultChara, MenuType.MenuResultTargetList })
			{
				Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == next && !Menu.IsBusy, 1200), next.ToString());
				if (next != MenuType.MenuResultTargetList)
				{
					// The gauges fill and the rewards show without a tap.
					Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().Any(b => b.name == "decisionBtn" && b.isActiveAndEnabled && b.IsInteractable()), 1200));
					if (next == MenuType.MenuResult)
					{
						// A reward's detail shows its name.
						Player.Screen.Click("detailButton#2");
						Assert.Contains(": Ticket", Player.Screen.Texts());
					}
					Player.Screen.Click("decisionBtn");
				}
			}
		}

		[Fact]
		public void ANoteLetPassIsAMissAndBreaksNoCombo()
		{
			PlayLive(note => Assert.True(Reached((note.type == RhythmType.LongTap ? note.endTime : note.startTime) + 0.5f)));
			Assert.Equal(8, LiveData.EvaluateTypes[RhythmEvaluateType.Miss]);
			Assert.Equal(0, LiveData.MaxCombo);
			Assert.Equal(0, LiveData.Score);
		}

		[Fact]
		public void AFullComboWithoutAllPerfectPaysTheFullComboBonus()
		{
			PlayLive(Hit(0.1f));
			var counts = LiveData.EvaluateTypes;
			Assert.Equal(0, counts[RhythmEvaluateType.Perfect] + counts[RhythmEvaluateType.Miss]);
			Assert.Equal(8, LiveData.MaxCombo);
			Assert.Equal(counts[RhythmEvaluateType.Great] * 80 + counts[RhythmEvaluateType.Good] * 50 + 500, LiveData.Score);
		}
	}
}
