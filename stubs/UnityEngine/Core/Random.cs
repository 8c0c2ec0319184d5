// Stands in for Unity's engine core: UnityEngine.Random, a seeded deterministic xorshift128 generator.
using System;

namespace UnityEngine
{
	public static partial class Random
	{
		[Serializable]
		public struct State
		{
			[SerializeField] internal int s0, s1, s2, s3;
		}

		static State s_state = Seeded(Environment.TickCount);

		static State Seeded(int seed)
		{
			// Unity's InitState: a Mersenne-Twister-like scramble of the seed into four words.
			uint s = (uint)seed;
			var st = new State();
			st.s0 = (int)s;
			st.s1 = (int)(s = 1812433253u * s + 1u);
			st.s2 = (int)(s = 1812433253u * s + 1u);
			st.s3 = (int)(1812433253u * s + 1u);
			return st;
		}

		public static void InitState(int seed) { s_state = Seeded(seed); }

		public static State state
		{
			get { return s_state; }
			set { s_state = value; }
		}

		static uint Next()
		{
			uint t = (uint)s_state.s0;
			uint s = (uint)s_state.s3;
			s_state.s0 = s_state.s1;
			s_state.s1 = s_state.s2;
			s_state.s2 = (int)s;
			t ^= t << 11;
			t ^= t >> 8;
			s_state.s3 = (int)(t ^ s ^ (s >> 19));
			return (uint)s_state.s3;
		}

		// In [0, 1] inclusive, as Unity's.
		public static float value { get { return (Next() & 0x7FFFFF) / 8388607f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min inclusive, max exclusive; returns min when max <= min.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return min + (int)(Next() % (uint)(max - min));
		}
	}
}
