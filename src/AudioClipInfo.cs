using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 重ねて鳴らす SE の情報: the clip, its volume cap, the free entries (keyed by SEInfo.index) and
/// the entries playing now. AppAudioMasterComponent.PlayJumpSE moves an entry from stockList to
/// playingList.
/// </summary>
public class AudioClipInfo
{
	public AudioClip clip;
	public float initVolume;
	public SortedList<int, SEInfo> stockList = new SortedList<int, SEInfo>();
	public List<SEInfo> playingList = new List<SEInfo>();
}
