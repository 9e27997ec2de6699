// Stand-in for UnityEngine.Screen and SleepTimeout: a landscape phone screen whose size SetResolution changes.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; private set; } = 1280;

		public static int height { get; private set; } = 720;

		public static bool fullScreen { get; private set; } = true;

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		/// <summary>
		/// Changes apply at once, while Unity applies them after the current frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			width = 1280;
			height = 720;
			fullScreen = true;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
