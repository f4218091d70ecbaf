/*
 * Awake installs the tenshoku button handler, which acts only while opened is true. Open sets that
 * flag after starting the open animation, and Close clears it before starting the close animation.
 * A tap plays a sound and disables the scene's buttons and the common close button. When the
 * user's rank reaches TenshokuKanouLevel, it opens the AfterTenshoku panel and a yes/no window
 * built from message 38; otherwise it opens an OK-only window with message 39.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DefineValues;
using LocalExt;

public class Shikaku_Tenshoku : LocalMono {
	public Game.ShikakuScene.ShikakuTenshoku.ShikakuTenshokuRoot Target;
	public TenshokuJunbiScene Scene;
	bool opened;
	
	void Awake () {

		this.opened = false;

		// 転職ボタンが押された時の処理を登録する
		// わかりやすいように、デリゲートで飛ばすことにしました
		var ud = AppHelper.GetUserData ();
		this.Target.OnTenshokuButtonTapped = () => {
			Debug.Log("転職ボタンがタップされました");
			if(!this.opened) return;
			//転職時処理
			SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
			// These stay disabled until a dialog answer. The no and OK paths turn them back on,
			// while the yes path re-enables only the close button.
			for(int i = 0; i < this.Scene.ButtonList.Length; i++) {
				this.Scene.ButtonList[i].enabled = false;
			}
			this.Scene.SysScene.CommonBar.TojiruButton.SetEnabled(false);
			var message = string.Empty;
			if(AppHelper.GetUserData().Rank >= DefineValues.Status.TenshokuKanouLevel ) {
				var addDora = ud.GetRewardDorayakiNum(ud.GetJob(),ud.Rank);
				message = Scene.SysScene.SystemMessageSettingListProp.GetData (38).Text;
				var afterTenshokuObj = Scene.SysScene.CommonLoadLocalize ("GameScene/AfterTenshoku", false);
				var afterTenshoku = afterTenshokuObj.GetComponent<AfterTenshoku> ();
				afterTenshoku.OpenNp (() => {
				});
				Scene.SysScene.CreateTextWindowYesNo(message,() =>
					{
						Debug.Log("転職確認OK");
						SystemScene.Aamc.PlaySE((int)AudioManager.SE.Syoku_hua);

								// After loading the job list scene, Close clears opened so later
								// taps are ignored. The AfterTenshoku object is destroyed once its
								// close animation ends.
								Scene.SysScene.CommonLoadLocalize("GameScene/TenshokuListScene", false);


								this.Close();
								Scene.SysScene.CommonBar.TojiruButton.SetEnabled(true);

								afterTenshoku.CloseNp(() => {
									UnityEngine.GameObject.Destroy(afterTenshoku.gameObject);
								});

					},
					// こっちではcloseする
					()=>{
						Debug.Log("転職確認NO");
						for(int i = 0; i < this.Scene.ButtonList.Length; i++) {
							this.Scene.ButtonList[i].enabled = true;
						}
						this.Scene.SysScene.CommonBar.TojiruButton.SetEnabled(true);
						afterTenshoku.CloseNp(() => {
							UnityEngine.GameObject.Destroy(afterTenshoku.gameObject);
						});
					});
			} else {
				Scene.SysScene.CreateTextWindowOkOnly(39,() =>
					{
						Debug.Log("転職確認OK");
						for(int i = 0; i < this.Scene.ButtonList.Length; i++) {
							this.Scene.ButtonList[i].enabled = true;
						}
						this.Scene.SysScene.CommonBar.TojiruButton.SetEnabled(true);
					});
			}
		};
	}

	public void Open()
	{
		// オープンしたらアニメーション
		this.Target.FireOpen();
		this.opened = true;
	}

	public void Close()
	{
		this.opened = false;
		// クローズしたらしておくこと
		this.Target.FireClose ();
	}

}
