// Stand-in for the Unity engine: Time. The host's frame loop (Host.cs) advances it in fixed steps, never by the wall clock.
namespace UnityEngine
{
	public sealed class Time
	{
		internal static float s_time, s_deltaTime, s_fixedTime, s_realtime, s_timeScale = 1f, s_fixedDeltaTime = 0.02f;
		internal static bool s_inFixedStep;
		internal static int s_frameCount;

		public static float time { get { return s_inFixedStep ? s_fixedTime : s_time; } }
		public static float deltaTime { get { return s_inFixedStep ? s_fixedDeltaTime * s_timeScale : s_deltaTime; } }
		public static float fixedDeltaTime { get { return s_fixedDeltaTime; } set { s_fixedDeltaTime = value; } }
		public static float fixedTime { get { return s_fixedTime; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }
		public static float realtimeSinceStartup { get { return s_realtime; } }
		public static int frameCount { get { return s_frameCount; } }
	}
}
