using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityAnimations.Zukan;
using System;

namespace Game.ZukanScene
{
    /// <summary>
    /// 図鑑にある各コンポーネント管理
    /// </summary>
    public class ShokugyouCellComponent : MonoBehaviour, IPointerClickHandler
    {
        // ---- Editor Ref ----
        public Text JobTitle;
        public Animator ThisAnime;
        public int ThisId;
        public Image CellImage;
        public Image[] RankStars;

        // ---- Data ----
        public CellStateCallback AnimatorCallback;

        // ---- Action ----
        public System.Action<ShokugyouCellComponent> OnCellClickedCallback = (ShokugyouCellComponent e) => {
            // not required
        };

        // ---- Action ----
        public System.Action<ShokugyouCellComponent> OnCellClickedAnimeFinishedCallback = (ShokugyouCellComponent e) => {
            // not required
        };

        /// <summary>
        /// 自分ののぽっぷアイコンをセットする
        /// </summary>
        /// <param name="s">S.</param>
        public void SetSprite(Sprite s)
        {
            CellImage.sprite = s;
        }

        /// <summary>
        ///  自分の星の密度を示す
        /// </summary>
        /// <param name="starNum">Star number.</param>
        public void SetHoshiDisp(int starNum)
        {
            // Clamped to 0..2, then the first v + 1 stars are shown: starNum 5 gives 3 stars, 0 and
            // -1 give one.
            var v = starNum;

            // 星の数は「0 <= star <= 2」とする
            if(starNum < 0) {
                v = 0;
            }else if(starNum > 2) {
                v = 2;
            }

            //星の数以下を表示させる（見た目を１星始まりにする）                       
            for(int i = 0;i < RankStars.Length;++i) {
                RankStars[i].gameObject.SetActive(i <= v);
            }
        }

        /// <summary>
        /// Fires when the cell's animator enters "WaitClosing", after the pop animation.
        /// </summary>
        public void AnimeCallback(Animator a, AnimatorStateInfo b, int c)
        {
            OnCellClickedAnimeFinishedCallback(this);
        }

        // Use Awake instead Start
        void Awake ()
        {
            // Cells without an animator get no finish callback.
            if (ThisAnime == null) {
                return;
            }
            AnimatorCallback = ThisAnime.GetBehaviour<CellStateCallback> ();
            AnimatorCallback.RegisterOnStateEnterCallback (
                AnimeCallback, "WaitClosing");
        }

        public void ForceOpened()
        {
            ThisAnime.SetTrigger ("forceOpened");
        }

        void Start ()
        {
        }
	
        // Update is called once per frame
        void Update ()
        {
        }

        // ---- Interface Implement ----
        public void OnPointerClick(PointerEventData eventData)
        {
            // Starts the pop animation and reports the click right away; the finish callback comes
            // later from AnimeCallback.
            ThisAnime.SetTrigger ("pop");
            OnCellClickedCallback (this);
        }
    }
}
