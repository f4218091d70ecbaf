/*
 * Shows the terms-of-use overlay with buttons that open the terms and PP pages in a browser, plus
 * an accept button that closes it. Close and Open both activate every animated part before
 * triggering it, and Close then fires OnKiyakuClosed.
 */
using UnityEngine;
using Game.ZukanScene;
using UnityEngine.UI;

namespace Game.Title
{
    public class RiyouKiyakuUIRoot : MonoBehaviour
    {
        public GameObject Hantoumei;
        public Animator[] AllParts;
        public ZukanBlinkButtonComponent KiyakuButton;
        public ZukanBlinkButtonComponent PPButton;
        public ZukanBlinkButtonComponent AcceptButton;
        public Text RiyouKiyakuContentsText;
        
        public System.Action OnKiyakuClosed = () => {
            // empty
        };

        void Awake ()
        {
            KiyakuButton.OnClicked = () => {
                SystemScene.Aamc.PlaySE ((int)AudioMasterClass.SeId.Tap);
                Game.PurchaseScene.PurchaseSceneRoot.OpenKiyakuBrowser ();
            };

            PPButton.OnClicked = () => {
                SystemScene.Aamc.PlaySE ((int)AudioMasterClass.SeId.Tap);
                Game.PurchaseScene.PurchaseSceneRoot.OpenPPBrowswer ();
            };
            AcceptButton.OnClicked = OnAcceptClicked;
        }

        void OnAcceptClicked ()
        {
            SystemScene.Aamc.PlaySE ((int)AudioMasterClass.SeId.Tap);
            SystemScene.Aamc.PlaySE ((int)AudioManager.SE.Saenai4);
            Close ();
        }

        public void Close()
        {
            Hantoumei.SetActive (false);
            foreach (var e in AllParts) {
                // Each part is activated before its trigger is set, so its Animator is active to
                // take the trigger.
                e.gameObject.SetActive (true);
                e.SetTrigger ("close");
            }
            // Runs right after the close triggers are set, not after the animation ends.
            OnKiyakuClosed?.Invoke ();
        }

        public void Open()
        {
            Hantoumei.SetActive (true);
            foreach (var e in AllParts) {
                e.gameObject.SetActive (true);
                e.SetTrigger ("open");
            }
        }
    }
}
