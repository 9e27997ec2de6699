// Stand-in for UnityEngine.Random: a seedable pseudo-random source.
namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// Every draw comes from System.Random, so a given seed produces different sequences here
		/// than in Unity.
		/// </summary>
		private static System.Random s_Random = new System.Random();

		public static void InitState(int seed)
		{
			s_Random = new System.Random(seed);
		}

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			if (maxExclusive < minInclusive) return s_Random.Next(maxExclusive + 1, minInclusive + 1);
			return s_Random.Next(minInclusive, maxExclusive);
		}

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		public static float value
		{
			get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); }
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = s_Random.NextDouble() * 2.0 * System.Math.PI;
				double radius = System.Math.Sqrt(s_Random.NextDouble());
				return new Vector2((float)(radius * System.Math.Cos(angle)), (float)(radius * System.Math.Sin(angle)));
			}
		}
	}
}
