using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VELBEVEX.Network;
using Xunit;

namespace Game.Tests
{
	/// <summary>The live's commands through NetworkManager and the frame loop against the server stand-in.</summary>
	public class LiveNetworkTests : ScreenFixture, IDisposable
	{
		public LiveNetworkTests()
		{
			((System.Collections.IList)typeof(PopupWindowManager).GetField("popupInfoList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		}

		/// <summary>Leaves no deck, dress battle or review guide behind for the next test.</summary>
		void IDisposable.Dispose()
		{
			typeof(SingletonClass<DeckDataManager>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			LiveJobTests.Set(typeof(Dress.DressTop), "dressInfoData", null);
			MenuTop.IsReviewGuide = false;
			Dispose();
		}

		/// <summary>A component on an object that runs coroutines but not Start/Update.</summary>
		static T Idle<T>() where T : MonoBehaviour
		{
			var component = new GameObject(typeof(T).Name).AddComponent<T>();
			component.enabled = false;
			return component;
		}

		[Fact]
		public void StartingALiveKeepsThePlayDataAndPicksTheSceneByPlayModeAndTheTwoDSetting()
		{
			Reply("live/play", "{\"back_costume_ids\": \"1,2,3,4\", \"miss_fan_service_count\": 3, \"score_target_list\": [{\"score\": 100}, {\"score\": 200}]," +
				" \"fan_service_list\": [{\"fan_service_id\": 5, \"rare\": 2, \"target_ap\": 10}]}");
			SingletonClass<DeckDataManager>.Instance.DeckDatas.Add(new DeckOverAllData());
			var deck = LiveJobTests.Asleep<SelectDeckController>();

			foreach (var (mode, twoD, scene) in new[] { (2, false, "LiveMovie"), (3, false, "Live2D"), (1, true, "Live2D"), (1, false, "Live") })
			{
				LivePlayData.SaveData.PlayMode = mode;
				UserDataLoader.SaveData.PlayLiveTwoD = twoD;
				LivePlayData.RankScores = null;
				deck.liveSceneName = null;
				LiveJobTests.Call(deck, "ChangeLive");
				Assert.True(EngineLoop.RunUntil(() => deck.liveSceneName != null, 3000));
				Assert.Equal(scene, deck.liveSceneName);
			}
			Assert.Equal(new[] { 100, 200 }, LivePlayData.RankScores);
			Assert.Equal(new[] { 5, 0 }, LiveFanser.FanserList.ConvertAll(d => d.id));
		}

		/// <summary>The menu shell showing the screen; the scenes it loads after are only recorded.</summary>
		static List<string> MenuShowing(MenuType type)
		{
			var scenes = new List<string>();
			SceneManager.SceneBuilder = name => { scenes.Add(name); if (name == "Menu") Player.SceneList.Build(name); };
			Menu.NextMenu = type;
			SceneManager.LoadScene("Menu");
			EngineLoop.Run(5);
			typeof(Menu).GetProperty("CurMenuType").SetValue(null, type);
			Menu.IsChanging = false;
			return scenes;
		}

		[Fact]
		public void StartingALiveWithoutEnoughStaminaTellsSoAndGoesBackToTheLiveSelect()
		{
			Reply("live/play", "{\"error\": {\"code\": 300202, \"message\": \"stamina\"}}");
			var scenes = MenuShowing(MenuType.SelectDeck);
			var deck = LiveJobTests.Asleep<SelectDeckController>();

			LiveJobTests.Call(deck, "ChangeLive");
			Assert.True(EngineLoop.RunUntil(() => Player.Screen.Texts().Contains("stamina"), 3000));
			EngineLoop.Run(5);
			Player.Screen.Click("popupOk");
			Assert.True(EngineLoop.RunUntil(() => scenes.Contains("LiveSelect"), 600));
			Assert.Null(deck.liveSceneName);
		}

		[Fact]
		public void ADressBattleThatTheServerRefusesGoesBackToTheDressTop()
		{
			Reply("dress/battle", "{\"error\": {\"code\": 300099, \"message\": \"closed\"}}");
			var scenes = MenuShowing(MenuType.DressDeckEdit);
			LiveJobTests.Set(typeof(Dress.DressTop), "dressInfoData", new Dress.DressInfoData(1, "theme", 1, 2, 3, "hint"));
			var edit = LiveJobTests.Asleep<Dress.DressDeckEditController>();
			// The flick view hides the header.
			Menu.Instance.Header.gameObject.SetActive(false);

			LiveJobTests.Call(edit, "NwDressBattle");
			Assert.True(EngineLoop.RunUntil(() => scenes.Contains("DressTop"), 3000));
			Assert.True(Menu.Instance.Header.gameObject.activeSelf);
		}

		[Fact]
		public void TheLiveResultIsSentAgainAfterAnErrorAndItsReplyStartsTheResultCurtain()
		{
			Reply("live/result", "{\"error\": {\"code\": 300099, \"message\": \"busy\"}}");
			int errors = 0;
			Application.LogCallback onLog = (text, stack, type) =>
			{
				if (text.Contains("ErrorType.Others"))
				{
					errors++;
					Reply("live/result", "{\"is_transit_review\": true, \"result_data\": {\"high_score\": 1234}}");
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
