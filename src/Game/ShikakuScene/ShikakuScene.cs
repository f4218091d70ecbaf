/*
 * Runs the qualification screen. Awake wires two things: a callback on the character animator that
 * destroys the scene object, and the blinking get button. Start looks up the system and puzzle
 * scenes, hooks the close and back actions, builds a ShikakuSceneDocument from user data and
 * applies it, fires the opening animators and picks the speech text. CreateDocument turns
 * passive-skill percentages and owned qualifications into display rows, and it is rerun whenever a
 * qualification is switched on or off. The opened flag is shared by FireInitialAnime,
 * FireCloseAnime and the get-button handler, so taps count only while the screen is open. Closing
 * fires the close triggers, and the scene object is destroyed when the character animator
 * re-enters its initial state.
 */
namespace Game.ShikakuScene
{
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using Game;
    using Game.Parts;
    using Game.ShikakuScene.ShikakuView;
    using Game.ShikakuScene.ShikakuGetAndShoukyuu;
    using Game.HanyouScene;
    using UnityAnimations.Zukan;

    public class ShikakuScene : LocalMono
    {
        // システムシーン
        public SystemScene SysScene;
        // パズルシーン
        public PuzzleScene PzlScene;

        /// <summary>
        /// ふきだしアニメ
        /// </summary>
        public Animator Fukidashi;

        /// <summary>
        /// 右サイドの資格ウィンドウアニメ
        /// </summary>
        public Animator ShikakuWindow;

        /// <summary>
        /// アイツアニメ
        /// </summary>
        public Animator Aitsu;

        /// <summary>
        /// ボタンアニメ
        /// </summary>
        public Animator ShikakuGetButton;

        /// <summary>
        /// ドラやきアニメ
        /// </summary>
        public Animator CurrentDorayaki;

        /// <summary>
        /// もどきとの吹き出しのテキストのUI
        /// </summary>
        public Text ModokiSerifText;

        /// <summary>
        /// 資格ゲットボタンの下に表示されているドラやきのUI
        /// </summary>
        public ParamDigit ShikakuGetButtonDora;

        /// <summary>
        /// 資格ドラゲットボタンの下に表示されているドラやきのコスト
        /// </summary>
        public Text ShikakuGetButtonDoraText;

        /// <summary>
        /// ドラやきの所持量UI
        /// </summary>
        public ParamDigit CurrentDora;

        /// <summary>
        /// 資格の右ウィンドウ
        /// </summary>
        public ShikakuWindow RightWindow;

        /// <summary>
        /// ボタンブリンキング管理
        /// </summary>
        private BlinkButtonPlayer bbplayer;

        /// <summary>
        /// アニメーション開始トリガーの名前
        /// </summary>
        private const string open_trigger = "open";

        /// <summary>
        /// アニメーション終了トリガーの名前
        /// </summary>
        private const string close_trigger = "close";

        /// <summary>
        /// タップ禁止ボタン類
        /// </summary>
        public Image[] ButtonList;

        /// <summary>
        /// Raycast全般
        /// </summary>
        public Image[] RaycastTargetList;

        /// <summary>
        /// 開いてます
        /// </summary>
        private bool opened;

        /// <summary>
        /// Invoked by the blink-button player when the get button is tapped. It starts as a no-op
        /// so invoking it never needs a null check. InitialSetupCase replaces it with the purchase
        /// flow.
        /// </summary>
        public System.Action OnGetButtonTapped = () => { };


