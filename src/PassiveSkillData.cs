/*
 * Stores passive bonus values as public fields, with scalars defaulting to zero or false and
 * fixed-length arrays allocated up front. CurrentSeisanWithJobBonus combines the general
 * production bonus SeisanUp with the per-job entry chosen by the user's current job.
 */
using UnityEngine;

public class PassiveSkillData {
	public decimal HoushuuUp = 0;	// 報酬金アップ
	public decimal HoushuuUpRare = 0;	// レア品報酬金アップ
	public decimal HoushuuUpGold = 0;	// 金品報酬金アップ
	public decimal HoushuuUpMovie = 0;  // 動画視聴時の報酬金増加
	public decimal HoushuuUpKasanegakeRate = 0; // 重ね掛け報酬金のアップ
	public bool SelectableJob3 = false;	// 第3特技使用可能
	public decimal ShutsugenUpRare = 0;	// レア品出現率アップ
	public decimal ShutsugenUpGold = 0;	// 金品出現率アップ
	public decimal SeisanUp = 0;	// 消しカスの量が増えます。抹茶パフェが食べるだけでめっちゃ増えます
	public decimal SeisanUpRed = 0;		// 消しカスのうち、赤色の量が増えます。おいもチップスが食べるだけでめっちゃ増えます
	public decimal SeisanUpBlue = 0;	// 消しカスのうち、青色の量が増えます。カニカマサラダサンドが食べるだけでめっちゃ増えます
	public decimal SeisanUpYellow = 0;	// 消しカスのうち、黄色の量が増えます。スライスチーズパンが食べるだけでめっちゃ増えます
	public decimal SeisanUpGreen = 0;	// 消しカスのうち、緑色の量が増えます。おにぎりくんが食べるだけでめっちゃ増えます
	public decimal SeisanUpPurple = 0;	// 消しカスのうち、紫色の量が増えます。かぼちゃパイが食べるだけでめっちゃ増えます
	public decimal YoukyuuShouhinShutsugenUp = 0;	// ごくまれに洋菓子が見つかるようになる
	public decimal AkaYoukyuuShouhinShutsugenUp = 0;	// ごくまれに赤イチゴショートケーキが見つかるようになる
	public decimal AoYoukyuuShouhinShutsugenUp = 0;    // ごくまれに青カンロキャンディが見つかるようになる
	/// <summary>
	/// No initializer here, but decimal fields still start at 0 like the others.
	/// </summary>
	public decimal KiYoukyuuShouhinShutsugenUp;	// ごくまれに黄小梅杏ドーナツ が見つかるようになる
	public decimal MidoriYoukyuuShouhinShutsugenUp;	// ごくまれに緑ミガキュウチョコ が見つかるようになる
	public decimal MurasakiYoukyuuShouhinShutsugenUp;	// ごくまれに紫双子葡萄マカロン が見つかるようになる
	public decimal YoukyuuShouhinDown = 0;	// おやつを作る枠が5個以上になります。
	public decimal OugonYoukyuuShouhinDown = 0;	// おやつを作る枠が7個以上になります。
	public decimal ShouhinUpgradeCostDown = 0;	// おやつ枠追加時のMP使用開始タイミングが早くなります。効果が高い
	public decimal GuestLifespanUp = 0;  // お客さん報ファーゲームの滞在時間が伸びます。効果低い
	public decimal SkillChargeUp = 0;	// 第一特技、第二特技が使いやすくなります。とても効果低い
	public bool AffectedBlockRate_x4Rocket = false;	// タテ２こ大砲が散らばる大砲に影響を受けるようになります。
	public bool AffectedBlockRate_x4Bomb = false;	// まるっと大砲が散らばる大砲に影響を受けるようになります。
	public bool AffectedBlockRate_x4Star = false;   // まるっと大砲が散らばる大砲に影響を受けるようになります。
	public decimal KasanegakeRateMax = 0;	// 消しカス爆弾１回分の所持倍率の最大値アップ
	public decimal SelectableShikakuNum;	// 所持できる資格能力数が増え、更に、今後レベル継承ができない資格能力のレベルを残したまま、MAX以上にレベルアップすることができます。
	public decimal ShikakuCostDorayakiDown;	// 資格能力(時空の鏡、おかわり回数、ねらいうちで威力アップの資格能力)の解放コストを下げます。
	/// <summary>
	/// These three arrays have four slots each, and unset entries stay 0.
	/// </summary>
	public decimal[] AddSkillStockAtErase = new decimal[4];
	public decimal[] AddSkillStockMax = new decimal[4];
	public decimal[] SkillLengthUp = new decimal[4];
	/// <summary>
	/// Sized by the job count; SeisanUpAtJob below is indexed by the int value of
	/// UserData.GetJob().
	/// </summary>
	public decimal[] HoushuuUpAtJob = new decimal[DefineValues.Status.JobNum];
	public decimal[] SeisanUpAtJob = new decimal[DefineValues.Status.JobNum];
	public decimal DorayakiUp = 0;	// スキル経験値アップ


	/// <summary>
	/// Returns SeisanUp plus the current job's SeisanUpAtJob entry; for example SeisanUp 0.2 with
	/// job 1 and SeisanUpAtJob[1] 0.1 gives 0.3. Without a user the result is SeisanUp alone.
	/// </summary>
	public decimal CurrentSeisanWithJobBonus( UserData ud ) {
		decimal seisan = 0;
		seisan += this.SeisanUp;
		if( ud == null ) {
			return seisan;
		}

		int job = (int)ud.GetJob();
		// A null array or a job outside 0..Length-1 skips the job bonus instead of throwing, so
		// only SeisanUp is returned.
		if( this.SeisanUpAtJob == null || job < 0 || job >= this.SeisanUpAtJob.Length ) {
			return seisan;
		}
		seisan += this.SeisanUpAtJob[ job ];

		return seisan;
	}
}
