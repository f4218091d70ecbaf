// Stand-in for Unity's Screen (engine not present): holds values, draws nothing.
// The host sets the size with Screen.SetResolution; it starts as a 1080x1920 portrait phone.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
