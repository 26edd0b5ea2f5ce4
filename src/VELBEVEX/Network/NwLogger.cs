using System.IO;
using System.Text;
using UnityEngine;

namespace VELBEVEX.Network
{
	/// <summary>
	/// Log of the network layer: lines are gathered with AddLog and written out, with an optional
	/// last line, by WriteLog to the log file under the persistent data folder. Without a file name
	/// the lines are dropped.
	/// </summary>
	public static class NwLogger
	{
		private static readonly object sync = new object();
		private static readonly StringBuilder lines = new StringBuilder();
		private static string filePath;

		public static void Initialize(string fileName)
		{
			lock (sync) {
				lines.Clear();
				filePath = string.IsNullOrEmpty(fileName) ? null : Path.Combine(Application.persistentDataPath, fileName);
			}
		}

		public static void AddLog(string log)
		{
			lock (sync) {
				lines.AppendLine(log);
			}
		}

		public static void WriteLog()
		{
			WriteLog(null);
		}

		public static void WriteLog(string log)
		{
			lock (sync) {
				if (log != null) {
					lines.AppendLine(log);
				}
				if (filePath != null) {
					File.AppendAllText(filePath, lines.ToString());
				}
				lines.Clear();
			}
		}
	}
}
