using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// お店ランクの設定（職業別、ランクごとに1行）
/// </summary>
public class RankSettingList : ScriptableObject
{
    public List<RankSetting> Data = new List<RankSetting>();


    /// <summary>
    /// Returns the row of that rank, or null when the table has no such rank.
    /// </summary>
    public RankSetting GetData(int rank)
    {
        return Data.Find(d => d.Rank == rank);
    }
}
