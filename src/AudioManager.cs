/// <summary>
/// サウンド番号の名前 (numbers for AppAudioMasterComponent.PlayJNG / PlaySE, which are 1-based).
/// </summary>
public static class AudioManager
{
	public enum JNG
	{
		// 転職のジングル (TenshokuScene plays 4)
		Victory = 4,
	}

	public enum SE
	{
		// 決定 (the tap sound of the other buttons)
		KettEl0 = 31,
		// ウィンドウを開く (the open sound of the system windows)
		Saenai4 = 35,
		// ゲームスタート (the confirm sound after Yes)
		Syoku_hua = 46,
	}
}
