// Stand-in for UnityEngine.Debug: log lines go to standard output and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Write(LogType.Log, "", message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, "Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, "Error: ", message);
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
			Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		private static void Write(LogType type, string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(prefix + text);
			Application.RaiseLog(text, "", type);
		}
	}
}
