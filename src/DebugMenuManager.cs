/*
 * Slide-in debug menu that changes user data directly from UI input. onStart finds SystemScene and
 * the localized PuzzleScene clone, registers itself with the puzzle scene, and measures the
 * panel's closed and open x positions. It then fills the job and qualification dropdowns from the
 * settings lists, and hides debug text, the button and logging according to SystemScene's debug
 * flags. OpenDebugMenu and CloseDebugMenu slide the Right panel between those positions and notify
 * PuzzleScene. The other public methods are button handlers that read InputFields or Dropdowns and
 * call UserData mutators. Two of them toggle the public flags DebugBlockKindCutFlg and
 * DebugKantanOrderClearFlg and update their labels.
 */
using System;
using System.IO;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;
using LocalExt;
using UnityEngine;
using UnityEngine.UI;


public class DebugMenuManager : LocalMono
{
	public RectTransform Right;
	public PuzzleScene PzlScene;
	public SystemScene SysScene;

	public GameObject Panel;
	public GameObject DebugButton;
	public Text DebugButtonLogAvctiveText;
	public Text DebugButtonBlock3KindText;
	public Text DebugButtonKantanOrderClearText;

	public TextMesh NextOrderMessage;

	public Dropdown ShikakuDrop;
	public Dropdown ShikakuLvDrop;
	public Dropdown ShikakuOnOffDrop;

	public bool DebugBlockKindCutFlg;
	public bool DebugKantanOrderClearFlg;

	public Dropdown JobDrop;
	public InputField Keta;
	public InputField KyakuCount;
	public InputField MokuhyoLv;
	public InputField RankInput;

	/// <summary>
	/// Duration of the slide animation in both directions, passed to each AnimationNumber.
	/// </summary>
	private readonly float inFrame = DefineValues.UI.InFrame;

	/// <summary>
	/// Anchored x of the Right panel as placed in the scene, used as the closed position.
	/// </summary>
	private float defaultRightX;
	/// <summary>
	/// Anchored x after local x is set to 0, used as the open position.
	/// </summary>
	private float rightGoal;

	private DebugMenuManager.LocalState state;

	/// <summary>
	/// Only Closed is ever assigned; the other states describe the slide animation.
	/// </summary>
	public enum LocalState
	{
		None,
		Closed,
		Opening,
		Opened,
		Closing,
	}

