// Stand-in for the game engine's math types: Mathf and Random.
using System;

namespace UnityEngine
{
	public static partial class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
		public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
		public static float Clamp01(float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }
	}

	public static partial class Random
	{
		static System.Random s_Rng = new System.Random();

		/// <summary>
		/// A seed gives System.Random's sequence, not the numbers Unity gives for the same seed.
		/// </summary>
		public static int seed { set { s_Rng = new System.Random(value); } }

		// 0 to 1, both included.
		public static float value { get { return s_Rng.Next(0, 16777217) / 16777216f; } }

		// max included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max excluded; max <= min gives min.
		public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
	}
}
