
/// <summary>
/// 目標
/// </summary>
[System.Serializable]
public class MokuhyoSetting
{
    public int Lv;
    // 返済する残高（NP）
    public long Zandaka;
}
