using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UniRx;
using UniRx.Examples;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class UniRxExamplesTests : IDisposable
	{
		private readonly List<string> logs = new List<string>();

		public UniRxExamplesTests()
		{
			// Objects from earlier tests are cleared so only this test's samples run and log.
			EngineLoop.Reset();
			Application.logMessageReceived += OnLog;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
		}

		private void OnLog(string condition, string stackTrace, LogType type)
		{
			logs.Add(type + ":" + condition);
		}

		[Fact]
		public void TriggerSampleLogsEveryThirtyFramesUntilTheCubeIsDestroyed()
		{
			new GameObject("Sample").AddComponent<Sample02_ObservableTriggers>();
			EngineLoop.Run(300);
			Assert.Equal(new[] { "Log:cube", "Log:cube", "Log:cube", "Log:cube", "Log:cube", "Log:cube", "Log:destroy" }, logs);
			Assert.Null(GameObject.Find("Cube"));
		}

		[Fact]
		public void LogCallbackSampleRepeatsWarningsAndErrorsOnly()
		{
			// The sample's handlers stay on the static event for good; the event is put back afterwards.
			FieldInfo field = typeof(Application).GetField("logMessageReceived", BindingFlags.Static | BindingFlags.NonPublic);
			// The event's delegate is saved and put back in finally, even if a sample throws, so
			// its handlers never outlive the test.
			object before = field.GetValue(null);
			try
			{
				new GameObject("Sample").AddComponent<Sample04_ConvertFromUnityCallback>();
				Debug.Log("plain");
				Debug.LogWarning("careful");
				Debug.LogError("broken");
			}
			finally
			{
				field.SetValue(null, before);
			}
			// Three own messages plus one repeat each for the warning and the error. The plain log
			// is not repeated, which puts the repeats at indexes 2 and 4.
			Assert.Equal(3 + 2, logs.Count);
			Assert.Equal("Warning:careful", logs[1]);
			Assert.StartsWith("Log:", logs[2]);
			Assert.StartsWith("Log:", logs[4]);
		}

		[Fact]
		public void CoroutineSampleReadsAFileAndReportsAMissingOne()
		{
			// The file name is fixed, so every run overwrites the same temp file.
			string path = Path.Combine(Path.GetTempPath(), "unirx-sample05.txt");
			File.WriteAllText(path, "body");
			string text = null;
			bool completed = false;
			Sample05_ConvertFromCoroutine.GetWWW("file://" + path).Subscribe(x => text = x, () => completed = true);
			Exception error = null;
			Sample05_ConvertFromCoroutine.GetWWW("file://" + path + ".missing").Subscribe(x => { }, e => error = e);
			// The wait's result is not asserted; the checks below show which request failed.
			EngineLoop.RunUntil(() => completed && error != null, 100);
			Assert.Equal("body", text);
			Assert.StartsWith("Couldn't open file", error.Message);
		}

		[Fact]
		public void ConvertToCoroutineSampleLogsTheLastValuesAfterItsWaits()
		{
			new GameObject("Sample").AddComponent<Sample06_ConvertToCoroutine>();
			// 70 frames yield only the first value, and 180 frames more yield the second.
			EngineLoop.Run(70);
			Assert.Equal(new[] { "Log:10" }, logs);
			EngineLoop.Run(180);
			Assert.Equal(new[] { "Log:10", "Log:100" }, logs);
		}
	}
}
