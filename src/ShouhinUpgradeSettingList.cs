using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 商品強化の設定（職業別、レベルごとに1行）
/// </summary>
public class ShouhinUpgradeSettingList : ScriptableObject
{
    public List<ShouhinUpgradeSetting> Data = new List<ShouhinUpgradeSetting>();


    /// <summary>
    /// Returns the row of that level, or null when the table has no such level.
    /// </summary>
    public ShouhinUpgradeSetting GetData(int lv)
    {
        return Data.Find(d => d.Lv == lv);
    }
}
