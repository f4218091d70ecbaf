/*
 * Holds what the qualification screen shows: rate rows, owned-qualification rows, the get cost and
 * the current dorayaki. Rows are added through AddShikakuEntry and AddAbilityEntry, each of which
 * appends one row, so the lists keep the order of the calls. The lists start empty and are never
 * cleared here, so each rebuild needs a new document.
 */
namespace Game.ShikakuScene
{
    using System.Collections.Generic;

    /// <summary>
    /// 資格画面に表示する内容：倍率の行、所持している資格の行、資格ゲットのコストと所持ドラやき。
    /// </summary>
    public class ShikakuSceneDocument
    {
        /// <summary>
        /// 倍率の行（左に項目名、右に倍率）
        /// </summary>
        public class ShikakuEntry
        {
            public string LeftText;
            public string RightText;
        }

        /// <summary>
        /// 所持している資格の行
        /// </summary>
        public class Ability
        {
            public string Text;
            public int Stars;
            public bool OnOffState;
            public UserData.ShikakuId ShikakuId;
        }

        public List<ShikakuEntry> ShikakuEntries = new List<ShikakuEntry>();

        public List<Ability> Abilities = new List<Ability>();

        /// <summary>
        /// 資格ゲットボタンの下に表示するドラやきのコスト
        /// </summary>
        public int ShikakuGetButtonDora;

        /// <summary>
        /// 所持しているドラやき
        /// </summary>
        public int CurrentDora;

        /// <summary>
        /// Appends one rate row. Duplicates are kept.
        /// </summary>
        public void AddShikakuEntry(string leftText, string rightText)
        {
            this.ShikakuEntries.Add(new ShikakuEntry() { LeftText = leftText, RightText = rightText });
        }

        /// <summary>
        /// Appends one owned-qualification row. Nothing checks whether id is already present.
        /// </summary>
        public void AddAbilityEntry(string text, int stars, bool onOffState, UserData.ShikakuId id)
        {
            this.Abilities.Add(new Ability() { Text = text, Stars = stars, OnOffState = onOffState, ShikakuId = id });
        }
    }
}
