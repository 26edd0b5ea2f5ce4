using System;
using System.Collections.Generic;

/// <summary>
/// Sequence helpers the game adds beside System.Linq.
/// </summary>
public static class LinqExtension
{
	/// <summary>
	/// The first element with the largest key (earlier elements win ties); default when empty.
	/// </summary>
	public static TSource FirstMax<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector) where TKey : IComparable<TKey>
	{
		TSource best = default(TSource);
		TKey bestKey = default(TKey);
		bool found = false;
		foreach (TSource item in source)
		{
			TKey key = selector(item);
			if (!found || key.CompareTo(bestKey) > 0)
			{
				best = item;
				bestKey = key;
				found = true;
			}
		}
		return best;
	}
}
