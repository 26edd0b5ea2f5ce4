using System.Collections.Generic;
using System.Reflection;
using Live.MiniGame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The live's fan service and mini game, the dress battle gauge.</summary>
	public class LiveJobTests
	{
		/// <summary>
		/// Covers private and static members, which these tests read and write directly.
		/// </summary>
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public LiveJobTests()
		{
			EngineLoop.Reset();
		}

		/// <summary>Sets a field (static when target is a Type).</summary>
		internal static void Set(object target, string name, object value)
		{
			var type = target as System.Type ?? target.GetType();
			// Walks up the base types until the field is found. A name missing everywhere ends on
			// a null type and throws.
			for (; type.GetField(name, Any) == null; type = type.BaseType) { }
			// Static fields take null as the instance.
			type.GetField(name, Any).SetValue(target is System.Type ? null : target, value);
		}

		internal static object Call(object target, string name, params object[] args)
		{
			return target.GetType().GetMethod(name, Any).Invoke(target, args);
		}

		/// <summary>A component on an inactive object: it wakes when the object is shown.</summary>
		internal static T Asleep<T>(string name = null) where T : Component
		{
			// Deactivated before AddComponent, so Awake and OnEnable wait until the test has set
			// the fields and activates the object.
			var go = new GameObject(name ?? typeof(T).Name);
			go.SetActive(false);
			return go.AddComponent<T>();
		}

		static LivePlayData.FanService FanService(int id, LiveFanser.Rarity rare, int targetAp)
		{
			var service = new LivePlayData.FanService();
			service.Set(id, (int)rare, targetAp);
			return service;
		}

		[Fact]
		public void TheFanServiceIsTheRarestWhoseTargetApIsReachedAndFailsOnTooManyMisses()
		{
			// The static list is set directly, using the field name as spelled in code.
			Set(typeof(LivePlayData), "fanServiseList", new[] { FanService(7, LiveFanser.Rarity.Rare, 150), FanService(9, LiveFanser.Rarity.SuperRare, 300) });
			LivePlayData.MissFanServiceCount = 5;
			LiveFanser.SetDatas();

			// Sorted rarest first, with a trailing entry of id 0.
			Assert.Equal(new[] { 9, 7, 0 }, LiveFanser.FanserList.ConvertAll(d => d.id));
			Assert.Equal(LiveData.ScoreConfig.FanserPoints[(int)LiveFanser.Rarity.SuperRare], LiveFanser.FanserList[0].bonusScore);
			// 200 AP reaches Rare's 150 but not SuperRare's 300. Four misses stay under the limit
			// of 5.
			Assert.Equal(LiveFanser.Rarity.Rare, LiveFanser.GetFanserRarity(200, 4));
			// GetFanserRarity also sets the active fan service, here Rare's id 7.
			Assert.Equal(7, LiveData.ActiveFanserData.id);
			Assert.Equal(LiveFanser.Rarity.SuperRare, LiveFanser.GetFanserRarity(300, 0));
			Assert.Equal(LiveFanser.Rarity.Failed, LiveFanser.GetFanserRarity(100, 0));
			// Five misses reach the limit and fail even with enough AP.
			Assert.Equal(LiveFanser.Rarity.Failed, LiveFanser.GetFanserRarity(900, 5));
		}

		/// <summary>A shape of three points 100 apart, progress 1/3 each, under an orthographic UI camera of the screen's size.</summary>
		static MiniGameObject DrawObject()
		{
			var cameraObject = new GameObject("UICamera");
			cameraObject.AddComponent<Camera>().orthographic = true;
			// Half the screen height as orthographic size gives one world unit per pixel. A 100 px
			// screen offset therefore lands on a point 100 away.
			cameraObject.GetComponent<Camera>().orthographicSize = Screen.height / 2f;
			cameraObject.AddComponent<UICamera>();
			var draw = Asleep<MiniGameObject>();
			foreach (var field in new[] { "unitRenderer", "playerRenderer" })
			{
				var renderer = new GameObject(field).AddComponent<MeshRenderer>();
				renderer.gameObject.AddComponent<MeshFilter>();
				renderer.sharedMaterial = new Material((Shader)null);
				Set(draw, field, renderer);
			}
			Set(draw, "objRoot", draw.transform);
			Set(draw, "particle", new GameObject("particle").AddComponent<ParticleSystem>());
			Set(draw, "applyRange", new Vector2(40f, 40f));
			Set(draw, "unitTexs", new Texture[9]);
			Set(draw, "playerTexs", new Texture[9]);
			// Activated only after every field is set, so Awake sees them.
			draw.gameObject.SetActive(true);
			var points = new List<MiniGameData.TargetInfo>();
			for (int i = 0; i < 3; i++)
			{
				// Progress 1/3, 2/3 and 1 for points 0, 1 and 2.
				points.Add(new MiniGameData.TargetInfo { targetPos = new Vector2(100f * i, 0f), progress = (i + 1) / 3f });
			}
			draw.Init(points);
			return draw;
		}

		[Fact]
		public void TheMiniGameShapeIsDrawnByTouchingItsPointsInOrderAndEndsOnTheLast()
		{
			var draw = DrawObject();
			int finished = 0;
			draw.Play(null, () => finished++);
			// A touch at the screen centre plus 100 px times i lands on point i.
			System.Action<int> touch = i => draw.Touch(new Vector2(Screen.width / 2f + 100f * i, Screen.height / 2f));

			touch(1);
			touch(0);
			Assert.Equal(0f, draw.Progress);
			touch(2);
			touch(1);
			Assert.Equal(2 / 3f, draw.Progress, 4);
			Assert.Equal(0, finished);
			// Reaching the last point completes the shape: progress 1 and a single finish
			// callback.
			touch(2);
			Assert.Equal(1f, draw.Progress);
			Assert.Equal(1, finished);
		}

		[Fact]
		public void TheMiniGameIsGradedByTheLastTimeBandItsDrawingTimeFitsAndFailsOnReleaseOrTimeOut()
		{
			// Disabled so the sound manager does not run during the test.
			new GameObject("CriSoundManager").AddComponent<CriSoundManager>().enabled = false;
			var sound = Asleep<LiveSound>();
			// The singleton instance is set by reflection so the game reads this LiveSound.
			Set(typeof(SingletonMonoBehaviour<LiveSound>), "instance", sound);
			var game = new GameObject("MiniGameManager").AddComponent<MiniGameManager>();
			// Disabled so Update never runs; the test calls the handlers itself.
			game.enabled = false;
			var draw = DrawObject();
			Set(game, "drawObj", draw);
			var effects = new Animator[5];
			for (int i = 0; i < effects.Length; i++)
			{
				effects[i] = new GameObject("effect" + i).AddComponent<Animator>();
			}
			Set(game, "effectAnimes", effects);
			var timeOver = new GameObject("timeOver");
			timeOver.SetActive(false);
			Set(game, "timeOverAnime", timeOver.AddComponent<Animator>());
			Set(game, "voiceNameFormats", new string[5]);

			// Each grading resets isFinished, sets how many points were touched, and uses the BGM
			// time (final time 0) as the drawing time.
			System.Func<bool, int, float, EvaluateType> grade = (release, touched, seconds) =>
			{
				Set(game, "isFinished", false);
				Set(draw, "applyCount", touched);
				Set(sound, "finalBgmTime", 0f);
				Set(sound, "bgmTime", seconds);
				Call(game, release ? "OnReleaseEvent" : "OnMiniGameFinished", release ? new object[] { 0 } : new object[0]);
				return LiveData.MiniGameEvaluateData.evaluateType;
			};
			// Bands as asserted: 1.5 s Perfect, 3 s Great, 5 s Good, 7 s Ok.
			Assert.Equal(EvaluateType.Good, grade(false, 3, 5f));
			Assert.Equal(EvaluateType.Great, grade(false, 3, 3f));
			Assert.Equal(EvaluateType.Perfect, grade(false, 3, 1.5f));
			Assert.Equal(EvaluateType.Ok, grade(false, 3, 7f));
			// A release is a Miss at any time and does not show the time-over animation.
			Assert.Equal(EvaluateType.Miss, grade(true, 3, 0.5f));
			Assert.False(timeOver.activeSelf);
			// Only 2 of 3 points touched at the finish is a Miss, and it shows time over.
			Assert.Equal(EvaluateType.Miss, grade(false, 2, 2.9f));
			Assert.True(timeOver.activeSelf);
		}

		[Fact]
		public void TheDressBattleGaugesRiseToTheSidesRunningTotalsOverTheWinnersTotal()
		{
			var ui = Asleep<Dress.Dress2DUIController>();
			Set(ui, "myGauge", new GameObject("myGauge").AddComponent<Image>());
			Set(ui, "opponentGauge", new GameObject("opponentGauge").AddComponent<Image>());
			// A short require time keeps the gauge animation within the 120-step waits.
			Set(ui, "requireTime", 0.1f);
			Set(ui, "myBattlePoint", Asleep<NumberSpriteController>("myBattlePoint"));
			Set(ui, "opponentBattlePoint", Asleep<NumberSpriteController>("opponentBattlePoint"));
			ui.gameObject.SetActive(true);
			var battle = Asleep<Dress.DressBattle>();
			Set(battle, "twoDUIController", ui);
			// Gauges fill to running total / 1000. After 200/100 they are 0.2 and 0.1. Adding
			// 800/0 gives 1000 for 1.0, while the other side stays at 100 for 0.1.
			Set(battle, "winnerTotalBp", 1000);
			var gauges = new[] { (Image)typeof(Dress.Dress2DUIController).GetField("myGauge", Any).GetValue(ui), (Image)typeof(Dress.Dress2DUIController).GetField("opponentGauge", Any).GetValue(ui) };

			Call(battle, "UpdateBattlePoint", 200, 100, Dress.DressAnimation.DB_Card);
			Assert.True(EngineLoop.RunUntil(() => ui.IsReflected, 120));
			Assert.Equal(0.2f, gauges[0].fillAmount, 4);
			Assert.Equal(0.1f, gauges[1].fillAmount, 4);
			Call(battle, "UpdateBattlePoint", 800, 0, Dress.DressAnimation.DB_Matching);
			// A new update clears IsReflected until its animation ends.
			Assert.False(ui.IsReflected);
			Assert.True(EngineLoop.RunUntil(() => ui.IsReflected, 120));
			Assert.Equal(1f, gauges[0].fillAmount, 4);
			Assert.Equal(0.1f, gauges[1].fillAmount, 4);
		}
	}
}
