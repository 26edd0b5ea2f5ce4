using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Live select, deck select, the live's judgement and score, the result ranks and the dress battle gauge.</summary>
	public class LivePlayTests
	{
		/// <summary>
		/// Covers private and static members, so serialized private fields can be set.
		/// </summary>
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public LivePlayTests()
		{
			EngineLoop.Reset();
			// Skill events are static. Without this reset, a handler set by one test would still
			// fire in the next.
			Skill.EventRegister.Reset();
		}

		/// <summary>Sets a field or property (static when target is a Type).</summary>
		static void Set(object target, string name, object value)
		{
			// A Type target means a static member, so the owner passed to SetValue is null.
			var type = target as System.Type ?? target.GetType();
			var owner = target is System.Type ? null : target;
			// Walks up the base types because GetField and GetProperty do not return private
			// members declared on a base class.
			for (; type != null; type = type.BaseType)
			{
				var f = type.GetField(name, Any);
				if (f != null) { f.SetValue(owner, value); return; }
				var p = type.GetProperty(name, Any);
				if (p != null) { p.SetValue(owner, value); return; }
			}
			// An unknown name throws, so a test cannot run half set up.
			throw new System.MissingMemberException(name);
		}

		static object Call(object target, string name, params object[] args)
		{
			return target.GetType().GetMethod(name, Any).Invoke(target, args);
		}

		/// <summary>A component on an inactive object: it does not wake, as a scene object not yet shown.</summary>
		static T Asleep<T>() where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			// The object is deactivated before AddComponent, so Awake waits until activation.
			go.SetActive(false);
			return go.AddComponent<T>();
		}

		static EvaluateData Evaluate(RhythmEvaluateType type, float fast, float late, bool combo = true)
		{
			var data = ScriptableObject.CreateInstance<EvaluateData>();
			Set(data, "type", type);
			Set(data, "fastRate", fast);
			Set(data, "lateRate", late);
			Set(data, "isCombo", combo);
			return data;
		}

		[Fact]
		public void LiveSelectStepsAMissingDifficultyDownToTheNextOneTheSongHas()
		{
			var select = Asleep<LiveSelect>();
			System.Func<Live.LevelType[], Live.LevelType, Live.LevelType> check = (levels, chosen) =>
			{
				var list = new Dictionary<Live.LevelType, NwDataLiveList.OutParameter.Music.Level>();
				foreach (var level in levels)
				{
					list[level] = new NwDataLiveList.OutParameter.Music.Level();
				}
				Set(select, "CurrentLevelList", list);
				Set(typeof(LiveSelect), "selectLevelType", chosen);
				bool kept = (bool)Call(select, "CheckLevel");
				// CheckLevel returns true exactly when the chosen level is left as it was.
				Assert.Equal(kept, LiveSelect.SelectLevelType == chosen);
				return LiveSelect.SelectLevelType;
			};

			// A missing level steps down to the nearest lower level the song has. With none below,
			// as with Normal against only Hard, the choice is kept.
			Assert.Equal(Live.LevelType.Normal, check(new[] { Live.LevelType.Easy, Live.LevelType.Normal }, Live.LevelType.Hard));
			Assert.Equal(Live.LevelType.Easy, check(new[] { Live.LevelType.Easy }, Live.LevelType.Hard));
			Assert.Equal(Live.LevelType.Normal, check(new[] { Live.LevelType.Hard }, Live.LevelType.Normal));
			Assert.Equal(Live.LevelType.Hard, check(new[] { Live.LevelType.Hard }, Live.LevelType.Hard));
		}

		[Fact]
		public void DeckSelectLimitedApRateFallsBackToOneAndAnEmptyListStaysNull()
		{
			var limited = new SelectDeckController.LimitedApData();
			var data = new NwDataLiveDeckSelect.OutParameter.LimitedApData
			{
				has_nongenre_limited = true,
				topsbottoms_rate = "1.5",
				limited_ap_list = new[] { new NwDataLiveDeckSelect.OutParameter.LimitedApData.LimitedAp { rarity = 11, limited_ap = 300 } },
			};
			limited.Set(data);
			Assert.True(limited.HasNongenreLimited);
			Assert.Equal(1.5f, limited.TopsbottomsRate);
			Assert.Equal(Card.Rarity.SuperRare, limited.LimitedApList[0].Rarity);
			Assert.Equal(300, limited.LimitedApList[0].LimitedAppealPoint);

			// An empty rate string falls back to 1, and an empty list becomes null rather than an
			// empty list.
			data.topsbottoms_rate = "";
			data.limited_ap_list = new NwDataLiveDeckSelect.OutParameter.LimitedApData.LimitedAp[0];
			limited.Set(data);
			Assert.Equal(1f, limited.TopsbottomsRate);
			Assert.Null(limited.LimitedApList);
		}

		[Fact]
		public void ANoteIsJudgedByHowFarIntoItsEarlyOrLateWindowItIsHit()
		{
			new GameObject("RhythmCamera").AddComponent<RhythmCamera>();
			var rhythm = Asleep<RhythmManager>();
			var order = new List<RhythmEvaluateType>();
			var datas = new Dictionary<RhythmEvaluateType, EvaluateData>();
			foreach (var data in new[] { Evaluate(RhythmEvaluateType.Perfect, 0.2f, 0.2f), Evaluate(RhythmEvaluateType.Great, 0.5f, 0.6f), Evaluate(RhythmEvaluateType.Miss, 1f, 1f, false) })
			{
				order.Add(data.Type);
				datas.Add(data.Type, data);
			}
			Set(rhythm, "EvaluateOrderList", order);
			Set(rhythm, "EvaluateDatas", datas);

			var note = Asleep<TapNote>();
			var image = note.gameObject.AddComponent<NoteImage>();
			Set(image, "noteSprite", ScriptableObject.CreateInstance<NoteSprite>());
			Set(image, "img", note.gameObject.AddComponent<Image>());
			note.gameObject.AddComponent<RectTransform>();
			Set(note, "noteImage", image);
			Set(note, "notePath", note.gameObject.AddComponent<NotePath>());
			var path = new RhythmManager.PathData { lane = new GameObject("lane").transform, moveTime = 2f, fastMissTime = 0.2f, lateMissTime = 0.4f };
			note.Init(new RhythmData { type = RhythmType.Tap, startTime = 10f }, path, n => { });
			// With moveTime 2, the early window starts at 1 - 0.2/2 = 0.9 and the late window ends
			// at 1 + 0.4/2 = 1.2.
			Assert.Equal(0.9f, note.FastMissRate, 4);
			Assert.Equal(1.2f, note.LateMissRate, 4);

			// The fraction into the window is compared against each judgement's fastRate or
			// lateRate, in EvaluateOrderList order. For example, 0.96 is (1 - 0.96)/0.1 = 40%,
			// past Perfect's 0.2 but within Great's 0.5.
			System.Func<float, RhythmEvaluateType> hitAt = progress =>
			{
				Set(note, "Progress", progress);
				return rhythm.GetEvaluateType(note).Type;
			};
			Assert.Equal(RhythmEvaluateType.Perfect, hitAt(0.99f));  // 10% into the early window
			Assert.Equal(RhythmEvaluateType.Great, hitAt(0.96f));    // 40% early
			Assert.Equal(RhythmEvaluateType.Miss, hitAt(0.94f));     // 60% early
			// Late side: (1.1 - 1)/0.2 = 50% is within Great's late rate 0.6, while 75% is beyond
			// it.
			Assert.Equal(RhythmEvaluateType.Great, hitAt(1.1f));     // 50% late
			Assert.Equal(RhythmEvaluateType.Miss, hitAt(1.15f));     // 75% late
		}

		[Fact]
		public void ASkillThatTurnsAJudgementIntoPerfectIsAppliedToTheJudgedNote()
		{
			var rhythm = Asleep<RhythmManager>();
			// Only Perfect is in the order list, but Miss still needs an entry in EvaluateDatas
			// for GetMissType to look up.
			Set(rhythm, "EvaluateOrderList", new List<RhythmEvaluateType> { RhythmEvaluateType.Perfect });
			Set(rhythm, "EvaluateDatas", new Dictionary<RhythmEvaluateType, EvaluateData>
			{
				{ RhythmEvaluateType.Perfect, Evaluate(RhythmEvaluateType.Perfect, 0.2f, 0.2f) },
				{ RhythmEvaluateType.Miss, Evaluate(RhythmEvaluateType.Miss, 1f, 1f, false) },
			});
			var told = new List<RhythmEvaluateType>();
			// The skill rewrites the miss through the ref parameter. The trigger event then
			// reports the changed judgement, not Miss.
			Skill.EventRegister.ChangeEvaluateEvent = (ref RhythmEvaluateType type) => type = RhythmEvaluateType.Perfect;
			Skill.EventRegister.EvaluateTriggerEvent = type => told.Add(type);

			Assert.Equal(RhythmEvaluateType.Perfect, rhythm.GetMissType().Type);
			Assert.Equal(new[] { RhythmEvaluateType.Perfect }, told);
		}

		[Fact]
		public void ANoteScoresTheAppealRateTimesItsRateAndTheFeverRateThenTheSkillBonus()
		{
			LiveData.FinalAppealPoint = 2000;
			var main = Asleep<LiveMain>();

			LiveData.FeverType = Live.FeverType.Normal;
			// 2000 × 0.1 × 1.2 = 240. FeverA gives 240 × 1.1 = 264, and FeverC gives 240 × 1.5 =
			// 360 before the skill's +10.
			Assert.Equal(240, main.CalcScore(1.2f));  // appeal 2000 at the shipped rate 0.1
			LiveData.FeverType = Live.FeverType.FeverA;
			Assert.Equal(264, main.CalcScore(1.2f));
			LiveData.FeverType = Live.FeverType.FeverC;
			Skill.EventRegister.NoteBonusEvent = (ref int score, int[] _) => score += 10;
			Assert.Equal(370, main.CalcScore(1.2f));
		}

		[Fact]
		public void TheScoreRankRisesOneStepFromDForEachThresholdReached()
		{
			LivePlayData.RankScores = new[] { 100, 200, 300 };
			LiveData.Score = 200;
			// A threshold counts once the score equals it. 200 reaches 100 and 200, so the rank is
			// two steps above D.
			Assert.Equal(Live.Rank.D + 2, LiveData.ScoreRank);
			LivePlayData.RankScores = null;
			// With no thresholds, the rank stays at D.
			Assert.Equal(Live.Rank.D, LiveData.ScoreRank);
		}

		[Fact]
		public void TheResultGradeIsTheNumberOfTheFourScoreTargetsReached()
		{
			var targets = new NwDataLiveResult.OutParameter.ResultData.ScoreTarget[4];
			for (int i = 0; i < targets.Length; i++)
			{
				targets[i] = new NwDataLiveResult.OutParameter.ResultData.ScoreTarget { score = (i + 1) * 1000 };
			}
			LiveData.ResultData = new NwDataLiveResult.OutParameter { result_data = new NwDataLiveResult.OutParameter.ResultData { score_target_list = targets } };
			var result = Asleep<LiveResult>();
			// The targets are 1000 to 4000. Reaching one exactly counts (2000 gives 2), and 9000
			// tops out at the four targets.
			Assert.Equal(0, Call(result, "GetScoreRank", 999));
			Assert.Equal(2, Call(result, "GetScoreRank", 2000));
			Assert.Equal(4, Call(result, "GetScoreRank", 9000));
		}
	}
}
