/*
 * Acts as the root of the change-job screen. Awake creates a blink-button player for the confirm
 * button and forwards its tap to OnTenshokuButtonTapped. The root exposes triggers that open or
 * close every listed animator and that drive the button's blink states. Pointer events reach the
 * player only through the three UICallbackEntry methods, which must be hooked to the button's UI
 * events.
 */
namespace Game.ShikakuScene.ShikakuTenshoku
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using Game.Parts;

    /// <summary>
    /// 資格の転職画面のルート
    /// </summary>
    public class ShikakuTenshokuRoot : MonoBehaviour
    {
        //インスペクタ
        public BlinkButtonPlayer blinkManager;
        public Animator BlinkButtonForCheckState;
        public Animator[] AllAnime;

        public Action OnTenshokuButtonTapped = () => { };

        /// <summary>
        /// Loads every sprite in the resource file and returns the first one whose name matches.
        /// Array.Find returns null when none matches.
        /// </summary>
        public static Sprite Load(string fileName, string spriteName)
        {
            Sprite[] resources = Resources.LoadAll<Sprite>(fileName);
            return Array.Find<Sprite>(resources, (sprite) => sprite.name.Equals(spriteName));
        }

        void Start()
        {
        }

        void Update()
        {
        }

        void Awake()
        {
            //-----------------
            // 点滅ボタンマネージャ
            //-----------------

            this.blinkManager = new BlinkButtonPlayer();
            this.blinkManager.Initialize(this.BlinkButtonForCheckState, this);
            this.blinkManager.OnButtonTapped =
                () =>
                {
                    this.OnTenshokuButtonTapped.Invoke();
                };

            // Asks Unity to free assets that are no longer referenced. The call starts an
            // asynchronous unload and does not wait for it.
            Resources.UnloadUnusedAssets();
        }

        // 資格取得ボタンを押したら
        public void UICallbackEntry_ButtonDown()
        {
            this.blinkManager.ExecuteOnButtonDown();
        }

        public void UICallbackEntry_ButtonUp()
        {
            this.blinkManager.ExecuteOnButtonUp();
        }

        public void UICallbackEntry_ButtonExit()
        {
            this.blinkManager.ExecuteOnButtonExit();
        }

        public void FireOpen()
        {
            foreach (var a in AllAnime)
            {
                // Animators on inactive objects are skipped, so only visible parts receive the
                // trigger.
                if (!a.gameObject.activeInHierarchy)
                {
                    continue;
                }
                a.SetTrigger("open");
            }
        }

        public void FireClose()
        {
            foreach (var a in AllAnime)
            {
                if (!a.gameObject.activeInHierarchy)
                {
                    continue;
                }
                a.SetTrigger("close");
            }
        }

        public void FireBlink()
        {
            // The blink, cancelBlink and releaseBlink triggers act directly on the confirm
            // button's animator, apart from the player's own press handling.
            BlinkButtonForCheckState.SetTrigger("blink");
        }

        public void FireCancelBlink()
        {
            BlinkButtonForCheckState.SetTrigger("cancelBlink");
        }

        public void FireReleaseBlink()
        {
            BlinkButtonForCheckState.SetTrigger("releaseBlink");
        }
    }
}
