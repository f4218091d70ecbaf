/*
 * Drives the shop-rank and product-upgrade panel of the puzzle screen: on every refresh it reads
 * UserData and writes the rank, NP, costs, bonus percentages and upgrade gauge into the bound UI,
 * and it handles the five colour upgrade buttons. A successful upgrade spends NP, adds 20 upgrade
 * points and refreshes the panel; once points reach 100 it calls RankUp, which spends the rank
 * cost and 100 points, saves, blinks the bonus figures and plays the rank-up effect. The effect
 * object is kept in eff so SkipRankupEffect can trigger a skip, and the effect's end callback may
 * play a background animation before the menu buttons are re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;
using LocalExt;

public class StatusManager : LocalMono
{
	#region フィールド
	public ParamDigit Rank;		// 現在のお店ランク
	public ParamDigit RankUpCost;	//次のお店ランクになるために必要なNP
	public ParamDigit Np;			// 現在持ってるNP
	public PuzzleScene PzlScene;
	SystemScene sysScene;
	public TextMesh DebugSkillMessage;		// スキル発動デバッグ用	// 外部から変更するのでpublic

	public Text KyoukaKaisuu;

	/// <summary>
	/// Each of these arrays is indexed by (int)BlockColor, as in the loops over
	/// NormalBlockPatternNum below.
	/// </summary>
	public Text[] ShouhinGradeUpCostText = new Text[DefineValues.PzlBlock.NormalBlockPatternNum];
	public Text[] ShouhinKihonKosuuText = new Text[DefineValues.PzlBlock.NormalBlockPatternNum];
	public Text[] NextSeisansuuText = new Text[DefineValues.PzlBlock.NormalBlockPatternNum];

	public Slider RankGauge;

	// 元の値から何％増えたか
	public ParamDigit BeforeHoushuuRate;
	public ParamDigit BeforeSeisansuuRate;

	/// <summary>
	/// ビューのエフェクトの参照
	/// </summary>
	Game.Parts.EffectForKyouka.KyoukaEffect eff;

	/// <summary>
	/// Written by UpdateParamDisp and LockCheckAtUnlocked; each GradeUp button checks its own slot
	/// first and, when it is set, only plays SE 33.
	/// </summary>
	public bool[] LockFlag = new bool[DefineValues.PzlBlock.NormalBlockPatternNum];


	#endregion //フィールド

	/// <summary>
	/// The five KyoukaButton entries and the five Seisansuu entries each run in the same colour
	/// order as the GradeUp methods, because KyoukaButtonBlinkCheck computes KyoukaButtonRed + i;
	/// reordering them breaks that mapping.
	/// </summary>
	public enum BlinkerId
	{
		Rank,
		HoushuuBonus,
		SeisansuuBonus,

		KyoukaButtonRed,
		KyoukaButtonBlue,
		KyoukaButtonYellow,
		KyoukaButtonGreen,
		KyoukaButtonPurple,

		SeisansuuRed,
		SeisansuuBlue,
		SeisansuuYellow,
		SeisansuuGreen,
		SeisansuuPurple,
	}

	#region UnityMethod

	protected override void onAwake()
	{
	}

	protected override void onStart()
	{
		// sysScene is found by object name here, and RankUp, UpdateParamDisp and the display
		// helpers all dereference it, so they need Start to have run first.
		sysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		DebugSkillMessage.gameObject.SetActive(false);
	}

	protected override void onUpdate()
	{
	
	}
	#endregion //UnityMethod

	#region Method
	/// <summary>
	/// Called by GradeUpShouhin once upgrade points reach 100, after NP for the upgrade has already
	/// been spent.
	/// </summary>
	public void RankUp()
	{
		UserData ud = AppHelper.GetUserData();

		const int UP_LANK = 1;
		// lank keeps the rank from before the rank-up; the cost, both rate rows and the effect's
		// end callback all read it.
		int lank = ud.Rank;
		bool isNewMaxRank = false;
		int maxRank = ud.GetMaxRank();
		// A new maximum means the new rank passes the previous best; only then can the milestone
		// bonus below be chosen.
		if (lank + 1 > maxRank)
		{
			isNewMaxRank = true;
		}


		// 次ランクへの必要経験値
		long cost = sysScene.RankSettingListProp[(int)AppHelper.GetUserData().GetJob()].GetData(lank).CostToNext;

		// The cost comes from the current rank's row, read before ud.RankUp changes the rank.
		ud.SubNp(cost);
		ud.SubKyoukaPoint(100);

		// 報酬の上昇率
		RankSetting nextLank = sysScene.RankSettingListProp[(int)AppHelper.GetUserData().GetJob()].GetData(lank + 1);
		RankSetting thisLank = sysScene.RankSettingListProp[(int)AppHelper.GetUserData().GetJob()].GetData(lank);
		// The change is a difference of percentages; for example, percents of 150 for the next
		// rank and 140 for this one give 10.
		int houshuuZougen = AppHelper.RateToPercent(nextLank.RewardRate) - AppHelper.RateToPercent(thisLank.RewardRate);
		int seisansuuZougen = AppHelper.RateToPercent(nextLank.SeisanRate) - AppHelper.RateToPercent(thisLank.SeisanRate);

		// The rank changes only after the rates are read, so the record, the save and
		// UpdateParamDisp all see the new rank.
		ud.RankUp(UP_LANK);

		ud.SetRirekiCountIfMax(UserData.RirekiId.SaidaiOmiseRank, new BigInteger(ud.Rank));

		GameDataInstance.TryLoad().SaveInstanceData();

		PzlScene.MWManager.StartBlink(BlinkerId.Rank);

		PzlScene.MWManager.StartBlink(BlinkerId.SeisansuuBonus);

		PzlScene.MWManager.StartBlink(BlinkerId.HoushuuBonus);

		// The three rank-related figures blink for one second and then stop.
		Local.MonoBehaviourHelper.Wait(this, 1f, () => {
			PzlScene.MWManager.StopBlink(BlinkerId.Rank);
			PzlScene.MWManager.StopBlink(BlinkerId.SeisansuuBonus);
			PzlScene.MWManager.StopBlink(BlinkerId.HoushuuBonus);
		});

		SystemScene.Aamc.PlaySE(53);

		UpdateParamDisp();

		sysScene.LineTextWindow.AddMessage("ランクアップ！");
		sysScene.LineTextWindow.Open();

		RankGauge.gameObject.SetActive(true);
		// The gauge is shown full for the effect, even though 100 points were already taken off.
		RankGauge.value = 100;

		// OPENメニューボタンをゲームからポーズ
		SystemScene.SetPause(SystemScene.PauseFlgId.Game, true);

		// KyoukaEffectを出す
		PzlScene.MWManager.SetButtonsEnable(false);
		// This overlay stays active until the effect's end callback turns it off, so the menu
		// cannot be opened mid-effect.
		PzlScene.ForInputMenuWindow.gameObject.SetActive(true);
		var tmpObj = PzlScene.SysScene.CommonLoadLocalize("Prefabs/Effect/EffectForKyouka", false);
		tmpObj.transform.SetParent(PzlScene.UICanvas.transform, false);
		// The effect is parented to the UI canvas without keeping its world position and is placed
		// 153 units above the canvas centre.
		tmpObj.transform.localPosition = new Vector3(0, 153, 0);
		eff = tmpObj.GetComponent<Game.Parts.EffectForKyouka.KyoukaEffect>();
		eff.Initilize(houshuuZougen, seisansuuZougen);

		// 最大おみせランクの〜
		int maxRankBonusId = -1;
		// Only a new maximum rank of 50 (id 0) or 100 (id 1) adds the milestone line; every other
		// rank leaves the id at -1.
		if (isNewMaxRank)
		{
			switch (lank + 1)
			{
				case 50:
					maxRankBonusId = 0;
					break;
				case 100:
					maxRankBonusId = 1;
					break;
				default:
					break;
			}
		}
		if (maxRankBonusId >= 0)
		{
			UserData.JobId job = AppHelper.GetUserData().GetJob();
			// The job's max-rank bonus ratio is shown prefixed with "× ".
			string rewardNum = ud.GetMaxRankBonusRatioForDisplay((int)job).ToString();
			eff.InitilizeSaidaiOmise(maxRankBonusId, "× " + rewardNum);
		}



		eff.StartAnimation(
			() =>
			{
				// 演出終わったらOPENメニューボタンを押せるように戻す
				PzlScene.ForInputMenuWindow.gameObject.SetActive(false);
				Debug.Log("ランクアップ演出終わり");

				// The panel is refreshed again once the animation has ended.
				UpdateParamDisp();

				// lank is the rank before the rank-up. With BgChangeRank = 5, the new ranks 5,
				// 10 … 50 change the background, and the new rank 10 gives animeId 9 / 5 + 1 =
				// 2.
				if ((lank + 1) % DefineValues.Status.BgChangeRank == 0 && lank + 1 <= DefineValues.Status.BgChangeRank * 10)
				{
					int animeId = lank / DefineValues.Status.BgChangeRank + 1;
					Debug.Log("animeId = " + animeId);
					// The sequence runs menu out, a 0.5 s wait, SE 43, the shop animation under
					// the Tenshoku pause flag, another 0.5 s wait, then menu in with the buttons
					// enabled again.
					PzlScene.MWManager.MenuWindowOut(() =>
					{
						Local.MonoBehaviourHelper.Wait(this, 0.5f, () =>
						{
							//ボタンがキラーンとしながら

							SystemScene.Aamc.PlaySE(43);
							//ポーズする
							this.SetSsaeAnime(PzlScene.ShopSsae,
								animeId, 1, SystemScene.PauseFlgId.Tenshoku,
								() =>
								{
									Local.MonoBehaviourHelper.Wait(this, 0.5f, () =>
									{
										PzlScene.MWManager.MenuWindowIn();
										PzlScene.MWManager.SetButtonsEnable(true);
									});
								});

						});
					});




				}
				else
				{
					// With no background change, the buttons disabled before the effect are
					// enabled again at once.
					PzlScene.MWManager.SetButtonsEnable(true);
				}
			});

	}

	/// <summary>
	/// Rewrites every figure on the panel from UserData; RankUp, GradeUpShouhin and the end of the
	/// rank-up effect all call it.
	/// </summary>
	public void UpdateParamDisp()
	{
		UserData ud = AppHelper.GetUserData();
		int lank = ud.Rank;

		// LANKの値
		Rank.SetNumber(lank);
		int digits = Rank.GetDigitNum();
		int w = 0;
		// The centring offset adds the widths of every digit but one; a rank of 123 has three
		// digits, so w = 40 + 40 = 80.
		int[] widthList = { 40, 40, 40 };
		for (int i = 0; i < digits - 1; i++)
		{
			w += widthList[i];
		}
		Rank.Centering(w);


		// need検査（必要NPさえあればいつでも押せる）
		BigInteger dispNp = ud.DispNp;
		int exNp = ud.MassNp;
		Debug.Log("dispNp : " + dispNp + "ex : " + exNp);
		Np.SetNumber(dispNp);
		Np.SetExNum(exNp);


		// お店ランクアップコスト
		RankSetting lankSd = sysScene.RankSettingListProp[(int)AppHelper.GetUserData().GetJob()].GetData(lank);
		long needCost = lankSd.CostToNext;
		RankUpCost.SetNumber(needCost);


		// 商品の各強化ボタンの用 現在値 ＋ １商品の必要NP数
		for (int i = 0; i < DefineValues.PzlBlock.NormalBlockPatternNum; i++)
		{

			// その数字でおける現在値のインスタンスを取得して
			ShouhinUpgradeSetting upSd = AppHelper.GetUserData().GetshouhinSetting((PzlBlock.BlockColor)i);

			int nextCost = upSd.CostToNext;
			// The discount percent is negated, so the added amount is negative, and the int cast
			// drops the fraction toward zero. GradeUpShouhin and GetIsCanGradeUpShouhin use the
			// same formula, so the shown cost, the affordability check and the charge agree.
			nextCost += (int)(nextCost * AppHelper.PercentToRate(-ud.PassiveSkill.ShouhinUpgradeCostDown));
			// 次のグレードの必要コストを出して

			if (upSd.Lv >= UserData.ShouhinLevelMax)
			{
				ShouhinGradeUpCostText[i].text = "MAX";
			}
			else
			{
				ShouhinGradeUpCostText[i].text = nextCost + "NP";
			}

			// While the upgrade function as a whole is locked, every colour's lock is shown;
			// otherwise each colour's own unlock state decides it.
			if (!ud.GetIsUnlocked(UserData.UnlockFunctionId.ShouhinKyouka))
			{
				PzlScene.MWManager.LockImageList[i].gameObject.SetActive(true);
				LockFlag[i] = true;
			}
			else
			{
				LockCheckAtUnlocked();
			}
		}

		// 現在の商品確認数の基本セイサンスウ
		updateDispKihonSeisansuuAll();

		// レベルアップしたら変わる次のグレードのセイサンスウ
		updateDispNextSeisansuuAll();



		// 報酬カウンター 拍手カウンター
		int _jobId = (int)ud.GetJob();
		decimal rewardRate = ud.PassiveSkill.HoushuuUp + ud.PassiveSkill.HoushuuUpAtJob[_jobId];
		decimal nextRewardRate = lankSd.RewardRate;
		decimal maxRankBonusSumRate = ud.GetMaxRankBonusSumRatio();
		decimal shikakuRate = AppHelper.PercentToRateDecimal2(rewardRate);
		// The effective reward rate is the rank rate times the summed max-rank bonus ratio times
		// the skill rate.
		decimal resultRewardRate = nextRewardRate * maxRankBonusSumRate * shikakuRate;
		BigInteger zougen = AppHelper.RateToPercentDecimal2(resultRewardRate);
		// 報酬のランク実効値（100％基準）
		BigInteger dispGanbariPower =
			zougen - BigInteger.Parse("100");
		// Only the increase over 100 percent is shown, capped at ten digits; that keeps the digit
		// count within the eleven widths of widthList2.
		if (dispGanbariPower > 9999999999L)
		{
			dispGanbariPower = 9999999999L;
		}

		BeforeHoushuuRate.SetNumber(dispGanbariPower);
		Debug.Log("報酬：ランクが１上がるごとのボーナス " + nextRewardRate + ", 最大お店ランクボーナス " + maxRankBonusSumRate + ", 資格のボーナス " + shikakuRate + ", 全部かけると " + resultRewardRate + ", %に変換 " + zougen + ", 表示するのは「増える分」なので100％分引くと " + dispGanbariPower);

		// 生産のランク実効値（100％基準）
		decimal seisanRate = ud.CurrentSeisanUpWithJobBonusPercent;
		decimal nextSeisanRate = lankSd.SeisanRate;
		decimal shikakuSeisanRate = AppHelper.PercentToRateDecimal2(seisanRate);
		decimal resultSeisanRate = nextSeisanRate * maxRankBonusSumRate * shikakuSeisanRate;
		BigInteger shikakuSeisanZougen = AppHelper.RateToPercentDecimal2(resultSeisanRate);
		BigInteger SeisanGanbariPower =
			shikakuSeisanZougen - BigInteger.Parse("100");
		if (SeisanGanbariPower > 9999999999L)
		{
			SeisanGanbariPower = 9999999999L;
		}
		BeforeSeisansuuRate.SetNumber(SeisanGanbariPower);

		Debug.Log("生産：ランクが１上がるごとのボーナス " + nextSeisanRate + ", 最大お店ランクボーナス " + maxRankBonusSumRate + ", 資格のボーナス " + shikakuSeisanRate + ", 全部かけると " + resultSeisanRate + ", %に変換 " + shikakuSeisanZougen + ", 表示するのは「増える分」なので100％分引くと " + SeisanGanbariPower);

		// 桁揃え
		int[] widthList2 = { 26, 26, 26, 26,
			26, 26, 26, 26,
			26, 26, 26,
		};

		// Unlike the rank, every digit is counted here; three digits give w = 26 × 3 = 78.
		digits = BeforeHoushuuRate.GetDigitNum();
		w = 0;
		for (int i = 0; i < digits; i++)
		{
			w += widthList2[i];
		}
		BeforeHoushuuRate.Centering(w);

		digits = BeforeSeisansuuRate.GetDigitNum();
		w = 0;
		for (int i = 0; i < digits; i++)
		{
			w += widthList2[i];
		}
		BeforeSeisansuuRate.Centering(w);





		// 商品強化ゲージ
		RankGauge.gameObject.SetActive(true);
		// The gauge value is capped at 100, and the gauge is hidden while points are 0.
		int currentKyoukaPoint = ud.GetKyoukaPoint();
		int num = 5 - (int)(currentKyoukaPoint / 20f);
		if(num < 0)
		{
			num = 0;
		}
		if(currentKyoukaPoint > 100)
		{
			currentKyoukaPoint = 100;
		}
		RankGauge.value = currentKyoukaPoint;

		if (currentKyoukaPoint == 0)
		{
			RankGauge.gameObject.SetActive(false);
		}

		// ひらめきアイコンの確認
		PzlScene.MWManager.UresujiMarkCheck();

		// ボタンの点滅判定
		KyoukaButtonBlinkCheck();
	}

    /// <summary>
    /// Shows or hides each colour's lock image and sets its flag from that colour's own
    /// upgrade-unlock state.
    /// </summary>
    public void LockCheckAtUnlocked()
    {
        UserData ud = AppHelper.GetUserData();
        for(int i = 0; i < DefineValues.PzlBlock.NormalBlockPatternNum; i++)
        {
            if(ud.GetIsUnlockedKyouka(i) == false)
            {
                PzlScene.MWManager.LockImageList[i].gameObject.SetActive(true);
                LockFlag[i] = true;
            }
            else
            {
                PzlScene.MWManager.LockImageList[i].gameObject.SetActive(false);
                LockFlag[i] = false;
            }
        }
    }

	/// <summary>
	/// 商品を強化出来て、それが叶う場合、自動で点滅させる
	/// </summary>
	public void KyoukaButtonBlinkCheck()
	{
		// Every colour is re-evaluated, so a button stops blinking as soon as NP no longer covers
		// its cost or it reaches max level.
		for (int i = 0; i < DefineValues.PzlBlock.NormalBlockPatternNum; i++)
		{
			if (GetIsCanGradeUpShouhin((PzlBlock.BlockColor)i))
			{
				PzlScene.MWManager.StartBlink(BlinkerId.KyoukaButtonRed + i);
			}
			else
			{
				PzlScene.MWManager.StopBlink(BlinkerId.KyoukaButtonRed + i);
			}
		}
	}

	#region 強化ボタン

	public void GradeUpRed()
	{
		// Checks run in order: lock flag, then the upgrade-count limit, then the NP-spending
		// upgrade; each refusal plays SE 33. The other four colour handlers repeat this with
		// indices 1 to 4.
		if (LockFlag[0])
		{
			SystemScene.Aamc.PlaySE(33);
			return;
		}
        if (AppHelper.GetUserData().GetIsKyoukaKaisuuMax(0))
        {
			SystemScene.Aamc.PlaySE(33);
            return;
        }

        Debug.Log("赤商品強化");
		if (GradeUpShouhin(PzlBlock.BlockColor.Red))
		{
			// 強化成功時の吹き出し
			string text = sysScene.SystemMessageSettingListProp.GetData((int) SystemScene.SystemMessageId.KyoukaSuccess).Text;
			sysScene.LineTextWindow.AddMessage(text);
			sysScene.LineTextWindow.Open();

			// 見えてる商品機能の数字をギラギラさせる
			PzlScene.MWManager.StartBlink(BlinkerId.SeisansuuRed);
			// On success, that colour's production figure blinks for one second.
			Local.MonoBehaviourHelper.Wait(this,1f, () =>
			{
				PzlScene.MWManager.StopBlink(BlinkerId.SeisansuuRed);
			});
		}
		else
		{
			// 強化失敗時の音を鳴らす
			SystemScene.Aamc.PlaySE(33);
		}
    }
	public void GradeUpBlue()
	{

		if (LockFlag[1])
		{
			SystemScene.Aamc.PlaySE(33);
			return;
		}
		if (AppHelper.GetUserData().GetIsKyoukaKaisuuMax(1))
		{
			SystemScene.Aamc.PlaySE(33);
			return;
		}
		Debug.Log("青商品強化");
		if (GradeUpShouhin(PzlBlock.BlockColor.Blue))
		{
			// 強化成功時の吹き出し
			string text = sysScene.SystemMessageSettingListProp.GetData((int)SystemScene.SystemMessageId.KyoukaSuccess).Text;
			sysScene.LineTextWindow.AddMessage(text);
			sysScene.LineTextWindow.Open();

			// 見えてる商品機能の数字をギラギラさせる
			PzlScene.MWManager.StartBlink(BlinkerId.SeisansuuBlue);
			Local.MonoBehaviourHelper.Wait(this, 1f, () =>
			{
				PzlScene.MWManager.StopBlink(BlinkerId.SeisansuuBlue);
			});
		}
		else
		{
			// 強化失敗時の音を鳴らす
			SystemScene.Aamc.PlaySE(33);
		}
	}
	public void GradeUpYellow()
	{

		if (LockFlag[2])
		{
			SystemScene.Aamc.PlaySE(33);
			return;
		}
		if (AppHelper.GetUserData().GetIsKyoukaKaisuuMax(2))
		{
			SystemScene.Aamc.PlaySE(33);
			return;
		}
		Debug.Log("黄色商品強化");
		if (GradeUpShouhin(PzlBlock.BlockColor.Yellow))
		{
			// 強化成功時の吹き出し
			string text = sysScene.SystemMessageSettingListProp.GetData((int)SystemScene.SystemMessageId.KyoukaSuccess).Text;
			sysScene.LineTextWindow.AddMessage(text);
			sysScene.LineTextWindow.Open();

			// 見えてる商品機能の数字をギラギラさせる
			PzlScene.MWManager.StartBlink(BlinkerId.SeisansuuYellow);
			Local.MonoBehaviourHelper.Wait(this, 1f, () =>
			{
				PzlScene.MWManager.StopBlink(BlinkerId.SeisansuuYellow);
			});
		}
		else
		{
			// 強化失敗時の音を鳴らす
			SystemScene.Aamc.PlaySE(33);
		}
	}
	public void GradeUpGreen()
	{

		if (LockFlag[3])
		{
			SystemScene.Aamc.PlaySE(33);
			return;
		}
		if (AppHelper.GetUserData().GetIsKyoukaKaisuuMax(3))
		{
			SystemScene.Aamc.PlaySE(33);
			return;
		}
		Debug.Log("緑商品強化");
		if (GradeUpShouhin(PzlBlock.BlockColor.Green))
		{
			// 強化成功時の吹き出し
			string text = sysScene.SystemMessageSettingListProp.GetData((int)SystemScene.SystemMessageId.KyoukaSuccess).Text;
			sysScene.LineTextWindow.AddMessage(text);
			sysScene.LineTextWindow.Open();

			// 見えてる商品機能の数字をギラギラさせる
			PzlScene.MWManager.StartBlink(BlinkerId.SeisansuuGreen);
			Local.MonoBehaviourHelper.Wait(this, 1f, () =>
			{
				PzlScene.MWManager.StopBlink(BlinkerId.SeisansuuGreen);
			});
		}
		else
		{
			// 強化失敗時の音を鳴らす
			SystemScene.Aamc.PlaySE(33);
		}
	}
	public void GradeUpPurple()
	{

		if (LockFlag[4])
		{
			SystemScene.Aamc.PlaySE(33);
			return;
		}
		if (AppHelper.GetUserData().GetIsKyoukaKaisuuMax(4))
		{
			SystemScene.Aamc.PlaySE(33);
			return;
		}
		Debug.Log("紫商品強化");
		if (GradeUpShouhin(PzlBlock.BlockColor.Purple))
		{
			// 強化成功時の吹き出し
			string text = sysScene.SystemMessageSettingListProp.GetData((int)SystemScene.SystemMessageId.KyoukaSuccess).Text;
			sysScene.LineTextWindow.AddMessage(text);
			sysScene.LineTextWindow.Open();

			// 見えてる商品機能の数字をギラギラさせる
			PzlScene.MWManager.StartBlink(BlinkerId.SeisansuuPurple);
			Local.MonoBehaviourHelper.Wait(this, 1f, () =>
			{
				PzlScene.MWManager.StopBlink(BlinkerId.SeisansuuPurple);
			});
		}
		else
		{
			// 強化失敗時の音を鳴らす
			SystemScene.Aamc.PlaySE(33);
		}
	}

	/// <summary>
	/// 商品アップグレードを呼んで、出来たら出来たで再描画
	/// </summary>
	/// <returns></returns>
	public bool GradeUpShouhin(PzlBlock.BlockColor color)
	{
		// Order matters: NP is charged first, points and the NP total are recorded, the level
		// rises, the panel refreshes, and only then can RankUp run on the refreshed state.
		UserData ud = AppHelper.GetUserData();

		// 任意の商品機能のインスタンスを取得して
		ShouhinUpgradeSetting upSd = ud.GetshouhinSetting(color);

		// 次のグレードの必要コストを出して
		int nextCost = upSd.CostToNext;
		nextCost += (int)(nextCost * AppHelper.PercentToRate(-ud.PassiveSkill.ShouhinUpgradeCostDown));

		// 手持ちＮＰが足りなかったら
		if (!ud.SubNp(nextCost))
		{
			SystemScene.Aamc.PlaySE(33);
			return false;
		}
		// 強化ポイント貯める
		ud.AddKyoukaPoint(20);

		// NP使用量を記録更新
		AppHelper.GetUserData().AddRirekiCount(UserData.RirekiId.ShouhinKyoukaNiTsukattaNpSougaku, nextCost);

		ud.LevelUpShouhin(color);

		// 必要経験値を満たしたらお店ランクアップ
		UpdateParamDisp();
		if (ud.GetKyoukaPoint() >= 100)
		{
			RankUp();
		}

		SystemScene.Aamc.PlaySE(52);

		// The upgrade count rises only on success, so GetIsKyoukaKaisuuMax sees it on the next
		// press.
		AppHelper.GetUserData().AddKyoukaKaisuu((int)color);

		return true;
	}

	/// <summary>
	/// 商品を強化できるかどうかを返します。
	/// </summary>
	/// <param name="color">商品</param>
	public bool GetIsCanGradeUpShouhin(PzlBlock.BlockColor color)
	{
		// Repeats the discounted cost formula and compares it with Np without spending anything.
		UserData userData = AppHelper.GetUserData();
		// 任意の商品機能のインスタンスを取得して
		ShouhinUpgradeSetting upSd = userData.GetshouhinSetting(color);
		if (upSd.Lv >= UserData.ShouhinLevelMax)
		{
			// 100Lvの商品だったら変わらない
			return false;
		}
		else
		{
			// 100Lv以下だったら

			// 次のグレードの必要コストを出して
			int nextCost = upSd.CostToNext;
			nextCost += (int)(nextCost * AppHelper.PercentToRate(-userData.PassiveSkill.ShouhinUpgradeCostDown));

			// 手持ちＮＰが足りてたら
			if (userData.Np >= nextCost)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 現在の商品の基本セイサンスウを全部更新して表示する
	/// </summary>
	private void updateDispKihonSeisansuuAll()
	{
		for (int i = 0; i < DefineValues.PzlBlock.NormalBlockPatternNum; i++)
		{
			updateDispKihonSeisansuu((PzlBlock.BlockColor)i);
		}
	}

	/// <summary>
	/// 現在の商品の基本セイサンスウを表示する
	/// </summary>
	/// <param name="color">商品の色</param>
	private void updateDispKihonSeisansuu(PzlBlock.BlockColor color)
	{
		// 店舗ランクと商品機能レベルから
		UserData userData = AppHelper.GetUserData();
		int shouhinLv = userData.GetShouhinLevel(color);
		int currentRank = userData.Rank;
		UserData.JobId jobId = userData.GetJob();
		RankSetting rankSetting = sysScene.RankSettingListProp[(int)jobId].GetData(currentRank);


		// The current level is computed with the same combo of 1 and the same 0.1 argument as the
		// next-level figure, so the two texts can be compared directly.
		long dispSeisan = PzlScene.PBManager.CalcDamage(color,
			shouhinLv,
			rankSetting.SeisanRate,
			combo: 1,
			setsujitsusaOrZero: 0.1m);

		// "#,0" groups thousands with no decimals, so 12345 shows as 12,345 with the current
		// culture's separator.
		ShouhinKihonKosuuText[(int)color].text = dispSeisan.ToString("#,0");
	}

	/// <summary>
	/// 次のレベルになった時の商品の次のセイサンスウを全部更新して表示する
	/// </summary>
	private void updateDispNextSeisansuuAll()
	{
		for (int i = 0; i < DefineValues.PzlBlock.NormalBlockPatternNum; i++)
		{
			updateDispNextSeisansuu((PzlBlock.BlockColor)i);
		}
	}

	/// <summary>
	/// 次のレベルになった時の商品のセイサンスウを表示する
	/// </summary>
	/// <param name="color">商品の色</param>
	private void updateDispNextSeisansuu(PzlBlock.BlockColor color)
	{
		// 店舗ランクと商品機能レベルから
		UserData userData = AppHelper.GetUserData();
		// 現在の商品機能の強化レベル
		int shouhinLv = userData.GetShouhinLevel(color);
		// お店のランクを取得して
		int currentRank = userData.Rank;
		// 職業を取得して
		UserData.JobId jobId = userData.GetJob();
		// 現在のお店ランクの設定
		RankSetting rankSetting = sysScene.RankSettingListProp[(int)jobId].GetData(currentRank);


		// 次のレベルに上がった状態でのセイサンスウを算出
		long dispSeisan = PzlScene.PBManager.CalcDamage(color,
			shouhinLv + 1,
			rankSetting.SeisanRate,
			1,
			new decimal(0.1));


		NextSeisansuuText[(int)color].text = dispSeisan.ToString("#,0");
	}

	#endregion

	public void SkipRankupEffect()
	{
		Debug.Log("ランクアップ演出のスキップ");
		// eff stays null until the first RankUp in this session, so there is nothing to skip
		// before then.
		if (eff == null)
		{
			return;
		}

		// 職業変更前は、即スキップしない
		if (AppHelper.GetUserData().GetJobChangeCount() == 0)
		{
			return;
		}

		eff.SetTriggerSkip();
	}

	#endregion //Method
}
