
/// <summary>
/// 資格を取るドラのコスト
/// </summary>
[System.Serializable]
public class ShikakuCostSetting
{
    public int Cost;
}
