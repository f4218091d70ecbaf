/*
 * Static helpers shared across scenes. They cover access to the current UserData, a scene-name
 * check, a block-pattern range test, percent and rate conversions in float and decimal, a digit
 * count and resource paths built from a job id. They also cover a layout check based on
 * AdjustCamera's aspect, a fixed-point BigInteger times decimal product, a localized back-key
 * message and an Android toast. Methods ending in 2 use rates that include the base 1, so 100
 * percent maps to 2.0. The others map 100 to 1.0, except RateToPercent, which subtracts 1 first.
 */
using System;
using UnityEngine;
using Game.ZukanScene;
using System.Numerics;

// MasterClassで値を取得したほうがいいものは、ここでやってはいけない。例：ショップ、アイデア
public static class AppHelper
{
	public static readonly string AppVersion = "1.0.0";
	
	public static UserData GetUserData()
	{
		return GameDataInstance.TryLoad().CurrentData;
	}

	//SystemSceneを持っていて、リソースシーンではない場合のみdestroy
	public static bool GetIsResourceScene(string name)
	{
		// Only the exact name PuzzleScene gives false; every other name gives true.
		if (name.CompareTo("PuzzleScene") == 0) {return false;}
		return true;
	}

	// ----------------------------------------------

	// =======================================================
	// PuzzleScene ヘルパー

	/// <summary>
	/// 各色ブロックのパターンならtrue
	/// </summary>
	public static bool GetIsNormalBlock(PzlBlock bl)
	{
		// Relies on enum order: every pattern declared from Normal1 through Normal5Ex counts as
		// normal.
		if (PzlBlock.BlockPattern.Normal1<=bl.Pattern && bl.Pattern<=PzlBlock.BlockPattern.Normal5Ex) {
			return true;
		}
		return false;
	}

    // =======================================================

    /// <summary>
    /// 割合計算
    /// パーセント（1で100％）を倍率に変換する
    /// 関数。100を渡せば、1.0を返す。
    /// loadしたParamでしか使わない。　19 を渡せば 0.19 を返す。
    ///「パーセント」を「割合（倍率）」に変換するヘルパー
    /// </summary>
    /// <returns>The to percentage.</returns>
    /// <param name="p">p.</param>
    public static decimal PercentToRate(decimal p)	//100->1.0
	{
		return p / 100.0m;
	}

	/// <summary>
	/// loadしていないParamで使う。　19 を渡せば 0.19 を返す。
	/// 
	/// 「パーセント」を「割合（倍率）」に変換するヘルパー
	/// </summary>
	/// <returns>The to percentage.</returns>
	/// <param name="p">p.</param>
	public static float PercentToRate(float p)	//100->1.0
	{
		return p / 100.0f;
	}

	public static float PercentToRate(int p)	//100->1.0
	{
		return p / 100.0f;
	}
	
	public static float PercentToRate2(int p)	//100->2.0
	{
		var rate = AppHelper.PercentToRate(p);
		return 1 + rate;
	}

	public static decimal PercentToRateDecimal(int p)	//100->1.0
	{
		return p / 100.0m;
	}

	public static decimal PercentToRateDecimal(decimal p)	//100->1.0
	{
		return p / 100.0m;
	}

	public static decimal PercentToRateDecimal2(int p)	//100->2.0
	{
		decimal rate = AppHelper.PercentToRateDecimal(p);
		return 1 + rate;
	}

	public static decimal PercentToRateDecimal2(decimal p)	//100->2.0
	{
		decimal rate = AppHelper.PercentToRateDecimal(p);
		return 1 + rate;
	}

	public static float PercentToRate2(float p)	//100->2.0
	{
		float rate = AppHelper.PercentToRate(p);
		return 1.0f + rate;
	}

	/// <summary>
	/// Example with the decimal overload: 1.19 gives 19, and 0.5 gives -50 because the cast
	/// truncates toward zero.
	/// </summary>
	public static int RateToPercent(float r)		//2.0->100
	{
		return (int)((r - 1f) * 100);
	}

	public static int RateToPercent(decimal r)		//2.0->100
	{
		return (int)((r - 1) * 100);
	}

	public static int RateToPercent2(float r)		//2.0->200
	{
		var percent = r * 100;
		return (int)percent;
	}
	
	public static int RateToPercentDecimal2(decimal r)		//1.05->105
	{
		return (int)(r * 100.0m);
	}
	
	/// <summary>
	/// 整数の桁数を取得する
	/// </summary>
	public static int GetDigit(int num)
	{
		// 1000 gives Log10 3 and so 4 digits; 999 gives about 2.9996, truncated to 2, and so 3
		// digits. Negative inputs make Log10 NaN, so results hold only for zero and positive
		// numbers.
		return num == 0 ? 1 : (int)Mathf.Log10(num) + 1;
	}

	public static string GetPzlResourcePath(UserData.JobId id)
	{
		// Ids are 0-based and file numbers 1-based, so id 0 gives pz_resource_01.
		int textureNo = (int)id + 1;
		return string.Format("Images/BlockTextures/pz_resource_{0:00}", textureNo);
	}

	public static string GetJobNamekoResourcePath(UserData.JobId id)
	{
		int textureNo = (int)id + 1;
		return string.Format("Nameko/nameko_job{0:00}_anim", textureNo);
	}

	public static string GetShopResourcePath(UserData.JobId id)
	{
		int textureNo = (int)id + 1;
		return string.Format("Shop/shop_{0:00}", textureNo);
	}


	/// <summary>
	/// 職業リストサイズを縦方向に伸ばすときにtrueになる
	/// </summary>
	public static bool GetIsGekihaListResize()
	{
		//縦アス比は低いほど縦に長くなる

		if (AdjustCamera.GetDeviceAspect() >= 0.6f)	//縦視点アス比が0.6以上なら.
		{
			return true;
		}
		return false;
	}

	/// <summary> 掛け算の結果大きなビッグint値が入っても大丈夫なように
	/// f を 100000 倍して整数にして掛け、その後で 100000 で割る
	/// BigInteger＊decimal型の計算
	/// </summary>
	public static BigInteger MultipleBigIntAndFloat(BigInteger n, decimal f)
	{
		// f keeps five decimals and is truncated. Converting a decimal outside the int range
		// throws OverflowException, so |f| must stay under about 21474. Example: n = 1000, f = 1.5
		// gives scaledRate = 150000 and a result of 1500.
		int scaledRate = (int)(f * 100000.0m);
		BigInteger product = scaledRate * n;
		// BigInteger division truncates toward zero, so n = 1 and f = 0.5 give 50000 / 100000 = 0.
		product = product / 100000;
		return product;
	}

	public static string GetBackKeyMukouMessage()
	{
		// Ids not listed fall through to the Japanese message.
		switch (AppHelper.GetUserData().GetLocalizeId())
		{
			case UserData.LocalizeId.Default:
				return "戻るボタンは無効です";
			case UserData.LocalizeId.Jp:
				return "戻るボタンは無効です";
			case UserData.LocalizeId.Cn:
				return "无法返回";
			case UserData.LocalizeId.Zh:
				return "無法返回";
		}
		return "戻るボタンは無効です";
	}

	public static void Toast(string str)
	{
		Debug.Log("Toast : " + str);
		// Calls the static Java method ShowToastShort through AndroidJavaClass, which the using
		// block disposes; this depends on the Android player.
		using (AndroidJavaClass activityClass = new AndroidJavaClass("talroto.co.jp.bwgext.VALVIDORExtendedActivity"))
			activityClass.CallStatic("ShowToastShort", str);
	}
}
