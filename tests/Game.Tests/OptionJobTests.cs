using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Options: the volume panel and the rhythm adjustment, saved to the user's settings.</summary>
	public class OptionJobTests : ScreenFixture
	{
		/// <summary>The popup the option screen opened, as the menu scene holds it.</summary>
		static T PopUp<T>(MenuOption option, string button) where T : Component
		{
			Click((Button)Get(option, button));
			// The popup is read from the singleton window, so only the popup open there now is
			// found.
			return SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUpObject.GetComponentInChildren<T>();
		}

		[Fact]
		public void TheOptionPopupsSetAndKeepVolumesRhythmBelowZeroAndQualityAndPlayTheSample()
		{
			MenuOption option = Start<MenuOption>(MenuType.Option);
			MenuVolumeSet volume = PopUp<MenuVolumeSet>(option, "soundButton");
			((Slider)Get(volume, "bgmSlider")).value = 3;
			Click(volume.transform.Find("decideButton").GetComponent<Button>());
			// SoundVolumes is ordered bgm, se, voice, so index 0 is the bgm slider's value.
			Assert.Equal(3f, UserDataLoader.SaveData.SoundVolumes[0]);

			AdjustTopOptionPopUpController top = PopUp<AdjustTopOptionPopUpController>(option, "rhythmButton");
			((Slider)Get(Get(top, "adjust"), "slider")).value = -4;
			Click((Button)Get(top, "decisionButton"));
			Assert.Equal(-4, UserDataLoader.SaveData.RhythmAdjust);

			// Opening the rhythm popup a second time leads to the sample. The sample counts as
			// playing once any guide animation is active within 600 frames.
			Click((Button)Get(PopUp<AdjustTopOptionPopUpController>(option, "rhythmButton"), "settingButton"));
			AdjustExampleOptionPopUpController sample = null;
			Assert.True(EngineLoop.RunUntil(() => (sample = Object.FindObjectOfType<AdjustExampleOptionPopUpController>()) != null
				&& ((GameObject[])Get(sample, "guideAnimeInstance")).Any(g => g.activeSelf), 600));

			Click((Button)Get(option, "qualityButton"));
			Click((Button)Get(Object.FindObjectOfType<OptionQualityPopup>(), "highBtn"));
			Assert.True(UserDataLoader.SaveData.IsHighQuality);
		}

		[Fact]
		public void TheRhythmPopupOpenedAgainAddsOneForAPlus()
		{
			Start<MenuOption>(MenuType.Option);
			// Stop closes the popup before it opens again. One plus must still move the value by
			// exactly one step.
			foreach (string button in new[] { "rhythmButton", "stopButton", "rhythmButton", "plusButton" })
			{
				Do("click " + button);
			}
			Assert.Equal("1", TextOf("valueText"));
		}

		[Fact]
		public void TheHelpListsItsTopicsThenOnlyATopicsOwnPagesAfterAnotherThenAPage()
		{
			MenuOption option = Start<MenuOption>(MenuType.Option);
			Click((Button)Get(option, "helpButton"));
			Assert.True(EngineLoop.RunUntil(() => Player.Screen.Texts().Contains("helpItemText: Help.Head2"), 600), Player.Screen.Texts());
			// Open topic 2, go back, then open topic 1. After that, no page of topic 2 may remain
			// listed.
			foreach (string command in new[] { "click helpItem(Clone)#2", "frames 5", "click returnHead1Button", "frames 5", "click helpItem(Clone)#1", "frames 5" })
			{
				Do(command);
			}
			Assert.DoesNotContain("Help.Head2_", Player.Screen.Texts());
			Player.Screen.Click("helpItem(Clone)");
			EngineLoop.Run(5);
			Assert.Contains("textDetail: Help.Description1_1", Player.Screen.Texts());
		}

		[Fact]
		public void VolumesShowMuteAndMaxAndAreSavedOnlyOnDecide()
		{
			// In order bgm, se, voice: 0 shows MUTE, 10 shows MAX, and other values show their
			// number.
			UserDataLoader.SaveData.SoundVolumes = new[] { 0f, 10f, 4f };
			MenuVolumeSet volume = PopUp<MenuVolumeSet>(Start<MenuOption>(MenuType.Option), "soundButton");
			Assert.Equal("MUTE", ((Text)Get(volume, "bgmText")).text);
			Assert.Equal("MAX", ((Text)Get(volume, "seText")).text);
			Assert.Equal("4", ((Text)Get(volume, "voiceText")).text);
			// Setting a volume changes only the panel. The saved value stays 0 until Decide.
			volume.SetBgmVolume(7);
			Assert.Equal(0f, UserDataLoader.SaveData.SoundVolumes[0]);
			volume.Decide();
			Assert.Equal(7f, UserDataLoader.SaveData.SoundVolumes[0]);
		}

		[Fact]
		public void TheAdjustValueStaysInTheSliderRangeAndATapIsMeasuredToTheNearestBeat()
		{
			UserDataLoader.SaveData.RhythmAdjust = 8;
			var adjust = (MenuRhythmAdjust)Get(PopUp<AdjustTopOptionPopUpController>(Start<MenuOption>(MenuType.Option), "rhythmButton"), "adjust");
			// 8 + 5 = 13, which stops at the slider's top of 10.
			adjust.AddValue(5);
			Assert.Equal("10", ((Text)Get(adjust, "valueText")).text);
			// 10 - 25 = -15, which stops at the bottom of -10.
			adjust.AddValue(-25);
			adjust.Decide();
			Assert.Equal(-10, UserDataLoader.SaveData.RhythmAdjust);

			Application.targetFrameRate = 60;
			// The timing fields are private, so they are set by reflection.
			typeof(MenuRhythmAdjust).GetField("startTiming", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(adjust, 1f);
			var now = typeof(MenuRhythmAdjust).GetField("nowTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			now.SetValue(adjust, 1.1f);
			// At 60 fps, a tap 0.1 s after the start reads -6. The 0.35 s tap below reads 4,
			// because it is measured from the nearest beat.
			Assert.Equal(-6, adjust.GetDifference());
			now.SetValue(adjust, 1.35f);
			Assert.Equal(4, adjust.GetDifference());
		}
	}
}
