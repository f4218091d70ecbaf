/*
 * Holds the résumé items as a ScriptableObject asset; an id is read as the index into Data.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 履歴書の項目（RirekiId順）
/// </summary>
public class RirekishoSettingList : ScriptableObject
{
    public List<RirekishoSetting> Data = new List<RirekishoSetting>();


    public RirekishoSetting GetData(int id)
    {
        return Data[id];
    }
}
