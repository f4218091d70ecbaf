// Stand-in for the native bridge plug-in (not available): rewarded video ads. No ad is ever ready, and none is shown.
namespace VALVIDORUnityNativeBridge.Scripts
{
	public static class RewardedVideoAd
	{
		public static bool IsAdReady()
		{
			return false;
		}

		/// <summary>Would show the ad and report to method methodName of object objectName; no ad, no report.</summary>
		public static void CallAd(string objectName, string methodName)
		{
		}
	}
}
