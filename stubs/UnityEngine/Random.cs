// Stand-in for UnityEngine.Random: a seedable generator.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random generator = new System.Random();
		private static int seedValue;

		public static int seed
		{
			get { return seedValue; }
			set
			{
				seedValue = value;
				generator = new System.Random(value);
			}
		}

		/// <summary>A float in [0, 1].</summary>
		public static float value
		{
			get { return (float)generator.NextDouble(); }
		}

		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)generator.NextDouble();
		}

		/// <summary>An int in [min, max); min when max &lt;= min.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
		}
	}
}
