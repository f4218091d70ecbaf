// Stand-in for Unity's Screen (engine not present): holds values, draws nothing.
// The screen is a 1080x1920 portrait phone.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
		public static bool fullScreen { get; set; } = true;
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
