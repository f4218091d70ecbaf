
/// <summary>
/// 履歴書の項目
/// </summary>
[System.Serializable]
public class RirekishoSetting
{
    public string Name = string.Empty;
}
