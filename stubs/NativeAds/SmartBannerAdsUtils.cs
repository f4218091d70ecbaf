// Stand-in for the native ads plug-in (not available): the banner ad. Nothing is shown.
namespace Native.Ads
{
	public static class SmartBannerAdsUtils
	{
		public static void InitializeSmartBannerAdViewForAndroid()
		{
		}

		public static void SetSmartBannerAdViewState(bool visible)
		{
		}
	}
}
