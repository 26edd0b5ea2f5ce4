using UnityEngine;

namespace VELBEVEX
{
	/// <summary>
	/// The game's log, written through Debug.
	/// </summary>
	public static class LHDebug
	{
		public static void Log(object message)
		{
			Debug.Log(message);
		}

		public static void LogWarning(object message)
		{
			Debug.LogWarning(message);
		}

		public static void LogError(object message)
		{
			Debug.LogError(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Debug.Log(string.Format(format, args));
		}

		/// <summary>
		/// Logs a named value with the operation done on it.
		/// </summary>
		public static void LogCustom(string name, object value, LogOperation operation)
		{
			Debug.Log(string.Format("[{0}] {1}{2}", operation, name, value));
		}
	}
}
