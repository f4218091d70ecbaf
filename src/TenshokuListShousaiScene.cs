/*
 * Shows the job-change candidates on the job-change detail screen and plays the job-change
 * transition. On start, Init installs a back-key handler and looks up the system and puzzle scenes
 * by object name. It then fills the first image and name slot with the preselected job when the
 * tutorial state is None, and with the fixed tutorial job otherwise. _chooseJob instead draws two
 * or three distinct eligible jobs into the slots. TenshokuEffect and TenshokuEffectTuto run inside
 * a fade-out callback: a freshly loaded character flies from a fixed start to the player's
 * character position after the effect animation ends, then the list scene object is destroyed and
 * the next step begins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalExt;
using UnityEngine.UI;
using Localize;

public class TenshokuListShousaiScene : LocalMono
{
    /// <summary>
    /// Owner of the effect animation and the UI parent used by both transitions; its GameObject is
    /// destroyed when a flight finishes.
    /// </summary>
    public TenshokuListScene ListScene;

    /// <summary>
    /// Overwritten in Init with the component on this same GameObject, so an inspector value does
    /// not survive start-up.
    /// </summary>
    public Shikaku_Tenshoku_Choose ChooseManager;

    public GameObject UICanvas;

    /// <summary>
    /// Both are re-resolved by GameObject name in Init before any choose method runs.
    /// </summary>
    public SystemScene SysScene;
    public PuzzleScene PzlScene;

    /// <summary>
    /// Parallel slot arrays: slot i shows the sprite and name of SelectedJobIdList[i], so each
    /// needs at least SelectableNum entries, which is three when the extra-slot passive skill is
    /// set.
    /// </summary>
    public Image[] JobImageList;
    public Text[] JobName;
    public GameObject TextWindow;
    public Text Discription;

    public ImgButton TenshokuSuru;

    private UserData.JobId jobId;
    /// <summary>
    /// Read by chooseJob when Init runs from onStart, so it has to be assigned before this
    /// component starts.
    /// </summary>
    public UserData.JobId SelectedJobId;

    /// <summary>
    /// Number of slots _chooseJob fills: 2, or 3 when PassiveSkill.SelectableJob3 is set.
    /// </summary>
    public int SelectableNum;

    public Animator Anim;

    /// <summary>
    /// Raycasts on these images are switched off while the tutorial quit dialog is open, so taps
    /// cannot reach the screen behind it, and switched back on when the dialog is declined.
    /// </summary>
    public UnityEngine.UI.Image[] RaycastImageList;

    private readonly float inFrame = DefineValues.UI.InFrame;

    /// <summary>
    /// Jobs currently offered, in slot order; _chooseJob clears it first, while chooseJob and
    /// chooseJobTuto each append one entry.
    /// </summary>
    public List<UserData.JobId> SelectedJobIdList = new List<UserData.JobId>();

    protected override void onAwake()
    {
    }

    public void Init()
    {
        // In the tutorial the back key offers to quit to the title instead of closing this screen.
        if (AppHelper.GetUserData().GetIsTutorial())
        {
            // Captures the handler that was active before this one so that declining the dialog
            // can put it back.
            System.Action PrevOnPressedBackKey = SystemScene.OnPressedBackKey;
            SystemScene.OnPressedBackKey = () =>
            {
                Debug.Log("チュートリアルの転職画面でバックキー");

                for (int i = 0; i < this.RaycastImageList.Length; i++)
                {
                    this.RaycastImageList[i].raycastTarget = false;
                }

                // The game pause flag is raised for the dialog's lifetime and cleared only on No;
                // Yes leaves it set and switches to the title scene.
                SystemScene.SetPause(SystemScene.PauseFlgId.Game, true);
                SysScene.CreateTextWindowYesNo(99
                    , () =>
                    {
                        SysScene.ChangeScene("TitleScene");
                    }
                    , () =>
                    {
                        SystemScene.SetPause(SystemScene.PauseFlgId.Game, false);

                        for (int i = 0; i < this.RaycastImageList.Length; i++)
                        {
                            this.RaycastImageList[i].raycastTarget = true;
                        }
                        // After a No, the back key goes to the captured earlier handler rather
                        // than reopening this dialog.
                        SystemScene.OnPressedBackKey = PrevOnPressedBackKey;
                    });
            };
        }
        else
        {
            // The lambda reads the ChooseManager field when the key is pressed, so it uses the
            // component assigned just below, not the value held at this point.
            SystemScene.OnPressedBackKey = () =>
            {
                ChooseManager.OnYameruTapped();
            };
        }

        ChooseManager = GetComponent<Shikaku_Tenshoku_Choose>();
        ChooseManager.Target.AllAnimeUpdate(0);
        Debug.Log(ChooseManager);
        ChooseManager.TestOnOpen();

        SysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        // Unity names instantiated prefabs with a "(Clone)" suffix, so this finds the instantiated
        // puzzle scene for the current language; ?. leaves PzlScene null if none exists, and the
        // ?. sprite lookups then assign a null sprite.
        this.PzlScene = GameObject.Find("PuzzleScene" + AppHelper.GetUserData().GetLocalizeString() + @"(Clone)")?.GetComponent<PuzzleScene>();

        // Hides the common bar's close button while this screen is up; skipped when there is no
        // common bar.
        SysScene.CommonBar?.TojiruButton.gameObject.SetActive(false);

        if (AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.None))
        {
            chooseJob();
        }
        else
        {
            chooseJobTuto();
        }
    }

    protected override void onStart()
    {
        Init();
    }

    /// <summary>
    /// Tutorial path: the candidate is always PanYa, and its sprite is PanYa's entry in JobSpriteList.
    /// </summary>
    private void chooseJobTuto()
    {
        SelectedJobIdList.Add(UserData.JobId.PanYa);

        var data = SysScene.JobSettingListProp.GetData(UserData.JobId.PanYa);

        JobImageList[0].sprite = PzlScene?.JobSpriteList[(int)UserData.JobId.PanYa];
        // Unlike chooseJob, the tutorial path leaves the description text unchanged.
        JobName[0].text = data.Name;
    }

    private void chooseJob()
    {
        SelectedJobIdList.Add(SelectedJobId);

        var data = SysScene.JobSettingListProp.GetData(SelectedJobId);

        // Sprite index is the setting's Id minus one, e.g. Id 3 selects JobSpriteList[2].
        JobImageList[0].sprite = PzlScene?.JobSpriteList[data.Id - 1];
        JobName[0].text = data.Name;
        this.Discription.text = data.Text;
    }

    private void _chooseJob()
    {
        SystemScene.Aamc.StopSE((int)AudioManager.SE.Syoku_hua);
        SystemScene.Aamc.PlaySE(47);

        // Clearing first keeps slot i aligned with SelectedJobIdList[i] across repeated draws.
        SelectedJobIdList.Clear();

        // セレクタの数だけ仕様可能ジョブ抽選（重複は無しとする）
        SelectableNum = 2;

        if (AppHelper.GetUserData().PassiveSkill.SelectableJob3)
        {
            SelectableNum = 3;
        }

        // msg only builds a debug log of the levels and the candidate indices.
        string msg = "転職候補" + System.Environment.NewLine;

        // 抽選候補リストを作る
        List<UserData.JobId> RandomJobIdList = new List<UserData.JobId>();

        int kaihouLv = AppHelper.GetUserData().GetTenshokuKaihouLv();

        msg += ("目標LV: " + AppHelper.GetUserData().GetMokuhyoLv() + ", 転職解放LV: " + kaihouLv + System.Environment.NewLine);

        UserData.JobId currentJobId = AppHelper.GetUserData().GetJob();
        int totalBonus = AppHelper.GetUserData().TotalMaxRankBonus;

        // Candidate ids are the indices of the job settings list. An index is skipped if it is the
        // current job, if its KaihouTiming exceeds the unlock level, or if its required total
        // max-rank bonus exceeds the player's total; e.g. with unlock level 3, a job with
        // KaihouTiming 4 is left out.
        for (int i = 0; i < SysScene.JobSettingListProp.Data.Count; i++)
        {
            // 現在の自分のジョブでない（私はパンヤの場合）
            if ((int)currentJobId == i) continue;

            JobSetting job = SysScene.JobSettingListProp.GetData((UserData.JobId)i);

            if (kaihouLv < job.KaihouTiming) continue;
            if (totalBonus < job.HitsuyouTotalSaidaiRankBonus) continue;

            RandomJobIdList.Add((UserData.JobId)i);

            msg += (i + System.Environment.NewLine);
        }

        Debug.Log(msg);

        // Draws without replacement: each pick is removed from the candidates, so slots never
        // repeat a job. E.g. candidates [2, 5, 7] and random index 1 give job 5, leaving [2, 7]
        // for the next slot.
        for (int i = 0; i < SelectableNum; i++)
        {
            int count = RandomJobIdList.Count;

            // The result indexes RandomJobIdList, so it has to be below count.
            int listRandomNo = RandomUtil.GetMTRandomInt(count);

            // 選んだジョブを当選リストに上げる処理
            UserData.JobId jobId = RandomJobIdList[listRandomNo];

            SelectedJobIdList.Add(jobId);

            JobSetting data = SysScene.JobSettingListProp.GetData(jobId);

            // Here the sprite index is the job id itself.
            JobImageList[i].sprite = PzlScene.JobSpriteList[(int)jobId];

            JobName[i].text = data.Name;

            Debug.Log("抽選結果：" + jobId);

            // 選んだジョブを抽選候補から抜く処理
            RandomJobIdList.Remove(RandomJobIdList[listRandomNo]);
        }
    }

    void setUiVisible(bool b)
    {
        // UICanvasの表示非表示
        UICanvas.SetActive(b);
    }

    /// <summary>
    /// Plays the job-change transition for jobId once the common bar slides out and the fade-out
    /// callback runs, then replaces the player's character with the new job's and hands over to the
    /// after-job-change screen.
    /// </summary>
    public void TenshokuEffect(UserData.JobId jobId)
    {
        this.SysScene.CommonBar.OutAnime(() =>
        {
        });

        this.SysScene.CommonFadeMng.PrepareFadeOutState(() =>
        {
            // ショップのなめこを消す
            PzlScene.ShopSsae.gameObject.SetActive(false);

            SystemScene.Aamc.PlayJNG((int)AudioManager.JNG.Victory);

            // 飛ばすなめこのアニメ
            string namekoPath = String.Format("Nameko/nameko_job{0:00}_anim", (int)jobId + 1);

            GameObject myNameko = SysScene.CommonLoad(namekoPath, false);

            Debug.Log(namekoPath);

            // 飛ばすなめこの取得
            Script_SpriteStudio_Root Ssae = myNameko.GetComponentInChildren<Script_SpriteStudio_Root>();
            // The animated root is placed under an empty holder so the holder can be positioned
            // and moved; SetParent without false keeps the holder's world position until its
            // localPosition is set below.
            GameObject movingTemp = new GameObject();
            Ssae.transform.SetParent(movingTemp.transform, false);
            movingTemp.transform.SetParent(PzlScene.PlayerNamekoTenshokuView.transform);

            // 目的地
            Vector3 goal = PzlScene.NamekoAnimeParent.transform.position;

            // 初期移動させるなめこのポジション
            Vector3 startPos = new Vector3(-168f, 505f, -2f);

            // 初期位置はショップのなめこの下
            movingTemp.transform.localPosition = startPos;

            // 自分のなめこを見えなくする
            PzlScene.NamekoAnimeParent.SetActive(false);

            // MessageAttackSound
            SsaeExt.SetSsaeAnime(
                PzlScene
                , Ssae
                , GuremlinAnimation.Damage
                , 1
                , SystemScene.PauseFlgId.Tenshoku
                , () =>
                {
                }
                , -1
                , 0f);

            // 転職エフェクト
            ListScene.TenshokuEffectSsae.gameObject.SetActive(true);

            // The flight lasts one second on both axes and runs from startPos to the world
            // position of NamekoAnimeParent with ease-out.
            float moveSec = 1f;

            // The flight, the character swap and the fade-in all start only when this effect
            // animation completes.
            SsaeExt.SetSsaeAnime(
                PzlScene
                , ListScene.TenshokuEffectSsae
                , TenshokuListScene.TenshokuAnimation.Default
                , 1
                , SystemScene.PauseFlgId.Tenshoku
                , () =>
                {
                    // When the effect ends, the player's character area is shown again and the old
                    // player sprite is hidden while the new character flies in.
                    SysScene.SetBlur(false);

                    // 自分のなめこを表示する
                    PzlScene.NamekoAnimeParent.SetActive(true);

                    // ショップのなめこを消す
                    PzlScene.PlayerNamekoSsae.gameObject.SetActive(false);

                    // 飛ばすなめこを移動・フェードアウトさせる
                    movingTemp.startMoveAnimationXY(this.PzlScene, goal.x - startPos.x, goal.y - startPos.y
                        , startPos.z
                        , new AnimationNumber(startPos.x, goal.x, moveSec)
                        , new AnimationNumber(startPos.y, goal.y, moveSec)
                        , () =>
                        {
                            // 完了時

                            // ゲーム中なめこの親を保存
                            Transform namekoParent = PzlScene.PlayerNamekoSsae.transform.parent;

                            // ゲーム中なめこを削除
                            LocalMono.destroySafety(PzlScene.PlayerNamekoSsae.gameObject);

                            // 新しいなめこSsaeを作る（アタッチ済み）
                            GameObject myNameko2 = SysScene.CommonLoad(namekoPath, false);
                            // The old player sprite's parent is read before that sprite is
                            // destroyed; the reloaded prefab is attached there with its local
                            // transform kept and stored as the new PlayerNamekoSsae.
                            myNameko2.transform.SetParent(namekoParent, false);
                            PzlScene.PlayerNamekoSsae = myNameko2.GetComponent<Script_SpriteStudio_Root>();

                            // 飛ばしなめこの削除
                            LocalMono.destroySafety(movingTemp);

                            // 転職エフェクトの削除
                            LocalMono.destroySafety(ListScene.gameObject);

                            // Runs after the flight and cleanup: the after-job-change object comes
                            // from the localized prefab path, and its dorayaki step is started.
                            GameObject afterTenshokuObj = SysScene.CommonLoadLocalize("GameScene/AfterTenshoku", false);
                            var afterTenshoku = afterTenshokuObj.GetComponent<AfterTenshoku>();
                            afterTenshoku.AfterTenshokuDorayaki();
                        }
                        , GameObjectHelper.MotionType.EaseOut);

                    // フェードだけ先に開始しておく
                    SysScene.CommonFadeMng.PrepareFadeInState(() =>
                    {
                        // ショップキャラをロード
                        PzlScene.LoadShopAnimeTenshoku();
                    });
                }
                , -1
                , 0f);

            // Runs as soon as the animations are scheduled, so the list UI disappears when the
            // effect starts, before any completion callback.
            ListScene.UIParent.SetActive(false);
        });
    }
    
    /// <summary>
    /// Tutorial form of TenshokuEffect: it always flies the job01 prefab whatever jobId is, and
    /// leaves the shop and player characters in place. It plays the opening character's shop
    /// animation, and on landing it only cleans up and continues the opening sequence.
    /// </summary>
    public void TenshokuEffectTuto(UserData.JobId jobId)
    {
        this.SysScene.CommonBar.OutAnime(() =>
        {
        });
        
        this.SysScene.CommonFadeMng.PrepareFadeOutState(() =>
        {
            SystemScene.Aamc.PlayJNG((int)AudioManager.JNG.Victory);

            // 飛ばすなめこのアニメ
            string namekoPath = "Nameko/nameko_job01_anim";

            GameObject myNameko = SysScene.CommonLoad(namekoPath, false);

            Debug.Log(namekoPath);

            // 飛ばすなめこの取得
            Script_SpriteStudio_Root Ssae = myNameko.GetComponentInChildren<Script_SpriteStudio_Root>();
            GameObject movingTemp = new GameObject();
            Ssae.transform.SetParent(movingTemp.transform, false);
            movingTemp.transform.SetParent(PzlScene.PlayerNamekoTenshokuView.transform);

            // 目的地
            Vector3 goal = PzlScene.NamekoAnimeParent.transform.position;

            // 初期移動させるなめこのポジション
            Vector3 startPos = new Vector3(-168f, 505f, -2f);

            // 初期位置はショップのなめこの下
            movingTemp.transform.localPosition = startPos;

            // MessageAttackSound
            SsaeExt.SetSsaeAnime(
                PzlScene
                , Ssae
                , GuremlinAnimation.Damage
                , 1
                , SystemScene.PauseFlgId.Tenshoku
                , () =>
                {
                }
                , -1
                , 0f);

            // 転職エフェクト
            ListScene.TenshokuEffectSsae.gameObject.SetActive(true);

            float moveSec = 1f;

            // The tutorial shop animation, the flight and the fade-in all start inside this
            // completion callback.
            SsaeExt.SetSsaeAnime(
                PzlScene
                , ListScene.TenshokuEffectSsae
                , TenshokuListScene.TenshokuAnimation.Default
                , 1
                , SystemScene.PauseFlgId.Tenshoku
                , () =>
                {
                    SysScene.SetBlur(false);

                    // 謎のなめこを表示する

                    SsaeExt.SetSsaeAnime(
                        PzlScene
                        , PzlScene.OpNamekoAnime
                        , PuzzleScene.MenuShop2Animation.TutoNamekoShop
                        , 1
                        , SystemScene.PauseFlgId.Tenshoku
                        , () =>
                        {
                        }
                        , -1
                        , 0f);

                    // 飛ばすなめこを移動・フェードアウトさせる
                    movingTemp.startMoveAnimationXY(this.PzlScene, goal.x - startPos.x, goal.y - startPos.y
                        , startPos.z
                        , new AnimationNumber(startPos.x, goal.x, moveSec)
                        , new AnimationNumber(startPos.y, goal.y, moveSec)
                        , () =>
                        {
                            // 飛ばしなめこの削除
                            LocalMono.destroySafety(movingTemp);

                            // 転職エフェクトの削除
                            LocalMono.destroySafety(ListScene.gameObject);

                            // No character swap happens here; the tutorial continues with the
                            // puzzle scene's second opening animation.
                            PzlScene.PlayOpAnime2();
                        }
                        , GameObjectHelper.MotionType.EaseOut);

                    // フェードだけ先に開始しておく
                    SysScene.CommonFadeMng.PrepareFadeInState(() =>
                    {
                        // ショップキャラをロード
                        PzlScene.LoadShopAnimeTuto();
                    });
                }
                , -1
                , 0f);

            ListScene.UIParent.SetActive(false);
        });
    }
}
