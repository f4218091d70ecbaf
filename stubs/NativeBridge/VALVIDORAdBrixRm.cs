// Stand-in for the native bridge plug-in (not available): purchase analytics; each call is recorded in
// AnalyticsLog.Events.
using UnityEngine.Purchasing;
using VALVIDORUnityNativeBridge.Scripts.Util;

namespace VALVIDORUnityNativeBridge.Scripts.AdBrixRm
{
	public static class VALVIDORAdBrixRm
	{
		public static void SendEvent(Product product)
		{
			AnalyticsLog.Events.Add("AdBrixRm purchase " + product.definition.id);
		}
	}
}