        /// <summary>
        /// 開店
        /// 変えスタート地点
        /// </summary>
        private void Awake()
        {
            //--------------------
            // 初期化
            //--------------------

            this.opened = false;

            //------------------------------
            // 消滅コールバック
            //------------------------------

            var cscb = Aitsu.GetBehaviour<CellStateCallback>();
            // Only a later entry into InitializeAndWaitOpening, reached after the close trigger,
            // should end the scene, so the first entry is skipped.
            cscb.ignoreForFirst = true; // 最初の初期化状態では無視する
            // The callback destroys this whole scene object. That in turn runs OnDestroy, which
            // releases the sprite pack shared with ShikakuViewRoot.
            cscb.RegisterOnStateEnterCallback(
                (a, b, c) =>
                {
                    Debug.Log("閉じました");
                    // シーン終了
                    GameObject.Destroy(this.gameObject);
                },
                "InitializeAndWaitOpening"); // ステート名。遷移時に呼ばれる

            //------------------------------
            // ボタンマネージャ
            //------------------------------
            this.bbplayer = new BlinkButtonPlayer();
            // The player gets the get-button animator and this component. Pointer events reach it
            // only through OnMouseDownForButton, OnMouseUpForButton and OnMouseExitForButton.
            this.bbplayer.Initialize(this.ShikakuGetButton, this);
            // The lambda reads OnGetButtonTapped at tap time, so the handler assigned later in
            // InitialSetupCase is the one that runs.
            this.bbplayer.OnButtonTapped =
                () =>
                {
                    // コールバック
                    this.OnGetButtonTapped.Invoke();
                };
        }

        private void Start()
        {
            var userData = AppHelper.GetUserData();

            // Both scenes are found by GameObject name when Start runs. The puzzle scene's name is
            // built from the user's locale string plus "(Clone)", so that instance must already
            // exist under that exact name.
            this.SysScene = GameObject.Find ("SystemScene").GetComponent<SystemScene> ();
			var loc = AppHelper.GetUserData().GetLocalizeString();
            this.PzlScene = GameObject.Find ("PuzzleScene" + loc + "(Clone)").GetComponent<PuzzleScene> ();

            // メニュー下げ処理
            this.SysScene.CommonBar.OnTojiru =
                () =>
                {

                    // Closing is refused while the common bar's close button is disabled, which
                    // the get-button flow does while its dialogs are open.
                    if (!this.SysScene.CommonBar.TojiruButton.enabled)
                    {
                        return;
                    }

                    // シーン終了（退出開始アニメ発火）
                    FireCloseAnime();
                    // After the close animation is fired, the puzzle scene's menu window comes
                    // back in and the blur is removed in the same step.
                    this.PzlScene.MWManager.MenuWindowIn ();
                    this.SysScene.SetBlur (false);
                };
            // The hardware back key runs the same action as the close button. The delegate itself
            // is stored, so reassigning OnTojiru later does not change what the back key does.
            SystemScene.OnPressedBackKey = this.SysScene.CommonBar.OnTojiru;

            // 初期化
            this.InitialSetupCase();

            // 初期化
            this.FireInitialAnime();

            // allShikakuAtMax starts true and turns false at the first qualification below the
            // maximum level. Indices 72 to 77 are skipped and never make it false. For example, if
            // every other index is at the maximum, the loop ends with true.
            var allShikakuAtMax = true;

            for (int i = 0; i < UserData.ShikakuNum; i++)
            {
                if(72 <= i && i <= 77)
                {
                    continue;
                }

                var level = userData.GetShikakuLevel(i);

                if(level != DefineValues.Status.ShikakuLevelMax)
                {
                    allShikakuAtMax = false;
                    break;
                }
            }
			var setumei = string.Empty;
            // When every counted qualification is at the maximum, the speech text comes from
            // system message 10 and the get button is hidden. Otherwise it comes from message 9.
            if (allShikakuAtMax)
            {
                setumei = this.SysScene.SystemMessageSettingListProp.GetData (10).Text;
                this.ShikakuGetButton.gameObject.SetActive(false);
            }
			else
			{
				setumei = this.SysScene.SystemMessageSettingListProp.GetData (9).Text;
			}

			this.ModokiSerifText.text = setumei;
            // The common bar slides in with the same title either way. Only the last argument
            // differs, false during the Tenshoku tutorial state and true otherwise.
            if (AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.Tenshoku))
            {
                SysScene.CommonBar.InAnime(CommonBarManager.TitleId.Shikaku, () => { }, false);
            }
            else
            {
                SysScene.CommonBar.InAnime(CommonBarManager.TitleId.Shikaku, () => { }, true);
            }
        }

        /// <summary>
        /// Runs when the close callback destroys the scene. It releases the static sprite pack that
        /// ShikakuViewRoot loads in Awake, so the next view opened reloads it.
        /// </summary>
        private void OnDestroy() {
            ShikakuViewRoot.ReleaseSprites();
        }

