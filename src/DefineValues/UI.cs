namespace DefineValues
{
	/// <summary>
	/// UI 演出の定数。
	/// </summary>
	public static class UI
	{
		/// <summary>メニューのスライドイン/アウトの長さ (AnimationNumber frames, which Frame counts as seconds).</summary>
		public const float InFrame = 0.3f;

		/// <summary>下メニューの開いた位置のボタン分の調整 (canvas units above the ad band).</summary>
		public const float ButtonAdjust = 10f;

		/// <summary>ボタン押下後に半透明から戻るフェードの長さ (seconds).</summary>
		public const float CommonFadeDuration = 0.2f;
	}
}
