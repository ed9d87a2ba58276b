// Engine stand-in: headless replacement for Unity's Time (see README)
namespace UnityEngine
{
	public sealed class Time
	{
		internal const float fFrame = 0.02f;
		internal static double dTime, dRealTime;
		internal static int nFrames;
		internal static bool bInFixedUpdate;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = fFrame;

		/// <summary>
		/// Every frame counts as a fixed 0.02 seconds times timeScale here, unlike Unity, which
		/// measures the real time between frames.
		/// </summary>
		public static float deltaTime { get { return bInFixedUpdate ? fixedDeltaTime : fFrame * timeScale; } }
		public static float time { get { return (float)dTime; } }
		public static float realtimeSinceStartup { get { return (float)dRealTime; } }
		public static int frameCount { get { return nFrames; } }

		internal static void Reset()
		{
			dTime = dRealTime = 0;
			nFrames = 0;
			timeScale = 1f;
			fixedDeltaTime = fFrame;
		}
	}
}
