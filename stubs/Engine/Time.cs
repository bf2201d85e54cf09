// Stands in for UnityEngine.Time and UnityEngine.Random.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Frame times, advanced by Engine.Frame (1/60 s unscaled a frame). Inside FixedUpdate, deltaTime and time
	/// are the fixed step's.
	/// </summary>
	public static class Time
	{
		internal static double scaledTime;
		internal static double unscaledClock;
		internal static double fixedClock;
		internal static double levelLoadTime;
		internal static float frameDelta;
		internal static float unscaledFrameDelta;
		internal static bool inFixedStep;
		private static float scale = 1f;

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : frameDelta; }
		}

		public static float unscaledDeltaTime
		{
			get { return unscaledFrameDelta; }
		}

		public static float fixedDeltaTime { get; set; } = 0.02f;

		/// <summary>
		/// The real time a fixed step stands for (the fixed step divided by the time scale).
		/// </summary>
		public static float fixedUnscaledDeltaTime
		{
			get { return scale > 0f ? fixedDeltaTime / scale : fixedDeltaTime; }
		}

		public static float time
		{
			get { return (float)(inFixedStep ? fixedClock : scaledTime); }
		}

		public static float unscaledTime
		{
			get { return (float)unscaledClock; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)(scaledTime - levelLoadTime); }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}

		public static int frameCount
		{
			get { return Engine.FrameCount; }
		}

		internal static void Reset()
		{
			scaledTime = unscaledClock = fixedClock = levelLoadTime = 0;
			frameDelta = unscaledFrameDelta = 0f;
			inFixedStep = false;
			scale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	/// <summary>
	/// Random numbers, repeatable after InitState(seed).
	/// </summary>
	public static class Random
	{
		private static System.Random generator = new System.Random(0);

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		/// <summary>
		/// In [0, 1].
		/// </summary>
		public static float value
		{
			get { return (float)generator.NextDouble(); }
		}

		/// <summary>
		/// In [min, max).
		/// </summary>
		public static int Range(int min, int max)
		{
			if(min == max)
				return min;
			return min < max ? generator.Next(min, max) : max + 1 + generator.Next(min - max);
		}

		/// <summary>
		/// In [min, max].
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)generator.NextDouble() * (max - min);
		}
	}
}
