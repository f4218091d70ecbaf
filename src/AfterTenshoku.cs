using System;
using UnityEngine;
using UnityEngine.UI;
using UnityAnimations.Zukan;

/// <summary>
/// 転職まわりのパネル（"GameScene/AfterTenshoku"）。
/// OpenNp/CloseNp show the NP panel beside the job-change question: the NP held now and the
/// dorayaki the current job and rank bring. AfterTenshokuDorayaki, once the new job is in, shows
/// the dorayaki the change brought; its OK gives the night menu back and the panel goes away.
/// </summary>
public class AfterTenshoku : MonoBehaviour
{
	public Animator ThisAnime;
	public GameObject NpPanel;
	public GameObject DorayakiPanel;
	public ParamDigit NpDigit;		// 持っているNP
	public Text DorayakiText;		// もらえる（もらった）ドラやき

	/// <summary>
	/// NPパネルを開く
	/// </summary>
	public void OpenNp(Action onOpened)
	{
		UserData ud = AppHelper.GetUserData();
		NpDigit.SetNumber(ud.DispNp);
		NpDigit.SetExNum(ud.MassNp);
		DorayakiText.text = ud.GetRewardDorayakiNum(ud.GetJob(), ud.Rank).ToString();
		NpPanel.SetActive(true);
		DorayakiPanel.SetActive(false);
		startAnime("open", "WaitClosing", onOpened);
	}

	/// <summary>
	/// NPパネルを閉じる。閉じきってからonClosed
	/// </summary>
	public void CloseNp(Action onClosed)
	{
		startAnime("close", "InitializeAndWaitOpening", onClosed);
	}

	/// <summary>
	/// 転職後：もらったドラやきを見せ、OKでメニューウィンドウへ戻る
	/// </summary>
	public void AfterTenshokuDorayaki()
	{
		UserData ud = AppHelper.GetUserData();
		SystemScene sysScene = ud.SysScene;
		// 転職前の数はShikaku_Tenshoku_ChooseがSystemSceneに残している
		int addDorayaki = ud.GetDorayakiNum() - sysScene.PrevDorayaki;
		DorayakiText.text = addDorayaki.ToString();
		NpPanel.SetActive(false);
		DorayakiPanel.SetActive(true);
		startAnime("open", "WaitClosing", () =>
		{
		});

		string text = sysScene.SystemMessageSettingListProp.GetData(45).Text.Replace("(1)", addDorayaki.ToString());
		sysScene.CreateTextWindowOkOnly(text, () =>
		{
			startAnime("close", "InitializeAndWaitOpening", () =>
			{
				Destroy(gameObject);
			});
			string localize = ud.GetLocalizeString();
			PuzzleScene pzlScene = GameObject.Find("PuzzleScene" + localize + "(Clone)").GetComponent<PuzzleScene>();
			pzlScene.MWManager.MenuWindowIn();
		});
	}

	/// <summary>
	/// トリガーを引き、endStateに入ったらonEnd
	/// </summary>
	private void startAnime(string trigger, string endState, Action onEnd)
	{
		var cr = ThisAnime.GetBehaviour<CellStateCallback>();
		cr.ignoreForFirst = false;
		cr.RegisterOnStateEnterCallback((Animator a, AnimatorStateInfo b, int c) =>
		{
			onEnd?.Invoke();
		}, endState);
		ThisAnime.SetTrigger(trigger);
	}
}
