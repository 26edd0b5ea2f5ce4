// Stand-in for UnityEngine.PlayerPrefs: key/value settings kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";
		private static Dictionary<string, object> values;

		/// <summary>The values, read from the file on first use.</summary>
		private static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					string path = Path.Combine(Application.persistentDataPath, FileName);
					if (File.Exists(path))
					{
						foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(path)))
						{
							JValue v = (JValue)p.Value;
							values[p.Key] = v.Type == JTokenType.Integer ? (object)(int)(long)v.Value : v.Type == JTokenType.Float ? (object)(float)(double)v.Value : v.Value.ToString();
						}
					}
				}
				return values;
			}
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		/// <summary>Writes the values to the file.</summary>
		public static void Save()
		{
			string path = Path.Combine(Application.persistentDataPath, FileName);
			File.WriteAllText(path, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}

		/// <summary>Forgets the values read so far; the next use reads the file again.</summary>
		internal static void Reload()
		{
			values = null;
		}

		/// <summary>Starts from no values (the file is left until the next Save).</summary>
		internal static void Reset()
		{
			values = new Dictionary<string, object>();
		}
	}
}
