using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// システムメッセージ（メッセージ番号ごとに1行）
/// </summary>
public class SystemMessageSettingList : ScriptableObject
{
    public List<SystemMessageSetting> Data = new List<SystemMessageSetting>();


    /// <summary>
    /// Returns the message with that number, or null when there is none.
    /// </summary>
    public SystemMessageSetting GetData(int id)
    {
        return Data.Find(d => d.Id == id);
    }
}
