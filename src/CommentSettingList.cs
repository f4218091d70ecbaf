/*
 * Asset that stores customer comment lists in a plain list, where a lookup by position returns
 * null for any index outside the list.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 注文タブの、お客さんの発言
/// </summary>
public class CommentSettingList : ScriptableObject
{
    public List<CommentSetting> Data = new List<CommentSetting>();


    /// <summary>
    /// Looks up by list position and not by each entry's JobId field; for example, with two entries
    /// a jobId of 3 returns null, and so does -1.
    /// </summary>
    public CommentSetting GetData(int jobId)
    {
        if (jobId < 0)
        {
            return null;
        }
        if (jobId >= Data.Count)
        {
            return null;
        }

        return Data[jobId];
    }
}


/// <summary>
/// 注文タブの、お客さんの発言
/// </summary>
[System.Serializable]
public class CommentSetting
{
    /// <summary>
    /// Stays -1 unless set in the asset, and GetData never reads it.
    /// </summary>
    public int JobId = -1;
    public List<string> CommentList = new List<string>();
}
