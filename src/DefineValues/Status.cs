namespace DefineValues
{
	/// <summary>
	/// ゲームの状態に関する定数。
	/// </summary>
	public static class Status
	{
		/// <summary>職業の数 (UserData.JobId, the job sprite sheets resource_003_2_0..24 and the per-job tables _job001.._job025).</summary>
		public const int JobNum = 25;

		/// <summary>お店ランクの上限. The max-rank bonuses come at ranks 50 and 100 (StatusManager.RankUp).</summary>
		public const int RankMax = 100;

		/// <summary>スキルの数: the 4 skills with stock and use buttons (SkillId 0..3, shikaku 49..52) plus one more.</summary>
		public const int SkillNum = 5;

		/// <summary>転職できるお店ランク.</summary>
		public const int TenshokuKanouLevel = 10;

		/// <summary>職業ごとの商品の種類数 (the 10 zukan pieces block00..block09 of a job).</summary>
		public const int ProductKindNum = 10;

		/// <summary>
		/// 背景（お店）が変わるランク間隔: the shop encyclopedia's grades 1~4, 5~9 … 50~, so grade =
		/// rank / 5, up to 10.
		/// </summary>
		public const int BgChangeRank = 5;

		/// <summary>資格レベルの上限 (the 5 stars of a shikaku).</summary>
		public const int ShikakuLevelMax = 5;
	}
}
