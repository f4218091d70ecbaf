using UnityEngine;

namespace DefineValues
{
	/// <summary>
	/// パズルブロックの定数。
	/// </summary>
	public static class PzlBlock
	{
		/// <summary>
		/// 注文数の吹き出しの数字オブジェクト数: the 10 digit slots of ParamDigitSsae (digitMax) and
		/// the 2 commas after them (message_num_0_Control (1) .. (12)).
		/// </summary>
		public const int OrderNumDigitNum = 12;

		/// <summary>通常ブロックの種類数 (Normal1..Normal5, one per BlockColor Red..Purple).</summary>
		public const int NormalBlockPatternNum = 5;

		/// <summary>ブロックの間隔.</summary>
		private const float blockPitch = 88f;

		/// <summary>盤面の列数. The columns are centred on x = 0.</summary>
		private const int columnNum = 7;

		/// <summary>一番上の段の y.</summary>
		private const float topY = 100f;

		/// <summary>
		/// 盤面 (x, y) のブロックの初期 localPosition. x counts columns from the left, y rows from
		/// the top (a falling block goes to a larger y), so y decreases by one pitch per row.
		/// </summary>
		public static Vector3 GetDefaultPzlBlockPos(int x, int y)
		{
			float left = -blockPitch * (columnNum - 1) / 2f;
			return new Vector3(left + blockPitch * x, topY - blockPitch * y, 0f);
		}
	}
}
