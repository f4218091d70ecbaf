/*
 * Holds one serializable row of a shop rank's tuning: block pattern spawn rates, three multipliers
 * and the NP cost of the next rank.
 */
using System.Collections.Generic;


/// <summary>
/// お店ランクの設定
/// </summary>
[System.Serializable]
public class RankSetting
{
    /// <summary>
    /// RankSettingList.GetData returns the first row whose Rank matches, so a duplicate rank hides
    /// its later rows.
    /// </summary>
    public int Rank;
    // ブロックパターンの出現率（%、BlockPattern順）
    public List<int> BlockShutugenDataList = new List<int>();
    // 要求数の倍率
    public decimal YoukyuuBairitsu = 1m;
    // 報酬の倍率
    public decimal RewardRate = 1m;
    // セイサンスウの倍率
    public decimal SeisanRate = 1m;
    // 次のランクへの必要NP
    public long CostToNext;
}