        /// <summary>
        /// Sets raycast blocking on every listed image and on the right window's current rows
        /// together. Passing false makes them ignore taps, which InitialSetupCase does while the
        /// first-time tips are shown.
        /// </summary>
        private void setRaycastTarget(bool b)
        {
            for (int i = 0 ; i < this.RaycastTargetList.Length ; i++)
            {
                this.RaycastTargetList[i].raycastTarget = b;
            }

            this.RightWindow.SetCurrentKoumokusRaycastTarget (b);
        }

        /// <summary>
        /// Builds a fresh snapshot from user data on each call. Passive skills are refreshed first
        /// so the rates are current. It then adds six rate rows, reward first and then five
        /// colours, and one ability row per owned qualification.
        /// </summary>
        private ShikakuSceneDocument CreateDocument()
        {
            var result = new ShikakuSceneDocument();

            var userData = AppHelper.GetUserData();

            var localId = userData.GetLocalizeId ();

            // パッシブスキル更新
            userData.UpdatePassiveSkill();

            // 報酬アップ
            var AddRateHoushuuUp = 1.0m + AppHelper.PercentToRate(userData.PassiveSkill.HoushuuUp);
            // A rate is one plus the percentage as a fraction; for example a bonus of 25 gives
            // "x1.25" (PercentToRate divides by 100).
            var HoushuuUp = "x" + AddRateHoushuuUp;

            // 赤産出アップ
            var jobBonusUp = userData.CurrentSeisanUpWithJobBonusPercent;
            // Unlike the reward rate, every colour rate adds the job bonus percent to that
            // colour's passive bonus before conversion. For example, a red bonus of 10 and a job
            // bonus of 5 yield 1 + PercentToRate(15).
            var AddRateSeisanRed = 1.0m + AppHelper.PercentToRate(userData.PassiveSkill.SeisanUpRed + jobBonusUp);

            // 青産出アップ
            var AddRateSeisanBlue = 1.0m + AppHelper.PercentToRate(userData.PassiveSkill.SeisanUpBlue + jobBonusUp);

            // 黄産出アップ
            var AddRateSeisanYellow = 1.0m + AppHelper.PercentToRate(userData.PassiveSkill.SeisanUpYellow + jobBonusUp);

            // 緑産出アップ
            var AddRateSeisanGreen = 1.0m + AppHelper.PercentToRate(userData.PassiveSkill.SeisanUpGreen + jobBonusUp);

            // 紫産出アップ
            var AddRateSeisanPurple = 1.0m + AppHelper.PercentToRate(userData.PassiveSkill.SeisanUpPurple + jobBonusUp);

            // 報酬アップ
            result.AddShikakuEntry(ShikakuLocalizeTextParts.GetText(localId, 0), HoushuuUp);

            // 産出
            result.AddShikakuEntry(ShikakuLocalizeTextParts.GetText(localId, 1), string.Format("×{0}", AddRateSeisanRed));
            result.AddShikakuEntry(ShikakuLocalizeTextParts.GetText(localId, 2), string.Format("×{0}", AddRateSeisanBlue));
            result.AddShikakuEntry(ShikakuLocalizeTextParts.GetText(localId, 3), string.Format("×{0}", AddRateSeisanYellow));
            result.AddShikakuEntry(ShikakuLocalizeTextParts.GetText(localId, 4), string.Format("×{0}", AddRateSeisanGreen));
            result.AddShikakuEntry(ShikakuLocalizeTextParts.GetText(localId, 5), string.Format("×{0}", AddRateSeisanPurple));
            
            // 資格スキル
            foreach(var i in Enumerable.Range(0, this.SysScene.ShikakuSettingListProp.Data.Count))
            {
                // The settings list index is cast straight to ShikakuId, so settings order must
                // match the id values. Qualifications the user does not own get no row.
                var set = this.SysScene.ShikakuSettingListProp.GetData(i);
                if(userData.GetIsOwningShikaku((UserData.ShikakuId)i))
                {
                    result.AddAbilityEntry(set.Name, userData.GetShikakuLevel((UserData.ShikakuId)i), userData.GetIsShikakuActive((UserData.ShikakuId)i), (UserData.ShikakuId)i);
                }
            }

            // The cost feeds the get-button label and the current count feeds the counter, both
            // through ApplyDocuments.
            var costDorayaki = userData.GetDorayakiCost (true);
            result.ShikakuGetButtonDora = costDorayaki;

            var currentDorayaki = userData.GetDorayakiNum ();
            result.CurrentDora = currentDorayaki;

            return result;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void InitialSetupCase()
        {
            // Builds and applies the first document, then installs callbacks on the right window
            // and the get-button handler. The tips dialog appears only until it has been marked
            // checked.
            var initDocument = this.CreateDocument();

            var sysScene = this.SysScene;
            var ud = AppHelper.GetUserData();

            // These values are read once here and captured by the get-button handler below, which
            // compares them without re-reading user data at tap time.
            var costDorayaki = ud.GetDorayakiCost (true);
            var currentDorayaki = ud.GetDorayakiNum ();

            // ドキュメントを適用する
            this.ApplyDocuments (initDocument);

            // Toggling a qualification rebuilds the whole document but pushes back only the rate
            // rows. The row's own switch animation shows the new state. The id and state arguments
            // are not used.
            this.RightWindow.OnShikakuStateSwitched =
                (id,b) => 
                {
                    var updateDoc = this.CreateDocument();
                    this.RightWindow.UpdateDocumentsSeisanPart(updateDoc.ShikakuEntries);
                };

            // 資格項目タップ時のコールバック
            this.RightWindow.OnShikakuInfoTapped =
                id =>
                {
                    // Each tap loads a new localized ShikakuView, puts its canvas on the main
                    // camera at sorting order 150, and fills in the title, the description for the
                    // current level and the star count before opening it. The view destroys itself
                    // when closed.
                    var go = sysScene.CommonLoadLocalize("Prefabs/ShikakuView/ShikakuView", false);
                    var comp = go.GetComponent<ShikakuViewRoot>();
                    comp.ThisCanvas.worldCamera = Camera.main;
                    comp.ThisCanvas.sortingOrder = 150;

                    var setting = sysScene.ShikakuSettingListProp.GetData((int)id);
                    var starNum = ud.GetShikakuLevel (id);

                    comp.TargetShikaku = id;
                    comp.Title.text = setting.Name;
                    comp.Setsumei.text = ud.GetShikakuTextAtLevel (id, starNum);
                    comp.StarNum = ud.GetShikakuLevel(id);
                    comp.StartOpen (() => { });
                };

            // なりかたチュートリアル
            if (!AppHelper.GetUserData().GetIsTipsChecked(UserData.TipsId.FirstShikaku))
            {
                // Taps are blocked while system message 57 and then message 58 are shown, each
                // opened from the previous one's OK. The tip is marked checked and taps are
                // restored only after the second OK.
                this.setRaycastTarget(false);

                this.SysScene.CreateTextWindowOkOnly (57, () => {
                    this.SysScene.CreateTextWindowOkOnly (58, () => {
                        AppHelper.GetUserData().SetTipsChecked(UserData.TipsId.FirstShikaku, true);
                        this.setRaycastTarget(true);
                    }).SetCanvasState(200);
                }).SetCanvasState(200);
            }

            // ドラアイコンタップ時のコールバック
            this.OnGetButtonTapped = 
                () =>
                {
                    Debug.Log ("資格ゲットボタン");

                    // ドラやきボタンが押せるのはシーン開始後から終了シーケンスに入るまで。
                    // ゼロ件リストがタップされると、キャラ吹き出しのテキストが変更になりScrollが発生するのが原因
                    if (!opened)
                    {
                        return;
                    }

                    // The tap sound plays only after the opened check, so ignored taps stay
                    // silent.
                    SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);

                    // Every listed button and the close button stay disabled until a dialog is
                    // answered. No, and the OK on the shortage message, re-enable them. Yes
                    // instead fires the close animation and hides the close button.
                    for (var i = 0; i < ButtonList.Length; i++)
                    {
                        this.ButtonList [i].enabled = false;
                    }

                    SysScene.CommonBar.TojiruButton.SetEnabled(false);

                    // With enough dorayaki, system message 40 asks for confirmation with "(1)"
                    // replaced by the cost, so a cost of 300 puts "300" in that place. Otherwise
                    // message 41 is shown.
                    if (currentDorayaki >= costDorayaki)
                    {
						var text = sysScene.SystemMessageSettingListProp.GetData (40).Text;
						text = text.Replace ("(1)", costDorayaki.ToString ());
                        var stw = SysScene.CreateTextWindowYesNo(
                            text,
                            () =>
                            {
                                SystemScene.Aamc.PlaySE((int)AudioManager.SE.Syoku_hua);
                                Debug.Log ("資格確認OK");
                                FireCloseAnime();
                                SysScene.CommonBar.TojiruButton.SetEnabled(true);
                                this.SysScene.CommonBar.TojiruButton.gameObject.SetActive(false);

                                // Yes loads the ShikakuGetAndShoukyuuScene prefab and hands it the
                                // cost. This handler does not change the dorayaki count itself.
                                var go = sysScene.CommonLoadLocalize("GameScene/ShikakuGetAndShoukyuuScene", false);
                                var comp = go.GetComponent<ShikakuGetAndShoukyuuScene>();
                                comp.CostDorayaki = costDorayaki;
                            },
                            () =>
                            {
                                Debug.Log ("資格確認NO");
                                for (var i = 0; i < ButtonList.Length; i++)
                                {
                                    this.ButtonList [i].enabled = true;
                                }

                                SysScene.CommonBar.TojiruButton.SetEnabled(true);
                            });
                        // Dialog canvases use sorting order 200, which draws them above the
                        // qualification info view at 150.
                        stw.ThisCanvas.worldCamera = Camera.main;
                        stw.ThisCanvas.sortingOrder = 200;
                    }
                    else
                    {
                        var stw = SysScene.CreateTextWindowOkOnly(41,() =>{
                            for (var i = 0; i < ButtonList.Length; i++)
                            {
                                this.ButtonList [i].enabled = true;
                            }

                            SysScene.CommonBar.TojiruButton.SetEnabled(true);
                        });
                        stw.ThisCanvas.worldCamera = Camera.main;
                        stw.ThisCanvas.sortingOrder = 200;
                    }
                };
        }

