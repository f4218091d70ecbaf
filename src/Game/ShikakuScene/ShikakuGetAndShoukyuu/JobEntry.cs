/*
 * One row of the get-and-upgrade list. ShikakuGetAndShoukyuuScene.createDocuments fills it from
 * user data and the settings, and the scene's cells and effect read it back.
 */
namespace Game.ShikakuScene.ShikakuGetAndShoukyuu
{
    /// <summary>
    /// 資格ゲット・昇級画面の一行。IconId は資格のアイコン番号（= ShikakuId）。
    /// </summary>
    public class JobEntry
    {
        public enum ButtonType
        {
            /// <summary>まだ持っていない資格を取る</summary>
            Get,
            /// <summary>持っている資格を一段階上げる</summary>
            Shoukyuu
        }

        public enum CellType
        {
            Normal,
            /// <summary>上げると最大レベルになる資格</summary>
            Special
        }

        public string Text;
        public string Descrption;
        /// <summary>取得・昇級した後の星の数</summary>
        public int Stars;
        public int IconId;
        public ButtonType EntryButtonType;
        /// <summary>
        /// Special when the next level equals DefineValues.Status.ShikakuLevelMax.
        /// </summary>
        public CellType EntryCellType;
    }
}
