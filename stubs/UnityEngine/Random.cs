// Stand-in for the Unity engine (UnityEngine.Random): deterministic random numbers (fixed seed; the host may reseed).
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random s_rng = new System.Random(12345);
		internal static void Seed(int seed) { s_rng = new System.Random(seed); }
		// [0, 1] inclusive
		public static float value { get { return (float)(s_rng.Next() / (double)(int.MaxValue - 1)); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		// max exclusive; min when equal; (max, min] when reversed
		public static int Range(int min, int max) { return min < max ? s_rng.Next(min, max) : min > max ? (int)(min - s_rng.NextInt64((long)min - max)) : min; }
		public static Vector2 insideUnitCircle
		{
			get { double a = s_rng.NextDouble() * 2.0 * Math.PI, r = Math.Sqrt(s_rng.NextDouble()); return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a))); }
		}
	}
}
