/*
 * Holds every qualification setting as an asset, looked up by id as a list index.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 資格の設定（ShikakuId順）
/// </summary>
public class ShikakuSettingList : ScriptableObject
{
    public List<ShikakuSetting> Data = new List<ShikakuSetting>();


    public ShikakuSetting GetData(int id)
    {
        // Ids below 0 or past the end give null rather than throwing.
        if (id < 0 || id >= Data.Count)
        {
            return null;
        }
        return Data[id];
    }
}
