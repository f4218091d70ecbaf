using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// お客さん（なめこ）の設定。その日の何匹目かごとに1行
/// </summary>
public class NamekoSettingList : ScriptableObject
{
    public List<NamekoSetting> Data = new List<NamekoSetting>();


    /// <summary>
    /// Customers past the last row use the last row, so no (Data.Count included) is accepted.
    /// </summary>
    public NamekoSetting GetData(int no)
    {
        if (no >= Data.Count)
        {
            no = Data.Count - 1;
        }
        return Data[no];
    }
}
