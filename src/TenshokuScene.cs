/*
 * Runs the job selection screen and its follow-up effect. On start it takes over the back key,
 * resolves SysScene and PzlScene, spawns the effect object hidden, and hides the common bar's
 * TojiruButton. It then fills the candidate slots, either by a random draw or with one fixed
 * tutorial entry. SelectedJobIdList keeps the picks in slot order, so entry i matches
 * JobImageList[i] and JobName[i]. The two effect methods must run after onStart, because they rely
 * on TenshokuEffectSsae, SysScene and PzlScene set there; each ends by destroying this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LocalExt;

public class TenshokuScene : LocalMono
{
	public Shikaku_Tenshoku_Choose ChooseManager	= null;
	public GameObject UICanvas                      = null;
	public SystemScene SysScene                     = null;
	public PuzzleScene PzlScene                     = null;
	public Image[] JobImageList                     = null;
	public Text[] JobName                           = null;
	public GameObject TextWindow                    = null;
	public Text Discription                         = null;
	public ImgButton TenshokuSuru                   = null;
	private UserData.JobId jobId                    = UserData.JobId.None;
	public GameObject EffectView                    = null;
	public GameObject TenshokuEffectPrefab          = null;
	public Script_SpriteStudio_Root TenshokuEffectSsae = null;
	/// <summary>
	/// Set to 2 or 3 by chooseJob; the tutorial path leaves it at 0 and fills only slot 0.
	/// </summary>
	public int SelectableNum                        = 0;
	public Animator Anim                            = null;
	public List<UserData.JobId> SelectedJobIdList   = new List<UserData.JobId>();

	private readonly float inFrame = DefineValues.UI.InFrame;

	/// <summary>
	/// These images have raycastTarget switched off while the tutorial yes/no window is up, and
	/// back on if it is dismissed.
	/// </summary>
	public Image[] RaycastImageList = null;

	//初期化処理と呼ばれる
	protected override void onAwake()
	{
	}

	//Awakeの後に呼ばれる処理
	protected override void onStart()
	{
		//チュートリアル中は戻るボタンも止めるため、独自処理に通す
		if(AppHelper.GetUserData().GetIsTutorial()) {
			// The handler in place before this screen is captured so that the "no" branch can put
			// it back.
			var prev = SystemScene.OnPressedBackKey;
			SystemScene.OnPressedBackKey = () => {
				Debug.Log("チュートリアルの転職画面でバックキー");
				//Bimiti対策
				foreach(var img in RaycastImageList) img.raycastTarget = false;
				SystemScene.SetPause(SystemScene.PauseFlgId.Game,true);
				// "Yes" leaves for TitleScene; "no" unpauses the game, re-enables raycasts and
				// restores the previous back key handler.
				SysScene.CreateTextWindowYesNo(99, () => {
					SysScene.ChangeScene("TitleScene");
				}, () => {
					SystemScene.SetPause(SystemScene.PauseFlgId.Game,false);
					//Bimiti対策
					foreach(var img in RaycastImageList) img.raycastTarget = true;
					SystemScene.OnPressedBackKey = prev;
				});
			};
		} else {
			// Outside the tutorial the back key does nothing on this screen.
			SystemScene.OnPressedBackKey = () => {};
		}

		// Both ChooseManager and SysScene below are looked up at runtime, replacing any value
		// assigned in the inspector.
		ChooseManager = GetComponent<Shikaku_Tenshoku_Choose>();

		ChooseManager.Target.AllAnimeUpdate(0);
		Debug.Log(ChooseManager);
		ChooseManager.TestOnOpen();

		SysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		var localize = AppHelper.GetUserData().GetLocalizeString();
		// The name is built from the localize string, e.g. "PuzzleScene" + "X" + "(Clone)"; if no
		// such object exists, PzlScene stays null.
		PzlScene = GameObject.Find("PuzzleScene" + localize + "(Clone)")?.GetComponent<PuzzleScene>();

		//エフェクト
		var go = Instantiate(TenshokuEffectPrefab);
		// Passing false keeps the prefab's local layout under EffectView; the object stays
		// inactive until an effect method turns it on.
		go.transform.SetParent(EffectView.transform, false);
		TenshokuEffectSsae = go.GetComponent<Script_SpriteStudio_Root>();
		TenshokuEffectSsae.gameObject.SetActive(false);

		{
			var commonBarMng = SysScene.CommonBar; 
			if(commonBarMng == null) {
			} else {
				commonBarMng.TojiruButton.gameObject.SetActive(false);
			}
		}
		
		// Only TutoState.None gets the random draw; any other tutorial state gets the fixed entry.
		if(AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.None)) {
			chooseJob();
		} else {
			chooseJobTuto();
		}
	}

	private void chooseJobTuto() {
		SelectedJobIdList.Add(UserData.JobId.PanYa);
		var data = SysScene.JobSettingListProp.GetData(UserData.JobId.PanYa);
		// With PzlScene null the sprite becomes null here, whereas chooseJob indexes PzlScene
		// directly.
		JobImageList[0].sprite = PzlScene?.JobSpriteList[(int)UserData.JobId.PanYa];
		JobName[0].text = data.Name;
	}

	//候補１～２～３をランダムで決める
	private void chooseJob()
	{
		SystemScene.Aamc.StopSE((int)AudioManager.SE.Syoku_hua);
		SystemScene.Aamc.PlaySE(47);
		
		SelectedJobIdList.Clear();

		// Two candidates, or three when the SelectableJob3 passive skill is set.
		SelectableNum = 2;
		if(AppHelper.GetUserData().PassiveSkill.SelectableJob3) {
			SelectableNum = 3;
		}

		//選択肢になる職を列挙
		var candidates = "転職候補" + Environment.NewLine;
		var list = new List<UserData.JobId>();
		int lvKaihou = AppHelper.GetUserData().GetTenshokuKaihouLv();
		candidates += string.Format("目標LV: {0}, 転職解放LV: {1}{2}",AppHelper.GetUserData().GetMokuhyoLv(), lvKaihou, Environment.NewLine);
		var job = AppHelper.GetUserData().GetJob();
		var bonus = AppHelper.GetUserData().TotalMaxRankBonus;
		// Job ids are the setting indices. The current job is skipped, as is any job whose
		// KaihouTiming exceeds lvKaihou (e.g. lvKaihou 5 keeps timing 5 and drops 6), and any job
		// needing more total rank bonus than the player has.
		for (int i = 0; i < SysScene.JobSettingListProp.Data.Count; i++)
		{
			if(job == (UserData.JobId)i)continue;
			var setting = SysScene.JobSettingListProp.GetData((UserData.JobId)i);
			if (lvKaihou < setting.KaihouTiming) continue;//目的の職に必要なＬＶ >= 転職開放ＬＶ　なこと
			if(bonus < setting.HitsuyouTotalSaidaiRankBonus) continue;//目的の職に必要な累計ランクボーナス <= 累計ランクボーナス　なこと
			list.Add((UserData.JobId)i);
			candidates += string.Format("{0}{1}",i,Environment.NewLine);
		}
		Debug.Log(candidates);

		//候補からランダムにpickup
		for (int i = 0; i < SelectableNum; i++)
		{
			var num = list.Count;
			var r = RandomUtil.GetMTRandomInt(num);
			var id = list[r];
			SelectedJobIdList.Add(id);
			var setting = SysScene.JobSettingListProp.GetData(id);
			JobImageList[i].sprite = PzlScene.JobSpriteList[(int)id];
			JobName[i].text = setting.Name;
			Debug.Log("抽選結果：" + id);
			list.Remove(list[r]);
		}
	}

	private void setUiVisible(bool b)
	{
		UICanvas.SetActive(b);
	}

	/// <summary>
	/// The format pads the job number plus one to two digits, e.g. jobId 4 gives
	/// "Nameko/nameko_job05_anim". Everything runs inside the fade-out callback.
	/// </summary>
	public void TenshokuEffect(UserData.JobId jobId) {

		//アニメ後独自処理で下に表示されてしまうので
		SysScene.CommonBar.OutAnime(() => {});
		SysScene.CommonFadeMng.PrepareFadeOutState(() => {
			PzlScene.ShopSsae.gameObject.SetActive(false);
			SystemScene.Aamc.PlayJNG((int)AudioManager.JNG.Victory);
			//メインキャラ
			string path = string.Format("Nameko/nameko_job{0:00}_anim",((int)jobId) + 1);
			var nameko = SysScene.CommonLoad(path);
			Debug.Log(path);
			var ssae = nameko.GetComponentInChildren<Script_SpriteStudio_Root>();

			//ナメちゃんパラメータは画面アス比を揃えるためにScrollViewの子供にする。objectの非アクティブを使わないと描画順が変わる。
			var parent = new GameObject();
			ssae.transform.SetParent(parent.transform, false);
			// Without false, the world position is kept here, but localPosition is overwritten
			// just after anyway.
			parent.transform.SetParent(PzlScene.PlayerNamekoTenshokuView.transform);
			// goal is the anchor's world position while startPos is local; the move below animates
			// from one to the other over moveSec seconds.
			var goal = PzlScene.NamekoAnimeParent.transform.position;
			var startPos = new Vector3(-168f,505f,-2f);
			parent.transform.localPosition = startPos;
			
			// The anchor stays hidden during the effect and is shown again when the effect
			// animation ends.
			PzlScene.NamekoAnimeParent.SetActive(false);

			PzlScene.SetSsaeAnime(ssae, GuremlinAnimation.Damage, 1, SystemScene.PauseFlgId.Tenshoku, ()=>{});
			TenshokuEffectSsae.gameObject.SetActive(true);

			float moveSec = 1f;
			PzlScene.SetSsaeAnime(TenshokuEffectSsae, 0, 1, SystemScene.PauseFlgId.Tenshoku, () => {
				SysScene.SetBlur(false);
				PzlScene.NamekoAnimeParent.SetActive(true);
				PzlScene.PlayerNamekoSsae.gameObject.SetActive(false);
				// When the move finishes, the old PlayerNamekoSsae is replaced by a fresh load of
				// the same path under the same parent. The temporary wrapper and this screen are
				// then destroyed, and AfterTenshoku takes over.
				parent.startMoveAnimationXY(PzlScene, goal.x-startPos.x, goal.y-startPos.y, startPos.z, new AnimationNumber(startPos.x, goal.x, moveSec), new AnimationNumber(startPos.y, goal.y, moveSec), () => {
					var root = PzlScene.PlayerNamekoSsae.transform.parent;
					destroySafety(PzlScene.PlayerNamekoSsae.gameObject);

					var newNameko = SysScene.CommonLoad(path);
					newNameko.transform.SetParent(root,false);
					PzlScene.PlayerNamekoSsae = newNameko.GetComponent<Script_SpriteStudio_Root>();

					//アーカイブ用
					destroySafety(parent);
					destroySafety(gameObject);

					var afterTenshokuObj = SysScene.CommonLoadLocalize("GameScene/AfterTenshoku");
					var after = afterTenshokuObj.GetComponent<AfterTenshoku>();
					after.AfterTenshokuDorayaki();
				});

				// The fade-in is prepared as soon as the effect ends, alongside the move rather
				// than after it.
				SysScene.CommonFadeMng.PrepareFadeInState(() => {
					PzlScene.LoadShopAnimeTenshoku();
				});
			}); 

			// Hides this screen's canvas right after the animations are started, still inside the
			// fade-out callback.
			setUiVisible(false);
		});
	}

	/// <summary>
	/// Tutorial variant: the path is fixed to job01 whatever jobId is passed, the shop object and
	/// anchor are left as they are, and the sequence ends in PlayOpAnime2 instead of AfterTenshoku.
	/// </summary>
	public void TenshokuEffectTuto(UserData.JobId jobId) {

		//アニメ後独自処理で下に表示されてしまうので
		SysScene.CommonBar.OutAnime(() => {});
		SysScene.CommonFadeMng.PrepareFadeOutState(() => {
			SystemScene.Aamc.PlayJNG((int)AudioManager.JNG.Victory);
			//メインキャラ
			string path = "Nameko/nameko_job01_anim";
			var nameko = SysScene.CommonLoad(path);
			Debug.Log(path);
			var ssae = nameko.GetComponentInChildren<Script_SpriteStudio_Root>();

			//ナメちゃんパラメータは画面アス比を揃えるためにScrollViewの子供にする。objectの非アクティブを使わないと描画順が変わる。
			var parent = new GameObject();
			ssae.transform.SetParent(parent.transform, false);
			parent.transform.SetParent(PzlScene.PlayerNamekoTenshokuView.transform);
			var goal = PzlScene.NamekoAnimeParent.transform.position;
			var startPos = new Vector3(-168f,505f,-2f);
			parent.transform.localPosition = startPos;

			PzlScene.SetSsaeAnime(ssae, GuremlinAnimation.Damage, 1, SystemScene.PauseFlgId.Tenshoku, ()=>{});
			TenshokuEffectSsae.gameObject.SetActive(true);

			float moveSec = 1f;
			PzlScene.SetSsaeAnime(TenshokuEffectSsae, 0, 1, SystemScene.PauseFlgId.Tenshoku, () => {
				SysScene.SetBlur(false);
				// OpNamekoAnime plays at the same time as the move starts.
				PzlScene.SetSsaeAnime(PzlScene.OpNamekoAnime, PuzzleScene.MenuShop2Animation.TutoNamekoShop, 1, SystemScene.PauseFlgId.Tenshoku, ()=>{});
				parent.startMoveAnimationXY(PzlScene, goal.x-startPos.x, goal.y-startPos.y, startPos.z, new AnimationNumber(startPos.x, goal.x, moveSec), new AnimationNumber(startPos.y, goal.y, moveSec), () => {
					//アーカイブ用
					destroySafety(parent);
					destroySafety(gameObject);

					PzlScene.PlayOpAnime2();
				});

				SysScene.CommonFadeMng.PrepareFadeInState(() => {
					PzlScene.LoadShopAnimeTuto();
				});
			}); 

			setUiVisible(false);
		});
	}
}