	protected override void onStart()
	{
		this.NextOrderMessage.gameObject.SetActive(false);
		this.Panel.SetActive(false);

		if (DebugFlgChecker.IsDebugMode)
		{
			// In debug mode logging starts switched off, and the label is set to match.
			Debug.unityLogger.logEnabled = false;
			this.DebugButtonLogAvctiveText.text = "ログ出力:OFF";
		}

		this.SysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		string localizeString = AppHelper.GetUserData().GetLocalizeString();

		// The object name is "PuzzleScene" plus the localize string plus "(Clone)", so only an
		// instantiated copy with that exact name is found; if none exists, the GetComponent call
		// fails.
		this.PzlScene = GameObject.Find("PuzzleScene" + localizeString + "(Clone)").GetComponent<PuzzleScene>();

		// Registers this manager on the puzzle scene before any menu call uses PzlScene.
		this.PzlScene.DbgManager = this;
		this.state = LocalState.Closed;

		// Measures both ends of the slide: read the anchored x, move the local x to 0, then read
		// the anchored x again. This leaves the panel at the open position until the first close.
		this.defaultRightX = this.Right.anchoredPosition.x;
		Vector3 onePos = this.Right.transform.localPosition;
		onePos.x = 0.0f;
		this.Right.transform.localPosition = onePos;
		this.rightGoal = this.Right.anchoredPosition.x;

		// 職業情報
		this.JobDrop.options.Clear();
		// Options are added in index order, so a dropdown index equals the JobId cast that
		// Tenshoku uses.
		for (int i = 0; i < this.SysScene.JobSettingListProp.Data.Count; i++)
		{
			JobSetting jobSetting = this.SysScene.JobSettingListProp.GetData((UserData.JobId)i);
			Dropdown.OptionData option = new Dropdown.OptionData();
			option.text = jobSetting.Name;
			this.JobDrop.options.Add(option);
		}

		//資格情報
		this.ShikakuDrop.options.Clear();
		// Same index order for qualifications, which ApplyShikaku and UpdateShikakuDisp rely on.
		for (int i = 0; i < this.SysScene.ShikakuSettingListProp.Data.Count; i++)
		{
			ShikakuSetting setting = this.SysScene.ShikakuSettingListProp.GetData(i);
			Dropdown.OptionData option = new Dropdown.OptionData();
			option.text = setting.Name;
			this.ShikakuDrop.options.Add(option);
		}

		//シーンに配置されているデバッグボタンの表示非表示を止める
		if (!this.SysScene.IsDebugKinou)
		{
			// Without the debug function, the debug text, the menu button and logging are all
			// turned off.
			this.SetDebugTextVisibleFalse();
			this.DebugButton.SetActive(false);
			Debug.unityLogger.logEnabled = false;

			this.DebugButtonLogAvctiveText.text = "ログ出力:OFF";
		}
		else
		{
			// With the debug function but not visible, text and logging are turned off but the
			// button stays.
			if (!this.SysScene.IsDebugVisible)
			{
				this.SetDebugTextVisibleFalse();
				Debug.unityLogger.logEnabled = false;

				this.DebugButtonLogAvctiveText.text = "ログ出力:OFF";
			}
		}
	}



	public void OpenDebugMenu()
	{
		this.Panel.SetActive(true);
		this.PzlScene.OnMenuOpened();
		// 閉じるまではバックキーでも閉じる（閉じるとパズルシーンに戻す）
		SystemScene.OnPressedBackKey = this.CloseDebugMenu;
		// Slides Right from the closed x to the open x with ease-out, moving by rightGoal minus
		// defaultRightX; nothing runs when it finishes.
		LocalExt.GameObjectHelper.StartMoveAnimationX(
			this.Right,
			this,
			this.rightGoal - this.defaultRightX,
			new AnimationNumber(this.defaultRightX, this.rightGoal, this.inFrame),
			() => { },
			LocalExt.GameObjectHelper.MotionType.EaseOut);
	}

	public void CloseDebugMenu()
	{
		// Reverse slide with ease-in; the puzzle scene is told the menu closed, and the panel is
		// hidden, only after the animation completes.
		LocalExt.GameObjectHelper.StartMoveAnimationX(
			this.Right,
			this,
			-(this.rightGoal - this.defaultRightX),
			new AnimationNumber(this.rightGoal, this.defaultRightX, this.inFrame),
			() =>
				{
					this.PzlScene.OnMenuClosed();
					this.Panel.SetActive(false);
				},
			LocalExt.GameObjectHelper.MotionType.EaseIn);

		// Runs at once when closing starts, before the slide's completion callback.
		AppHelper.GetUserData().UpdatePassiveSkill();
	}

	/// <summary>
	/// Same reset as DebugDisplay.ResetSaveData, except that
	/// GameDataInstance.TryLoad().SaveInstanceData() is not called before quitting.
	/// </summary>
	public void ResetSaveData()
	{
		Debug.Log(SystemScene.SaveDataPath);
		UserData userData = AppHelper.GetUserData();
		userData.InitData();

		//自前の管理ファイル削除
		System.IO.File.Delete(FileIO.GamePersistentDataPath + "/savedata");
		System.IO.File.Delete(FileIO.GamePersistentDataPath + "/savedata_prev");
		System.IO.File.Delete(FileIO.GamePersistentDataPath + "/tmp_savedata");
		Debug.Log(FileIO.GamePersistentDataPath + "/savedata");

		Application.Quit();
	}

