// Stand-in for Unity 4's Mathf (UnityEngine): float maths helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Infinity = float.PositiveInfinity;

		/// <summary>
		/// Only two-argument forms exist here. Unity also takes a params array of values.
		/// </summary>
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
		public static int Clamp(int v, int min, int max) { return v < min ? min : (v > max ? max : v); }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Abs(float v) { return Math.Abs(v); }
		public static int Abs(int v) { return Math.Abs(v); }
		// Unity's Sign answers 1 for zero.
		public static float Sign(float v) { return v >= 0f ? 1f : -1f; }
		public static float Sin(float v) { return (float)Math.Sin(v); }
		public static float Cos(float v) { return (float)Math.Cos(v); }
		public static float Tan(float v) { return (float)Math.Tan(v); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float v) { return (float)Math.Sqrt(v); }
		public static float Pow(float v, float p) { return (float)Math.Pow(v, p); }
		public static float Round(float v) { return (float)Math.Round(v); }
		public static float Repeat(float t, float length) { return t - (float)Math.Floor(t / length) * length; }
	}
}
