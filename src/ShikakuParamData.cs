using System.Collections.Generic;


/// <summary>
/// 資格の1レベル分のパラメータ
/// </summary>
[System.Serializable]
public class ShikakuParamData
{
    // そのレベルの説明文
    public string Text = string.Empty;
    public List<decimal> Param = new List<decimal>();


    /// <summary>
    /// Parameter numbers count from 1: GetParam(1) is Param[0].
    /// </summary>
    public decimal GetParam(int no)
    {
        return Param[no - 1];
    }
}
