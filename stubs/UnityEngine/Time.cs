// Stand-in for UnityEngine.Time: engine time advanced by a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>The unscaled length of one frame.</summary>
		public const float FrameLength = 1f / 60f;

		public static float timeScale { get; set; } = 1f;

		public static float deltaTime
		{
			get { return FrameLength * timeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return FrameLength; }
		}

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float time { get; private set; }

		public static float unscaledTime { get; private set; }

		/// <summary>
		/// In this stub it counts frame steps of 1/60 s rather than real seconds, unlike Unity,
		/// where it follows the wall clock.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return unscaledTime; }
		}

		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			time += deltaTime;
			unscaledTime += FrameLength;
		}

		internal static void Reset()
		{
			frameCount = 0;
			time = 0f;
			unscaledTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
