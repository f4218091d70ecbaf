/*
 * Sets up the job-change preparation screen. Start looks up the system and puzzle scenes, opens
 * the chooser and fills in the job image, name, rank line, message, remaining stars, reward count
 * and current rank. It then sets the common bar's close action, which the back key also uses.
 * Awake hooks the animator so that entering a given state destroys this object, which is how the
 * screen goes away. On a first visit, a chain of tip windows keeps the buttons disabled until the
 * last one is closed.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalExt;
using UnityAnimations.Zukan;

public class TenshokuJunbiScene : LocalMono
{
	public Shikaku_Tenshoku ChooseManager;
	public SystemScene SysScene;
	public PuzzleScene PzlScene;
	GameObject Message;
	public Animator Anim;		// 商品アーカイブの開け閉めアニメ

	public Image JobImage;
	public Text JobName;
	public Text JobInfo;
	public Text Serifu;
	public Text MoraeruDorayaki;
	public Text GenzaiOmiseRank;
	public Image NokoriHoshinoKazuBase;
	public Text NokoriHoshinoKazu;
	public Image[] ButtonList;

	private void Awake()
	{
		// ignoreForFirst is set before the callback is registered; the callback destroys this
		// whole screen object when the animator enters InitializeAndWaitOpening.
		Anim.GetBehaviour<CellStateCallback>().ignoreForFirst = true;
		//アニメ終了検知
		Anim.GetBehaviour<CellStateCallback>().
			RegisterOnStateEnterCallback((Animator a, AnimatorStateInfo b, int c) =>
				{
					Debug.Log("閉じました");
					Destroy(this.gameObject);
				}
				, "InitializeAndWaitOpening");
	}

	private void Start()
	{
		SysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		string localizeStr = AppHelper.GetUserData().GetLocalizeString();
		// The scene name depends on the locale suffix. PzlScene may be null here, which is why the
		// sprite lookup and the close handler use ?.
		PzlScene = GameObject.Find("PuzzleScene" + localizeStr + "(Clone)")?.GetComponent<PuzzleScene>();

		ChooseManager.Open();

		UserData ud = AppHelper.GetUserData();

		#region エリアイメージ」を表示
		UserData.JobId job = AppHelper.GetUserData().GetJob();
		JobImage.sprite = PzlScene?.JobSpriteList[(int)job];

		// 職業名
		JobSetting jobSetting = SysScene.JobSettingListProp.GetData(job);
		JobName.text = jobSetting.Name;
		JobInfo.text = "【" + jobSetting.Name + "】" + "お店ランク" + AppHelper.GetUserData().Rank;

		// セリフ
		if (AppHelper.GetUserData().Rank >= DefineValues.Status.TenshokuKanouLevel)
		{
			Serifu.text = SysScene.SystemMessageSettingListProp.GetData((int)SystemScene.SystemMessageId.TenshokuKanou).Text;
		}
		else
		{
			Serifu.text = SysScene.SystemMessageSettingListProp.GetData((int)SystemScene.SystemMessageId.TenshokuKettei).Text;
		}

		// あと星N個
		int nokoriHoshi = ud.GetStarsForNearestNextJob(SysScene.JobSettingListProp);
		// A negative count hides the remaining-stars badge entirely.
		if (nokoriHoshi < 0)
		{
			NokoriHoshinoKazuBase.gameObject.SetActive(false);
		}
		else
		{
			NokoriHoshinoKazuBase.gameObject.SetActive(true);
			NokoriHoshinoKazu.text = nokoriHoshi.ToString();
		}
		#endregion //エリアイメージ」を表示

		if (SysScene.CommonBar != null)
		{
			SysScene.CommonBar.OnTojiru = () =>
			{
				// 閉じるボタンが使える時のみ
				if (SysScene.CommonBar.TojiruButton.enabled == false)
				{
					return;
				}

				ChooseManager.Close();

				// メニューウィンドウを開く
				PzlScene?.MWManager.MenuWindowIn();
				SysScene.SetBlur(false);
			};

			SystemScene.OnPressedBackKey = SysScene.CommonBar.OnTojiru;

			// 初プレイ時は戻る無効
			if (AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.Tenshoku))
			{
				SysScene.CommonBar.InAnime(CommonBarManager.TitleId.Tenshoku, () =>
				{
				}, isAddCloseButton: false);
			}
			else
			{
				SysScene.CommonBar.InAnime(CommonBarManager.TitleId.Tenshoku, () =>
				{
				}, isAddCloseButton: true);
			}

		}

		// 初回説明がまだやってなかったら説明入れる
		if (!ud.GetIsTipsChecked(UserData.TipsId.TenshokuGamen))
		{
			// ボタンを押せなくする
			setButtonEnabled(false);

			// Tip windows 30, 52 and 53 open one after another; the tip is marked as read and the
			// buttons are re-enabled only after the last one is confirmed.
			SysScene.CreateTextWindowOkOnly(30, () =>
			{
				SysScene.CreateTextWindowOkOnly(52, () =>
				{
					SysScene.CreateTextWindowOkOnly(53, () =>
					{
						ud.SetTipsChecked(UserData.TipsId.TenshokuGamen, true);
						// ボタンを押せるようにする
						setButtonEnabled(true);
					});
				});
			});
		}

		// おみやげドラやき：今いる職業ランクに入った時にもらえる数
		MoraeruDorayaki.text =
			ud.GetRewardDorayakiNum(ud.GetJob(), ud.Rank).ToString();

		// 現在のお店ランク
		GenzaiOmiseRank.text = ud.Rank.ToString();
	}

	/// <summary>
	/// ボタンの有効無効を切り替えます
	/// </summary>
	/// <param name="b"></param>
	private void setButtonEnabled(bool b)
	{
		for (int i = 0; i < ButtonList.Length; i++)
		{
			// With raycastTarget off, these images stop receiving pointer input, which disables
			// the buttons without hiding them.
			ButtonList[i].raycastTarget = b;
		}

		SysScene.CommonBar.TojiruButton.SetEnabled(b);
	}
}
