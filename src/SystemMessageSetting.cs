
/// <summary>
/// システムメッセージ
/// </summary>
[System.Serializable]
public class SystemMessageSetting
{
    /// <summary>
    /// SystemMessageSettingList.GetData matches on this; -1 is the unset default.
    /// </summary>
    public int Id = -1;
    public string Text = string.Empty;
}
