// Stand-in for UniRx.Tuple: value tuples with Item1, Item2... and Tuple.Create.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public static class Tuple
	{
		public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
		{
			return new Tuple<T1, T2>(item1, item2);
		}

		public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 item1, T2 item2, T3 item3)
		{
			return new Tuple<T1, T2, T3>(item1, item2, item3);
		}
	}

	[Serializable]
	public struct Tuple<T1, T2> : IEquatable<Tuple<T1, T2>>
	{
		private readonly T1 item1;
		private readonly T2 item2;

		public Tuple(T1 item1, T2 item2)
		{
			this.item1 = item1;
			this.item2 = item2;
		}

		public T1 Item1
		{
			get { return item1; }
		}

		public T2 Item2
		{
			get { return item2; }
		}

		public bool Equals(Tuple<T1, T2> other)
		{
			return EqualityComparer<T1>.Default.Equals(item1, other.item1) && EqualityComparer<T2>.Default.Equals(item2, other.item2);
		}

		public override bool Equals(object obj)
		{
			return obj is Tuple<T1, T2> && Equals((Tuple<T1, T2>)obj);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(item1, item2);
		}

		public override string ToString()
		{
			return "(" + item1 + ", " + item2 + ")";
		}
	}

	[Serializable]
	public struct Tuple<T1, T2, T3> : IEquatable<Tuple<T1, T2, T3>>
	{
		private readonly T1 item1;
		private readonly T2 item2;
		private readonly T3 item3;

		public Tuple(T1 item1, T2 item2, T3 item3)
		{
			this.item1 = item1;
			this.item2 = item2;
			this.item3 = item3;
		}

		public T1 Item1
		{
			get { return item1; }
		}

		public T2 Item2
		{
			get { return item2; }
		}

		public T3 Item3
		{
			get { return item3; }
		}

		public bool Equals(Tuple<T1, T2, T3> other)
		{
			return EqualityComparer<T1>.Default.Equals(item1, other.item1) && EqualityComparer<T2>.Default.Equals(item2, other.item2)
				&& EqualityComparer<T3>.Default.Equals(item3, other.item3);
		}

		public override bool Equals(object obj)
		{
			return obj is Tuple<T1, T2, T3> && Equals((Tuple<T1, T2, T3>)obj);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(item1, item2, item3);
		}

		public override string ToString()
		{
			return "(" + item1 + ", " + item2 + ", " + item3 + ")";
		}
	}
}
