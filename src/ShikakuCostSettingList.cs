/*
 * Holds, as an asset, one cost row per count of qualifications taken with ドラ; GetData indexes Data
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 資格を取るドラのコスト（ドラで資格を取った回数ごとに1行、[回数]）
/// </summary>
public class ShikakuCostSettingList : ScriptableObject
{
    public List<ShikakuCostSetting> Data = new List<ShikakuCostSetting>();


    public ShikakuCostSetting GetData(int no)
    {
        return Data[no];
    }
}
