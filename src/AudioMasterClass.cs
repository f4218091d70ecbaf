/// <summary>
/// SE 番号の名前 for AppAudioMasterComponent.PlaySE.
/// </summary>
public static class AudioMasterClass
{
	public enum SeId
	{
		// タップ音
		Tap = 31,
	}
}
