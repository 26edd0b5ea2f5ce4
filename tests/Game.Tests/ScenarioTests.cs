using System.Collections.Generic;
using System.Linq;
using Scenario;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class ScenarioTests
	{
		public ScenarioTests()
		{
			EngineLoop.Reset();
		}

		private static MessageData Message(string text, string name = "")
		{
			// The anonymous object serializes to the field names message and messageName, which
			// JsonUtility fills.
			return JsonUtility.FromJson<MessageData>(Newtonsoft.Json.JsonConvert.SerializeObject(new { message = text, messageName = name }));
		}

		[Fact]
		public void InlineCommandsAreStrippedAndFireAtTheirCharacterPosition()
		{
			ScenarioMessage message = new ScenarioMessage(Message("Hello<seplay:door> world\n<size:40>Big</size> text<wait:0.5>\nthird\nfourth"));

			// PureMessages holds three rows. A fourth line is dropped, and missing rows are null,
			// as the test below shows.
			Assert.Equal(new[] { "Hello world", "Big text", "third" }, message.PureMessages);
			// Counts are of visible characters: "Hello world" 11, "Big text" 8, "third" 5.
			Assert.Equal(new[] { 11, 8, 5 }, message.MessageCounts);
			Assert.Equal(new[] { "door" }, message.SeList);
			MessageActionData se = message.MessageActionEvents[0];
			Assert.Equal((ActionType.PlaySe, 0, 5), (se.ActionData.ActionType, se.LineCount, se.Index));
			MessageActionData wait = message.MessageActionEvents.Last();
			Assert.Equal((ActionType.WaitTime, 1, 8, 0.5f), (wait.ActionData.ActionType, wait.LineCount, wait.Index, wait.ActionData.ActionSize));
			// The script's <size:40> becomes the rich text <size=40>.
			Assert.Equal("<size=40>Big</size> text", message.GetViewableMessage(1));
		}

		[Fact]
		public void ASizeTagSizesOnlyTheTextItClosesOnItsOwnLine()
		{
			ScenarioMessage message = new ScenarioMessage(Message("<size:40>Big</size> one\ntwo <size:30>small</size>!\n<size:20>open"));

			Assert.Equal("<size=40>Big</size> one", message.GetViewableMessage(0));
			Assert.Equal("two <size=30>small</size>!", message.GetViewableMessage(1));
			// A size tag that isn't closed on its own line is dropped along with its effect.
			Assert.Equal("open", message.GetViewableMessage(2));
		}

		[Fact]
		public void UnknownOrMalformedCommandsAreDroppedWithoutAnAction()
		{
			// <jump> is unknown and <bgmplay> lacks a name; both are dropped. The extra ":x" part
			// still leaves one bgm action, with size 0.
			ScenarioMessage message = new ScenarioMessage(Message("a<jump>b<bgmplay>c<bgmplay:theme:x>", "<size=20>Mob</size>"));

			Assert.Equal("abc", message.PureMessages[0]);
			Assert.Single(message.MessageActionEvents);
			Assert.Equal(0f, message.MessageActionEvents[0].ActionData.ActionSize);
			Assert.Equal(new[] { "theme" }, message.BgmList);
			Assert.Equal("Mob", message.MessageData.MessageName);
			Assert.Null(message.PureMessages[1]);
		}

		[Fact]
		public void ScriptNameFollowsTheTypeChapterAndStory()
		{
			// Main gives "m" + 3-digit chapter + "_" + 3-digit story. Chara uses 2 digits for the
			// chapter, so 3 and 12 give c03_012.
			Assert.Equal("m003_012", new ScenarioData(ScenarioType.Main, 3, 12, "", false).ScriptName);
			Assert.Equal("c03_012", new ScenarioData(ScenarioType.Chara, 3, 12, "", false).ScriptName);
			ScenarioData initial = new ScenarioData(7, 2, "opening");
			Assert.Equal(("e007_001", true, true), (initial.ScriptName, initial.IsFirstTime, initial.IsInitialEvent));
		}

		[Fact]
		public void ListPagesSnapToTheArrowTarget()
		{
			ScrollRectSnap snap = new GameObject("Scroll").AddComponent<ScrollRectSnap>();
			// Five pages run from 0 to 4, so MaxPage is 4.
			snap.Init(5);
			snap.ScrollFast(1);
			EngineLoop.Step();
			Assert.Equal((1, 4), (snap.Page, snap.MaxPage));

			snap.ScrollTo(3);
			Assert.True(EngineLoop.RunUntil(() => !snap.IsScroll, 300));
			EngineLoop.Step();
			Assert.Equal(3, snap.Page);
			// Page 3 of 0 to 4 sits at 3 / 4 = 0.75.
			Assert.Equal(0.75f, snap.normalizedPosition.x);
		}

		[Fact]
		public void AScriptPlaysItsActionsAndMovesOnByTapThenByAuto()
		{
			ScenarioAssetLoader.Script = JsonUtility.FromJson<ScenarioScript>("{\"commandList\": ["
				+ "{\"commandType\": 1, \"actionData\": {\"actionType\": 6, \"actionSize\": 0.5}},"
				+ "{\"commandType\": 0, \"messageData\": {\"index\": 0, \"messageCharaType\": 101, \"messageName\": \"\", \"message\": \"Hello\"}},"
				+ "{\"commandType\": 1, \"actionData\": {\"actionType\": 1, \"actionSize\": 0.25}},"
				+ "{\"commandType\": 0, \"messageData\": {\"index\": 1, \"messageCharaType\": 101, \"messageName\": \"\", \"message\": \"Bye\\nagain\"}}]}");
			// Messages are keyed by MessageData.Index, which the manager looks up as it plays.
			var messages = ScenarioAssetLoader.Script.CommandList.Where(c => c.CommandType == ScenarioCommandType.Message)
				.ToDictionary(c => c.MessageData.Index, c => new ScenarioMessage(c.MessageData));
			GameObject root = new GameObject("Scenario");
			ScenarioManager manager = root.AddComponent<ScenarioManager>();
			Player.Placeholders.Fill(root);
			ScenarioMenu menu = root.GetComponentInChildren<ScenarioMenu>();
			// Two text rows stand in for the menu's message lines.
			Player.Placeholders.Set(menu, "messageTexts", new[] { "row0", "row1" }.Select(n => Player.Placeholders.MakeChild(menu.transform, n, typeof(Text))).Cast<Text>().ToArray());
			Player.Placeholders.Set(menu, "messageBaseMaterial", new Material((Shader)null));
			Button auto = root.GetComponentsInChildren<Button>().First(b => b.name == "autoButton");
			auto.gameObject.AddComponent<Image>();
			int completed = 0;

			manager.Play(messages, () => completed++);
			// The script opens with an action, so play starts in Action.
			Assert.Equal(ScenarioManager.State.Action, manager.CurrentState);
			Assert.True(EngineLoop.RunUntil(() => manager.CurrentState == ScenarioManager.State.Message, 60));
			Assert.False(root.GetComponentsInChildren<Image>(true).First(i => i.name == "curtain").enabled);
			Player.Screen.Click("nextButton");
			Assert.True(EngineLoop.RunUntil(() => manager.CurrentState == ScenarioManager.State.Next, 300));
			EngineLoop.Run(100);
			Assert.Equal(1, manager.CommandProgress);
			Player.Screen.Click("nextButton");
			Player.Screen.Click("autoButton");
			Assert.True(EngineLoop.RunUntil(() => completed == 1, 600));
			// Four commands end at progress 3. Auto mode stays on after the end.
			Assert.Equal((ScenarioManager.State.End, 3, true), (manager.CurrentState, manager.CommandProgress, manager.IsAutoMode));
		}
	}
}
