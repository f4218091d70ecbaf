/*
 * Wraps a BlinkButtonPlayer so that pointer events on this object drive the blink animation and
 * end in the OnClicked and WillClicked actions. init builds a new player bound to ThisAnime and
 * this component. Awake calls init, and ForceInitialize and ForceCancelAndInitialize call it
 * again. DisableButton makes the down, up and exit handlers return without acting.
 */
using System;
using Helper.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Game.ZukanScene;

namespace Game.ZukanScene
{
    public class ZukanBlinkButtonComponent : MonoBehaviour
    {
        public Game.Parts.BlinkButtonPlayer bbp;

        public Animator ThisAnime;

        public bool DisableButton;

        public System.Action OnClicked = () => { };

        public System.Action WillClicked = () => { };

        protected virtual  void Awake()
        {
            init();
        }

        private void init()
        {
            this.bbp = new Game.Parts.BlinkButtonPlayer();
            bbp.Initialize(ThisAnime, this);
            // The player calls these private relays, so a later change to OnClicked or WillClicked
            // takes effect without rebuilding the player.
            bbp.OnButtonTapped = onButtonTappedProc; //player反映。
            bbp.OnButtonWillTapped = OnButtonWillTappedProc; //player反映。
        }

        /// <summary>
        /// cancelが必要な場合の初期化処理とセット。
        /// </summary>
        public void ForceCancelAndInitialize()
        {
            // The old player is ended before a new one replaces it, which drops any press in
            // progress while keeping OnClicked and WillClicked.
            bbp.ForceTerminate();
            init();
        }

        private void onButtonTappedProc()
        {
            this.OnClicked.Invoke();
        }

        private void OnButtonWillTappedProc()
        {
            this.WillClicked.Invoke();
        }

        public void EventDown()
        {
            if(DisableButton)
            {
                return;
            }
            this.bbp.ExecuteOnButtonDown();
        }

        public void EventUp()
        {
            if (DisableButton)
            {
                return;
            }
            this.bbp.ExecuteOnButtonUp();
        }

        public void EventExit()
        {
            if (DisableButton)
            {
                return;
            }
            this.bbp.ExecuteOnButtonExit();
        }

        /// <summary>
        /// 外でAwakeでやれない時があるそうです。その時これを呼びます。
        /// </summary>
        public void ForceInitialize()
        {
            this.init();
        }
    }
}
