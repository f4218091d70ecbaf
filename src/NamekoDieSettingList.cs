/*
 * GetData indexes Data by kind without clamping. A kind out of range throws
 * ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// なめこの種類ごとの設定（GuestOrderManager.NamekoKind順）
/// </summary>
public class NamekoDieSettingList : ScriptableObject
{
    public List<NamekoDieSetting> Data = new List<NamekoDieSetting>();


    public NamekoDieSetting GetData(int kind)
    {
        return Data[kind];
    }
}
