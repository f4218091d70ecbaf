/*
 * Runs the pause menu shown over the puzzle: a right panel and a bottom panel slide from their
 * start positions to computed goals when the menu button is tapped, and slide back on close.
 * onStart records the start positions, computes the goals, hides both panels, shifts the menu
 * button and fills in skill names, descriptions and fixed labels. onUpdate refreshes stock counts
 * and timers for each active skill, and updateDisp puts each skill slot into one of five layouts.
 * The shared CommonBar close handler and the static back-key handler are repointed while the menu,
 * history screen, settings window or shop is on top, and each nested screen puts back the handler
 * it replaced.
 */
using Generic.Display;
using UnityEngine;
using UnityEngine.UI;
using System;
using LocalExt;

public class PauseMenuManager : LocalMono {
    public enum LocalState {
        None,
        Closed,
        Opening,
        Opened,
        Closing,
    }

    /// <summary>
    /// The two sliding panels; their anchored positions at start are the closed positions.
    /// </summary>
    public RectTransform Right;
    public RectTransform Down;

    public GameObject ZukanButtonLock;
    public GameObject KounyuuButtonLock;
    public ImgButton ZukanButton;
    public ImgButton KounyuuButton;

    LocalState state = LocalState.Closed;
    /// <summary>
    /// Closed positions captured in onStart before Right is moved; the close slides return the
    /// panels here.
    /// </summary>
    float defaultRightX, defaultDownY;
    /// <summary>
    /// Open positions: rightGoal is Right's anchored x after its local x is set to 0, and downGoal
    /// is the ad height plus the special height offset plus ButtonAdjust.
    /// </summary>
    float rightGoal, downGoal;

    public PuzzleScene PzlScene;
    public SystemScene SysScene;

    public GameObject PauseMenuButton;

    /// <summary>
    /// The per-skill object and text arrays below are indexed by (int)UserData.SkillId, so their
    /// element order must follow that enum.
    /// </summary>
    public GameObject[] Shiyouchu;
    public Text[] ShiyouchuText;

    public GameObject[] Locks;
    public TimeDigit[] NokorijikanArray = new TimeDigit[4];

    public GameObject[] ShiyouFuka;
    public GameObject[] ShiyouButtons;

    public Text[] StockTextArray = new Text[4];
    public GameObject[] Mishuutoku;

    public Text[] HatsudouTime;
    public Text[] StockRecoveryTime;

    public Text[] SkillName;
    public Text[] Setsumei;

    public Text[] TsuginoStockMade;

    /// <summary>
    /// Frame count passed to every AnimationNumber here, so opening and closing take the same
    /// length.
    /// </summary>
    readonly float inFrame = DefineValues.UI.InFrame;
    public ImgButton MenuButton;

    /// <summary>
    /// Buttons toggled together by SetButtonEnabled and SetButtonEnabledAndRaycast.
    /// </summary>
    public ImgButton[] ButtonList;

    public Canvas Cv;

    /// <summary>
    /// Set when the close handler starts a close, and cleared only when the next open slide of
    /// Right finishes; while set, the history, settings and shop buttons do nothing and further
    /// close requests are ignored.
    /// </summary>
    private bool closingFlg;

    /// <summary>
    /// Last total stock (stock plus extra stock) seen per skill; createStockText compares against
    /// it to spot a refill from zero. Every entry starts at 0.
    /// </summary>
    private int[] prevStock = new int[DefineValues.Status.SkillNum - 1];

    protected override void onAwake() { }

