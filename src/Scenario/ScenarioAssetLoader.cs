using System;
using System.Collections.Generic;
using CRI.Adx2;
using UnityEngine;

namespace Scenario
{
	/// <summary>
	/// Loads and keeps the assets of the scenario screens: the script being played, backgrounds,
	/// character pictures and corner data; voices and sounds are bound as cpk files.
	/// </summary>
	public static class ScenarioAssetLoader
	{
		private static Dictionary<string, Texture2D> bgTexture = new Dictionary<string, Texture2D>();
		private static Dictionary<string, ScenarioCharaData> charaDatas = new Dictionary<string, ScenarioCharaData>();
		private static Dictionary<int, CornerData> mainCornerDatas = new Dictionary<int, CornerData>();

		/// <summary>
		/// Script of the scenario being played.
		/// </summary>
		public static ScenarioScript Script { get; set; }

		/// <summary>
		/// Backgrounds by name.
		/// </summary>
		public static Dictionary<string, Texture2D> BgTexture { get { return bgTexture; } }

		/// <summary>
		/// Character pictures by name.
		/// </summary>
		public static Dictionary<string, ScenarioCharaData> CharaDatas { get { return charaDatas; } }

		/// <summary>
		/// Main story corners by corner id; kept for the session, so list screens reuse them.
		/// </summary>
		public static Dictionary<int, CornerData> MainCornerDatas { get { return mainCornerDatas; } }

		private static AssetName Names { get { return GameMaster.GetData<AssetName>(); } }

		/// <summary>
		/// Loads the script (a JSON text asset named after ScriptName) and keeps it in Script.
		/// </summary>
		public static void GetScriptFile(ScenarioData data, Action<ScenarioScript> succeededEvent, Action<string> failedEvent)
		{
			string path = string.Format(Names.ScenarioScriptPathFormat, data.ScriptName);
			LoaderManager.LoadData<TextAsset>(path, (name, asset) =>
			{
				if (asset == null)
				{
					failedEvent(data.ScriptName);
					return;
				}
				Script = JsonUtility.FromJson<ScenarioScript>(asset.text);
				succeededEvent(Script);
			});
		}

		public static void GetBgTexture(string bgName, Action<Texture2D> succeededEvent, Action<string> failedEvent)
		{
			Load(bgTexture, bgName, string.Format(Names.ScenarioBgFileFormat, bgName), succeededEvent, failedEvent);
		}

		public static void GetCharaData(string charaName, Action<ScenarioCharaData> succeededEvent, Action<string> failedEvent)
		{
			Load(charaDatas, charaName, string.Format(Names.ScenarioCharaPathFormat, charaName), succeededEvent, failedEvent);
		}

		public static void GetMainCornerData(int cornerId, Action<CornerData> succeededEvent, Action<int> failedEvent)
		{
			Load(mainCornerDatas, cornerId, CornerPath(cornerId), succeededEvent, name => failedEvent(cornerId));
		}

		/// <summary>
		/// Event stories load their corner each time; it is not kept.
		/// </summary>
		public static void GetEventCornerData(int cornerId, Action<CornerData> succeededEvent, Action<int> failedEvent)
		{
			Load(new Dictionary<int, CornerData>(), cornerId, CornerPath(cornerId), succeededEvent, name => failedEvent(cornerId));
		}

		/// <summary>
		/// Character stories share one corner, number 0.
		/// </summary>
		public static void GetCharaCornerData(Action<CornerData> succeededEvent, Action failedEvent)
		{
			Load(new Dictionary<int, CornerData>(), 0, CornerPath(0), succeededEvent, name => failedEvent());
		}

		/// <summary>
		/// Binds the voice cpk of the script.
		/// </summary>
		public static void LoadVoice(string scriptName, Action succeededEvent, Action<string> failedEvent)
		{
			string fileName = string.Format(Names.ScenarioVoiceFileFormat, scriptName);
			LoaderManager.DownloadCpkData(BinderType.Scenario, fileName, succeededEvent, () => failedEvent(fileName));
		}

		/// <summary>
		/// Binds the cpk of one corner sound by its SE id.
		/// </summary>
		public static void LoadCornerSound(int seId, Action succeededEvent, Action<string> failedEvent)
		{
			string fileName = string.Format(Names.CornerSoundPathFormat, seId);
			LoaderManager.DownloadCpkData(BinderType.Scenario, fileName, succeededEvent, () => failedEvent(fileName));
		}

		private static string CornerPath(int cornerId)
		{
			return string.Format(Names.ScenarioCornerPathFormat, cornerId) + "/" + string.Format(Names.ScenarioCornerNameFormat, cornerId);
		}

		/// <summary>
		/// Gives the kept asset, or loads it, keeps it and gives it; a missing asset calls
		/// failedEvent with its path.
		/// </summary>
		private static void Load<TKey, T>(Dictionary<TKey, T> cache, TKey key, string path, Action<T> succeededEvent, Action<string> failedEvent) where T : UnityEngine.Object
		{
			T kept;
			if (cache.TryGetValue(key, out kept) && kept != null)
			{
				succeededEvent(kept);
				return;
			}
			LoaderManager.LoadData<T>(path, (name, asset) =>
			{
				if (asset == null)
				{
					failedEvent(path);
					return;
				}
				cache[key] = asset;
				succeededEvent(asset);
			});
		}
	}
}
