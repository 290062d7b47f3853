// Stand-in for Unity's engine: UnityEngine.Screen, a fixed screen of the phone's size, SleepTimeout and ScreenOrientation.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 320f;
		public static ScreenOrientation orientation = ScreenOrientation.AutoRotation;
		public static bool autorotateToLandscapeLeft = true;
		public static bool autorotateToLandscapeRight = true;
		public static bool autorotateToPortrait;
		public static bool autorotateToPortraitUpsideDown;
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		/// <summary>
		/// This stub ignores fullscreen and sets the size at once. Unity applies both when the
		/// current frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}
}
