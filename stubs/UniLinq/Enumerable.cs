// Stand-in for UniLinq (LINQ to Objects for Unity's AOT platforms): Enumerable hands each call on to System.Linq.
using System;
using System.Collections;
using System.Collections.Generic;
using Linq = System.Linq.Enumerable;

namespace UniLinq
{
	/// <summary>
	/// Only these operators exist in this stub. UniLinq's Enumerable also has others, such as Skip
	/// and Sum, which are absent here.
	/// </summary>
	public static class Enumerable
	{
		public static IEnumerable<TSource> Where<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return Linq.Where(source, predicate);
		}

		public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
		{
			return Linq.Select(source, selector);
		}

		public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, int, TResult> selector)
		{
			return Linq.Select(source, selector);
		}

		public static IEnumerable<TSource> Take<TSource>(this IEnumerable<TSource> source, int count)
		{
			return Linq.Take(source, count);
		}

		public static IEnumerable<TSource> Distinct<TSource>(this IEnumerable<TSource> source)
		{
			return Linq.Distinct(source);
		}

		public static IEnumerable<TResult> Cast<TResult>(this IEnumerable source)
		{
			return Linq.Cast<TResult>(source);
		}

		public static IEnumerable<TSource> OrderBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			return Linq.OrderBy(source, keySelector);
		}

		public static IEnumerable<TSource> OrderByDescending<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			return Linq.OrderByDescending(source, keySelector);
		}

		public static TSource First<TSource>(this IEnumerable<TSource> source)
		{
			return Linq.First(source);
		}

		public static TSource First<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return Linq.First(source, predicate);
		}

		public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source)
		{
			return Linq.FirstOrDefault(source);
		}

		public static TSource FirstOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return Linq.FirstOrDefault(source, predicate);
		}

		public static TSource Last<TSource>(this IEnumerable<TSource> source)
		{
			return Linq.Last(source);
		}

		public static TSource Last<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return Linq.Last(source, predicate);
		}

		public static TSource LastOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return Linq.LastOrDefault(source, predicate);
		}

		public static int Count<TSource>(this IEnumerable<TSource> source)
		{
			return Linq.Count(source);
		}

		public static int Count<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return Linq.Count(source, predicate);
		}

		public static bool Any<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			return Linq.Any(source, predicate);
		}

		public static TSource Max<TSource>(this IEnumerable<TSource> source)
		{
			return Linq.Max(source);
		}

		public static TResult Max<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
		{
			return Linq.Max(source, selector);
		}

		public static TSource[] ToArray<TSource>(this IEnumerable<TSource> source)
		{
			return Linq.ToArray(source);
		}

		public static List<TSource> ToList<TSource>(this IEnumerable<TSource> source)
		{
			return Linq.ToList(source);
		}
	}
}
