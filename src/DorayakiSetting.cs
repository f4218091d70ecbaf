
/// <summary>
/// 転職時にもらえるドラ
/// </summary>
[System.Serializable]
public class DorayakiSetting
{
    public int Num;
}
