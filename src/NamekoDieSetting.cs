using System.Collections.Generic;


/// <summary>
/// なめこの種類ごとの設定
/// </summary>
[System.Serializable]
public class NamekoDieSetting
{
    // アイコン番号
    public int No;
    // [0] 枯れるまでのターン数
    public List<int> ParamData = new List<int>();
}
