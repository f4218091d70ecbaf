/*
 * Drives the title screen: language, how-to-play, terms-of-use and game-start buttons, the
 * back-key quit prompt, and cloud backup and restore of the save file. A single flag,
 * lockForModalWindow, is set when a handler opens a dialog chain and cleared in that chain's final
 * callbacks. The back key and the create, restore, language and start handlers return early while
 * it is set, so only one chain runs at a time. Backup and restore share one CloudSaveProcess and
 * work through callbacks: the handler assigns OnError and OnInitializeCloud and calls
 * SetupCloudSaving. The init callback then either uploads the save file or downloads to a temp
 * file, checks its user id and reloads game data from it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Game.HanyouScene;
using System;
using UnityEngine.Purchasing;
using VALVIDORUnityNativeBridge.Scripts.CloudSave;
using VALVIDORUnityNativeBridge.Scripts.Util;
using Localize;
using Helper.Collabolate;
using Game.SettingWindow;
using Game.Title;

using Native.Ads;
using VALVIDORUnityNativeBridge.Scripts.FA;

public class TitleScene : MonoBehaviour
{
    public SystemScene SysScene;

    public InputField Path1;

    /// <summary>
    /// Two consecutive sprites per language, picked by SetOptionUILangState.
    /// </summary>
    public Sprite[] LangButtonSprites;
    public Sprite[] SoundButtonSprites;

    public TitleOptionBlinkButton LangButton;

    public TitleOptionBlinkButton SakuseiButton;
    public TitleOptionBlinkButton FukugenButton;

    public TitleOptionBlinkButton AsobikataButton;

    public LangSettingUIRoot LangSettingUI;

    public RiyouKiyakuUIRoot KiyakuUI;

    /// <summary>
    /// Also read by the back-key handler installed in Start, so the quit prompt is suppressed while
    /// a dialog chain is open.
    /// </summary>
    private bool lockForModalWindow = false;

    void Awake()
    {
        UnityEngine.Screen.fullScreen = false;

        // The banner ad view is created and hidden on the title screen; ChangeSceneToPuzzle turns
        // it on.
        SmartBannerAdsUtils.InitializeSmartBannerAdViewForAndroid();
        SmartBannerAdsUtils.SetSmartBannerAdViewState(false);

        // 外部呼び出しクリックロック解除
        lockForModalWindow = false;

        SakuseiButton.OnClicked = this.OnSakuseiClicked;
        FukugenButton.OnClicked = this.OnFukugenClicked;
        AsobikataButton.OnClicked = this.OnAsobikataClicked;
        LangButton.OnClicked = this.OnLangClicked;

        {
            // Reuses a CloudSaveBridge object if one is in the scene; otherwise it instantiates
            // the prefab and gives it that same name so later lookups by name find it.
            GameObject go_CloudSave = GameObject.Find("CloudSaveBridge");
            if (go_CloudSave == null)
            {
                csp = GameObject.Instantiate(Resources.Load("Prefabs/CloudSave/CloudSaveBridge")
                    as GameObject).GetComponent<CloudSaveProcess>();
                csp.gameObject.name = "CloudSaveBridge";
            } else
            {
                csp = go_CloudSave.GetComponent<CloudSaveProcess>();
            }
        }

        // 正規のアプリでない場合は終了する
        if (Application.genuineCheckAvailable && !Application.genuine)
        {
            Application.Quit();
        }
    }

    // クラウドへのユーザデータ保存において、
    // 作成ボタン、回復ボタンから呼び出して、
    // 保存用のファイルの完全パスを返す
    private string GetSaveDataFullPathForCloudSaving()
    {
        // アプリケーション固有の永続的なデータ保存フォルダのパスを返す
        return FileIO.GamePersistentDataPath + "/savedata";
    }

    /// <summary>
    /// Binds the local save to a cloud user id. An empty stored id adopts userId and is saved at
    /// once; otherwise the ids must match exactly. E.g. stored "A" with userId "A" returns true,
    /// and with "B" returns false and changes nothing.
    /// </summary>
    private bool CheckCloudSaveUserId(string userId)
    {
        // ユーザデータを取得
        UserData userData = AppHelper.GetUserData();

        string localCloudId = userData.GetCloudUserID();

        if (localCloudId.Length == 0)
        {
            userData.SetCloudUserID(userId);
            // Saved before the upload starts, so the adopted id persists even if the upload then
            // fails.
            GameDataInstance.TryLoad().SaveInstanceData();

            return true;
        }

        if (localCloudId.CompareTo(userId) == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reads a leading int and then a string from the downloaded file, in that order, so the file
    /// has to begin with that layout; the string is the user id to check. It must equal sysUserId,
    /// and the locally stored cloud id must be empty or equal it. E.g. file "A", sysUserId "A" and
    /// local "" pass, while local "B" fails.
    /// </summary>
    private bool CheckCloudSaveDataOnLoad(
        string sysUserId //!< ロードするデータのユーザIDとして期待されるもの
        , string cloudDataTmpFullPath //!< 一時ファイルのフルパス
        )
    {
        UserData userData = AppHelper.GetUserData();

        // データファイルを見る
        FileInfo f = new FileInfo(cloudDataTmpFullPath);

        using FileStream fileStream = f.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);

        ByteStorage bs = new ByteStorage();
        bs.Read(fileStream);
        int dataVersion = bs.LoadInt();
        string userId = bs.LoadString();
        // Closed explicitly here; the using declaration would otherwise keep the stream open until
        // the method returns.
        fileStream.Close();

        // ステップ1: クラウドのデータのユーザIDが現ユーザIDと異なったらNG

        Debug.Log(String.Format("cloud: {0} current OS: {1}", userId, sysUserId));

        if (userId.CompareTo(sysUserId) != 0)
        {
            return false;
        }

        // ステップ2: ローカルに保存している値
        // （空の場合はこのチェックは通す）
        // のユーザーIDが現ユーザIDと異なったらNG

        string localCloudId = AppHelper.GetUserData().GetCloudUserID();

        Debug.Log(String.Format("local: {0} current OS: {1}", localCloudId, sysUserId));

        if (localCloudId.Length == 0)
        {
            return true;
        }

        if (sysUserId.CompareTo(localCloudId) != 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Replaces the in-memory game data with the temp file's contents, saves it locally and
    /// refreshes the system scene. It then passes each store product to OnRestoreItem; the receipt
    /// check only adds a log line. The callback runs last, after all of this.
    /// </summary>
    private void onCloudDataLoadCompleted(string tmpPath, System.Action restoreCompleteCallback)
    {
        UserData userData = AppHelper.GetUserData();

        // instanceをバイト列として取り出し

        FileInfo f = new FileInfo(tmpPath);

        // The stream stays open while ReloadAtFukugen reads it and is closed afterwards.
        FileStream fileStream = f.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);

        GameDataInstance.TryLoad().ReloadAtFukugen(fileStream);

        fileStream.Close();

        GameDataInstance.TryLoad().SaveInstanceData();

        GameDataInstance.TryLoad().CurrentData.refreshSystemScene();

        // 全部のProductのPurchaseReceiptを見て処理する

        Product[] allProduct = CodelessIAPStoreListener.Instance.StoreController.products.all;
        for (int i = 0; i < allProduct.Length; i++)
        {
            if (!allProduct[i].hasReceipt)
            {
                Debug.Log(String.Format("do not have {0}", allProduct[i].definition.id));
            }

            Debug.Log(String.Format("Restoring... {0}", allProduct[i]));
            SysScene.OnRestoreItem(allProduct[i]);
        }

        restoreCompleteCallback?.Invoke();
    }

    /// <summary>
    /// The one-callback form uses onFinish for both the OK button and the back key.
    /// </summary>
    private Game.HanyouScene.SystemTextWindowComponent openOKOnly(string message, System.Action onFinish)
    {
        return openOKOnly(message, onFinish, onFinish);
    }

    private Game.HanyouScene.SystemTextWindowComponent openOKOnly(string message, System.Action onFinish, System.Action onBackKey)
    {
        Game.HanyouScene.SystemTextWindowComponent w = SysScene.CreateTextWindowOkOnlyWithBackKey(message, onFinish, onBackKey);
        w.SetCanvasState(50);
        return w;
    }

    private Game.HanyouScene.SystemTextWindowComponent openYesNo(string message, System.Action onFinishYes, System.Action onFinishNo)
    {
        Game.HanyouScene.SystemTextWindowComponent w = SysScene.CreateTextWindowYesNo(message, onFinishYes, onFinishNo);
        w.SetCanvasState(50);
        return w;
    }

    // 作成イベントハンドラ
    private void OnSakuseiClicked()
    {
        if (lockForModalWindow)
        {
            return;
        }

        // Set before any early return so a second tap cannot start another chain; the paths below
        // end in dialogs whose callbacks clear it.
        lockForModalWindow = true;

        // ネット接続がまったくできない時だけ接続エラーを出す
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Offline: shows the store library's network error text for the current language and
            // stops; the lock clears when that window is closed.
            UserData userData = AppHelper.GetUserData();
            int langKey = UserData.LocalizeIdToInt(userData.GetLocalizeId());

            // 外部ライブラリ（Unity標準IAP）に依存するが、ネットワークエラー時に出すメッセージを持っている
            // ので再利用する
            SysScene.CreateTextWindowOkOnly(CodelessIAPStoreListener.ErrorMessages[langKey]
                , () =>
                {
                    lockForModalWindow = false;
                }).SetCanvasState(150);

            return;
        }

        // Messages are rebuilt on each tap, and OnError is assigned before setup so a failure
        // there also shows the failure message and releases the lock.
        msg = new CloudSaveMessages(this.SysScene.SystemMessageSettingListProp);

        // 失敗した時のエラー表示セット
        csp.OnError = (strings) =>
        {
            openOKOnly(msg.GetMessage(CloudSaveMessages.MessageKey.Sakusei_Shippai)
            , () =>
            {
                lockForModalWindow = false;
            });
        };

        // The chain runs from the intro message to the yes/no confirmation and then to cloud
        // setup; the intro's back key, passed as the third argument, only releases the lock.
        openOKOnly(msg.GetMessage(CloudSaveMessages.MessageKey.Sakusei)
            , () =>
            {
                openYesNo(msg.GetMessage(CloudSaveMessages.MessageKey.Sakusei_Kakunin)
                    , () =>
                    {
                        // Assigned before SetupCloudSaving so the callback is in place when setup
                        // reports the cloud id.
                        csp.OnInitializeCloud = (cloudId) =>
                        {
                            // Refuses to upload when this save is already bound to a different
                            // cloud id.
                            if (!CheckCloudSaveUserId(cloudId))
                            {
                                openOKOnly(msg.GetMessage(CloudSaveMessages.MessageKey.Sakusei_IDError)
                                    , () =>
                                    {
                                        lockForModalWindow = false;
                                    });

                                return;
                            }

                            csp.OnError = (strings) =>
                            {
                                openOKOnly(msg.GetMessage(CloudSaveMessages.MessageKey.Sakusei_Shippai)
                                    , () =>
                                    {
                                        lockForModalWindow = false;
                                    });
                            };

                            csp.OnUploadedCloud = () =>
                            {
                                openOKOnly(msg.GetMessage(CloudSaveMessages.MessageKey.Sakusei_Seikou)
                                    , () =>
                                    {
                                        lockForModalWindow = false;
                                    });

                            };

                            // The upload starts only after the error and upload-complete handlers
                            // above are assigned.
                            csp.PutFileToCloud(GetSaveDataFullPathForCloudSaving());
                        };

                        csp.SetupCloudSaving();
                    }
                    , () =>
                    {
                        openOKOnly(msg.GetMessage(CloudSaveMessages.MessageKey.Sakusei_UserCancel)
                            , () =>
                            {
                                lockForModalWindow = false;
                            });
                    });
            }
            , () =>
            {
                lockForModalWindow = false;
            });
    }

    /// <summary>
    /// Shared by both cloud handlers; its callbacks are reassigned on each tap, so only the latest
    /// handler's lambdas are called.
    /// </summary>
    CloudSaveProcess csp;

    /// <summary>
    /// Reassigned on each tap; the lambdas read this field when they run.
    /// </summary>
    CloudSaveMessages msg;

    // 復元イベントハンドラ
    private void OnFukugenClicked()
    {
        if (lockForModalWindow)
        {
            return;
        }

        lockForModalWindow = true;

        // ネット接続がまったくできない時だけ接続エラーを出す
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UserData userData = AppHelper.GetUserData();
            int langKey = UserData.LocalizeIdToInt(userData.GetLocalizeId());

            // 外部ライブラリ（Unity標準IAP）に依存するが、ネットワークエラー時に出すメッセージを持っている
            // ので再利用する
            SysScene.CreateTextWindowOkOnly(CodelessIAPStoreListener.ErrorMessages[langKey]
                , () =>
                {
                    lockForModalWindow = false;
                }).SetCanvasState(150);

            return;
        }

        msg = new CloudSaveMessages(this.SysScene.SystemMessageSettingListProp);

        // 失敗した時のエラー表示セット
        csp.OnError = (strings) =>
        {
            openOKOnly(msg.GetMessage(CloudSaveMessages.MessageKey.Fukugen_Shippai)
            , () =>
            {
                lockForModalWindow = false;
            });
        };

        // 1. Fukugenを押して確認画面でokを押したら
        // 「本当に元に戻していいですか」はいいいえを選んでもらう
        // 2. yesを選んだらデータをローカルの一時フォルダに落とす

        openOKOnly(msg.GetMessage(CloudSaveMessages.MessageKey.Fukugen)
            , () =>
            {
                openYesNo(msg.GetMessage(CloudSaveMessages.MessageKey.Fukugen_Kakunin)
                    , () =>
                    {
                        csp.OnInitializeCloud = (cloudId) =>
                        {
                            Debug.Log(cloudId);

                            // Downloads go to a fixed temp-cache file, so each restore overwrites
                            // the previous download.
                            string tmpPath = System.IO.Path.Combine(Application.temporaryCachePath, "_server_data.tmp");

                            csp.OnError = (strings) =>
                            {
                                openOKOnly(msg.GetMessage(CloudSaveMessages.MessageKey.Fukugen_Shippai)
                                    , () =>
                                    {
                                        lockForModalWindow = false;
                                    });
                            };

                            // The id check runs before the success message, and the data is
                            // reloaded only when that message is closed by OK or by the back key.
                            csp.OnDownloadedCloud = () =>
                            {
                                // クラウドからローカル保存が完了してからのコールバックをセットする

                                // 3. データの確認を行う
                                if (!CheckCloudSaveDataOnLoad(cloudId, tmpPath))
                                {
                                    // NGの場合はエラーダイアログを出してから終了させる
                                    openOKOnly(msg.GetMessage(CloudSaveMessages.MessageKey.Fukugen_IDError)
                                        , () =>
                                        {
                                            lockForModalWindow = false;
                                        });

                                    return;
                                }

                                Debug.Log(String.Format("Test Check: {0}", new FileInfo(tmpPath).Length));

                                // 4. 正常な場合はデータの復元をして
                                // ゲーム内のデータも更新する
                                openOKOnly(msg.GetMessage(CloudSaveMessages.MessageKey.Fukugen_Seikou)
                                , () =>
                                {
                                    onCloudDataLoadCompleted(tmpPath, () =>
                                    {
                                        lockForModalWindow = false;
                                    });
                                });
                            };

                            // Downloads into tmpPath, the same path that OnDownloadedCloud reads.
                            csp.LoadFileFromCloud(tmpPath);
                        };

                        csp.SetupCloudSaving();
                    }
                    , () =>
                    {
                        openOKOnly(msg.GetMessage(CloudSaveMessages.MessageKey.Fukugen_Cancel)
                            , () =>
                            {
                                lockForModalWindow = false;
                            });
                    });
            }
            , () =>
            {
                lockForModalWindow = false;
            });
    }


    private void OnLangClicked()
    {
        if (lockForModalWindow)
        {
            return;
        }
        lockForModalWindow = true;

        SystemScene.Aamc.PlaySE((int)AudioManager.SE.KettEl0);

        // The back key closes the language window the same way as its quit button; closing pops
        // this handler.
        SystemScene.PushOnPressedAction(() =>
            {
                LangSettingUI.YameruButton.OnClicked?.Invoke();
            }
        );

        LangSettingUI.Open();
        // Closing also releases the modal lock.
        LangSettingUI.OnClosed(() =>
        {
            SystemScene.PopOnPressedAction();

            lockForModalWindow = false;
        });
    }

    private void SetOptionUILangState(UserData.LocalizeId l)
    {
        // Each language owns two consecutive sprites; e.g. language index 2 uses entries 4 and 5.
        int index = LocalizeUtil.GetIndex(l) * 2;
        LangButton.SetSprites(LangButtonSprites[index], LangButtonSprites[index + 1]);
    }

    // Use this for initialization
    void Start()
    {
        // Looked up by name even if it was set in the inspector; ?. leaves it null when no
        // SystemScene object exists.
        this.SysScene = GameObject.Find("SystemScene")?.GetComponent<SystemScene>();

        SystemScene.Aamc.SetVolumeFromUserData(AppHelper.GetUserData());

        #region 押された時の処理
        //押された時の処理
        SystemScene.OnPressedBackKey = () =>
        {
            // While a dialog chain holds the lock the back key does nothing; otherwise it asks
            // whether to quit, and No does nothing.
            if (lockForModalWindow)
            {
                return;
            }

            // 終了しますか？
            // 終了します
            // 終了しません
            var w = SysScene.CreateTextWindowYesNo(98
            , () => { Application.Quit(); }
            , () => { });
            w.ThisCanvas.worldCamera = Camera.main;
            w.ThisCanvas.sortingOrder = 200;
        };
        #endregion
        UserData userData = AppHelper.GetUserData();

        SetOptionUILangState(userData.GetLocalizeId());

        lockForModalWindow = false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Starts the game. Without terms-of-use agreement it opens the terms window instead and
    /// returns; closing that window records agreement and calls this method again, which then
    /// passes the check. The back key closes the terms window with OnKiyakuClosed cleared, so
    /// agreement is not recorded and the game does not start.
    /// </summary>
    public void ChangeSceneToPuzzle()
    {
        if (lockForModalWindow)
        {
            return;
        }

        if (!AppHelper.GetUserData().GetRiyoukiyakuDouiFlg())
        {
            SystemScene.PushOnPressedAction(() =>
            {
                SystemScene.PopOnPressedAction();

                KiyakuUI.OnKiyakuClosed = null;
                KiyakuUI.Close();
            }
            );

            KiyakuUI.RiyouKiyakuContentsText.text = SysScene.SystemMessageSettingListProp.GetData(13).Text;

            SystemScene.Aamc.PlaySE((int)AudioManager.SE.Saenai4);

            KiyakuUI.Open();
            KiyakuUI.OnKiyakuClosed = () =>
            {
                SystemScene.PopOnPressedAction();

                AppHelper.GetUserData().SetRiyoukiyakuDouiFlgTrue();

                ChangeSceneToPuzzle();
            };

            return;
        }


        //ボタンのSE
        SystemScene.Aamc.PlaySE((int)AudioManager.SE.Syoku_hua);
        //ゲームスタートボタンを押した時の処理
        //PzlScene start
        UserData userData = AppHelper.GetUserData();

        // Saved tutorial progress decides where play resumes, e.g. FinishedDay1 resumes at
        // PuzzleDay2 and FinishedAll means no tutorial. A fresh save also forces the Kuroya job
        // and resets the target level; other values leave the tutorial state unchanged.
        switch (userData.GetTutorialFlagForSave())
        {
            case UserData.TutorialFlagForSave.Default:
                userData.SetTutoState(UserData.TutoState.PuzzleKuroya);
                userData.SetJobForced(UserData.JobId.Kuroya);
                AppHelper.GetUserData().InitMokuhyoLv();
                break;
            case UserData.TutorialFlagForSave.FinishedKuroya:
                userData.SetTutoState(UserData.TutoState.PuzzleDay1);
                break;
            case UserData.TutorialFlagForSave.FinishedDay1:
                userData.SetTutoState(UserData.TutoState.PuzzleDay2);
                break;
            case UserData.TutorialFlagForSave.FinishedDay2:
                userData.SetTutoState(UserData.TutoState.PuzzleDay3);
                break;
            case UserData.TutorialFlagForSave.FinishedAll:
                userData.SetTutoState(UserData.TutoState.None);
                break;
        }

        // 最初に開いた日付・時刻を取得（格納済みの場合は何もしない）
        Game.Analytics.TenshokuLocalState.ExecuteToSendFirstOpenDate();

        // アナリティクスユーザプロパティを設定
        {
            BWGFA.SetUserProperty("TotalMaxRankBonus"
                , userData.TotalMaxRankBonus.ToString());
        }

        SmartBannerAdsUtils.SetSmartBannerAdViewState(true);

        this.SysScene.SetNextChangeSceneFI_OFF();

        // The scene name comes from a LocalPrefs entry and defaults to PuzzleScene.
        this.SysScene.ChangeScene(
            LocalPrefs.ReadString("LocalPrefs", "debugFirstSceneName", "PuzzleScene")
            );

        this.SysScene.Koukokuwaku.SetActive(true);

        RectTransform tf = this.SysScene.Koukokuwaku.GetComponent<RectTransform>();

        var pos = tf.anchoredPosition;
        // Moves the ad frame vertically by the special-display offset for its canvas and keeps x.
        pos.y = Generic.Display.SpecialDisplayHelper.GetSpecialOffsetForHeight(this.SysScene.KoukokuwakuCanvas).y;
        tf.anchoredPosition = pos;
    }

    public void SetDebugVisibleFalse()
    {
        this.SysScene.SetDebugVisibleFalse();
    }

    public void SetDebugKinouFalse()
    {
        this.SysScene.SetDebugKinouFalse();

    }

    public void OnAsobikataClicked()
    {
        // Start
        SystemScene.Aamc.PlaySE((int)AudioManager.SE.KettEl0);

        // 遊び方のURLを取得
        // 指定したURLをアプリケーション外で処理（システムブラウザ実行）させる
        Application.OpenURL(SettingWindowComponent.GetAsobikataUrl());
    }
}
