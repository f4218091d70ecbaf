/*
 * Holds one player's saved progress, along with per-session values that are never saved, and
 * converts the saved part to and from a ByteStorage stream. InitData builds the arrays at their
 * fixed sizes. LoadData calls it first and then reads fields back in exactly the order SaveData
 * writes them, so the two methods must change together. Many getters read master tables through
 * SysScene, which is found lazily by object name. Timed values such as skill recovery and bonus
 * ends are UTC tick counts where 0 means none, and the per-frame Update methods advance them.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;

/// <summary>
/// プレイヤーのセーブデータ。GameDataInstanceだけが持ち、AppHelper.GetUserData()で取り出す。
/// 保存の先頭はデータバージョン(int)とクラウドのユーザID(string)：TitleScene.CheckCloudSaveDataOnLoadがこの順で読む。
/// </summary>
public class UserData : AppSerializable
{
	#region 列挙型

	/// <summary>
	/// 職業。JobSettingListのData順（0から25職）。画像は id + 1 の番号で読む。
	/// </summary>
	public enum JobId
	{
		/// <summary>
		/// None sits outside the 0-based range, so it must never be used to index the per-job
		/// arrays.
		/// </summary>
		None = -1,
		PanYa = 0,
		DoubutsuYa,
		FruitsYa,
		OmatsuriYa,
		HakkutsuYa,
		SportsYa,
		FudousanYa,
		JinzaihakenYa,
		KinokoYa,
		RyoushiYa,
		MenshokuninYa,
		SushiYa,
		HeroYa,
		HonYa,
		BukibouguYa,
		RestaurantYa,
		SaibaiYa,
		BijutsuYa,
		RocketYa,
		TanteiYa,
		HimitsunokoujouYa,
		KaitouYa,
		NinjaYa,
		Kuroya,
		HunterYa,
	}

	/// <summary>
	/// 資格。ShikakuSettingListのData順（0から ShikakuNum - 1）。名前のある番号だけ書く。
	/// </summary>
	public enum ShikakuId
	{
		BairitsuJougenAgeShi = 21,	// 重ねがけ倍率の上限アップ（ParamDataが倍率）
		YobikomiJouzuShi = 49,		// スキル よびこみ上手
		OomeniSeisanShi = 50,		// スキル 多めに生産
		KoredakeSeisanShi = 51,		// スキル これだけ生産
		NandemoKankinShi = 52,		// スキル なんでも換金
	}

	/// <summary>
	/// スキル。資格 49 + SkillId で持つ。SkillSettingListのData順。
	/// </summary>
	public enum SkillId
	{
		Yobikomijouzu,
		Oomeniseisan,
		Koredakeseisan,
		Nandemokankin,
		IkinariMisejimai,	// ストックの無いスキル（資格53）
	}

	/// <summary>
	/// 履歴。RirekishoSettingListのData順。
	/// </summary>
	public enum RirekiId
	{
		PlayJikan,
		StoryMode,
		Shokugyou,
		AirekoLaw,
		SaidaiOmiseRank,
		ManzokuSasetaOkyakusannoKazu,
		ShouhinKyoukaNiTsukattaNpSougaku,
		IkinariMisejimaiNoShiyouKaisuu,
		YobikomijouzunoShiyoukaisuu,
		OomeniseisannoShiyouKaisuu,
		KoredakeseisannoShiyouKaisuu,
		NandemoKankinnoShiyouKaisuu,
		DanboruwoKeshitaSousuu,
		KabiWoKeshitaSousuu,
		Num
	}

	public enum TutoState
	{
		None,
		PuzzleKuroya,
		AfterPuzzleKuroya,
		PuzzleDay1,
		AfterPuzzleDay1,
		PuzzleDay2,
		AfterPuzzleDay2,
		PuzzleDay3,
		Tenshoku,
	}

	/// <summary>
	/// セーブするチュートリアルの進み具合。タイトルでこの値からTutoStateを決める。
	/// </summary>
	public enum TutorialFlagForSave
	{
		Default,
		FinishedKuroya,
		FinishedDay1,
		FinishedDay2,
		FinishedAll,
	}

	public enum TipsId
	{
		FirstShikaku,
		FirstSkill,
		ShikakuIriguchi,
		SkillIriguchi,
		TenshokuGamen,
		Num
	}

	public enum LocalizeId
	{
		Default = 0,
		Jp,
		Zh,
		Cn,
	}

	public enum UnlockFunctionId
	{
		ShouhinKyouka,
		IkinariMisejimai,
		Shikaku,
		Num
	}

	#endregion

	/// <summary>
	/// LoadData throws unless the stored version equals this value, so changing the save layout
	/// means raising it.
	/// </summary>
	public const int DataVersion = 1;
	// 資格の数（ShikakuSettingListの行数）
	public const int ShikakuNum = 84;
	// 商品レベルの上限（強化回数の上限はその1つ下：レベル1から上限まで）
	public const int ShouhinLevelMax = 100;
	// 最大お店ランクボーナスの星1つ分のランク（50, 100）
	public const int MaxRankBonusRankStep = 50;
	// ボーナスタイムの長さ（１時間）
	public const int BonusTimeSeconds = 60 * 60;
	// 重ねがけ倍率の基本の段数（PzlBlock.blockRate 1,2,4,8 の最後の添字）
	public const int KasanegakeRateElemBase = 3;

	// -- 保存する値 --
	private string cloudUserId = string.Empty;
	private LocalizeId localizeId = LocalizeId.Default;
	private bool riyoukiyakuDouiFlg = false;
	private TutorialFlagForSave tutorialFlagForSave = TutorialFlagForSave.Default;
	private bool[] tipsChecked;
	private bool isUnlockedShikaku = false;
	private bool firstOkyakusamanoKoeFlag = true;

	public int BgmVolumePos = 2;	// 0〜3
	public int SeVolumePos = 2;	// 0〜3
	public bool BgmOnFlg = true;
	public bool SeOnFlg = true;

	private BigInteger np = 0;
	private int dorayaki = 0;
	private JobId job = JobId.PanYa;
	private int jobChangeCount = 0;
	private int rank = 1;
	private int[] maxRank;
	private int kyoukaPoint = 0;
	private int[] shouhinLevel;
	private int[] kyoukaKaisuu;
	private ShikakuData[] shikaku;
	private int shikakuGetCount = 0;	// ドラで資格を取った回数（コスト表の行）

	private int[] skillStock;
	private int[] skillExStock;
	/// <summary>
	/// When a skill's stock is below its maximum, each entry holds the UTC tick at which the next
	/// stock is granted. UpdateSkillStockRecover moves it forward by one recovery span per stock it
	/// grants.
	/// </summary>
	private long[] skillRecoverEndTicks;	// 次のストックが回復する時刻（UTC）。0は回復待ちなし

	private long bonusTimeEndTicks = 0;
	private long moukeBonusEndTicks = 0;

	private BigInteger[] rirekiCount;
	/// <summary>
	/// Total seconds played in earlier sessions. The PlayJikan history entry holds seconds not yet
	/// added to this total.
	/// </summary>
	private double playSecondsSum = 0;

	private int mokuhyoLv = 1;
	private BigInteger kariirezandaka = 0;
	private int tmpMokuhyoLv = 1;
	private BigInteger tmpKariirezandaka = 0;
	private bool isPlayedEnding1 = false;
	private bool isPlayedEnding2 = false;

	private bool[] zukanJobFlag;
	private ZukanBlockFlagData[] zukanBlockFlag;

	/// <summary>
	/// IDs of purchased items that have already been applied, used to stop the same item from being
	/// applied twice.
	/// </summary>
	private List<string> kakinItemUsedIds = new List<string>();

	// -- 保存しない値 --
	private TutoState tutoState = TutoState.None;
	private StageUserData stageUserData = new StageUserData();
	/// <summary>
	/// Seconds left for each skill that is currently active; a value above 0 means that skill is
	/// active.
	/// </summary>
	private float[] skillActiveRest;
	private float tengokuTimeRest = 0f;
	private SystemScene sysScene;

	public PassiveSkillData PassiveSkill = new PassiveSkillData();

	public UserData()
	{
		InitData();
	}

	#region セーブ・ロード

	/// <summary>
	/// 新規プレイヤー
	/// </summary>
	public void InitData()
	{
		int jobNum = DefineValues.Status.JobNum;
		// The last SkillId has no stock, so the stock arrays hold one entry fewer than the skill
		// count.
		int stockSkillNum = DefineValues.Status.SkillNum - 1;

		cloudUserId = string.Empty;
		localizeId = LocalizeId.Default;
		riyoukiyakuDouiFlg = false;
		tutorialFlagForSave = TutorialFlagForSave.Default;
		tipsChecked = new bool[(int)TipsId.Num];
		isUnlockedShikaku = false;
		firstOkyakusamanoKoeFlag = true;
		BgmVolumePos = 2;
		SeVolumePos = 2;
		BgmOnFlg = true;
		SeOnFlg = true;

		np = 0;
		dorayaki = 0;
		job = JobId.PanYa;
		jobChangeCount = 0;
		rank = 1;
		maxRank = new int[jobNum];
		kyoukaPoint = 0;
		shouhinLevel = new int[DefineValues.PzlBlock.NormalBlockPatternNum];
		kyoukaKaisuu = new int[DefineValues.PzlBlock.NormalBlockPatternNum];
		// resetShouhin fills the two arrays just created, so it must run after they are allocated.
		resetShouhin();
		shikaku = new ShikakuData[ShikakuNum];
		for (int i = 0; i < ShikakuNum; i++)
		{
			shikaku[i] = new ShikakuData();
		}
		shikakuGetCount = 0;

		skillStock = new int[stockSkillNum];
		skillExStock = new int[stockSkillNum];
		skillRecoverEndTicks = new long[stockSkillNum];
		skillActiveRest = new float[stockSkillNum];

		bonusTimeEndTicks = 0;
		moukeBonusEndTicks = 0;

		rirekiCount = new BigInteger[(int)RirekiId.Num];
		playSecondsSum = 0;

		mokuhyoLv = tmpMokuhyoLv = 1;
		kariirezandaka = tmpKariirezandaka = 0;
		isPlayedEnding1 = false;
		isPlayedEnding2 = false;

		zukanJobFlag = new bool[jobNum];
		zukanBlockFlag = new ZukanBlockFlagData[jobNum];
		for (int i = 0; i < jobNum; i++)
		{
			zukanBlockFlag[i] = new ZukanBlockFlagData();
		}

		kakinItemUsedIds = new List<string>();

		tutoState = TutoState.None;
		stageUserData = new StageUserData();
		tengokuTimeRest = 0f;
		PassiveSkill = new PassiveSkillData();

		// These two lines run last because they index arrays that are allocated above. They mark
		// the starting job as seen and record its rank.
		maxRank[(int)job] = rank;
		zukanJobFlag[(int)job] = true;
	}

	public void SaveData(ByteStorage dst)
	{
		dst.Store(DataVersion);
		dst.Store(cloudUserId);
		dst.Store((int)localizeId);
		dst.Store(riyoukiyakuDouiFlg);
		dst.Store((int)tutorialFlagForSave);
		dst.Store(tipsChecked);
		dst.Store(isUnlockedShikaku);
		dst.Store(firstOkyakusamanoKoeFlag);
		dst.Store(BgmVolumePos);
		dst.Store(SeVolumePos);
		dst.Store(BgmOnFlg);
		dst.Store(SeOnFlg);

		// BigInteger values are written as decimal strings so that amounts of any size survive a
		// save.
		dst.Store(np.ToString());
		dst.Store(dorayaki);
		dst.Store((int)job);
		dst.Store(jobChangeCount);
		dst.Store(rank);
		dst.Store(maxRank);
		dst.Store(kyoukaPoint);
		dst.Store(shouhinLevel);
		dst.Store(kyoukaKaisuu);
		// Each qualification is written as its level and then its active flag, in index order,
		// matching the loop in LoadData.
		for (int i = 0; i < ShikakuNum; i++)
		{
			dst.Store(shikaku[i].Lv);
			dst.Store(shikaku[i].IsActive);
		}
		dst.Store(shikakuGetCount);

		dst.Store(skillStock);
		dst.Store(skillExStock);
		dst.Store(skillRecoverEndTicks);

		dst.Store(bonusTimeEndTicks);
		dst.Store(moukeBonusEndTicks);

		for (int i = 0; i < rirekiCount.Length; i++)
		{
			dst.Store(rirekiCount[i].ToString());
		}
		// The double is stored as its raw 64 bits, so it reads back exactly.
		dst.Store(BitConverter.DoubleToInt64Bits(playSecondsSum));

		dst.Store(mokuhyoLv);
		dst.Store(kariirezandaka.ToString());
		dst.Store(tmpMokuhyoLv);
		dst.Store(tmpKariirezandaka.ToString());
		dst.Store(isPlayedEnding1);
		dst.Store(isPlayedEnding2);

		dst.Store(zukanJobFlag);
		for (int i = 0; i < zukanBlockFlag.Length; i++)
		{
			dst.Store(zukanBlockFlag[i].BlockFlag);
		}

		// The count is written before the IDs so that LoadData knows how many strings to read.
		dst.Store(kakinItemUsedIds.Count);
		foreach (var id in kakinItemUsedIds)
		{
			dst.Store(id);
		}
	}

	/// <summary>
	/// SaveDataと同じ順で読む。壊れたデータは例外になり、GameDataInstanceが一つ前のデータに切り替える。
	/// </summary>
	public void LoadData(ByteStorage source, bool isParamSet)
	{
		// Resetting first sizes every array that the LoadXArray calls below rely on for their
		// lengths. It also empties the used-item list, so the IDs loaded at the end are not added
		// to old entries.
		InitData();

		int version = source.LoadInt();
		if (version != DataVersion)
		{
			throw new Exception("invalid data version:" + version);
		}
		cloudUserId = source.LoadString();
		localizeId = (LocalizeId)source.LoadInt();
		riyoukiyakuDouiFlg = source.LoadBool();
		tutorialFlagForSave = (TutorialFlagForSave)source.LoadInt();
		tipsChecked = source.LoadBoolArray(tipsChecked.Length);
		isUnlockedShikaku = source.LoadBool();
		firstOkyakusamanoKoeFlag = source.LoadBool();
		BgmVolumePos = source.LoadInt();
		SeVolumePos = source.LoadInt();
		BgmOnFlg = source.LoadBool();
		SeOnFlg = source.LoadBool();

		np = BigInteger.Parse(source.LoadString());
		dorayaki = source.LoadInt();
		job = (JobId)source.LoadInt();
		jobChangeCount = source.LoadInt();
		rank = source.LoadInt();
		maxRank = source.LoadIntArray(maxRank.Length);
		kyoukaPoint = source.LoadInt();
		shouhinLevel = source.LoadIntArray(shouhinLevel.Length);
		kyoukaKaisuu = source.LoadIntArray(kyoukaKaisuu.Length);
		for (int i = 0; i < ShikakuNum; i++)
		{
			shikaku[i].Lv = source.LoadInt();
			shikaku[i].IsActive = source.LoadBool();
		}
		shikakuGetCount = source.LoadInt();

		skillStock = source.LoadIntArray(skillStock.Length);
		skillExStock = source.LoadIntArray(skillExStock.Length);
		skillRecoverEndTicks = source.LoadLongArray(skillRecoverEndTicks.Length);

		bonusTimeEndTicks = source.LoadLong();
		moukeBonusEndTicks = source.LoadLong();

		for (int i = 0; i < rirekiCount.Length; i++)
		{
			rirekiCount[i] = BigInteger.Parse(source.LoadString());
		}
		// 前のセッションの秒数（PlayJikan、総プレイ時間にまだ足していない分）をここで一度だけ足す
		playSecondsSum = BitConverter.Int64BitsToDouble(source.LoadLong()) + (double)rirekiCount[(int)RirekiId.PlayJikan];
		// Zeroing the entry after adding it keeps those seconds from being counted a second time
		// on the next load.
		rirekiCount[(int)RirekiId.PlayJikan] = 0;

		mokuhyoLv = source.LoadInt();
		kariirezandaka = BigInteger.Parse(source.LoadString());
		tmpMokuhyoLv = source.LoadInt();
		tmpKariirezandaka = BigInteger.Parse(source.LoadString());
		isPlayedEnding1 = source.LoadBool();
		isPlayedEnding2 = source.LoadBool();

		zukanJobFlag = source.LoadBoolArray(zukanJobFlag.Length);
		for (int i = 0; i < zukanBlockFlag.Length; i++)
		{
			zukanBlockFlag[i].BlockFlag = source.LoadBoolArray(zukanBlockFlag[i].BlockFlag.Length);
		}

		int usedNum = source.LoadInt();
		for (int i = 0; i < usedNum; i++)
		{
			kakinItemUsedIds.Add(source.LoadString());
		}
	}

	public string GetCloudUserID()
	{
		return cloudUserId;
	}

	public void SetCloudUserID(string id)
	{
		cloudUserId = id;
	}

	#endregion

	#region システム

	public SystemScene SysScene
	{
		get
		{
			if (sysScene == null)
			{
				// If no object named SystemScene exists yet, sysScene stays null and the next read
				// searches again.
				refreshSystemScene();
			}
			return sysScene;
		}
	}

	/// <summary>
	/// 復元などでデータを読み直した後に、SystemSceneを探し直す
	/// </summary>
	public void refreshSystemScene()
	{
		GameObject go = GameObject.Find("SystemScene");
		sysScene = (go == null) ? null : go.GetComponent<SystemScene>();
	}

	public LocalizeId GetLocalizeId()
	{
		return localizeId;
	}

	public void SetLocaliseId(LocalizeId id)
	{
		localizeId = id;
	}

	/// <summary>
	/// シーン・プレハブ・オブジェクト名につく言語の後ろ（SystemScene.CommonLoadLocalizeFromResと同じ）
	/// </summary>
	public string GetLocalizeString()
	{
		switch (localizeId)
		{
			case LocalizeId.Cn:
				return "_cn";
			case LocalizeId.Zh:
				return "_zn";
		}
		// Default and Jp both fall through to this case.
		return "_jp";
	}

	/// <summary>
	/// マスターデータ（PreLoadData）の言語の後ろ。日本語は無し（GameDataLoaderと同じ）
	/// </summary>
	public string GetLocalizeStringForResource()
	{
		// Japanese master data files have no suffix. For example, Cn gives "_cn" and Jp gives an
		// empty string.
		if (localizeId == LocalizeId.Jp || localizeId == LocalizeId.Default)
		{
			return string.Empty;
		}
		return GetLocalizeString();
	}

	/// <summary>
	/// 言語ごとの配列の添字（Jp 0, Zh 1, Cn 2）
	/// </summary>
	public static int LocalizeIdToInt(LocalizeId id)
	{
		switch (id)
		{
			case LocalizeId.Zh:
				return 1;
			case LocalizeId.Cn:
				return 2;
		}
		// Default and Jp both map to index 0.
		return 0;
	}

	public bool GetRiyoukiyakuDouiFlg()
	{
		return riyoukiyakuDouiFlg;
	}

	public void SetRiyoukiyakuDouiFlgTrue()
	{
		riyoukiyakuDouiFlg = true;
	}

	public bool FirstOkyakusamanoKoeFlag
	{
		get { return firstOkyakusamanoKoeFlag; }
		set { firstOkyakusamanoKoeFlag = value; }
	}

	#endregion

	#region チュートリアル・Tips・解放

	public TutoState GetTutoState()
	{
		return tutoState;
	}

	public bool GetIsTutoState(TutoState s)
	{
		return tutoState == s;
	}

	public void SetTutoState(TutoState s)
	{
		tutoState = s;
	}

	public bool GetIsTutorial()
	{
		return tutoState != TutoState.None;
	}

	public TutorialFlagForSave GetTutorialFlagForSave()
	{
		return tutorialFlagForSave;
	}

	public void SetTutorialFlagForSave(TutorialFlagForSave f)
	{
		tutorialFlagForSave = f;
	}

	public bool GetIsTipsChecked(TipsId id)
	{
		return tipsChecked[(int)id];
	}

	public void SetTipsChecked(TipsId id, bool isChecked)
	{
		tipsChecked[(int)id] = isChecked;
	}

	public void DebugSetTipsAllLocked()
	{
		for (int i = 0; i < tipsChecked.Length; i++)
		{
			tipsChecked[i] = false;
		}
	}

	/// <summary>
	/// 商品強化は黒屋のチュートリアルの後、いきなり店じまいはチュートリアルを全部終えると使える
	/// </summary>
	public bool GetIsUnlocked(UnlockFunctionId id)
	{
		switch (id)
		{
			case UnlockFunctionId.ShouhinKyouka:
				// The comparison depends on the declared order of TutorialFlagForSave, so new
				// stages must be inserted in order.
				return tutorialFlagForSave >= TutorialFlagForSave.FinishedKuroya;
			case UnlockFunctionId.IkinariMisejimai:
				return tutorialFlagForSave >= TutorialFlagForSave.FinishedAll;
			case UnlockFunctionId.Shikaku:
				return isUnlockedShikaku;
		}
		return false;
	}

	public void SetUnlockedShikaku()
	{
		isUnlockedShikaku = true;
	}

	#endregion

	#region NP・ドラ・借入金

	public BigInteger Np
	{
		get { return np; }
	}

	/// <summary>
	/// 表示するNP
	/// </summary>
	public BigInteger DispNp
	{
		get { return np; }
	}

	/// <summary>
	/// 表示しきれない桁の数（ParamDigit.SetExNum）。表示は全桁なので0
	/// </summary>
	public int MassNp
	{
		get { return 0; }
	}

	public void AddNp(BigInteger n)
	{
		np += n;
	}

	/// <summary>
	/// 足りなければ何もせずfalse
	/// </summary>
	public bool SubNp(BigInteger n)
	{
		// The check comes before the subtraction, so NP never goes below 0 through this method.
		if (np < n)
		{
			return false;
		}
		np -= n;
		return true;
	}

	public int GetDorayakiNum()
	{
		return dorayaki;
	}

	public void AddDorayaki(int n)
	{
		dorayaki += n;
	}

	/// <summary>
	/// 足りなければ何もせずfalse
	/// </summary>
	public bool SubDorayaki(int n)
	{
		if (dorayaki < n)
		{
			return false;
		}
		dorayaki -= n;
		return true;
	}

	/// <summary>
	/// 資格を1つ取る（上げる）ドラのコスト。取った回数でShikakuCostSettingの行を選ぶ。
	/// isCostDownならパッシブスキルの値下げ(%)を引く
	/// </summary>
	public int GetDorayakiCost(bool isCostDown = false)
	{
		var list = SysScene.ShikakuCostSettingListProp;
		// After the last row the cost stops rising. For example, with 5 rows and 9 purchases, row
		// 4 is used.
		int no = Mathf.Min(shikakuGetCount, list.Data.Count - 1);
		int cost = list.GetData(no).Cost;
		if (isCostDown)
		{
			// The discount is truncated to an int. For example, a cost of 100 with a rate of 0.2
			// becomes 100 - 20 = 80.
			cost -= (int)(cost * AppHelper.PercentToRateDecimal(PassiveSkill.ShikakuCostDorayakiDown));
		}
		return cost;
	}

	/// <summary>
	/// 転職時にもらえるドラ（その職業の最後のランクで決まる）
	/// </summary>
	public int GetRewardDorayakiNum(JobId jobId, int lastRank)
	{
		var list = SysScene.DorayakiSettingListProp;
		// A rank above the table size uses the last row, and a negative rank uses row 0.
		int no = Mathf.Clamp(lastRank, 0, list.Data.Count - 1);
		int num = list.GetData(no).Num;
		// The bonus is added on top and truncated. For example, 30 with a rate of 0.5 gives 30 +
		// 15 = 45.
		return num + (int)(num * AppHelper.PercentToRateDecimal(PassiveSkill.DorayakiUp));
	}

	public BigInteger GetKariirezandaka()
	{
		return kariirezandaka;
	}

	/// <summary>
	/// 返済。CopyTmpToMokuhyoDataで確定する
	/// </summary>
	public void SubKariirezandaka(BigInteger n)
	{
		// Only the staged value changes, and it is floored at 0. The shown balance stays the same
		// until CopyTmpToMokuhyoData commits it.
		tmpKariirezandaka -= n;
		if (tmpKariirezandaka < 0)
		{
			tmpKariirezandaka = 0;
		}
	}

	public int GetMokuhyoLv()
	{
		return mokuhyoLv;
	}

	/// <summary>
	/// CopyTmpToMokuhyoDataで確定する
	/// </summary>
	public void SetMokuhyoLv(int lv)
	{
		tmpMokuhyoLv = lv;
	}

	public void InitMokuhyoLv()
	{
		// The level is reset before the balance is looked up, because SetMokuhyouZandaka reads the
		// table row for mokuhyoLv.
		mokuhyoLv = tmpMokuhyoLv = 1;
		SetMokuhyouZandaka();
	}

	public void CopyTmpToMokuhyoData()
	{
		// This commits both staged values at once, so a repayment and its level change become
		// visible together.
		mokuhyoLv = tmpMokuhyoLv;
		kariirezandaka = tmpKariirezandaka;
	}

	/// <summary>
	/// 今の目標レベルの残高を返済の対象にする
	/// </summary>
	public void SetMokuhyouZandaka()
	{
		var setting = SysScene.MokuhyoSettingListProp.GetData(mokuhyoLv);
		// Both the committed and the staged balances are set, so no pending repayment carries over
		// to the new level.
		kariirezandaka = tmpKariirezandaka = setting.Zandaka;
	}

	/// <summary>
	/// 転職先が解放される目標レベル（JobSetting.KaihouTiming と比べる）
	/// </summary>
	public int GetTenshokuKaihouLv()
	{
		return mokuhyoLv;
	}

	public bool GetIsPlayedEnding1()
	{
		return isPlayedEnding1;
	}

	public bool GetIsPlayedEnding2()
	{
		return isPlayedEnding2;
	}

	public void SetIsPlayedEnding1True()
	{
		isPlayedEnding1 = true;
	}

	public void SetIsPlayedEnding2True()
	{
		isPlayedEnding2 = true;
	}

	public void ResetIsPlayedEnding()
	{
		isPlayedEnding1 = false;
		isPlayedEnding2 = false;
	}

	#endregion

	#region 職業・ランク

	public JobId GetJob()
	{
		return job;
	}

	public int GetJobChangeCount()
	{
		return jobChangeCount;
	}

	/// <summary>
	/// 転職：お店はランク1、商品強化は最初から
	/// </summary>
	public void ChangeJob(JobId id)
	{
		SetJobForced(id);
		jobChangeCount++;
	}

	/// <summary>
	/// 回数を数えずに職業を変える（チュートリアルの黒屋）
	/// </summary>
	public void SetJobForced(JobId id)
	{
		job = id;
		// The new job starts at rank 1 with no points and fresh product levels. The job's number
		// is then stored in the Shokugyou history entry.
		rank = 1;
		kyoukaPoint = 0;
		resetShouhin();
		zukanJobFlag[(int)id] = true;
		rirekiCount[(int)RirekiId.Shokugyou] = (int)id;
		CheckUpdateMaxRankBonus();
	}

	public int Rank
	{
		get { return rank; }
		set { rank = value; }
	}

	public void RankUp(int n)
	{
		// The rank is capped at RankMax, then the job's best rank is updated.
		rank = Mathf.Min(rank + n, DefineValues.Status.RankMax);
		CheckUpdateMaxRankBonus();
	}

	public int GetMaxRank()
	{
		return GetMaxRank(job);
	}

	public int GetMaxRank(JobId id)
	{
		return maxRank[(int)id];
	}

	/// <summary>
	/// 今のランクが最大ランクを超えていたら最大ランクを更新する
	/// </summary>
	public void CheckUpdateMaxRankBonus()
	{
		if (maxRank[(int)job] < rank)
		{
			maxRank[(int)job] = rank;
		}
	}

	public RankSetting GetRankSetting()
	{
		return SysScene.RankSettingListProp[(int)job].GetData(rank);
	}

	/// <summary>
	/// 最大お店ランクの星の数（ランク50ごとに1つ、MaxRankBonusSettingの行数まで）
	/// </summary>
	public int GetMaxRankBonusStarNum(int jobId)
	{
		var setting = SysScene.MaxRankBonusSettingListProp.GetData(jobId);
		// Integer division counts whole steps. For example, a best rank of 120 gives 120 / 50 = 2
		// stars, limited to the number of bonus rows. A job with no settings row gets 0.
		int star = maxRank[jobId] / MaxRankBonusRankStep;
		return (setting == null) ? 0 : Mathf.Min(star, setting.rankBonus.Count);
	}

	/// <summary>
	/// その職業の最大お店ランクボーナスの倍率（星0なら1）
	/// </summary>
	public decimal GetMaxRankBonusRatioForDisplay(int jobId)
	{
		int star = GetMaxRankBonusStarNum(jobId);
		if (star == 0)
		{
			return 1m;
		}
		// Star n uses bonus row n - 1, so 1 star reads row 0.
		return SysScene.MaxRankBonusSettingListProp.GetData(jobId).GetRankBonus(star - 1);
	}

	/// <summary>
	/// 全職業の最大お店ランクボーナスを足した倍率（1 + 各職業の増える分）
	/// </summary>
	public decimal GetMaxRankBonusSumRatio()
	{
		decimal sum = 1m;
		for (int i = 0; i < maxRank.Length; i++)
		{
			// Only the part above 1 is added for each job. For example, ratios of 1.2 and 1.5 sum
			// to 1 + 0.2 + 0.5 = 1.7.
			sum += GetMaxRankBonusRatioForDisplay(i) - 1m;
		}
		return sum;
	}

	/// <summary>
	/// 全職業の星の合計（JobSetting.HitsuyouTotalSaidaiRankBonus と比べる）
	/// </summary>
	public int TotalMaxRankBonus
	{
		get
		{
			int total = 0;
			for (int i = 0; i < maxRank.Length; i++)
			{
				total += GetMaxRankBonusStarNum(i);
			}
			return total;
		}
	}

	/// <summary>
	/// まだ星が足りない職業のうち、一番近いものまでの星の数。無ければ-1
	/// </summary>
	public int GetStarsForNearestNextJob(JobSettingList jobSettingList)
	{
		int total = TotalMaxRankBonus;
		int result = -1;
		foreach (var setting in jobSettingList.Data)
		{
			// Jobs already reached give a rest of 0 or less and are skipped. For example, with 5
			// stars and needs of 3, 8 and 12, the result is 3.
			int rest = setting.HitsuyouTotalSaidaiRankBonus - total;
			if (rest > 0 && (result < 0 || rest < result))
			{
				result = rest;
			}
		}
		return result;
	}

	#endregion

	#region 商品強化

	private void resetShouhin()
	{
		for (int i = 0; i < shouhinLevel.Length; i++)
		{
			shouhinLevel[i] = 1;
			kyoukaKaisuu[i] = 0;
		}
	}

	public int GetKyoukaPoint()
	{
		return kyoukaPoint;
	}

	/// <summary>
	/// 最大ランクでは次のランクが無いので貯めない（ゲージが満ちずランクアップしない）
	/// </summary>
	public void AddKyoukaPoint(int n)
	{
		// At RankMax, 0 is added instead of n.
		kyoukaPoint += (rank < DefineValues.Status.RankMax) ? n : 0;
	}

	public void SubKyoukaPoint(int n)
	{
		// The result is floored at 0, so taking more points than are held leaves 0.
		kyoukaPoint = Mathf.Max(kyoukaPoint - n, 0);
	}

	public int GetShouhinLevel(PzlBlock.BlockColor color)
	{
		return shouhinLevel[(int)color];
	}

	public ShouhinUpgradeSetting GetshouhinSetting(PzlBlock.BlockColor color)
	{
		return SysScene.ShouhinUpgradeSettingsListProp[(int)job].GetData(shouhinLevel[(int)color]);
	}

	public void LevelUpShouhin(PzlBlock.BlockColor color)
	{
		shouhinLevel[(int)color] = Mathf.Min(shouhinLevel[(int)color] + 1, ShouhinLevelMax);
	}

	public bool GetIsUnlockedKyouka(int color)
	{
		return GetIsUnlocked(UnlockFunctionId.ShouhinKyouka);
	}

	/// <summary>
	/// 商品がレベルの上限まで強化されたか（強化回数は転職で戻る）
	/// </summary>
	public bool GetIsKyoukaKaisuuMax(int color)
	{
		// Levels start at 1, so reaching ShouhinLevelMax takes ShouhinLevelMax - 1 upgrades, which
		// is 99.
		return kyoukaKaisuu[color] >= ShouhinLevelMax - 1;
	}

	public void AddKyoukaKaisuu(int color)
	{
		kyoukaKaisuu[color]++;
	}

	#endregion

	#region 資格

	public int GetShikakuLevel(int id)
	{
		return shikaku[id].Lv;
	}

	public int GetShikakuLevel(ShikakuId id)
	{
		return GetShikakuLevel((int)id);
	}

	public void SetShikakuLevel(int id, int lv)
	{
		// The level is clamped between 0 and ShikakuLevelMax, and 0 counts as not owned.
		shikaku[id].Lv = Mathf.Clamp(lv, 0, DefineValues.Status.ShikakuLevelMax);
	}

	public bool GetIsOwningShikaku(int id)
	{
		return shikaku[id].Lv > 0;
	}

	public bool GetIsOwningShikaku(ShikakuId id)
	{
		return GetIsOwningShikaku((int)id);
	}

	public bool GetIsShikakuActive(int id)
	{
		return shikaku[id].IsActive;
	}

	public bool GetIsShikakuActive(ShikakuId id)
	{
		return GetIsShikakuActive((int)id);
	}

	public bool GetIsOwningAndActiveShikaku(ShikakuId id)
	{
		return GetIsOwningShikaku(id) && GetIsShikakuActive(id);
	}

	public void SetShikakuActive(ShikakuId id, bool isActive)
	{
		shikaku[(int)id].IsActive = isActive;
	}

	/// <summary>
	/// 資格を1つ上げる（初めてなら取って有効にする）。ShikakuLevelMaxより上には上げない。
	/// 課金アイテムでもドラでも、資格を上げるのはこれ一つ
	/// </summary>
	public void AddKakinShikakuLevel(ShikakuId id)
	{
		var data = shikaku[(int)id];
		if (data.Lv >= DefineValues.Status.ShikakuLevelMax)
		{
			return;
		}
		// A qualification is switched on only when it is first gained. Later level-ups leave the
		// player's active setting as it is.
		if (data.Lv == 0)
		{
			data.IsActive = true;
		}
		data.Lv++;
	}

	/// <summary>
	/// ドラで資格を取った（上げた）回数を数える。次のGetDorayakiCostが変わる
	/// </summary>
	public void AddShikakuGetCount()
	{
		shikakuGetCount++;
	}

	/// <summary>
	/// そのレベルの説明文（ShikakuSettingのParamData[レベル - 1].Text）
	/// </summary>
	public string GetShikakuTextAtLevel(ShikakuId id, int lv)
	{
		var setting = SysScene.ShikakuSettingListProp.GetData((int)id);
		// Level 0 or below reads entry 0, and a level past the list reads the last entry.
		int no = Mathf.Clamp(lv, 1, setting.ParamData.Count) - 1;
		return setting.ParamData[no].Text;
	}

	public void InitializePassiveSkill()
	{
		PassiveSkill = new PassiveSkillData();
	}

	/// <summary>
	/// 持っていて有効な資格から、パッシブスキルを作り直す。
	/// ShikakuSetting.Kouka が PassiveSkillData の項目名、そのレベルの GetParam(1) が値
	/// （配列の項目は GetParam(2) が添字、bool の項目は持っていればtrue）
	/// </summary>
	public void UpdatePassiveSkill()
	{
		// The passive values are rebuilt from scratch each time, so removing or disabling a
		// qualification drops its effect.
		InitializePassiveSkill();
		var list = SysScene.ShikakuSettingListProp;
		for (int i = 0; i < ShikakuNum; i++)
		{
			var setting = list.GetData(i);
			if (setting == null || string.IsNullOrEmpty(setting.Kouka) || !GetIsOwningShikaku(i) || !GetIsShikakuActive(i))
			{
				continue;
			}
			// GetField looks the field up by the Kouka text, so that text must exactly match a
			// public field name in PassiveSkillData.
			var field = typeof(PassiveSkillData).GetField(setting.Kouka);
			// The owner check above guarantees a level of at least 1, so the index is 0 or more.
			// Levels beyond the table reuse the last entry.
			var param = setting.ParamData[Mathf.Min(shikaku[i].Lv, setting.ParamData.Count) - 1];
			if (field.FieldType == typeof(bool))
			{
				field.SetValue(PassiveSkill, true);
			}
			else if (field.FieldType == typeof(decimal))
			{
				// Several qualifications with the same Kouka add their values together.
				field.SetValue(PassiveSkill, (decimal)field.GetValue(PassiveSkill) + param.GetParam(1));
			}
			else
			{
				((decimal[])field.GetValue(PassiveSkill))[(int)param.GetParam(2)] += param.GetParam(1);
			}
		}
	}

	/// <summary>
	/// 生産アップ(%)：基本と今の職業の分
	/// </summary>
	public decimal CurrentSeisanUpWithJobBonusPercent
	{
		get { return PassiveSkill.CurrentSeisanWithJobBonus(this); }
	}

	/// <summary>
	/// 重ねがけの段数の上限。倍率上限アップの資格があればそのレベル分増える
	/// </summary>
	public int GetKasanegakeRateElemMax()
	{
		int max = KasanegakeRateElemBase;
		if (GetIsOwningAndActiveShikaku(ShikakuId.BairitsuJougenAgeShi))
		{
			// For example, level 2 of this qualification raises the limit from 3 to 5.
			max += GetShikakuLevel(ShikakuId.BairitsuJougenAgeShi);
		}
		return max;
	}

	#endregion

	#region スキル

	private SkillSetting getSkillSetting(SkillId id)
	{
		return SysScene.SkillSettingListProp.GetData((int)id);
	}

	private int getSkillStockMax(SkillId id)
	{
		// A passive bonus stored as a decimal is truncated and added to the base stock maximum
		// from the settings.
		return getSkillSetting(id).StockMax + (int)PassiveSkill.AddSkillStockMax[(int)id];
	}

	private double getSkillRecoverSeconds(SkillId id)
	{
		// The recovery time shrinks by the charge rate. For example, 60 seconds with a rate of
		// 0.25 gives 45 seconds.
		return (double)(getSkillSetting(id).RecoverSeconds * (1m - AppHelper.PercentToRateDecimal(PassiveSkill.SkillChargeUp)));
	}

	public string GetSkillTextAtLevel(SkillId id, int lv)
	{
		// Skill texts come from qualifications numbered from 49 up, in the same order as SkillId.
		return GetShikakuTextAtLevel(ShikakuId.YobikomiJouzuShi + (int)id, lv);
	}

	public int GetSkillStock(SkillId id)
	{
		return skillStock[(int)id];
	}

	/// <summary>
	/// 購入などで増えた、上限を超えるストック
	/// </summary>
	public int GetSkillExStock(SkillId id)
	{
		return skillExStock[(int)id];
	}

	public bool GetActiveSkillFlagList(SkillId id)
	{
		return skillActiveRest[(int)id] > 0f;
	}

	/// <summary>
	/// 次のストック回復までの秒数
	/// </summary>
	public double GetSkillStockRecoverRest(SkillId id)
	{
		long end = skillRecoverEndTicks[(int)id];
		if (end == 0)
		{
			return 0;
		}
		// Ticks are converted to seconds and floored at 0 for a due time that has already passed
		// but not yet been processed.
		return Math.Max(0, (end - DateTime.UtcNow.Ticks) / (double)TimeSpan.TicksPerSecond);
	}

	/// <summary>
	/// 発動中の残り秒数
	/// </summary>
	public double GetSkillHatsudouJikan(SkillId id)
	{
		return skillActiveRest[(int)id];
	}

	/// <summary>
	/// ストックを1つ使って発動する（通常のストックから）。ストックが無ければ何もしない
	/// </summary>
	public void UseSkill(SkillId id)
	{
		int i = (int)id;
		// Normal stock is used before extra stock, so purchased extra stock lasts longest.
		if (skillStock[i] > 0)
		{
			skillStock[i]--;
		}
		else if (skillExStock[i] > 0)
		{
			skillExStock[i]--;
		}
		else
		{
			return;
		}
		decimal sec = getSkillSetting(id).HatsudouSeconds;
		// The duration grows by the skill's length rate. For example, 10 seconds with a rate of
		// 0.5 gives 15 seconds.
		skillActiveRest[i] = (float)(sec + sec * AppHelper.PercentToRateDecimal(PassiveSkill.SkillLengthUp[i]));
	}

	public void RecoverSkillStock(SkillId id)
	{
		skillStock[(int)id] = getSkillStockMax(id);
		// At the maximum stock no recovery is pending, so the due time is cleared.
		skillRecoverEndTicks[(int)id] = 0;
	}

	/// <summary>
	/// 毎フレーム（SystemScene）。上限までストックを時間で回復する
	/// </summary>
	public void UpdateSkillStockRecover()
	{
		// It returns early while master data is not available, for example before SystemScene
		// exists.
		if (SysScene == null || SysScene.SkillSettingListProp == null)
		{
			return;
		}
		long now = DateTime.UtcNow.Ticks;
		for (int i = 0; i < skillStock.Length; i++)
		{
			var id = (SkillId)i;
			int max = getSkillStockMax(id);
			if (skillStock[i] >= max)
			{
				// A full stock clears the timer, so recovery starts afresh once a stock is used.
				skillRecoverEndTicks[i] = 0;
				continue;
			}
			long span = (long)(getSkillRecoverSeconds(id) * TimeSpan.TicksPerSecond);
			if (skillRecoverEndTicks[i] == 0)
			{
				skillRecoverEndTicks[i] = now + span;
			}
			// Several stocks can be granted at once after a long pause. For example, with max 3,
			// stock 1, a 10-second span, a due time of 100 and now at 125, the stock goes to 2
			// with the next due time at 110, then to 3 and the timer clears.
			while (skillStock[i] < max && skillRecoverEndTicks[i] <= now)
			{
				skillStock[i]++;
				skillRecoverEndTicks[i] = (skillStock[i] < max) ? skillRecoverEndTicks[i] + span : 0;
			}
		}
	}

	/// <summary>
	/// 毎フレーム（ゲームがポーズ中でない時）。発動中の時間を減らす
	/// </summary>
	public void UpdateSkillActive()
	{
		for (int i = 0; i < skillActiveRest.Length; i++)
		{
			// This uses frame time, so active time does not run down while frames are not running.
			skillActiveRest[i] = Mathf.Max(skillActiveRest[i] - Time.deltaTime, 0f);
		}
	}

	public float GetTengokuTimeRest()
	{
		return tengokuTimeRest;
	}

	public void UpdateTengokuTime()
	{
		tengokuTimeRest = Mathf.Max(tengokuTimeRest - Time.deltaTime, 0f);
	}

	#endregion

	#region ボーナスタイム

	public void StartBonusTime()
	{
		// Starting again while a bonus is running resets the end to one hour from now rather than
		// extending it.
		bonusTimeEndTicks = DateTime.UtcNow.AddSeconds(BonusTimeSeconds).Ticks;
	}

	/// <summary>
	/// 課金の収入ボーナス（１時間）
	/// </summary>
	public void StartMoukeBonusKakin()
	{
		moukeBonusEndTicks = DateTime.UtcNow.AddSeconds(BonusTimeSeconds).Ticks;
	}

	/// <summary>
	/// 毎フレーム（SystemScene）。終わったボーナスを消す
	/// </summary>
	public void UpdateBonusTime()
	{
		long now = DateTime.UtcNow.Ticks;
		if (bonusTimeEndTicks != 0 && bonusTimeEndTicks <= now)
		{
			bonusTimeEndTicks = 0;
		}
		if (moukeBonusEndTicks != 0 && moukeBonusEndTicks <= now)
		{
			moukeBonusEndTicks = 0;
		}
	}

	/// <summary>
	/// サスペンド復帰時。止まっていた間の時間で終わったボーナスを消し、ストックを回復する
	/// </summary>
	public void AdjustBonusTime()
	{
		// Both calls use the current UTC time, so time spent suspended counts toward ending
		// bonuses and recovering stock.
		UpdateBonusTime();
		UpdateSkillStockRecover();
	}

	public void DebugJikankeiBonusReset()
	{
		bonusTimeEndTicks = 0;
		moukeBonusEndTicks = 0;
	}

	#endregion

	#region ステージ

	public StageUserData GetStageUserData()
	{
		return stageUserData;
	}

	public void ResetStageUserData()
	{
		stageUserData = new StageUserData();
	}

	public int GetStageGuestCount()
	{
		return stageUserData.GuestNum;
	}

	public void SetGuestCount(int n)
	{
		stageUserData.GuestNum = n;
	}

	#endregion

	#region 履歴・図鑑

	public BigInteger GetRirekiCount(RirekiId id)
	{
		return rirekiCount[(int)id];
	}

	public string GetRirekiCountString(RirekiId id)
	{
		// "N0" formats the number with group separators and no decimals.
		return rirekiCount[(int)id].ToString("N0");
	}

	public void SetRirekiCount(RirekiId id, BigInteger n)
	{
		rirekiCount[(int)id] = n;
	}

	public void SetRirekiCountIfMax(RirekiId id, BigInteger n)
	{
		if (rirekiCount[(int)id] < n)
		{
			rirekiCount[(int)id] = n;
		}
	}

	public void AddRirekiCount(RirekiId id, BigInteger n)
	{
		rirekiCount[(int)id] += n;
	}

	/// <summary>
	/// 今のセッションの秒数を足す。PlayJikanはまだ足していない秒数なので0に戻す
	/// </summary>
	public void AddPlaySecondsSum(float seconds)
	{
		playSecondsSum += seconds;
		// The PlayJikan entry is cleared because these seconds are now part of the total.
		rirekiCount[(int)RirekiId.PlayJikan] = 0;
	}

	/// <summary>
	/// 総プレイ時間 時:分:秒
	/// </summary>
	public string GetPlaySecondsSumString()
	{
		long sec = (long)playSecondsSum;
		// For example, 3725 seconds gives "1:02:05".
		return string.Format("{0}:{1:00}:{2:00}", sec / 3600, sec / 60 % 60, sec % 60);
	}

	public bool GetZukanJobFlag(int jobId)
	{
		return zukanJobFlag[jobId];
	}

	public bool[] GetZukanBlockFlag(JobId jobId)
	{
		return zukanBlockFlag[(int)jobId].BlockFlag;
	}

	/// <summary>
	/// その職業の商品（0〜ProductKindNum - 1）を作ったことを記録する
	/// </summary>
	public void SetZukanBlockFlag(JobId jobId, int no)
	{
		zukanBlockFlag[(int)jobId].BlockFlag[no] = true;
	}

	#endregion

	#region 課金アイテム

	/// <summary>
	/// 使用済み、または登録されていないIDならtrue
	/// </summary>
	public bool GetIsKakinItemUsedFlag(string itemId)
	{
		var list = (SysScene == null) ? null : SysScene.KakinItemSettingListProp;
		// An ID missing from the item table counts as used, so it is never applied. This check is
		// skipped when the table cannot be reached.
		if (list != null && !list.GetIsContainsItemId(itemId))
		{
			return true;
		}
		return kakinItemUsedIds.Contains(itemId);
	}

	public void SetKakinItemUsedFlag(string itemId)
	{
		// The Contains check keeps IDs unique, so the saved count matches the number of distinct
		// items.
		if (!kakinItemUsedIds.Contains(itemId))
		{
			kakinItemUsedIds.Add(itemId);
		}
	}

	public void DebugSetFlagKakinItemFalse()
	{
		kakinItemUsedIds.Clear();
	}

	#endregion
}
