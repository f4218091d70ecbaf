/*
 * A blink button that can start in its opened state and whose face and mask sprites can be swapped
 * and resized.
 */
using UnityEngine;
using Game.ZukanScene;
using UnityEngine.UI;

namespace Game.Title
{
    public class TitleOptionBlinkButton : ZukanBlinkButtonComponent
    {
        public bool ForceOpened = false;
        public Image ButtonFace, ButtonMask;

        protected override void Awake ()
        {
            base.Awake ();

            // Runs after base Awake, so the base class setup is finished before the forceOpen
            // trigger is set.
            if(ForceOpened) {
                ThisAnime.SetTrigger ("forceOpen");
            }
        }

        public void SetSprites(Sprite faceSprite, Sprite maskSprite)
        {
            ButtonFace.sprite = faceSprite;
            ButtonMask.sprite = maskSprite;
        }

        public void ApplyNativeSize()
        {
            ButtonFace.SetNativeSize ();
            ButtonMask.SetNativeSize ();
        }
    }
}
