
/// <summary>
/// お客さん1レアリティ分のデータ
/// </summary>
[System.Serializable]
public class NamekoData
{
    // 出現率（1024分率）
    public int Rate;
    // 要求数
    public long OrderNum;
    // 報酬
    public int Reward;
}
