// Stand-in for the native ads plug-in (not available): the display's density. Pixels equal dp here: scale 1.
namespace Native
{
	public static class NativeDisplayInfo
	{
		public static float GetDisplayScale()
		{
			return 1f;
		}
	}
}
