/*
 * Fills one cell of the shikaku get-and-upgrade screen from a JobEntry: texts, icon, lit stars,
 * one of two buttons, and one of two base images. Both buttons report through OnButtonTapped.
 */
namespace Game.ShikakuScene.ShikakuGetAndShoukyuu
{
    using UnityEngine;
    using UnityEngine.UI;
    using Game.ZukanScene;

    /// <summary>
    /// 資格ゲット・昇級画面のセル。ゲットか昇級のボタンの一方と、通常か特別の下地の一方を出す。
    /// </summary>
    public class JobCellComponent : MonoBehaviour
    {
        public Text Title;
        public Text Descrption;
        public Image Icon;
        public Image[] Stars;
        public ZukanBlinkButtonComponent GetButton;
        public ZukanBlinkButtonComponent ShoukyuuButton;
        public GameObject NormalBase;
        public GameObject SpecialBase;

        public System.Action OnButtonTapped = () => { };

        public void SetEntry(JobEntry entry, Sprite icon)
        {
            this.Title.text = entry.Text;
            this.Descrption.text = entry.Descrption;
            this.Icon.sprite = icon;
            for (var i = 0; i < this.Stars.Length; i++)
            {
                // Lights the first entry.Stars images; with Stars = 3 and five images, indexes 0
                // to 2 show.
                this.Stars[i].gameObject.SetActive(i < entry.Stars);
            }

            // Any button type other than Get shows the upgrade button, so exactly one button is
            // visible.
            var isGet = entry.EntryButtonType == JobEntry.ButtonType.Get;
            this.GetButton.gameObject.SetActive(isGet);
            this.ShoukyuuButton.gameObject.SetActive(!isGet);
            // 押されたらセルのコールバックへ（あとで差し替えられても効くようにフィールド経由）
            this.GetButton.OnClicked = () => this.OnButtonTapped();
            this.ShoukyuuButton.OnClicked = () => this.OnButtonTapped();

            // Any cell type other than Special shows the normal base.
            var isSpecial = entry.EntryCellType == JobEntry.CellType.Special;
            this.NormalBase.SetActive(!isSpecial);
            this.SpecialBase.SetActive(isSpecial);
        }
    }
}
