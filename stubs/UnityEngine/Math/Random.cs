// Stand-in for Unity's engine: UnityEngine.Random (real pseudo-random numbers).
using System;

namespace UnityEngine
{
	// One shared generator, as in Unity. Setting seed restarts it, so the same seed gives the same
	// sequence of values (the scripts rely on that to roll the same numbers on two machines).
	public sealed class Random
	{
		static int s_seed = Environment.TickCount;
		static System.Random s_random = new System.Random(s_seed);

		public static int seed
		{
			get { return s_seed; }
			set
			{
				s_seed = value;
				s_random = new System.Random(value);
			}
		}

		// A float in [0, 1], both ends included.
		public static float value
		{
			get { return (s_random.Next() & 0x007FFFFF) / 8388607f; }
		}

		// A float in [min, max], both ends included (Unity's blend, which gives each end exactly).
		public static float Range(float min, float max)
		{
			float t = value;
			return min * t + (1f - t) * max;
		}

		// An int in [min, max), max excluded; min when the two are equal. When min > max the
		// result lies in (max, min].
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return min + (int)(NextUInt() % (uint)(max - min));
			}
			if (min > max)
			{
				return min - (int)(NextUInt() % (uint)(min - max));
			}
			return min;
		}

		static uint NextUInt()
		{
			return (uint)s_random.Next(1 << 16) << 16 | (uint)s_random.Next(1 << 16);
		}
	}
}
