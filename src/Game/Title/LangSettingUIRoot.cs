/*
 * Runs the language selection window on the title screen: Open shows it, each language button asks
 * for confirmation, and the cancel button closes it. Confirming stores the chosen locale in user
 * data, clears and restarts the game data loader, and returns to the title scene. Language buttons
 * are disabled while a confirmation is pending and are re-enabled only if it is cancelled.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.ZukanScene;
using Game.HanyouScene;

namespace Game.Title
{
    public class LangSettingUIRoot : MonoBehaviour
    {
        public SystemScene SysScene;

        public Animator[] AllAnimes;
        public Image[] ButtonList;

        public ZukanBlinkButtonComponent JpButton;
        public ZukanBlinkButtonComponent ZhButton;
        public ZukanBlinkButtonComponent CnButton;
        public ZukanBlinkButtonComponent YameruButton;
        public GameObject Hantoumei;
        public GameObject LangWindow;
        public Transform DialogLayer;

        public string PromptMessage;

        /// <summary>
        /// Called at the end of Close; OnClosed replaces this action rather than adding to it.
        /// </summary>
        System.Action onClosed = () => {
            // empty
        };

        void Awake ()
        {
            JpButton.OnClicked = () => OnClicked (Localize.LocaleMode.Jp);
            ZhButton.OnClicked = () => OnClicked (Localize.LocaleMode.Zh);
            CnButton.OnClicked = () => OnClicked (Localize.LocaleMode.Cn);
            YameruButton.OnClicked = () => Close ();
            // Looked up by object name, which replaces any inspector value; if no such object
            // exists, SysScene stays null.
            SysScene = GameObject.Find("SystemScene")?.GetComponent<SystemScene>();
        }

        public void Open()
        {
            Hantoumei.SetActive (true);
            LangWindow.SetActive (true);
            foreach (var e in AllAnimes) {
                e.SetTrigger ("open");
            }
        }

        public void OnClosed(System.Action action)
        {
            onClosed = action;
        }

        void Close()
        {
            SystemScene.Aamc.PlaySE (32);
            // LangWindow stays active here; only the overlay is hidden, and the animators get the
            // close trigger.
            Hantoumei.SetActive (false);
            foreach (var e in AllAnimes) {
                e.SetTrigger ("close");
            }
            onClosed?.Invoke ();
        }

        void setButtonsRaycast(bool enabled)
        {
            for (int i = 0; i < ButtonList.Length; ++i) {
                ButtonList [i].raycastTarget = enabled;
            }
        }

        void OnClicked(Localize.LocaleMode mode)
        {
            // Blocks further taps so a second dialog cannot open while this one waits for an
            // answer.
            setButtonsRaycast (false);
            var window = SysScene.CreateTextWindowYesNo (PromptMessage, () => {
                // A mode outside these three cases leaves the locale unchanged but still reloads
                // the data and restarts the title scene.
                switch (mode)
                {
                    case Localize.LocaleMode.Jp:
                        AppHelper.GetUserData ().SetLocaliseId (UserData.LocalizeId.Jp);
                        break;
                    case Localize.LocaleMode.Cn:
                        AppHelper.GetUserData ().SetLocaliseId (UserData.LocalizeId.Cn);
                        break;
                    case Localize.LocaleMode.Zh:
                        AppHelper.GetUserData ().SetLocaliseId (UserData.LocalizeId.Zh);
                        break;
                }
                // The loader is reset after the locale id is stored, so loading restarts with the
                // new id in place; the title scene is then loaded again.
                SysScene.gameDataLoader.ClearLoadedInner (SysScene);
                SysScene.IsAssetLoaded = false;
                SysScene.gameDataLoader.StartLoading (SysScene);
                SysScene.ChangeScene ("TitleScene");
            }, () => {
                // Onキャンセル時のコールバック
                setButtonsRaycast (true);
            });

            window.SetCanvasState (200);
        }

        void OnConfirmDialogClicked(ButtonResult result)
        {
            switch (result)
            {
                case ButtonResult.Yes:
                    // Without a SystemScene, Yes does nothing, and every other result is ignored.
                    if (SysScene == null) {
                        return;
                    }
                    SysScene.ChangeScene ("TitleScene");
                    break;
            }
        }
    }
}
