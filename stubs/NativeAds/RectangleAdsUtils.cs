// Stand-in for the native ads plug-in (not available): the medium rectangle ad. Nothing is shown; its size is
// the standard medium rectangle, 300 x 250 dp.
using UnityEngine;

namespace Native.Ads
{
	public static class RectangleAdsUtils
	{
		public static void InitializeRectangleAdViewForAndroid()
		{
		}

		public static Vector2 GetMediumRectangleSize()
		{
			return new Vector2(300, 250);
		}

		public static void SetRectangleAdViewState(bool visible, int xDp, int yDp)
		{
		}
	}
}
