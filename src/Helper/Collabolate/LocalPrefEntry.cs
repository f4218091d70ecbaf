/*
 * Holds one key with integer, float and string value slots side by side, plus an enable flag;
 * System.Serializable lets Unity show these public fields in the Inspector and save them with the
 * owning object.
 */
namespace Helper.Collabolate
{
    /// <summary>
    /// PlayerPreferencesに入れたいデフォルト値(プロトタイプ)をInspector上で入れる
    /// どうしてもInspectorに出したいクラスでカプセル化しないといけなくなったので作ってみた(Inspectorカッコ悪い)
    /// https://atmarkit.itmedia.co.jp/ait/articles/1711/24/news019.html
    /// </summary>

    [System.Serializable]
    public struct LocalPrefEntry
    {
        //極力誤操作を防ぐ
        [UnityEngine.Tooltip("チェックするとこのエントリが有効になる")]
        public bool Enabled;

        [UnityEngine.Tooltip("項目のキー名")]
        public string Key;

        [UnityEngine.Tooltip("項目の整数値")]
        public int IntValue;

        [UnityEngine.Tooltip("項目の実数値")]
        public float FloatValue;

        [UnityEngine.Tooltip("項目の文字列値")]
        public string StringValue;
    }
}
