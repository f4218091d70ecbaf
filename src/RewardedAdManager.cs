/*
 * TryCallRewardedVideo plays a rewarded ad through the native bridge only when one is ready. It
 * names this component's object and callback method so the bridge can report events back as
 * strings. RewardedVideoAdCallback maps the iOS and Android event names onto one flow: a reward
 * event sets IsRewarded, and a close event then fires OnRewarded only if that flag was set,
 * followed by OnClosed. The delegates and the flag are static, so callers assign them without a
 * reference to the instance.
 */
using UnityEngine;
using VALVIDORUnityNativeBridge.Scripts;


/// <summary>
/// リワード式の広告を叩く窓口を提供するクラス
/// シーンにアタッチして、ゲームオブジェクトへの参照を投げること
/// 提供窓口は「TryCallRewardedVideo」のみ
/// </summary>
public class RewardedAdManager : MonoBehaviour
{
	/// <summary>
	/// These are plain fields, so assigning one replaces any handler set before.
	/// </summary>
	public static System.Action OnRewarded = null;
	public static System.Action OnClosed = null;
	public static bool IsRewarded = false;

	/// <summary>
	/// リワード式の広告を呼び出す
	/// 広告が再生される前の、裏処理的にいろいろやりたい処理などがあれば引数の　ビデオを撮らせる前の処理　に渡すと良い。
	///　スコア二倍付与などの重要処理はOnRewardedで行う
	/// 
	/// ビデオが再生されない場合（原因はロードタイミングのずれ、またはもう広告が見られない）あたりは、非動作。つまり何もしない
	/// </summary>
	/// <param name="willAdCalled">もし呼び出す場合呼び出し前に処理したい内容をデリゲートにして・・</param>
	public static void TryCallRewardedVideo(System.Action willAdCalled)
	{
		Debug.Log("TryCallRewardedVideo()1");

		// When no ad is ready nothing runs, not even willAdCalled.
		if (RewardedVideoAd.IsAdReady() == true)
		{
			if (willAdCalled != null)
			{
				//実行直前（ここ終わったらビデオ広告画面が始まる）の処理たち
				willAdCalled();
			}

			Debug.Log("TryCallRewardedVideo()2");

			// Cleared before each showing so a reward from an earlier ad cannot pay out again.
			IsRewarded = false;
			RewardedVideoAd.CallAd("RewardedAdManager", "RewardedVideoAdCallback");
		}
	}

	/// <summary>
	/// このメソッドをAD側から叩く
	/// </summary>
	public void RewardedVideoAdCallback(string eventName)
	{
		Debug.Log("RewardedVideoAdCallback eventName = " + eventName);
		switch (eventName)
		{
			case "rewardBasedVideoAdDidOpen":// =>iOSのみ
			case "onRewardedVideoAdOpened":// =>Androidのみ
				Debug.Log("広告画面が表示された(これを受けた後は、端末では動画広告画面がトップに出ているはず)");
				break;
			case "rewardBasedVideoAdDidClose":// =>iOSのみ
			case "onRewardedVideoAdClosed":// =>Androidのみ
				Debug.Log("広告画面が閉じられた(これを受けたとき、動画広告画面から復帰するはず");

				//ここでデリゲートで予約しておいたものを叩いて、「予約のめり張りある動画が見られましたよ。」ってやる
				if (IsRewarded == true)
				{
					if (OnRewarded != null) OnRewarded();
					IsRewarded = false;
				}
				//全広告共通処理
				if (OnClosed != null) OnClosed();
				break;

			case "didRewardUserWithReward":// =>iOSのみ
			case "onRewarded":// =>Androidのみ
				Debug.Log("動画による報酬を得る(これを検知して覚えておく)");
				IsRewarded = true; //後で使う用に覚えておく
				break;

			case "rewardBasedVideoAdDidReceiveAd":// =>iOSのみ
			case "onRewardedVideoAdLoaded":// =>Androidのみ
				Debug.Log("動画のロードが完了した");
				break;
			case "rewardBasedVideoAdDidStartPlaying":// =>iOSのみ
			case "onRewardedVideoStarted":// =>Androidのみ
				Debug.Log("動画がスタートした");
				break;
			case "rewardBasedVideoAdWillLeaveApplication":// =>iOSのみ
			case "onRewardedVideoAdLeftApplication":// =>Androidのみ
				Debug.Log("広告画面から別の画面に遷移した");
				break;
			case "didFailToLoadWithError":// =>iOSのみ
				Debug.Log("動画の読み込みが失敗した(iOS)");
				break;
			case "rewardBasedVideoAdDidCompletePlaying":// =>iOSのみ
			case "onRewardedVideoCompleted":// =>Androidのみ
				Debug.Log("動画が全部再生された");
				break;
			// The editor path fires both delegates without checking or changing IsRewarded.
			case "CallAd@UnityEditor":
				//エディタだったら気の利いた代替処理をする

				//テスト用に、動画が見られたとする
				if (OnRewarded != null) OnRewarded();


				//テスト用に動画が閉じたことにする
				if (OnClosed != null) OnClosed();
				break;
			default:
				// Matched with Contains, so any event name carrying this text lands here.
				if (eventName.Contains("onRewardedVideoAdFailedToLoad"))// =>Androidのみ
				{
					Debug.Log("動画の読み込みが失敗した(And)");
				}
				break;
		}
	}
}
