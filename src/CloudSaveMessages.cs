/// <summary>
/// クラウドセーブ（作成・復元）のダイアログ文言。TitleScene の各ダイアログのキーを
/// SystemMessageSettingList の行に対応させる。
/// </summary>
public class CloudSaveMessages
{
	/// <summary>
	/// 値は SystemMessageSettingList の行番号。
	/// </summary>
	public enum MessageKey
	{
		Sakusei = 100,              // ← 作成の説明
		Sakusei_Kakunin = 101,      // ← 作成してよいかの確認（はい/いいえ）
		Sakusei_Seikou = 102,       // ← 作成成功
		Sakusei_Shippai = 103,      // ← 作成失敗
		Sakusei_IDError = 104,      // ← 作成時のクラウドID不一致
		Sakusei_UserCancel = 105,   // ← 作成をやめた
		Fukugen = 106,              // ← 復元の説明
		Fukugen_Kakunin = 107,      // ← 本当に元に戻していいかの確認（はい/いいえ）
		Fukugen_Seikou = 108,       // ← 復元成功
		Fukugen_Shippai = 109,      // ← 復元失敗
		Fukugen_IDError = 110,      // ← 復元データのID不一致
		Fukugen_Cancel = 111,       // ← 復元をやめた
	}

	private SystemMessageSettingList messages;

	public CloudSaveMessages(SystemMessageSettingList messages)
	{
		this.messages = messages;
	}

	public string GetMessage(MessageKey key)
	{
		return messages.GetData((int)key).Text;
	}
}
