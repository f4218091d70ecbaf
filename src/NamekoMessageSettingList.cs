/*
 * Unlike NamekoSettingList.GetData, GetData does not clamp, so a no past the end throws.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// お客様の声のメッセージ
/// </summary>
public class NamekoMessageSettingList : ScriptableObject
{
    public List<NamekoMessageItem> Data = new List<NamekoMessageItem>();


    public NamekoMessageItem GetData(int no)
    {
        return Data[no];
    }
}
