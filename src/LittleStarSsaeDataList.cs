/*
 * Pairs an integer invokeStarCount with a list of LittleStarSsaeData entries.
 */
using System.Collections.Generic;

public class LittleStarSsaeDataList
{
	public int invokeStarCount;

	public List<LittleStarSsaeData> LssdList = new List<LittleStarSsaeData>();
}