    // Use this for initialization
    protected override void onStart()
    {
        SysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        string localize = AppHelper.GetUserData().GetLocalizeString();

        // The puzzle scene is found by a name built from the localize string plus "(Clone)", the
        // suffix Unity gives to instantiated copies.
        PzlScene = GameObject.Find("PuzzleScene" + localize + "(Clone)").GetComponent<PuzzleScene>();
        UserData userData = AppHelper.GetUserData();
        state = LocalState.Closed;

        // Read before Right's local x is zeroed below, so these hold the closed positions.
        defaultRightX = Right.anchoredPosition.x;
        defaultDownY = Down.anchoredPosition.y;

        // Down is active while the goals are worked out; both panels are then hidden until
        // OpenPauseMenu.
        Down.gameObject.SetActive(true);

        // Zeroing Right's local x and reading its anchored x gives the open goal; the panel is
        // hidden right after, so this jump is not seen.
        Vector3 posTmp = Right.transform.localPosition;
        posTmp.x = 0;
        Right.transform.localPosition = posTmp;

        rightGoal = Right.anchoredPosition.x;
        downGoal = SpecialDisplayHelper.GetAdHeight() + SpecialDisplayHelper.GetSpecialOffsetForHeight(Cv).y + DefineValues.UI.ButtonAdjust;

        Right.gameObject.SetActive(false);
        Down.gameObject.SetActive(false);

        {
            // オフセット分の調整
            RectTransform buttonPosition = PauseMenuButton.GetComponent<RectTransform>();
            // The menu button is shifted by the same special height offset that goes into
            // downGoal, so it stays lined up with the bottom panel.
            Vector2 positionAnchor = buttonPosition.anchoredPosition;
            positionAnchor.y += SpecialDisplayHelper.GetSpecialOffsetForHeight(Cv).y;
            buttonPosition.anchoredPosition = positionAnchor;
        }

        // 表示条件を満たさなければボタンを表示しない
        if (userData.GetIsTutorial() || !userData.GetIsUnlocked(UserData.UnlockFunctionId.IkinariMisejimai))
        {
            PauseMenuButton.SetActive(false);
        }

        // スキル項目設定
        for (int i = 0; i < DefineValues.Status.SkillNum; i++)
        {
            // Slot i of the name and description texts gets skill i's setting.
            SkillSetting skillSetting = SysScene.SkillSettingListProp.GetData(i);

            SkillName[i].text = skillSetting.Name;

            //説明文
            int lv = AppHelper.GetUserData().GetShikakuLevel((int)UserData.ShikakuId.YobikomiJouzuShi + i);
            if (lv == 0)
            {
                lv = 1;
            }
            var skillId = (UserData.SkillId)i;
            string text = AppHelper.GetUserData().GetSkillTextAtLevel(skillId, lv);
            Setsumei[i].text = text;
        }

        // スキルTEXT設定
        for (int i = 0; i < DefineValues.Status.SkillNum - 1; i++)
        {
            // Only SkillNum - 1 slots get these fixed labels, taken from system messages 4, 2 and
            // 3.
            Mishuutoku[i].GetComponent<Text>().text = SysScene.SystemMessageSettingListProp.GetData(4).Text;
            TsuginoStockMade[i].GetComponent<Text>().text = SysScene.SystemMessageSettingListProp.GetData(2).Text;
            ShiyouchuText[i].GetComponent<Text>().text = SysScene.SystemMessageSettingListProp.GetData(3).Text;
        }
    }

    /// <summary>画面更新</summary>
    void updateDisp()
    {
        var userData = AppHelper.GetUserData();
        // Branches are tested in order: not owned, not unlocked, no stock, in use, normal.
        // Example: owned, unlocked, stock 2 and not running falls through to the last branch and
        // shows only the use button.
        for (int i = 0; i < DefineValues.Status.SkillNum - 1; i++)
        {
            // 未取得
            if (!userData.GetIsOwningShikaku((int)UserData.ShikakuId.YobikomiJouzuShi + i))
            {
                // 起動中スキル更新
                setShiyoutyu((UserData.SkillId)i, false);

                Locks[i].SetActive(true);
                Shiyouchu[i].SetActive(false);
                ShiyouFuka[i].SetActive(true);
                Mishuutoku[i].SetActive(true);
                ShiyouButtons[i].SetActive(false);
            }
            //更新開放していない
            else if (!userData.GetIsShikakuActive(UserData.ShikakuId.YobikomiJouzuShi + i))
            {
                Locks[i].SetActive(true);
                Shiyouchu[i].SetActive(false);
                ShiyouFuka[i].SetActive(true);
                Mishuutoku[i].SetActive(false);
                ShiyouButtons[i].SetActive(false);
            }
            // スキルストック無し
            else if (getIsStockZero((UserData.SkillId)i))
            {
                // With zero stock the use button stays hidden, while the in-use and unusable
                // markers follow the active flag, so a running skill whose stock ran out still
                // reads as in use.
                bool isActivated = userData.GetActiveSkillFlagList((UserData.SkillId)i);
                Locks[i].SetActive(false);
                Shiyouchu[i].SetActive(isActivated);
                ShiyouFuka[i].SetActive(isActivated);
                Mishuutoku[i].SetActive(false);
                ShiyouButtons[i].SetActive(false);
            }
            // スキル使用中
            else if (userData.GetActiveSkillFlagList((UserData.SkillId)i))
            {
                Locks[i].SetActive(false);
                Shiyouchu[i].SetActive(true);
                ShiyouFuka[i].SetActive(true);
                Mishuutoku[i].SetActive(false);
                ShiyouButtons[i].SetActive(false);
            }
            // 通常表示
            else
            {
                Locks[i].SetActive(false);
                Shiyouchu[i].SetActive(false);
                ShiyouFuka[i].SetActive(false);
                Mishuutoku[i].SetActive(false);
                ShiyouButtons[i].SetActive(true);
            }
        }
    }

