using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// Each test runs in the same process, so the game's static flags and values (numbers, enums,
	/// strings, cached objects of the emptied world) are put back to what they were before the first test, and its singletons are
	/// cleared, whenever a test empties the world with EngineLoop.Reset, as a fresh start of the
	/// program would have them.
	/// </summary>
	static class GameStateReset
	{
		const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static List<KeyValuePair<FieldInfo, object>> saved;
		static List<FieldInfo> singletons;

		[ModuleInitializer]
		internal static void Hook()
		{
			Type[] types = typeof(GameMaster).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToArray();
			saved = types.SelectMany(t => t.GetFields(Statics))
				.Where(f => !f.IsLiteral && !f.IsInitOnly && IsPlain(f.FieldType))
				.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
			singletons = types.SelectMany(t => new[] { Instance(typeof(SingletonClass<>), t), Instance(typeof(SingletonMonoBehaviour<>), t) })
				.Where(f => f != null).ToList();
			EngineLoop.OnReset += Reset;
		}

		static void Reset()
		{
			foreach (KeyValuePair<FieldInfo, object> s in saved)
			{
				s.Key.SetValue(null, s.Value);
			}
			foreach (FieldInfo f in singletons)
			{
				f.SetValue(null, null);
			}
			// The game keeps what it loads and the bundles it opened for its whole run, and pools its popup windows; a fresh start has none.
			foreach (FieldInfo f in typeof(ResourceManager).GetFields(Statics).Where(f => typeof(System.Collections.IDictionary).IsAssignableFrom(f.FieldType)))
			{
				((System.Collections.IDictionary)f.GetValue(null))?.Clear();
			}
			((System.Collections.IList)typeof(PopupWindowManager).GetField("popupInfoList", Statics).GetValue(null)).Clear();
			AssetBundleBuilder.AssetBundleManager.LoadingAssetList.Clear();
		}

		static bool IsPlain(Type t)
		{
			t = Nullable.GetUnderlyingType(t) ?? t;
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || typeof(UnityEngine.Object).IsAssignableFrom(t);
		}

		static FieldInfo Instance(Type singleton, Type t)
		{
			try
			{
				return singleton.MakeGenericType(t).GetField("instance", Statics);
			}
			catch (ArgumentException)
			{
				// t does not meet the singleton's constraints.
				return null;
			}
		}
	}
}
