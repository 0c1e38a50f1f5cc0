// Stand-in for UnityEngine's Random: a process-wide pseudo-random source (backed by System.Random) with Unity's ranges.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s_seed = Environment.TickCount;
		static System.Random s_rng = new System.Random(s_seed);

		public static void InitState(int seed)
		{
			s_seed = seed;
			s_rng = new System.Random(seed);
		}

		[Obsolete("Deprecated. Use InitState() function instead.")]
		public static int seed
		{
			get { return s_seed; }
			set { InitState(value); }
		}

		// 0..1 with both ends included.
		public static float value { get { return s_rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

		// Both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max excluded; an empty or reversed range gives min.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_rng.Next(min, max);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				// sqrt of a uniform radius spreads the points evenly over the disc's area.
				double r = Math.Sqrt(s_rng.NextDouble());
				double angle = s_rng.NextDouble() * 2.0 * Math.PI;
				return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				// A uniform height and angle give an even spread over the sphere (Archimedes).
				double z = s_rng.NextDouble() * 2.0 - 1.0;
				double angle = s_rng.NextDouble() * 2.0 * Math.PI;
				double r = Math.Sqrt(1.0 - z * z);
				return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * (float)Math.Pow(s_rng.NextDouble(), 1.0 / 3.0); }
		}
	}
}