	// NPを0にする
	public void ResetNP()
	{
		// Subtracts the current Np from itself to bring it to zero.
		AppHelper.GetUserData().SubNp(AppHelper.GetUserData().Np);
	}

	// NPを追加する
	public void AddNP()
	{
		// The literal is beyond int range, so it is a long.
		AppHelper.GetUserData().AddNp(9999999999);
	}

	// ログ出力ON/OFF
	public void ChangeLogEnabled()
	{
		// Switches the global Unity logger for every script, then sets the label to match.
		Debug.unityLogger.logEnabled = !Debug.unityLogger.logEnabled;
		if (Debug.unityLogger.logEnabled == true)
		{
			this.DebugButtonLogAvctiveText.text = "ログ出力:ON";
		}
		else
		{
			this.DebugButtonLogAvctiveText.text = "ログ出力:OFF";
		}
	}

	// ブロック3種
	public void DebugBlockKindCut()
	{
		this.DebugBlockKindCutFlg = !this.DebugBlockKindCutFlg;
		if (this.DebugBlockKindCutFlg == true)
		{
			this.DebugButtonBlock3KindText.text = "ブロック3種:ON";
		}
		else
		{
			this.DebugButtonBlock3KindText.text = "ブロック3種:OFF";
		}
	}

	// 簡単オーダークリアON/OFF
	public void DebugKantanOrderClear()
	{
		this.DebugKantanOrderClearFlg = !this.DebugKantanOrderClearFlg;
		if (this.DebugKantanOrderClearFlg)
		{
			this.DebugButtonKantanOrderClearText.text = "簡単オーダークリア:ON";
		}
		else
		{
			this.DebugButtonKantanOrderClearText.text = "簡単オーダークリア:OFF";
		}
	}

	public void ShowRectangle()
	{
	}

	public void ApplyShikaku()
	{
		int shikakuNo = this.ShikakuDrop.value;
		int lv = this.ShikakuLvDrop.value;
		// Dropdown index 0 means on and 1 means off, the same mapping UpdateShikakuDisp writes
		// back.
		bool isActive = (this.ShikakuOnOffDrop.value == 0);
		Debug.Log("資格No = " + shikakuNo + ", LV = " + lv + ", Active = " + isActive);

		UserData userData = AppHelper.GetUserData();
		// The level dropdown index is stored directly as the level.
		userData.SetShikakuLevel(shikakuNo, lv);
		userData.SetShikakuActive((UserData.ShikakuId)shikakuNo, isActive);
	}

	public void UpdateShikakuDisp()
	{
		UserData userData = AppHelper.GetUserData();
		// The dropdown index is the ShikakuId, as in ApplyShikaku.
		int ShikakuNo = this.ShikakuDrop.value;
		// Reverse of ApplyShikaku: the stored level becomes the dropdown index, and inactive
		// selects index 1.
		this.ShikakuLvDrop.value = userData.GetShikakuLevel(ShikakuNo);
		int onOffIndex = 0;
		if (!userData.GetIsShikakuActive(ShikakuNo))
		{
			onOffIndex = 1;
		}
		this.ShikakuOnOffDrop.value = onOffIndex;
	}


	#region デバッグ用の表示を非表示にする

	/// <summary>
	/// デバッグ用の表示を非表示にする
	/// </summary>
	public void SetDebugTextVisibleFalse()
	{
		this.NextOrderMessage.gameObject.SetActive(false);
		this.PzlScene.STManager.DebugSkillMessage.gameObject.SetActive(false);
		this.SysScene.DbgDisp.isDebugDisplay = false;

	}
	#endregion

