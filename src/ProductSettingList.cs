/*
 * Keeps product entries in a ScriptableObject asset and looks them up either by level or by job
 * and product index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProductSettingList : ScriptableObject {
    [SerializeField]
    public List<ProductSetting> Data = new List<ProductSetting>();

    /// <summary>
    /// Levels below TenshokuKanouLevel all share entry 0; level L otherwise maps to Data[L -
    /// TenshokuKanouLevel], and past the end null is returned.
    /// </summary>
    public ProductSetting GetData(int no)
    {
        // 転職可能レベル未満の場合
        if(no < DefineValues.Status.TenshokuKanouLevel)
        {
            return this.Data[0];
        }
        if(no >= this.Data.Count + DefineValues.Status.TenshokuKanouLevel)
        {
            return null;
        }
        return this.Data[no - DefineValues.Status.TenshokuKanouLevel];
    }

    public ProductSetting GetData(UserData.JobId jobId, int productNo)
    {
        // Entries are grouped by job: with 3 kinds per job, job 2 product 1 is index 7. An index
        // out of range makes the List indexer throw.
        int dataNo = (int)jobId * DefineValues.Status.ProductKindNum + productNo;
        return this.Data[dataNo];
    }
}

[System.Serializable]
public class ProductSetting
{
    //キノコ取りとかの、職業無しを含めた通し番号。
    public int ProductNo;
    public int No = -1;
    public string Name = string.Empty;
    public string Text = string.Empty;
}
