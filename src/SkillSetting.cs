
/// <summary>
/// スキルの設定
/// </summary>
[System.Serializable]
public class SkillSetting
{
    public string Name = string.Empty;
    // ストックの上限
    public int StockMax;
    // ストック1つの回復秒数
    public decimal RecoverSeconds;
    // 発動している秒数
    public decimal HatsudouSeconds;
}
