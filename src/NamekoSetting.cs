using System.Collections.Generic;


/// <summary>
/// 何匹目かのお客さんの、レアリティ別データ
/// </summary>
[System.Serializable]
public class NamekoSetting
{
    // GuestOrderManager.NamekoRarity順（Normal, Rare1, Rare2, Gold）
    public List<NamekoData> NamekoDataList = new List<NamekoData>();
}
