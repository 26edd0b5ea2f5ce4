// Stand-in for UnityEngine.Application: folders, frame rate, reachability, log messages; the data path is settable.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static string persistentPath;

		/// <summary>Raised for every Debug log line.</summary>
		public static event LogCallback logMessageReceived;

		/// <summary>Raised by Quit.</summary>
		public static event Action quitting;

		/// <summary>Writable data folder; by default a folder for this process under the OS temp folder. Settable.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (persistentPath == null)
				{
					persistentPath = Path.Combine(Path.GetTempPath(), "GamePersistentData", Environment.ProcessId.ToString());
				}
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
			set
			{
				persistentPath = value;
				PlayerPrefs.Reload();
			}
		}

		/// <summary>Read-only shipped data: the folder Resources loads from.</summary>
		public static string streamingAssetsPath
		{
			get { return Resources.RootPath; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Nothing is opened; the URL is logged.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			if (quitting != null)
			{
				quitting();
			}
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback callback = logMessageReceived;
			if (callback != null)
			{
				callback(condition, stackTrace, type);
			}
		}

		internal static void Reset()
		{
			targetFrameRate = -1;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}
}
