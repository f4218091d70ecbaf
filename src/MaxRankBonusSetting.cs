/*
 * Per-job rank bonus lists stored as strings in a ScriptableObject and read back as decimals by
 * position.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MaxRankBonusSettingList : ScriptableObject
{
	public List<MaxRankBonusSetting> Data = new List<MaxRankBonusSetting>();

	public MaxRankBonusSetting GetData(int jobId)
	{
		// Ids past the end return null; negative ids still throw.
		if (jobId >= Data.Count)
		{
			return null;
		}
		return Data[jobId];
	}
}

[Serializable]
public class MaxRankBonusSetting
{
	public int JobId = -1;
    public List<string> rankBonus = new List<string>();

    public decimal GetRankBonus(int i)
    {
        // An out-of-range index or an unparsable string throws.
        return decimal.Parse(rankBonus[i]);
    }
}
