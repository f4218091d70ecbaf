/*
 * Holds skill settings in a list that is looked up by skill number used directly as the index.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// スキルの設定（SkillId順）
/// </summary>
public class SkillSettingList : ScriptableObject
{
    public List<SkillSetting> Data = new List<SkillSetting>();


    public SkillSetting GetData(int id)
    {
        return Data[id];
    }
}
