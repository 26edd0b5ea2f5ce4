// Stand-in for the msgpack-C# runtime (namespace MsgPack): per type, the fields packed and unpacked.
using System;
using System.Collections.Concurrent;

namespace MsgPack
{
	public static class ReflectionCache
	{
		static ConcurrentDictionary<Type, ReflectionCacheEntry> _cache = new ConcurrentDictionary<Type, ReflectionCacheEntry>();

		public static ReflectionCacheEntry Lookup(Type type)
		{
			return _cache.GetOrAdd(type, t => new ReflectionCacheEntry(t));
		}
	}
}
