/*
 * Returns the label of a rate row by language, taking it from one of three parallel six-entry
 * arrays.
 */
namespace Game.ShikakuScene
{
    /// <summary>
    /// 資格画面の倍率の行の項目名（0: 報酬、1〜5: 赤・青・黄・緑・紫の産出）を言語ごとに返す。
    /// </summary>
    public static class ShikakuLocalizeTextParts
    {
        private static readonly string[] textJp = { "報酬アップ", "赤の産出アップ", "青の産出アップ", "黄の産出アップ", "緑の産出アップ", "紫の産出アップ" };
        private static readonly string[] textCn = { "报酬提升", "红色产出提升", "蓝色产出提升", "黄色产出提升", "绿色产出提升", "紫色产出提升" };
        private static readonly string[] textZh = { "報酬提升", "紅色產出提升", "藍色產出提升", "黃色產出提升", "綠色產出提升", "紫色產出提升" };

        /// <summary>
        /// Any LocalizeId other than Cn or Zh uses textJp. A no outside 0 to 5 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string GetText(UserData.LocalizeId id, int no)
        {
            // 未対応の言語は日本語
            switch (id)
            {
                case UserData.LocalizeId.Cn:
                    return textCn[no];
                case UserData.LocalizeId.Zh:
                    return textZh[no];
                default:
                    return textJp[no];
            }
        }
    }
}
