// Stand-in for the native bridge plug-in (not available): app analytics; each call is recorded in AnalyticsLog.Events.
using System;
using System.Collections.Generic;
using VALVIDORUnityNativeBridge.Scripts.Util;

namespace VALVIDORUnityNativeBridge.Scripts.FA
{
	public static class BWGFA
	{
		public static void SetUserProperty(string name, string value)
		{
			AnalyticsLog.Events.Add("FA user property " + name + "=" + value);
		}

		public static void SendEvent(string name, List<Tuple<string, string>> stringParams, List<Tuple<string, int>> intParams, int count)
		{
			string line = "FA event " + name;
			foreach (Tuple<string, string> p in stringParams)
			{
				line += " " + p.Item1 + "=" + p.Item2;
			}
			foreach (Tuple<string, int> p in intParams)
			{
				line += " " + p.Item1 + "=" + p.Item2;
			}
			AnalyticsLog.Events.Add(line + " (" + count + ")");
		}
	}
}