    // Update is called once per frame
    protected override void onUpdate()
    {
        updateStock();

        UserData userdata = AppHelper.GetUserData();
    }

    /// <summary>ストック数の表示文字列を作る</summary>
    private string createStockText(UserData.SkillId id)
    {
        var userData = AppHelper.GetUserData();
        int stock = userData.GetSkillStock(id);
        int exStock = userData.GetSkillExStock(id);

        // 購入され補充された場合の適用
        if (stock + exStock > 0 && prevStock[(int)id] == 0)
        {
            updateDisp();
        }
        prevStock[(int)id] = stock + exStock;

        return (stock + exStock).ToString();
    }

    private string createTimeText(double seconds)
    {
        // Only the Minutes and Seconds parts are used, so whole hours are dropped and fractions
        // cut off: 3725.9 seconds gives 1h 2m 5s and shows "02:05".
        TimeSpan span = TimeSpan.FromSeconds(seconds);
        return string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
    }

    /// <summary>ストック関連の表示を更新する</summary>
    private void updateStock()
    {
        var userData = AppHelper.GetUserData();

        // Slots 0–3 are refreshed only while their qualification is active; inactive slots keep
        // their last text.
        if (userData.GetIsShikakuActive(UserData.ShikakuId.YobikomiJouzuShi))
        {
            var id = UserData.SkillId.Yobikomijouzu;
            StockRecoveryTime[0].text = createTimeText(userData.GetSkillStockRecoverRest(id));
            StockTextArray[0].text = this.createStockText(id);
            HatsudouTime[0].text = createTimeText(userData.GetSkillHatsudouJikan(id));
        }

        if (userData.GetIsShikakuActive(UserData.ShikakuId.OomeniSeisanShi))
        {
            var id = UserData.SkillId.Oomeniseisan;
            StockRecoveryTime[1].text = createTimeText(userData.GetSkillStockRecoverRest(id));
            StockTextArray[1].text = this.createStockText(id);
            HatsudouTime[1].text = createTimeText(userData.GetSkillHatsudouJikan(id));
        }

        if (userData.GetIsShikakuActive(UserData.ShikakuId.KoredakeSeisanShi))
        {
            var id = UserData.SkillId.Koredakeseisan;
            StockRecoveryTime[2].text = createTimeText(userData.GetSkillStockRecoverRest(id));
            StockTextArray[2].text = this.createStockText(id);
            HatsudouTime[2].text = createTimeText(userData.GetSkillHatsudouJikan(id));
        }

        if (userData.GetIsShikakuActive(UserData.ShikakuId.NandemoKankinShi))
        {
            var id = UserData.SkillId.Nandemokankin;
            StockRecoveryTime[3].text = createTimeText(userData.GetSkillStockRecoverRest(id));
            StockTextArray[3].text = this.createStockText(id);
            HatsudouTime[3].text = createTimeText(userData.GetSkillHatsudouJikan(id));
        }
    }

    /// <summary>ポーズメニュー表示開始。
    /// メニューボタンがタップされた時呼ばれます</summary>
    public void OpenPauseMenu()
    {
        // ゲーム停止中に開けないようにする
        if (PzlScene.PBManager.GetState() == PzlBlocksManager.State.None)
        {
            return;
        }
        // チュートリアル時または目標達成していたら開けないようにする
        if (AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.None) == false)
        {
            return;
        }
        if (PzlScene.GetNorma() <= 0)
        {
            return;
        }

        SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);

        // ボタンを消す
        PauseMenuButton.SetActive(false);
        // Blur and the pause black layer go on before the panels appear.
        SysScene.SetBlur(true);
        SysScene.ShitajiManager.SetBlackZ(ShitajiBlackManager.CanvasZ.Pause, 0);

        PzlScene.OnMenuOpened();
        Right.gameObject.SetActive(true);
        Down.gameObject.SetActive(true);

        // One delegate serves both the bar's close button and the back key; closingFlg makes
        // repeated presses start only one close.
        SysScene.CommonBar.OnTojiru = () =>
        {
            Debug.Log("閉じる");
            if (!closingFlg)
            {
                closingFlg = true;
                this.ClosePauseMenu();
            }
        };
        SystemScene.OnPressedBackKey = SysScene.CommonBar.OnTojiru;

        // Buttons stay off while the panels slide in, and are turned back on only after the slide
        // and any first-skill tips are done.
        PzlScene.PMManager.SetButtonEnabledAndRaycast(false, "Image");

        // Right moves by rightGoal - defaultRightX, from defaultRightX to rightGoal over inFrame;
        // its completion clears closingFlg and then runs the tips check.
        Right.StartMoveAnimationX(this, rightGoal - defaultRightX, new AnimationNumber(defaultRightX, rightGoal, inFrame), () =>
        {
            closingFlg = false;
            checkDisplayTipsFirstSkill(() => { PzlScene.PMManager.SetButtonEnabledAndRaycast(true, "Image"); });
        }, GameObjectHelper.MotionType.EaseOut);

        Down.StartMoveAnimationY(this, downGoal - defaultDownY, new AnimationNumber(defaultDownY, downGoal, inFrame), () =>
        {
        }, GameObjectHelper.MotionType.EaseOut);

        SysScene.CommonBar.InAnime(CommonBarManager.TitleId.Menu, () =>
        {
        }, true);

        // Slots are redrawn on each open so they match current ownership and stock.
        updateDisp();
    }

    /// <summary>最初のスキル獲得時の説明を表示する</summary>
    private void checkDisplayTipsFirstSkill(System.Action onFinished)
    {
        var ud = AppHelper.GetUserData();

        // Shown at most once: two OK-only windows (messages 69 then 70) are chained, and the tips
        // flag is saved only after the second is closed, so quitting midway shows them again.
        // onFinished runs on both paths.
        if (ud.GetIsUnlocked(UserData.UnlockFunctionId.IkinariMisejimai) && !ud.GetIsTipsChecked(UserData.TipsId.FirstSkill))
        {
            // Menu buttons and the bar's close button stay disabled until both windows are
            // dismissed.
            this.SetButtonEnabled(false);
            this.SysScene.CommonBar.TojiruButton.SetEnabled(false);

            var messages = this.SysScene.SystemMessageSettingListProp;

            this.SysScene.CreateTextWindowOkOnly(
                messages.GetData(69).Text,
                () =>
                {
                    this.SysScene.CreateTextWindowOkOnly(messages.GetData(70).Text,
                    () =>
                    {
                        ud.SetTipsChecked(UserData.TipsId.FirstSkill, true);
                        this.SetButtonEnabled(true);
                        this.SysScene.CommonBar.TojiruButton.SetEnabled(true);
                        onFinished?.Invoke();
                    });
                });
        }
        else
        {
            onFinished?.Invoke();
        }
    }
    /// <summary>ポーズメニューを閉じる</summary>
    public void ClosePauseMenu()
    {
        // Down's close animation moves by -yMove, from downGoal back to defaultDownY.
        float yMove = downGoal - defaultDownY;


        // When Right finishes sliding back, the menu button returns, blur goes off and the puzzle
        // scene is told the menu closed.
        Right.StartMoveAnimationX(this, -(rightGoal - defaultRightX), new AnimationNumber(rightGoal, defaultRightX, inFrame), () =>
        {
            PauseMenuButton.SetActive(true);
            SysScene.SetBlur(false);

            Right.gameObject.SetActive(false);

            PzlScene.OnMenuClosed();
        }, GameObjectHelper.MotionType.EaseIn);

        Down.StartMoveAnimationY(this, -yMove, new AnimationNumber(downGoal, downGoal - yMove, inFrame), () =>
        {
            Down.gameObject.SetActive(false);
        }, GameObjectHelper.MotionType.EaseOut);
        
        // The title bar slides out together with the panels.
        SysScene.CommonBar.OutAnime(() =>
        {
        });
    }

    /// <summary>
    /// ストック残数が0かチェック
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    bool getIsStockZero(UserData.SkillId id)
    {
        var userData = AppHelper.GetUserData();
        int stock = userData.GetSkillStock(id);
        int exStock = userData.GetSkillExStock(id);

        // Only a combined total of exactly 0 counts as empty.
        if (stock + exStock == 0)
            return true;

        return false;
    }

    /// <summary>
    /// よびこみ上手発動ボタン
    /// </summary>
    public void StartSkill_Senden()
    {
        // With no stock the tap does nothing; otherwise the skill is used, its slot switches to
        // in-use at once without waiting for updateDisp, and its history counter goes up by 1. The
        // other three skill buttons below follow the same steps.
        if (getIsStockZero(UserData.SkillId.Yobikomijouzu))
            return;

        SystemScene.Aamc.PlaySE(28);

        Debug.Log("よびこみ上手スキル発動");
        AppHelper.GetUserData().UseSkill(UserData.SkillId.Yobikomijouzu);
        setShiyoutyu(UserData.SkillId.Yobikomijouzu, true);
        
        AppHelper.GetUserData().AddRirekiCount(UserData.RirekiId.YobikomijouzunoShiyoukaisuu, 1);
    }

    /// <summary>
    /// 多めに生産発動ボタン
    /// </summary>
    public void StartSkill_Tairyouseisan()
    {
        if (getIsStockZero(UserData.SkillId.Oomeniseisan))
            return;

        SystemScene.Aamc.PlaySE(28);

        Debug.Log("多めに生産スキル発動");
        AppHelper.GetUserData().UseSkill(UserData.SkillId.Oomeniseisan);
        setShiyoutyu(UserData.SkillId.Oomeniseisan, true);
        
        AppHelper.GetUserData().AddRirekiCount(UserData.RirekiId.OomeniseisannoShiyouKaisuu, 1);
    }

    /// <summary>
    /// 生産制限発動ボタン
    /// </summary>
    public void StartSkill_Seisanseigen()
    {
        if (getIsStockZero(UserData.SkillId.Koredakeseisan))
            return;

        SystemScene.Aamc.PlaySE(28);

        Debug.Log("これだけ生産スキル発動");
        AppHelper.GetUserData().UseSkill(UserData.SkillId.Koredakeseisan);
        setShiyoutyu(UserData.SkillId.Koredakeseisan, true);

        AppHelper.GetUserData().AddRirekiCount(UserData.RirekiId.KoredakeseisannoShiyouKaisuu, 1);
    }

    /// <summary>
    /// 整理整頓発動ボタン
    /// </summary>
    public void StartSkill_Seiriseiton()
    {
        if (getIsStockZero(UserData.SkillId.Nandemokankin))
            return;

        SystemScene.Aamc.PlaySE(28);

        Debug.Log("なんでも換金スキル発動");
        AppHelper.GetUserData().UseSkill(UserData.SkillId.Nandemokankin);
        setShiyoutyu(UserData.SkillId.Nandemokankin, true);

        AppHelper.GetUserData().AddRirekiCount(UserData.RirekiId.NandemoKankinnoShiyouKaisuu, 1);
    }

    /// <summary>
    /// Shows the in-use and unusable markers and hides the use button when b is true, and the
    /// reverse when false.
    /// </summary>
    private void setShiyoutyu(UserData.SkillId id, bool b)
    {
        Shiyouchu[((int)id)].SetActive(b);
        ShiyouFuka[((int)id)].SetActive(b);
        ShiyouButtons[((int)id)].SetActive(!b);
    }

    /// <summary>
    /// 履歴書ボタン
    /// </summary>
    public void OnTouchedRirekishoButton()
    {
        Debug.Log("履歴書ボタンが押された");
        SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);

        //  多重起動抑止用
        if (closingFlg)
        {
            return;
        }

        var rirekishoObj = SysScene.CommonLoadLocalize("GameScene/RirekishoScene", false);
        var rirekishoScene = rirekishoObj.GetComponent<Game.ZukanScene.RirekishoSceneRoot>();


        // The replaced handler is kept; the new one restores it and the back key, shows the Down
        // panel and buttons of PMManager again, and then tells the history screen to close.
        System.Action prevOnTojiru = SysScene.CommonBar.OnTojiru;
        SysScene.CommonBar.OnTojiru = () =>
        {
            PzlScene.PMManager.Down.gameObject.SetActive(true);
            SysScene.CommonBar.OnTojiru = prevOnTojiru;
            SystemScene.OnPressedBackKey = SysScene.CommonBar.OnTojiru;
            for (int i = 0; i < PzlScene.PMManager.ButtonList.Length; i++)
            {
                PzlScene.PMManager.ButtonList[i].SetEnabled(true);
            }
            if (rirekishoScene != null)
            {
                rirekishoScene.OnCloseEvent();
            }
        }
        ;
        SystemScene.OnPressedBackKey = SysScene.CommonBar.OnTojiru;
        // This menu's buttons are disabled and its bottom panel hidden while the history screen is
        // up.
        SetButtonEnabled(false);
    }

    /// <summary>
    /// 設定ボタン
    /// </summary>
    public void OnTouchedSetteiButton()
    {
        Debug.Log("設定ボタンが押された");
        SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);

        //  多重起動抑止用
        if (closingFlg)
        {
            return;
        }

        var settingWindowObj = SysScene.CommonLoadLocalize("Prefabs/SettingWindow/BaseWindow", false);
        // Parented with worldPositionStays false, so the window keeps its own local layout inside
        // UICanvasTemae.
        settingWindowObj.transform.SetParent(PzlScene.UICanvasTemae.transform, false);
        var settingScene = settingWindowObj.GetComponent<Game.SettingWindow.SettingWindowComponent>();


        System.Action prevOnTojiru = SysScene.CommonBar.OnTojiru;
        // Restoring waits for the window's Close callback, which then puts back the handler and
        // back key, re-enables the buttons and hides the black layer. If the window component is
        // missing, pressing close does nothing and this handler stays.
        SysScene.CommonBar.OnTojiru = () =>
        {
            if (settingScene != null)
            {
                settingScene.Close(() =>
                {
                    Debug.Log("設定画面閉じた");
                    SysScene.CommonBar.OnTojiru = prevOnTojiru;
                    SystemScene.OnPressedBackKey = SysScene.CommonBar.OnTojiru;
                    PzlScene.PMManager.SetButtonEnabledAndRaycast(true, "Image");
                    var userData = AppHelper.GetUserData();
                    userData.SysScene.ShitajiManager.SetBlackVisible(false, 1);
                });
            }
        }
        ;
        SystemScene.OnPressedBackKey = SysScene.CommonBar.OnTojiru;
        // Buttons lose both input and raycast on the "Image" target, and the bottom panel is
        // hidden, while the settings window is open.
        SetButtonEnabledAndRaycast(false, "Image");
    }

    /// <summary>
    /// 購入ボタン
    /// </summary>
    public void OnTouchedKounyuuButton()
    {
        Debug.Log("購入ボタンが押された");
        SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);

        //  多重起動抑止用
        if (closingFlg)
        {
            return;
        }

        SysScene.CommonLoadLocalize("GameScene/PurchaseScene", false);

        // The shop runs this once its bar is out: the pause menu gets its bar, close handler,
        // back key and buttons back.
        System.Action prevOnTojiru = SysScene.CommonBar.OnTojiru;
        SysScene.CommonBar.OnTojiru = () =>
        {
            SysScene.CommonBar.OnTojiru = prevOnTojiru;
            SystemScene.OnPressedBackKey = SysScene.CommonBar.OnTojiru;
            SetButtonEnabled(true);
            SysScene.CommonBar.InAnime(CommonBarManager.TitleId.Menu, () =>
            {
            }, true);
        };
        // Menu buttons stay disabled, and the bottom panel hidden, until the shop's close runs the
        // handler above.
        SetButtonEnabled(false);
    }

    /// <summary>
    /// 背景ボカシなどで対応できない状況のために、ボタン単位で操作不可にするメソッド
    /// </summary>
    public void SetButtonEnabledAndRaycast(bool b, string targetName)
    {
        // Besides the buttons, the bottom panel is shown or hidden with b.
        for (int i = 0; i < ButtonList.Length; i++)
        {
            ButtonList[i].SetEnabledAndRaycast(b, targetName);
        }
        Down.gameObject.SetActive(b);
    }
    public void SetButtonEnabled(bool b)
    {
        for (int i = 0; i < ButtonList.Length; i++)
        {
            ButtonList[i].SetEnabled(b);
        }
        Down.gameObject.SetActive(b);
    }
}
