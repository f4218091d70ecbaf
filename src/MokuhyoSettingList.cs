using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 目標（目標レベルごとに1行）
/// </summary>
public class MokuhyoSettingList : ScriptableObject
{
    public List<MokuhyoSetting> Data = new List<MokuhyoSetting>();


    /// <summary>
    /// Returns the row of that level, or null when the table has no such level.
    /// </summary>
    public MokuhyoSetting GetData(int lv)
    {
        return Data.Find(d => d.Lv == lv);
    }
}
