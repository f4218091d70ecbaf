// Stand-in for the native bridge plug-in (not available): what the analytics calls would send, one line an event.
using System.Collections.Generic;

namespace VALVIDORUnityNativeBridge.Scripts.Util
{
	public static class AnalyticsLog
	{
		public static readonly List<string> Events = new List<string>();
		static AnalyticsLog() { UnityEngine.Host.Resetting += Events.Clear; }
	}
}
