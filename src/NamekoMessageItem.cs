
/// <summary>
/// お客様の声のメッセージ1件（2行）
/// </summary>
[System.Serializable]
public class NamekoMessageItem
{
    /// <summary>
    /// Starts as empty rather than null, so an unset line can be shown as it is.
    /// </summary>
    public string MessageLine1 = string.Empty;
    public string MessageLine2 = string.Empty;
}