	// 任意の桁数で所持NPを指定
	public void SetNpKeta()
	{
		// Empty input is ignored; any other text is parsed with ToInt.
		if (this.Keta.text.Length == 0)
		{
			return;
		}
		int value = this.Keta.text.ToInt();
		// Adds 10 to the power of the entered value, e.g. input 3 adds 1000; large powers lose
		// precision as a double.
		double amount = Math.Pow(10, value);
		AppHelper.GetUserData().AddNp((BigInteger)amount);
	}

	// スキルストック補充
	public void AddSkillStock()
	{
		// Refills skill stock for SkillId 0 through 3.
		for (int i = 0; i < 4; i++)
		{
			AppHelper.GetUserData().RecoverSkillStock((UserData.SkillId)i);
		}
	}

	public void SetKyakuCount()
	{
		int value = this.KyakuCount.text.ToInt();
		// Negative input becomes 1, but 0 is passed through as 0.
		if (value < 0)
		{
			value = 1;
		}
		AppHelper.GetUserData().SetGuestCount(value);
	}

	public void Tenshoku()
	{
		// The dropdown index is cast straight to JobId, following the order onStart filled it in.
		UserData.JobId id = (UserData.JobId)this.JobDrop.value;
		AppHelper.GetUserData().ChangeJob(id);
	}

	// ランク指定
	public void SetRank()
	{
		int rank = this.RankInput.text.ToInt();
		// Only ranks 1 through DefineValues.Status.RankMax are applied; anything else is ignored
		// without feedback.
		if (rank <= 0)
		{
			return;
		}

		if (rank > DefineValues.Status.RankMax)
		{
			return;
		}

		UserData userData = AppHelper.GetUserData();
		userData.Rank = rank;
		// Rank is set directly, then the max-rank bonus check runs on the new value.
		userData.CheckUpdateMaxRankBonus();
	}

	// 借入金残高を1にする
	public void SetZandaka1()
	{
		UserData userData = AppHelper.GetUserData();
		BigInteger num = userData.GetKariirezandaka();
		// Subtracts the balance minus one, so 500 becomes 1 after subtracting 499, then copies the
		// temporary data into the mokuhyo data.
		userData.SubKariirezandaka(num - 1);
		userData.CopyTmpToMokuhyoData();
	}

	// エンディングフラグリセット
	public void ResetEndingFlag()
	{
		AppHelper.GetUserData().ResetIsPlayedEnding();
	}

	// エンディングフラグ立て1
	public void SetEndingFlag1()
	{
		// Resets first, so only ending 1 ends up set.
		AppHelper.GetUserData().ResetIsPlayedEnding();
		AppHelper.GetUserData().SetIsPlayedEnding1True();
	}

	// エンディングフラグ立て2
	public void SetEndingFlag2()
	{
		// Sets both flags without resetting, so ending 2 always comes with ending 1.
		AppHelper.GetUserData().SetIsPlayedEnding1True();
		AppHelper.GetUserData().SetIsPlayedEnding2True();
	}

	public void AddDorayaki()
	{
		AppHelper.GetUserData().AddDorayaki(100);
	}

	// もくひょうレベル(真・依頼ブーム)指定
	public void SetMokuhyoLv()
	{
		UserData userData = AppHelper.GetUserData();
		// The text is converted with ToInt and passed on without a range check, then copied as in
		// SetZandaka1.
		userData.SetMokuhyoLv(this.MokuhyoLv.text.ToInt());
		userData.CopyTmpToMokuhyoData();
	}

	// チュートリアル終了
	public void EndTutorial()
	{
		// Clears the current tutorial state and marks every tutorial as finished for saving.
		AppHelper.GetUserData().SetTutoState(UserData.TutoState.None);
		AppHelper.GetUserData().SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedAll);
	}

	// TipsすべてLockedにする
	public void SetTipsLocked()
	{
		AppHelper.GetUserData().DebugSetTipsAllLocked();
	}

	// 常連のご褒美受取日リセット
	public void JikankeiBonusReset()
	{
		AppHelper.GetUserData().DebugJikankeiBonusReset();
	}

}
