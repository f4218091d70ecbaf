/*
 * ScriptableObject table of DorayakiSetting rows; GetData returns Data[rank], so an out-of-range
 * rank throws.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 転職時にもらえるドラ（その職業の最後のお店ランクごとに1行、[ランク]）
/// </summary>
public class DorayakiSettingList : ScriptableObject
{
    public List<DorayakiSetting> Data = new List<DorayakiSetting>();


    public DorayakiSetting GetData(int rank)
    {
        return Data[rank];
    }
}
