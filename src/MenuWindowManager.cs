using System;
using UnityEngine;
using UnityEngine.UI;
using Generic.Display;
using LocalExt;
using Game.Parts.BlinkButton;

/// <summary>
/// 夜のメニューウィンドウ（商品改良）。
/// The Down panel slides in above the ad area with the common bar titled ShouhinKairyou. It holds
/// the product upgrade buttons with their lock images, the blinkers StatusManager drives, the
/// best-seller marks, and the OPEN button that starts the next day.
/// </summary>
public class MenuWindowManager : LocalMono
{
	public PuzzleScene PzlScene;
	public RectTransform Down;		// メニューウィンドウ本体
	public Canvas Cv;

	public ImgButton[] ButtonList;	// メニューのボタン
	/// <summary>
	/// 商品ごとのロック画像（BlockColor順）
	/// </summary>
	public Image[] LockImageList = new Image[DefineValues.PzlBlock.NormalBlockPatternNum];
	/// <summary>
	/// 商品ごとの売れ筋マーク（BlockColor順）
	/// </summary>
	public GameObject[] UresujiMarkList = new GameObject[DefineValues.PzlBlock.NormalBlockPatternNum];
	/// <summary>
	/// StatusManager.BlinkerId順
	/// </summary>
	public BlinkerAnimeController[] Blinkers;

	float defaultDownY, downGoal;
	bool[] blinking = new bool[Enum.GetValues(typeof(StatusManager.BlinkerId)).Length];
	readonly float inFrame = DefineValues.UI.InFrame;

	protected override void onStart()
	{
		// The prefab lays the window out off screen; that is the out position.
		defaultDownY = Down.anchoredPosition.y;
		downGoal = SpecialDisplayHelper.GetAdHeight() + SpecialDisplayHelper.GetSpecialOffsetForHeight(Cv).y + DefineValues.UI.ButtonAdjust;
		Down.gameObject.SetActive(false);
	}

	/// <summary>
	/// メニューウィンドウを出す。表示はユーザーデータから作り直す
	/// </summary>
	public void MenuWindowIn()
	{
		Down.gameObject.SetActive(true);
		PzlScene.STManager.UpdateParamDisp();
		Down.StartMoveAnimationY(this, downGoal - defaultDownY, new AnimationNumber(defaultDownY, downGoal, inFrame), () =>
		{
		}, GameObjectHelper.MotionType.EaseOut);
		PzlScene.SysScene.CommonBar.InAnime(CommonBarManager.TitleId.ShouhinKairyou, () =>
		{
		}, false);
	}

	/// <summary>
	/// メニューウィンドウを下げる。下がりきってからonFinish
	/// </summary>
	public void MenuWindowOut(Action onFinish)
	{
		PzlScene.SysScene.CommonBar.OutAnime(() =>
		{
		});
		Down.StartMoveAnimationY(this, defaultDownY - downGoal, new AnimationNumber(downGoal, defaultDownY, inFrame), () =>
		{
			Down.gameObject.SetActive(false);
			onFinish();
		}, GameObjectHelper.MotionType.EaseIn);
	}

	public void SetButtonsEnable(bool b)
	{
		for (int i = 0; i < ButtonList.Length; i++)
		{
			ButtonList[i].SetEnabled(b);
		}
	}

	/// <summary>
	/// 点滅開始。点滅中なら何もしない（頭からやり直さない）
	/// </summary>
	public void StartBlink(StatusManager.BlinkerId id)
	{
		if (blinking[(int)id])
		{
			return;
		}
		blinking[(int)id] = true;
		Blinkers[(int)id].SetStart();
	}

	public void StopBlink(StatusManager.BlinkerId id)
	{
		if (!blinking[(int)id])
		{
			return;
		}
		blinking[(int)id] = false;
		Blinkers[(int)id].SetStop();
	}

	/// <summary>
	/// 売れ筋マーク：解放済みの商品のうち一番グレードの高いものに付ける。
	/// All unlocked products at the same grade means none stands out, so no mark.
	/// </summary>
	public void UresujiMarkCheck()
	{
		UserData ud = AppHelper.GetUserData();
		int best = -1;
		int maxLv = 0;
		int minLv = int.MaxValue;
		for (int i = 0; i < DefineValues.PzlBlock.NormalBlockPatternNum; i++)
		{
			if (!ud.GetIsUnlockedKyouka(i))
			{
				continue;
			}
			int lv = ud.GetshouhinSetting((PzlBlock.BlockColor)i).Lv;
			if (lv > maxLv)
			{
				maxLv = lv;
				best = i;
			}
			if (lv < minLv)
			{
				minLv = lv;
			}
		}
		for (int i = 0; i < UresujiMarkList.Length; i++)
		{
			UresujiMarkList[i].SetActive(i == best && maxLv > minLv);
		}
	}

	/// <summary>
	/// OPENボタン：メニューを下げて次の日を始める
	/// </summary>
	public void OnTouchedOpenButton()
	{
		SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
		SetButtonsEnable(false);
		MenuWindowOut(() =>
		{
			PzlScene.SysScene.ChangeScene("PuzzleScene");
		});
	}

	/// <summary>
	/// 転職ボタン：メニューを下げて転職準備画面を開く（閉じるとMenuWindowInで戻る）
	/// </summary>
	public void OnTouchedTenshokuButton()
	{
		openScene("GameScene/TenshokuJunbiScene");
	}

	/// <summary>
	/// 資格ボタン：最初の転職までは押せない
	/// </summary>
	public void OnTouchedShikakuButton()
	{
		if (!AppHelper.GetUserData().GetIsUnlocked(UserData.UnlockFunctionId.Shikaku))
		{
			SystemScene.Aamc.PlaySE(33);
			return;
		}
		openScene("GameScene/ShikakuScene");
	}

	/// <summary>
	/// 図鑑ボタン：バーを下げてメニューを隠し図鑑を開く（閉じるとメニューとバーが戻る）
	/// </summary>
	public void OnTouchedZukanButton()
	{
		SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
		SetButtonsEnable(false);
		PzlScene.SysScene.CommonBar.OutAnime(() =>
		{
			Down.gameObject.SetActive(false);
			PzlScene.SysScene.CommonLoadLocalize("GameScene/ZukanScene", false);
		});
	}

	/// <summary>
	/// 下げている間だけボタンを止める（閉じる側のMenuWindowInはボタンに触れない）
	/// </summary>
	void openScene(string path)
	{
		SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
		SetButtonsEnable(false);
		MenuWindowOut(() =>
		{
			SetButtonsEnable(true);
			PzlScene.SysScene.CommonLoadLocalize(path, false);
			PzlScene.SysScene.SetBlur(true);
		});
	}
}
