/*
 * Job entries kept in a ScriptableObject list and looked up by job enum. Each entry parses its
 * comma-separated Tokusei text into a required total rank bonus number.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class JobSettingList : ScriptableObject
{
    public List<JobSetting> Data = new List<JobSetting>();

    public JobSetting GetData(UserData.JobId id)
    {
        // The enum's integer value is used as the list index, not the Id field, so Data must be
        // ordered by enum value.
        return Data[(int)id];
    }
}

[System.Serializable]
public class JobSetting
{
    public int Id = -1;
    public string Name = string.Empty;
    public string Tokusei = "1,0";
    public string Text = string.Empty;

    public int KaihouTiming;

    public int HitsuyouTotalSaidaiRankBonus;

    public void SetupTokuseiString()
    {
        try
        {
            // The pieces are trimmed before parsing, so " 3 , 7 " yields 7 from the second
            // element, and a single "5" yields 5.
            string[] tokusei = Tokusei.Split (',').Select((s) => s.Trim()).ToArray();
            if (tokusei.Length >= 2)
            {
                HitsuyouTotalSaidaiRankBonus = int.Parse (tokusei [1]);
            }
            else if (tokusei.Length == 1)
            {
                HitsuyouTotalSaidaiRankBonus = int.Parse (tokusei [0]);
            }
            else
            {
                HitsuyouTotalSaidaiRankBonus = 0;
                return;
            }
        }
        catch (Exception e)
        {
            // A non-numeric piece or a null Tokusei lands here, is logged, and the bonus falls
            // back to 0.
            Debug.LogWarning(e.Message);
            HitsuyouTotalSaidaiRankBonus = 0;
        }
    }
}
