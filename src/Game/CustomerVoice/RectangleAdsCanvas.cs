/*
 * Initializes the Android rectangle ad view when its object awakes, as FlexibleWindow does too.
 */
using Native.Ads;
using UnityEngine;

namespace Game.CustomerVoice
{
	public class RectangleAdsCanvas : MonoBehaviour
	{
		public FlexibleWindow TargetUIRoot;

		private void Awake()
		{
			RectangleAdsUtils.InitializeRectangleAdViewForAndroid();
		}
	}
}
