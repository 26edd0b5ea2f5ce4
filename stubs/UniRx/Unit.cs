// Stand-in for UniRx.Unit: the one value of a stream that carries no data.
using System;

namespace UniRx
{
	[Serializable]
	public struct Unit : IEquatable<Unit>
	{
		public static Unit Default
		{
			get { return default(Unit); }
		}

		public bool Equals(Unit other)
		{
			return true;
		}

		public override bool Equals(object obj)
		{
			return obj is Unit;
		}

		public override int GetHashCode()
		{
			return 0;
		}

		public override string ToString()
		{
			return "()";
		}
	}
}
