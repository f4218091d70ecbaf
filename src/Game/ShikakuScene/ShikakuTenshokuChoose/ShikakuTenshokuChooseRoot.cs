/*
 * Acts as the root of the job-selection step of the change-job screen. Awake builds confirm and
 * quit blink-button players, shows as many first panels as currentSelection asks for, and
 * simulates a tap on index 0 so a description appears from the start. A job tap records the index,
 * runs OnJobPanelSelected, which by default copies the selected job's text into the message
 * window, and opens the description animators once. FireOpen runs a coroutine that waits for the
 * header animator to enter Opened, then opens the first panels one at a time. SetClosedCallback
 * hides and destroys the list objects when the header leaves Closing.
 */
namespace Game.ShikakuScene.ShikakuTenshokuChoose
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using Helper.Animator;
    using System.Collections.Generic;
    using System;
    using Game.Parts;

    /// <summary>
    /// 資格の転職画面｜職業選択画面のルート
    /// </summary>
    public class ShikakuTenshokuChooseRoot : MonoBehaviour, IStateMachineEventReceiver
    {
        //インスペクタ
        public enum SelectionNumbers
        {
            /// <summary>
            /// Size1, Size2 and Size3 show one, two or three first panels in SetSelectionMode.
            /// </summary>
            Size1, Size2, Size3
        }

        public TenshokuListShousaiScene ListShousaiScene;
        public BlinkButtonPlayer blinkManager;
        public BlinkButtonPlayer blinkManagerYameru;

        //下部シートに何個のパネルが見えるか。
        public SelectionNumbers currentSelection = SelectionNumbers.Size3;

        public Animator HeaderAnime;
        StateMachineWatcher callback;
        StateMachineEnterCallbackMediator mediator = null;
        StateMachineCallbackMediator mediatorExit = null;
        SystemScene sysScene;

        public bool StartClosing = false;

        public Animator BlinkButtonForCheckState;
        public Animator BlinkButtonForCheckStateYameru;
        public Animator[] AllAnime;

        public Animator[] FirstObjects;

        public Animator[] DescriptionObects;
        public Text MessageWindowText;

        public Action OnTenshokuButtonTapped = () => { };
        public Action OnYameruButtonTapped = () => { };

        public Action<int> OnJobPanelSelected;

        //------------------------
        // インスタンス変数
        //------------------------
        public int LastSelectedIndex = -1;

       

        public static Sprite Load(string fileName, string spriteName)
        {
            Sprite[] resources = Resources.LoadAll<Sprite>(fileName);
            return Array.Find<Sprite>(resources, (sprite) => sprite.name.Equals(spriteName));
        }

        public void SetSelectionMode(SelectionNumbers num)
        {
            // Panel 0 is always shown, panel 1 for Size2 and Size3, and panel 2 only for Size3, so
            // FirstObjects needs at least three entries.
            FirstObjects[0].gameObject.SetActive(true);
            FirstObjects[1].gameObject.SetActive(num != SelectionNumbers.Size1);
            FirstObjects[2].gameObject.SetActive(num == SelectionNumbers.Size3);
        }

        public void AllAnimeUpdate(float f)
        {
            foreach(var anime in this.AllAnime)
            {
                // Advances each animator by f seconds through a manual Animator.Update call.
                anime.Update(f);
            }
        }

        private bool IsOpened;
        /// <summary>
        /// The default handler is assigned in the constructor, so OnJobPanelSelected is set before
        /// Awake's simulated tap and can be replaced later.
        /// </summary>
        public ShikakuTenshokuChooseRoot()
        {
            OnJobPanelSelected = defaultCallback;
        }

        private void defaultCallback(int n)
        {
            // The detail scene and the system scene are looked up on first use. The text follows
            // ListShousaiScene.SelectedJobId, not the index n passed in.
            if (ListShousaiScene == null)
            {
                ListShousaiScene = this.GetComponent<TenshokuListShousaiScene>();
            }
            setSystemScene();

            var jobSetting = this.sysScene.JobSettingListProp.GetData(this.ListShousaiScene.SelectedJobId);
            this.MessageWindowText.text = jobSetting.Text;
        }

        /// <summary>
        /// シーンはかならずアクセスできるのでシステムシーンは必ず確保できるも、
        /// システムシーンは破壊されることがあることが気を付けよう。
        /// </summary>
        private void setSystemScene()
        {
            // The scene is cached after the first Find. A destroyed SystemScene compares equal to
            // null under Unity's overloaded check, so it is looked up again.
            if (sysScene != null) { return; }

            sysScene = GameObject
                .Find("SystemScene")
                .GetComponent<SystemScene>();
        }

        public void OnSelectorTapped(int index)
        {
            Debug.Log(@"職業をタップした");

            // The index is stored before the handler runs, so handlers can read the new
            // LastSelectedIndex.
            LastSelectedIndex = index;
            this.OnJobPanelSelected(index);

            SystemScene.Aamc.PlaySE(34);

            // Description animators open only on the first tap after they were closed. Later taps
            // just change the text.
            if (!IsOpened)
            {
                //説明表示開始
                foreach (var a in this.DescriptionObects)
                {
                    if (!a.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    a.SetTrigger("open");
                }
                IsOpened = true;
            }

            //戻るボタンを無効化するか以下の記載をしない限りはステートが戻らない
            if (!AppHelper.GetUserData().GetIsTutorial())
            {
                SystemScene.OnPressedBackKey = () => this.onSelectorCanceled();// 戻るボタン
            }
            
        }

        private void onSelectorCanceled()
        {
            // Does nothing unless the descriptions are open, so repeated back-key presses have no
            // further effect.
            if (IsOpened)
            {
                //説明封鎖開始表示
                foreach (var a in this.DescriptionObects)
                {
                    if (!a.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    a.SetTrigger("close");
                }

                IsOpened = false;
            }
        }

        /// <summary>
        /// Set while the opening coroutine runs so repeated FireOpen calls cannot start a second
        /// one. The coroutine clears it at its end.
        /// </summary>
        private bool _openGuard;

        void Awake()
        {
            this._openGuard = false;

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

            this.blinkManagerYameru = new BlinkButtonPlayer();
            this.blinkManagerYameru.Initialize(this.BlinkButtonForCheckStateYameru, this);
            this.blinkManagerYameru.OnButtonTapped =
                () =>
                {
                    this.OnYameruButtonTapped.Invoke();
                };
            SetSelectionMode(this.currentSelection);

            Resources.UnloadUnusedAssets();
            // Simulated tap on the first panel. It fills the message text, opens the descriptions
            // and plays the selection sound while the screen is built.
            OnSelectorTapped(0);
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

        public void UICallbackEntry_ButtonDownYameru()
        {
            this.blinkManagerYameru.ExecuteOnButtonDown();
        }

        public void UICallbackEntry_ButtonUpYameru()
        {
            this.blinkManagerYameru.ExecuteOnButtonUp();
        }

        public void UICallbackEntry_ButtonExitYameru()
        {
            this.blinkManagerYameru.ExecuteOnButtonExit();
        }

        public void FireOpen()
        {
            if(this._openGuard)
            {
                return;
            }
            this._openGuard = true;

            this.StartCoroutine(this.DelayedOpenProc());
        }

        /// <summary>
        /// Receives state events from the watcher on HeaderAnime. Each event is forwarded only when
        /// the matching mediator exists, so enter events outside DelayedOpenProc and exit events
        /// before SetClosedCallback are dropped.
        /// </summary>
        public void OnStateEnter(Animator a, AnimatorStateInfo asi, int layerIndex)
        {
            if (mediator == null) { return; }
            mediator.InvokeOnEnter(a, asi, layerIndex);
        }

        public void OnStateExit(Animator a, AnimatorStateInfo asi, int layerIndex) 
        {
            if (mediatorExit == null) { return; }
            mediatorExit.InvokeOnExit(a, asi, layerIndex);
        }

        /* ステートから呼ばれる系*/
        public void SetClosedCallback()
        {
            // Registers this receiver on the header's watcher. When the header exits Closing, it
            // hides the detail scene and the list blocker and destroys the detail scene's object.
            // It has to be called before the header leaves Closing.
            mediatorExit = new StateMachineCallbackMediator();

            callback = HeaderAnime.GetBehaviour<StateMachineWatcher>();
            callback.RegisterCallback(this);

            mediatorExit.SetExitCallback("Closing",
                (str) =>
                {
                    Debug.Log(@"閉じました！");
                    this.ListShousaiScene.gameObject.SetActive(false);
                    this.ListShousaiScene.ListScene.BlockerForList.gameObject.SetActive(false);
                    GameObject.Destroy(this.ListShousaiScene.ListScene.TenshokuListShousaiScn.gameObject);
                });
        }

        /*--------------- コルーチン ---------------*/

        private IEnumerator DelayedOpenProc()
        {
            // This local is captured by the Opened callback and polled once per frame by the loop
            // below.
            var opened = false;

            this.mediator = new StateMachineEnterCallbackMediator();
            this.callback = this.HeaderAnime.GetBehaviour<StateMachineWatcher>();
            this.callback.RegisterCallback(this);

            this.mediator.SetEnterCallback("Opened", 
                (str) =>
                {
                    opened = true;
                });

            this.HeaderAnime.SetTrigger("open");

            // The panels start only once the header has opened.
            while (!opened) { yield return null; }

            // The mediator is cleared and this receiver unregistered before the panels animate, so
            // later header state entries are not forwarded.
            this.mediator = null;
            this.callback.UnregisterCallback(this);

            foreach (var animator in this.FirstObjects)
            {
                if (!animator.gameObject.activeInHierarchy)
                {
                    continue;
                }
                animator.SetTrigger("openOnSelect");
                // Panels open in turn with about 0.067 seconds between them. Inactive panels are
                // skipped without any delay.
                yield return new WaitForSeconds(0.06666667f);
            }

            this._openGuard = false;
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
            // HeaderAnime is triggered directly, without the active check. IsOpened is cleared so
            // the next job tap reopens the descriptions.
            HeaderAnime.SetTrigger("close");
            IsOpened = false;
        }
    }
}
