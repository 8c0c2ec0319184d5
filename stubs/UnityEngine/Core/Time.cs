// Stands in for Unity's engine core: UnityEngine.Time, advanced by FrameLoop.
namespace UnityEngine
{
	public static partial class Time
	{
		static double s_time, s_realtime;
		static float s_timeScale = 1f;

		public static float time { get { return (float)s_time; } }
		public static double timeAsDouble { get { return s_time; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Equals deltaTime here, while Unity's smoothDeltaTime is a smoothed average over recent
		/// frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)s_realtime; } }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			s_realtime += dt;
			unscaledDeltaTime = dt < maximumDeltaTime ? dt : maximumDeltaTime;
			deltaTime = unscaledDeltaTime * s_timeScale;
			s_time += deltaTime;
		}

		internal static void ResetAll()
		{
			s_time = s_realtime = 0;
			s_timeScale = 1f;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
		}
	}
}
