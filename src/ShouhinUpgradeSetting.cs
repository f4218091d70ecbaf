
/// <summary>
/// 商品強化の設定
/// </summary>
[System.Serializable]
public class ShouhinUpgradeSetting
{
    public int Lv;
    // 次のレベルへの必要NP
    public int CostToNext;
}
