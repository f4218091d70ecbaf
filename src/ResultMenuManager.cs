using System;
using System.Numerics;
using UnityEngine;

/// <summary>
/// 夜の集計画面。
/// Shows the day's earnings (the rewards of the orders cleared) and the customers served, puts
/// the earnings into NP and counts the debt (Kariirezandaka) down by the same amount. A tap skips
/// the count; the next tap applies the repayment and leaves: to an ending when the debt is paid
/// off at the last goal, otherwise to the night menu (a tutorial day 1 or 2 first advances the saved flag).
/// </summary>
public class ResultMenuManager : LocalMono
{
	/// <summary>
	/// 借入金残高の数え下げ表示
	/// </summary>
	[Serializable]
	public class DigitCounter
	{
		public ParamDigit Digit;
		public float Duration = 1.5f;	// 数え終わるまでの秒数

		private BigInteger from, to, now;
		private float past;
		private bool counting;

		public void SetZandaka(BigInteger n)
		{
			from = n;
			to = n;
			now = n;
			counting = false;
			Digit.SetNumber(n);
		}

		public BigInteger GetZandaka()
		{
			return now;
		}

		public void CountTo(BigInteger goal)
		{
			from = now;
			to = goal;
			past = 0f;
			counting = true;
		}

		public bool IsCounting()
		{
			return counting;
		}

		public void Frame(float dt)
		{
			if (!counting)
			{
				return;
			}
			past += dt;
			if (past >= Duration)
			{
				Skip();
				return;
			}
			now = from + (to - from) * (int)(past / Duration * 1000f) / 1000;
			Digit.SetNumber(now);
		}

		/// <summary>
		/// 最後の値まで飛ばす
		/// </summary>
		public void Skip()
		{
			now = to;
			counting = false;
			Digit.SetNumber(now);
		}
	}

	public PuzzleScene PzlScene;
	public GameObject View;			// 集計画面の表示物
	public Animator ThisAnime;
	public ParamDigit Uriage;		// 本日の売上
	public ParamDigit Kyakusuu;		// 来てくれたお客の数
	public DigitCounter DgtCounter = new DigitCounter();

	private BigInteger hensai;		// 今夜の返済額。ApplyHensaiで残高から引いて0に戻す
	private bool skipFlag;			// タップで先へ進んだ

	protected override void onUpdate()
	{
		DgtCounter.Frame(Time.deltaTime);
	}

	public void SetVisible(bool b)
	{
		View.SetActive(b);
	}

	/// <summary>
	/// 今日の集計を出す
	/// </summary>
	public void SetResult()
	{
		UserData ud = AppHelper.GetUserData();
		StageUserData stage = ud.GetStageUserData();
		BigInteger uriage = 0;
		for (int i = 0; i < stage.Rewards.Count; i++)
		{
			uriage += stage.Rewards[i];
		}
		Uriage.SetNumber(uriage);
		Kyakusuu.SetNumber(stage.Rewards.Count);

		// 売上はNPに入り、同じ額を借入金の返済にあてる（残高より多くは返さない）
		ud.AddNp(uriage);
		BigInteger zandaka = ud.GetKariirezandaka();
		hensai = BigInteger.Min(uriage, zandaka);

		PzlScene.SysScene.CommonBar.InAnime(CommonBarManager.TitleId.Shuukei, () =>
		{
		}, false);
		DgtCounter.SetZandaka(zandaka);
		ResetSkipFlag();
		ResultIn();
	}

	public void ResetSkipFlag()
	{
		skipFlag = false;
	}

	/// <summary>
	/// 集計画面を出して、残高を返済後の値へ数え下げる
	/// </summary>
	public void ResultIn()
	{
		SetVisible(true);
		ThisAnime.SetTrigger("in");
		DgtCounter.CountTo(DgtCounter.GetZandaka() - hensai);
	}

	/// <summary>
	/// 返済を残高に反映して保存する。二度目以降は返済額0なので残高は変わらない。
	/// A balance paid off moves on to the next goal level and its balance (which releases more
	/// jobs); at the last level it stays 0, which leads to an ending.
	/// </summary>
	public void ApplyHensai()
	{
		UserData ud = AppHelper.GetUserData();
		ud.SubKariirezandaka(hensai);
		ud.CopyTmpToMokuhyoData();
		hensai = 0;

		int nextLv = ud.GetMokuhyoLv() + 1;
		if (ud.GetKariirezandaka() <= 0 && PzlScene.SysScene.MokuhyoSettingListProp.GetData(nextLv) != null)
		{
			ud.SetMokuhyoLv(nextLv);
			ud.CopyTmpToMokuhyoData();
			ud.SetMokuhyouZandaka();
		}
		GameDataInstance.TryLoad().SaveInstanceData();
	}

	/// <summary>
	/// 集計画面のタップ。数え中なら数えを飛ばし、数え終わっていれば先へ進む
	/// </summary>
	public void OnTouchedResult()
	{
		if (skipFlag)
		{
			return;
		}
		if (DgtCounter.IsCounting())
		{
			DgtCounter.Skip();
			return;
		}
		skipFlag = true;
		SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
		ApplyHensai();
		ThisAnime.SetTrigger("out");
		PzlScene.SysScene.CommonBar.OutAnime(() =>
		{
			SetVisible(false);
			goBack();
		});
	}

	/// <summary>
	/// 完済していればエンディングへ、そうでなければメニューウィンドウへ戻る
	/// </summary>
	private void goBack()
	{
		UserData ud = AppHelper.GetUserData();
		if (ud.GetKariirezandaka() <= 0)
		{
			if (!ud.GetIsPlayedEnding1())
			{
				PzlScene.PlayEdAnime1();
				return;
			}
			if (!ud.GetIsPlayedEnding2())
			{
				PzlScene.PlayEdAnime2();
				return;
			}
		}

		// チュートリアルの1日目・2日目はここで終わり。次の日のチュートリアルへ進める
		if (ud.GetIsTutoState(UserData.TutoState.AfterPuzzleDay1))
		{
			ud.SetTutoState(UserData.TutoState.PuzzleDay2);
			ud.SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedDay1);
		}
		else if (ud.GetIsTutoState(UserData.TutoState.AfterPuzzleDay2))
		{
			ud.SetTutoState(UserData.TutoState.PuzzleDay3);
			ud.SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedDay2);
		}
		GameDataInstance.TryLoad().SaveInstanceData();

		PzlScene.MWManager.MenuWindowIn();
	}
}
