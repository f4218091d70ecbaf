/*
 * Awake wires the two buttons of a ShikakuTenshokuChooseRoot. The tenshoku button plays a sound
 * and changes the user's job to the entry of ListShousaiScene.SelectedJobIdList at
 * Target.LastSelectedIndex. It unlocks shikaku if its tips have not been checked, runs the
 * tutorial or normal job-change effect, and replaces the back-key handler with a no-op. The yameru
 * button closes the window and does the same to the back key.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Game.ShikakuScene.ShikakuTenshokuChoose;

public class Shikaku_Tenshoku_Choose : MonoBehaviour {
	public ShikakuTenshokuChooseRoot Target;
	public TenshokuListShousaiScene ListShousaiScene;
	public TenshokuListScene ListScene;
	

	void Awake () {
		this.Target.OnTenshokuButtonTapped = () => {
			Debug.Log(string.Format("転職ボタンがタップされた: {0}", this.Target.LastSelectedIndex));

			//転職時処理
			SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
			// Runs before the effect call below, so the user data already holds the new job when
			// the effect starts.
			this.changeJob();
			if(!AppHelper.GetUserData().GetIsTipsChecked(UserData.TipsId.ShikakuIriguchi))
			{
				AppHelper.GetUserData().SetUnlockedShikaku();
			}

			if (AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.Tenshoku))
			{
				this.ListShousaiScene.TenshokuEffectTuto(this.ListShousaiScene.SelectedJobIdList[this.Target.LastSelectedIndex]);
			}
			else
			{
				this.ListShousaiScene.TenshokuEffect(this.ListShousaiScene.SelectedJobIdList[this.Target.LastSelectedIndex]);
			}
			SystemScene.OnPressedBackKey = () =>
				{
				};
		};

		this.Target.OnYameruButtonTapped = () =>
		{
			this.OnYameruTapped();
		};
	}

	public void OnYameruTapped()
	{
		Debug.Log(string.Format("やめるボタンがタップされた: {0}", this.Target.LastSelectedIndex));
		SystemScene.Aamc.PlaySE(32);
		this.Target.SetClosedCallback();
		this.TestOnClose();
		SystemScene.OnPressedBackKey = () => {
		};
	}

	void changeJob() {
		var ud = AppHelper.GetUserData ();
		// Snapshot taken before ChangeJob, so these fields keep the pre-change dorayaki, NP, job
		// and rank.
		ListShousaiScene.SysScene.PrevDorayaki = ud.GetDorayakiNum();
		ListShousaiScene.SysScene.PrevNp = ud.Np;
		ListShousaiScene.SysScene.PrevJobId = ud.GetJob();
		ListShousaiScene.SysScene.PrevRank = ud.Rank;
		var beforeJob = ud.GetJob();
		var nextJob = ListShousaiScene.SelectedJobIdList[this.Target.LastSelectedIndex];
		ud.ChangeJob (nextJob);
		VALVIDORUnityNativeBridge.Scripts.FA.BWGFA.SetUserProperty ("currentJob", nextJob.ToString());
		
		var customIntParamMap = new List<Tuple<string, int>>();
		// Read after ChangeJob has run; final_rank is the rank held before the change.
		customIntParamMap.Add (Tuple.Create("count", ud.GetJobChangeCount()));
		customIntParamMap.Add (Tuple.Create("final_rank", ListShousaiScene.SysScene.PrevRank));
		var customStrParamMap = new List<Tuple<string, string>>();
		customStrParamMap.Add (Tuple.Create("before", ListShousaiScene.SysScene.PrevJobId.ToString()));
		customStrParamMap.Add (Tuple.Create("after", nextJob.ToString()));
		VALVIDORUnityNativeBridge.Scripts.FA.BWGFA.SendEvent("change_job", customStrParamMap, customIntParamMap, 1);
		//転職時処理おわり

		var addDorayaki = ud.GetRewardDorayakiNum(beforeJob,ListShousaiScene.SysScene.PrevRank);
		ud.AddDorayaki(addDorayaki);
	}

	public void TestOnOpen()
	{
		this.Target.SetSelectionMode(ShikakuTenshokuChooseRoot.SelectionNumbers.Size1);
		this.Target.FireOpen();
	}

	public void TestOnClose()
	{
		this.Target.FireClose();
	}
}
