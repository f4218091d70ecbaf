/*
 * Groups the picture book's close, next and previous buttons under one animator. StartOpen and
 * StartClose fire its open and close triggers, and ForceCancelAll drops any press in progress on
 * all three buttons.
 */
using Helper.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.ZukanScene
{
    public class ZukanCommonButtons : MonoBehaviour
    {
        /// <summary>
        /// ルート要素のアニメーター。
        /// </summary>
        public Animator ThisAnime;

        public ZukanBlinkButtonComponent CloseButton;

        public ZukanBlinkButtonComponent NextButton;

        public ZukanBlinkButtonComponent PrevButton;

        public void StartOpen()
        {
            this.ThisAnime.SetTrigger("open");
        }

        public void StartClose()
        {
            this.ThisAnime.SetTrigger("close");
        }

        public void ForceCancelAll()
        {
            CloseButton.ForceCancelAndInitialize();
            NextButton.ForceCancelAndInitialize();
            PrevButton.ForceCancelAndInitialize();
        }
    }
}
