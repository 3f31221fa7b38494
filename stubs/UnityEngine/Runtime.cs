// Stand-in for Unity 4's Time, Application, Debug, Random and LayerMask (UnityEngine), run by Engine's frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		static float m_timeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// In Unity, fixedDeltaTime is settable and does not follow timeScale; here it is read-only
		/// and always equals Engine.FrameTime times timeScale.
		/// </summary>
		public static float fixedDeltaTime { get { return Engine.FrameTime * m_timeScale; } }
		public static float realtimeSinceStartup { get; private set; }

		public static float timeScale
		{
			get { return m_timeScale; }
			set { m_timeScale = Math.Max(0f, value); }
		}

		// every frame lasts Engine.FrameTime: nothing depends on the wall clock
		internal static void BeginFrame()
		{
			deltaTime = Engine.FrameTime * m_timeScale;
			time += deltaTime;
			realtimeSinceStartup += Engine.FrameTime;
		}

		internal static void Reset()
		{
			m_timeScale = 1f;
			time = deltaTime = realtimeSinceStartup = 0f;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static int levelCount { get { return Engine.SceneCount; } }

		// done at the end of the frame
		public static void LoadLevel(int index) { Engine.loadRequest = index; }

		public static void Quit() { Engine.Quit = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }

		// editor only: nothing is drawn
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
	}

	public static class Random
	{
		/// <summary>
		/// Unity seeds its generator differently on each run; this stub uses a fixed seed, and
		/// Reset restores it, so every run draws the same sequence.
		/// </summary>
		const int Seed = 12345;
		static System.Random rng = new System.Random(Seed);

		internal static void Reset() { rng = new System.Random(Seed); }

		public static float value { get { return (float)rng.NextDouble(); } }

		// both bounds included
		public static float Range(float min, float max) { return min + (float)(rng.NextDouble() * (max - min)); }

		// the upper bound left out
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}

	public struct LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		static string[] user = new string[0];

		public int value;

		internal static void SetUserLayers(string[] names) { user = names; }

		public static int NameToLayer(string name)
		{
			int i = Array.IndexOf(builtIn, name);
			if (i >= 0)
				return i;
			i = Array.IndexOf(user, name);
			return i >= 0 ? 8 + i : -1;
		}

		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}
}
