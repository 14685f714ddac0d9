// Stands in for the Unity engine: Time (advanced by EngineHost.Frame).
using System.Diagnostics;

namespace UnityEngine
{
	public sealed partial class Time
	{
		static float s_time, s_deltaTime = 0.02f, s_unscaledTime;
		static int s_frameCount;
		static readonly Stopwatch s_clock = Stopwatch.StartNew();

		public static float time { get { return s_time; } }
		public static float deltaTime { get { return s_deltaTime * timeScale; } }
		public static float unscaledDeltaTime { get { return s_deltaTime; } }
		public static float unscaledTime { get { return s_unscaledTime; } }
		/// <summary>
		/// No smoothing is done here, so this is the same as deltaTime, whereas Unity averages
		/// recent frame times.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeSinceLevelLoad { get { return s_time - s_levelLoad; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get { return s_time; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return s_frameCount; } }
		public static int renderedFrameCount { get { return s_frameCount; } }
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
		public static int captureFramerate { get; set; }
		static float s_levelLoad;

		internal static void Reset() { s_time = 0f; s_unscaledTime = 0f; s_frameCount = 0; s_levelLoad = 0f; timeScale = 1f; }
		internal static void BeginFrame(float dt) { s_deltaTime = dt; }
		internal static void EndFrame(float dt) { s_time += dt * timeScale; s_unscaledTime += dt; s_frameCount++; }
		internal static void LevelLoaded() { s_levelLoad = s_time; }
	}
}
