// Stand-in for UnityEngine.Time: frame time advancing a fixed step per frame, scaled by timeScale.
namespace UnityEngine
{
	public class Time
	{
		private static float scale = 1f;

		public static float time { get; private set; }

		public static float deltaTime { get; private set; }

		public static float unscaledDeltaTime { get; private set; }

		public static float realtimeSinceStartup { get; private set; }

		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * scale;
			time += deltaTime;
			// Advances by the fixed step rather than by wall-clock time as in Unity.
			realtimeSinceStartup += step;
		}

		internal static void Reset()
		{
			scale = 1f;
			time = 0f;
			deltaTime = 0f;
			unscaledDeltaTime = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}
}
