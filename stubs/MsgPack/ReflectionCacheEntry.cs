// Stand-in for the msgpack-C# runtime (namespace MsgPack): the serialised fields of one type.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace MsgPack
{
	public class ReflectionCacheEntry
	{
		/// <summary>
		/// Instance fields, public and private, in declaration order, by name; [NonSerialized]
		/// and compiler-generated fields are left out.
		/// </summary>
		public IDictionary<string, FieldInfo> FieldMap { get; private set; }

		public ReflectionCacheEntry(Type type)
		{
			var map = new Dictionary<string, FieldInfo>();
			foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {
				if (f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute), false)) {
					continue;
				}
				map[f.Name] = f;
			}
			FieldMap = map;
		}
	}
}