        //----------------------
        // マネージャコール
        //----------------------

        // ボタンアニメ用
        public void OnMouseDownForButton()
        {
            // These three entry points forward pointer events to the blink player, whose
            // OnButtonTapped was set in Awake.
            this.bbplayer.ExecuteOnButtonDown();
        }

        public void OnMouseUpForButton()
        {
            this.bbplayer.ExecuteOnButtonUp();
        }

        public void OnMouseExitForButton()
        {
            this.bbplayer.ExecuteOnButtonExit();
        }

        public void ApplyDocuments(ShikakuSceneDocument source)
        {
            // The cost is formatted with group separators, so 12345 shows as 12,345 under a
            // comma-grouping culture. The owned count goes to the digit display as a number.
            this.ShikakuGetButtonDoraText.text = source.ShikakuGetButtonDora.ToString("#,0");
            this.CurrentDora.SetNumber(source.CurrentDora);
            this.RightWindow.ApplyDocuments(source.ShikakuEntries, source.Abilities);
        }

        public void UpdateDocumentsSeisanPart(ShikakuSceneDocument source)
        {
            // Refreshes only the rate rows and leaves the ability rows as they are.
            this.RightWindow.UpdateDocumentsSeisanPart(source.ShikakuEntries);
        }

        public void FireInitialAnime()
        {
            this.Fukidashi.SetTrigger(open_trigger);
            this.ShikakuWindow.SetTrigger(open_trigger);
            this.Aitsu.SetTrigger(open_trigger);
            this.ShikakuGetButton.SetTrigger(open_trigger);
            this.CurrentDorayaki.SetTrigger(open_trigger);
            // opened turns true as soon as the triggers are set, not when the animations finish,
            // so the get button responds during the opening animation.
            this.opened = true;
        }

        public void FireCloseAnime()
        {
            // opened is cleared before the triggers, so a get-button tap during the close
            // animation is ignored.
            this.opened = false;
            this.Fukidashi.SetTrigger(close_trigger);
            this.ShikakuWindow.SetTrigger(close_trigger);
            this.Aitsu.SetTrigger(close_trigger);
            this.ShikakuGetButton.SetTrigger(close_trigger);
            this.CurrentDorayaki.SetTrigger(close_trigger);
        }
    }
}
