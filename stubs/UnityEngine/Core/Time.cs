// Stand-in for Unity's engine: UnityEngine.Time. Each frame of EngineLoop advances it by EngineLoop.frameTime.
namespace UnityEngine
{
	public static class Time
	{
		static float s_deltaTime;
		static float s_time;
		static float s_unscaledTime;
		static int s_frameCount;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 1f / 3f;
		public static float fixedTime;

		public static float deltaTime { get { return s_deltaTime; } }
		public static float time { get { return s_time; } }
		/// <summary>
		/// This value advances only once per frame, by the frame loop's fixed frame time. Unity's
		/// reads a real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_unscaledTime; } }
		public static int frameCount { get { return s_frameCount; } }

		internal static void BeginFrame()
		{
			float dt = EngineLoop.frameTime;
			if (dt > maximumDeltaTime)
				dt = maximumDeltaTime;
			s_deltaTime = dt * timeScale;
			s_time += s_deltaTime;
			s_unscaledTime += EngineLoop.frameTime;
			++s_frameCount;
		}

		internal static void Reset()
		{
			s_deltaTime = 0f;
			s_time = 0f;
			s_unscaledTime = 0f;
			s_frameCount = 0;
			fixedTime = 0f;
			timeScale = 1f;
			maximumDeltaTime = 1f / 3f;
		}
	}
}
