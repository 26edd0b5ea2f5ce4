using System;
using System.Collections.Generic;
using UnityEngine;

namespace VELBEVEX
{
	/// <summary>
	/// Looks texts up in the text table (Resources/TextData). A key is "Category.Name", the nested
	/// TextType enum and its member; a key missing from the table is returned as it is.
	/// </summary>
	public static class TextManager
	{
		/// <summary>
		/// One line of the text table.
		/// </summary>
		[Serializable]
		public class TextEntry
		{
			public string key;
			public string text;
		}

		/// <summary>
		/// The text table as stored.
		/// </summary>
		[Serializable]
		public class TextTable
		{
			public TextEntry[] texts;
		}

		const string TablePath = "TextData";

		static Dictionary<string, string> texts = new Dictionary<string, string>();

		/// <summary>
		/// Loads the text table and the category map of TextType.
		/// </summary>
		public static void Initialize()
		{
			TextType.Initialize();
			texts = new Dictionary<string, string>();
			var asset = Resources.Load<TextAsset>(TablePath);
			if (asset == null)
			{
				return;
			}
			var table = JsonUtility.FromJson<TextTable>(asset.text);
			if (table == null || table.texts == null)
			{
				return;
			}
			foreach (var entry in table.texts)
			{
				texts[entry.key] = entry.text;
			}
		}

		/// <summary>
		/// The text of a TextType member.
		/// </summary>
		public static string Get(Enum type)
		{
			return Get(type.GetType().Name + "." + type);
		}

		/// <summary>
		/// The text of a key, or the key itself when the table lacks it.
		/// </summary>
		public static string Get(string key)
		{
			string text;
			return key != null && texts.TryGetValue(key, out text) ? text : key;
		}

		/// <summary>
		/// The text of a member given by category and member name.
		/// </summary>
		public static string Get(string category, string name)
		{
			return Get(category + "." + name);
		}
	}
}
