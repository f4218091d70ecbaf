/*
 * Runs the game's top-level scene object. It starts the master-data loader and swaps whole screen
 * prefabs under the PositionAdjust object. Each swap goes through a fade-out, load, instantiate
 * and fade-in state machine that onUpdate advances once per frame, and onUpdate also adds play
 * time to the user data. Static members give other code a shared back-key handler, a stack to save
 * and restore that handler, and one pause flag per feature. One-shot setter properties hold master
 * setting lists handed in by loaders. Window factories build system text and image dialogs that
 * take over the back key and put the previous handler back when they close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// ゲームシーンのメイン
/// </summary>
public class SystemScene : LocalMono
{
    /// <summary>
    /// シーン切り替えの状態一覧です
    /// </summary>
    private enum State
    {
        /// <summary>
        /// None means a transition is waiting on a fade callback. The switch in onUpdate has no
        /// case for it, so the machine stays idle until the fade-out callback (through
        /// afterChangeSceneResourceFO) or the fade-in callback sets the next state.
        /// </summary>
        None = 0,           // 先頭にNoneはかならず置く
        /// <summary>
        /// WaitLoading, Loading and Setup each last exactly one onUpdate call, so a change reaches
        /// WaitSetVisibleFalse three frames after the post-fade step sets WaitLoading.
        /// </summary>
        WaitLoading,
        Loading,            // 読み込み中
        Setup,              // シーンをinstantiateして配置
        WaitSetVisibleFalse,
        /// <summary>
        /// Update is the idle state. ChangeSceneResource accepts a new change only while the state
        /// is Update, so a request made during a transition returns false.
        /// </summary>
        Update,
        /// <summary>
        /// onUpdate does nothing in LoadingDialog. Because it is not Update, ChangeSceneResource
        /// refuses scene changes while this state holds.
        /// </summary>
        LoadingDialog,		// 読込ダイアログ表示中
    }

    /// <summary>
    /// World-space screen edges written by GetScreenTopLeft and GetScreenBottomRight, with y
    /// negated by those methods so the upper edge is positive and the lower edge negative for a
    /// camera centred on y = 0.
    /// </summary>
    public class ScreenBorder
    {
        public float Top;
        public float Bottom;    // 画面下を負とする右か左手系で表現できるようにする
        public float Right;
        public float Left;
    }
    /// <summary>
    /// ポーズの種類。SystemScene.GetIsPause()やSystemScene.SetPause()で使用する
    /// </summary>
    public enum PauseFlgId
    {
        Game,
        Kyouka,     // ← 経営強化
        Tenshoku,   // ← 転職(職)
        Shikaku,    // ← 資格
        Ending,     // ← エンディング
        /// <summary>
        /// PauseFlgIdNum is a count, not a flag. It sizes pauseFlg, so any new id must be added
        /// above it.
        /// </summary>
        PauseFlgIdNum
    }
    /// <summary>
    /// システムメッセージ（SystemMessageSettingList の行番号）
    /// </summary>
    public enum SystemMessageId
    {
        /// <summary>
        /// Values are fixed explicitly, so reordering or inserting members never changes which
        /// message row an id refers to.
        /// </summary>
        TenshokuKanou = 36,     // ← 転職できるランクのセリフ
        TenshokuKettei = 37,    // ← 転職できるランク未満のセリフ
        KyoukaSuccess = 43,     // ← 商品強化成功の吹き出し
    }


    // DebugDisplayフラグ
    public bool IsDebugVisible = true;  // VISIBLE
    /// <summary>
    /// Cleared by SetDebugKinouFalse; nothing in this class sets it back to true.
    /// </summary>
    public bool IsDebugKinou = true;    // KINOU
    bool isNextSceneAssetBundle = false;
    /// <summary>
    /// Starts as Update so that the first ChangeScene call from onStart is accepted.
    /// </summary>
    private State state = State.Update;

    /// <summary>
    /// Both arrays are created here with one slot per job, so they are non-null from the start and
    /// their one-shot setters ignore assignments. Callers fill the elements through the getters
    /// instead.
    /// </summary>
    private ShouhinUpgradeSettingList[] shouhinUpgradeSettingList = new ShouhinUpgradeSettingList[DefineValues.Status.JobNum];
    private RankSettingList[] rankSettingList = new RankSettingList[DefineValues.Status.JobNum];
    public OneShotRender BlurManager;     // ぼかし処理管理
    public ShitajiBlackManager ShitajiManager;  // 下地（ぼかし用画像）管理
    public CommonBarManager CommonBar;    // ゲーム時間とお経案内を担当
    public GameObject Koukokuwaku;        // 広告枠
    public Canvas KoukokuwakuCanvas;      // 広告枠専用のキャンバス
    public double KeikaJikan = 0;               // 経過時間
    /// <summary>
    /// seconds accumulates Time.deltaTime since the last AddPlaySecondsSum. oldSeconds is the
    /// previous frame's value, used to detect when the whole-second part changes.
    /// </summary>
    private float seconds = 0;             // 秒数
    private float oldSeconds = 0;          // 前回の秒数
    public bool UseAssetBundle = false; // アセットバンドルを使用するかどうか
    /// <summary>
    /// Container recreated under PositionAdjust on every scene change and destroyed on the next
    /// one, so objects parented to it go away with the screen.
    /// </summary>
    public static GameObject InstantiateObjects = null;
    /// <summary>
    /// Assigned in onAwake from the object named ForCoroutine. That object must exist at that
    /// point, or the GetComponent call on the Find result fails.
    /// </summary>
    public static MonoBehaviour ForCoroutineObj = null;
    public static AppAudioMasterComponent Aamc;   // オーディオ管理
    public static string SaveDataPath = string.Empty;
    /// <summary>
    /// One entry per PauseFlgId. In this class only the Game entry is read, to stop
    /// ud.UpdateSkillActive while it is set.
    /// </summary>
    public static bool[] pauseFlg = new bool[(int)PauseFlgId.PauseFlgIdNum];
    /// <summary>ゲームパッドのBボタン（バックキー）が押された時の処理を記述。
    /// 挙動は各inputmenuで、SetBackKey(*.OnPressedPause);で指定する。（フェーズを返したくない場合は入力を止めるのが吉）
    /// ブロック外から別の機能を登録する際はPushOnPressedAction・PopOnPressedActionを使うと良い</summary>
    public static Action OnPressedBackKey = () => { };
    /// <summary>
    /// Holds earlier handlers saved by PushOnPressedAction, newest on top.
    /// </summary>
    private static Stack<Action> _onPressedBackKeyStack = new Stack<Action>();

    /// <summary>
    /// Loads the next screen's prefab. setupSceneResource instantiates its Resource and then
    /// unloads the asset; the instance stays alive.
    /// </summary>
    private ResourceLoader<GameObject> sceneLoader = new ResourceLoader<GameObject>();

    public GameDataLoader gameDataLoader = new GameDataLoader();
    

    /// <summary>
    /// Keyed by path. ChangeScene looks up the lower-cased current scene name, while CommonLoad
    /// adds the raw path. Dictionary.Add throws if the key is already present.
    /// </summary>
    Dictionary<string, AssetBundle> assetBundleDict = new Dictionary<string, AssetBundle>();

    public UnityEngine.GameObject PositionAdjust;
    public FadeManager FadeMng;                 // フェードイン・アウト管理
    public FadeManager CommonFadeMng;           // フェードイン・アウト管理
    public bool PresentFlag;                    // プレゼント配布フラグ
    public LineTextWindowManager LineTextWindow;// LineText管理(セリフすすめ)

    public string CurrentSceneName;				// 現シーン名
    public Camera MainCamera;                   // メインカメラ
    public Camera OnUGUICamera;                 // UGUI専用カメラ

    public DebugDisplay DbgDisp;                // デバッグ表示
    public bool IsAssetLoaded = false;          // アセットローダー読み込み完了フラグ
    public GameObject LineTextCanvas = null;    // LineText用のキャンバス
    
    public int PrevDorayaki;
    public UserData.JobId PrevJobId;
    public int PrevRank;
    public BigInteger PrevNp = 0;

    public IAPListener IAPListenerObject = null;

    /// <summary>
    /// Last product passed to OnRestoreItem. It stays set after being applied.
    /// </summary>
    private Product storeProduct;//課金したアイテムの情報(*OnRestoreItemで使用)
    /// <summary>
    /// true means the next change fades normally. SetNextChangeSceneFO_OFF and
    /// SetNextChangeSceneFI_OFF clear the flags, and ChangeSceneResource and onUpdate set them back
    /// to true after one skipped fade.
    /// </summary>
    public bool changeSceneFIFlag = true;
    public bool changeSceneFOFlag = true;

    [SerializeReference] public Canvas WindowCanvas = null;
    public ScreenBorder Border = new ScreenBorder();    // スクリーンの状況
    /// <summary>画面の一番上にある、現在読み込んだ画面のオブジェクトです</summary>
    public GameObject CurrentScene = null;
    #region マスター受け渡し用
    /// <summary>
    /// Each list below has a setter that stores a value only while the field is null, so the first
    /// assignment wins until the matching Clear method sets it back to null.
    /// </summary>
    private CommentSettingList commentSettingList = null;
    private NamekoSettingList namekoSettingList = null;
    private ShikakuSettingList shikakuSettingList = null;
    private JobSettingList jobSettingList = null;
    private SkillSettingList skillSettingList = null;
    private SystemMessageSettingList systemMessageSettingList = null;
    private RirekishoSettingList rirekishoSettingList = null;
    private DorayakiSettingList dorayakiSettingList = null;
    private ShikakuCostSettingList shikakuCostSettingList = null;
    private ProductSettingList productSettingList = null;
    private NamekoDieSettingList namekoDieSettingList = null;
    private MokuhyoSettingList mokuhyoSettingList = null;
    private MaxRankBonusSettingList maxRankBonusSettingList = null;
    private KakinItemSettingList kakinItemSettingList = null;
    private NamekoMessageSettingList namekoMessageSettingList = null;

    /// <summary>
    /// Forwards visible to ShitajiManager.SetBlackVisible. With the early return, exactly one call
    /// is made either way.
    /// </summary>
    public void SetBlur(bool visible)
    {
        if (visible == true)
        {
            ShitajiManager.SetBlackVisible(true);
            return;
        }
        ShitajiManager.SetBlackVisible(false);
    }

    /// <summary>
    /// Saves the current handler on the stack before installing the new one; PopOnPressedAction
    /// undoes this. The window factories below do not use this stack; they capture and restore the
    /// handler themselves.
    /// </summary>
    public static void PushOnPressedAction(Action newOnPressedAction)
    {
        _onPressedBackKeyStack.Push(OnPressedBackKey);
        OnPressedBackKey = newOnPressedAction;
    }
    /// <summary>
    /// Restores and returns the handler saved by the latest push. Example: push A, then push B, and
    /// the handler is B; one pop gives A, a second pop gives the original, and a third pop on the
    /// empty stack installs a no-op and returns null instead of throwing.
    /// </summary>
    public static Action PopOnPressedAction()
    {
        if (_onPressedBackKeyStack.Count == 0)
        {
            OnPressedBackKey = () => { };
            return null;
        }
        OnPressedBackKey = _onPressedBackKeyStack.Pop();
        return OnPressedBackKey;
    }

    public static bool GetIsPause(PauseFlgId id)
    {
        // The enum value is the array index, so passing PauseFlgIdNum would be out of range.
        return pauseFlg[(int)id];
    }
    public static void SetPause(PauseFlgId id, bool paused)
    {
        pauseFlg[(int)id] = paused;
    }

    public NamekoMessageSettingList NamekoMessageSettingListProp
    {
        get => namekoMessageSettingList;
        set
        {
            // Ignored while a list is held; call ClearNamekoMessageSettingList first to replace
            // it.
            if (namekoMessageSettingList != null) return;
            namekoMessageSettingList = value;
        }
    }

    public void ClearNamekoMessageSettingList()
    {
        if (namekoMessageSettingList == null) return;
        namekoMessageSettingList = null;
    }

    public KakinItemSettingList KakinItemSettingListProp
    {
        get => kakinItemSettingList;
        set
        {
            if (kakinItemSettingList != null) return;
            kakinItemSettingList = value;
        }
    }
    public void ClearKakinItemSettingList()
    {
        if (kakinItemSettingList == null) return;
        kakinItemSettingList = null;
    }

    public MaxRankBonusSettingList MaxRankBonusSettingListProp
    {
        get => maxRankBonusSettingList;
        set
        {
            if (maxRankBonusSettingList != null) return;
            maxRankBonusSettingList = value;
        }
    }
    public void ClearMaxRankBonusSettingList()
    {
        if (maxRankBonusSettingList == null) return;
        maxRankBonusSettingList = null;
    }

    public MokuhyoSettingList MokuhyoSettingListProp
    {
        get => mokuhyoSettingList;
        set
        {
            if (mokuhyoSettingList != null) return;
            mokuhyoSettingList = value;
        }
    }
    public void ClearMokuhyoSettingList()
    {
        if (mokuhyoSettingList == null) return;
        mokuhyoSettingList = null;
    }

    public NamekoDieSettingList NamekoDieSettingListProp
    {
        get => namekoDieSettingList;
        set
        {
            if (namekoDieSettingList != null) return;
            namekoDieSettingList = value;
        }
    }
    public void ClearNamekoDieSettingList()
    {
        if (namekoDieSettingList == null) return;
        namekoDieSettingList = null;
    }

    public ProductSettingList ProductSettingListProp
    {
        get => productSettingList;
        set
        {
            if (productSettingList != null) return;
            productSettingList = value;
        }
    }
    public void ClearProductSettingList()
    {
        if (productSettingList == null) return;
        productSettingList = null;
    }

    public ShikakuCostSettingList ShikakuCostSettingListProp
    {
        get => shikakuCostSettingList;
        set
        {
            if (shikakuCostSettingList != null) return;
            shikakuCostSettingList = value;
        }
    }
    public void ClearShikakuCostSettingList()
    {
        if (shikakuCostSettingList == null) return;
        shikakuCostSettingList = null;
    }

    public DorayakiSettingList DorayakiSettingListProp
    {
        get => dorayakiSettingList;
        set
        {
            if (dorayakiSettingList != null) return;
            dorayakiSettingList = value;
        }
    }
    public void ClearDorayakiSettingList()
    {
        if (dorayakiSettingList == null) return;
        dorayakiSettingList = null;
    }

    public RirekishoSettingList RirekishoSettingListProp
    {
        get => rirekishoSettingList;
        set
        {
            if (rirekishoSettingList != null) return;
            rirekishoSettingList = value;
        }
    }
    public void ClearRirekishoSettingList()
    {
        if (rirekishoSettingList == null) return;
        rirekishoSettingList = null;
    }

    public SystemMessageSettingList SystemMessageSettingListProp
    {
        get { return systemMessageSettingList; }
        set
        {
            if (systemMessageSettingList != null) return;
            systemMessageSettingList = value;
        }
    }
    public void ClearSystemMessageSettingList()
    {
        if (systemMessageSettingList == null) return;
        systemMessageSettingList = null;
    }

    public SkillSettingList SkillSettingListProp
    {
        get { return skillSettingList; }
        set
        {
            if (skillSettingList != null) return;
            skillSettingList = value;
        }
    }
    public void ClearSkillSettingList()
    {
        if (skillSettingList == null) return;
        skillSettingList = null;
    }

    public JobSettingList JobSettingListProp
    {
        get { return jobSettingList; }
        set
        {
            if (jobSettingList != null) return;
            jobSettingList = value;
        }
    }
    public void ClearJobSettingList()
    {
        if (jobSettingList == null) return;
        jobSettingList = null;
    }

    public CommentSettingList CommentSettingListProp
    {
        get { return commentSettingList; }
        set
        {
            if (commentSettingList != null) return;
            commentSettingList = value;
        }
    }
    public void ClearCommentSettingList()
    {
        if (commentSettingList == null) return;
        commentSettingList = null;
    }

    public RankSettingList[] RankSettingListProp
    {
        get { return rankSettingList; }
        set
        {
            // rankSettingList is allocated at construction, so in the usual case this assignment
            // is skipped and the existing array is kept.
            if (rankSettingList != null) return;
            rankSettingList = value;
        }
    }
    public void ClearRankSettingList()
    {
        if (rankSettingList == null) return;
        // Nulls each element but keeps the array, so the property still returns JobNum slots and
        // the setter stays closed.
        for (int i = 0; i < rankSettingList.Length; i++)
        {
            rankSettingList[i] = null;
        }
    }

    public ShouhinUpgradeSettingList[] ShouhinUpgradeSettingsListProp
    {
        get { return shouhinUpgradeSettingList; }
        set
        {
            if (shouhinUpgradeSettingList != null) return;
            shouhinUpgradeSettingList = value;
        }
    }
    public void ClearShouhinUpgradeSettingsList()
    {
        if (shouhinUpgradeSettingList == null) return;
        // Same as ClearRankSettingList: the elements are emptied while the array itself stays in
        // place.
        for (int i = 0; i < shouhinUpgradeSettingList.Length; i++)
        {
            shouhinUpgradeSettingList[i] = null;
        }
    }

    public NamekoSettingList NamekoSettingListProp
    {
        get { return namekoSettingList; }
        set
        {
            if (namekoSettingList != null) return;
            namekoSettingList = value;
        }
    }
    public void ClearNamekoSettingList()
    {
        if (namekoSettingList == null) return;
        namekoSettingList = null;
    }

    public ShikakuSettingList ShikakuSettingListProp
    {
        get { return shikakuSettingList; }
        set
        {
            if (shikakuSettingList != null) return;
            shikakuSettingList = value;
        }
    }
    public void ClearShikakuSettingList()
    {
        if (shikakuSettingList == null) return;
        shikakuSettingList = null;
    }
    /// <summary>
    /// Affects only the next ChangeSceneResource call, which sets the flag back to true after using
    /// it.
    /// </summary>
    public void SetNextChangeSceneFO_OFF()
    {
        changeSceneFOFlag = false;
    }
    public void SetNextChangeSceneFI_OFF()
    {
        changeSceneFIFlag = false;
    }
    #endregion
    /// <summary>
    /// 最初に呼ばれるメソッド
    /// </summary>
    protected override void onAwake()
    {
        // Log表示させない
        Debug.unityLogger.logEnabled = false;

        // DbgDisp may be unset here, hence the check. ChangeScene and the post-fade step use
        // DbgDisp later without a check.
        if (DbgDisp != null)
        {
            DbgDisp.AddDisplayCommonString("UseAssetBundle", "AssetBundle使用するモード");
        }
        // Overrides whatever value was set in the inspector, so ChangeScene always takes its
        // asset-bundle branch after this.
        UseAssetBundle = true;//アセットバンドルを使用するかどうか
        ForCoroutineObj = GameObject.Find("ForCoroutine").GetComponent<MonoBehaviour>();
        Aamc = GameObject.Find(AppAudioMasterComponent.AppAudioMasterName).GetComponent<AppAudioMasterComponent>();

        // Hands this component to the loader so it can run its loading flow on it.
        gameDataLoader.StartLoading(this);//gameDataLoaderのフローを始める
    }

    /// <summary>
    /// 最初に一回呼ばれるメソッド
    /// </summary>
    protected override void onStart()
    {
        Input.multiTouchEnabled = false; // マルチタッチを無効に
        // Fills Border before the first screen loads, from the main camera and the current screen
        // size.
        GetScreenTopLeft();
        GetScreenBottomRight();

        Koukokuwaku.SetActive(false);

        // Accepted because state starts as Update. This begins the fade-out and load of the title
        // screen.
        ChangeScene("TitleScene");

        // vSyncCount 0 turns off vertical sync, which Unity requires before targetFrameRate takes
        // effect.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        Input.gyro.enabled = false;

        // Starts the play-time counters from zero.
        seconds = 0f;
        oldSeconds = 0f;
    }


    /// <summary>
    /// 課金ページもどりの処理
    /// </summary>
    public void processPuzzleSceneToTitleScene()
    {
        // Hides the ad frame and stops every BGM track through the audio master.
        Koukokuwaku.SetActive(false);

        Aamc.StopBgmAll();
    }


    /// <summary>
    /// ゲームシーンをセットアップ
    /// </summary>
    private void setupSceneAssetBundle()
    {
        //シーンを読み込んだ時点でアニメーションが断片的に開始されてしまいますが
        //Instantiateを２回かけるとアニメーションが頭から始まるようなので調整してます
        //これ以上調整するには自分もよくわかっていません
        CurrentScene = Instantiate(CurrentScene, GameObject.Find("PositionAdjust").transform);
        // Zeroes z so the screen sits on its parent's plane whatever z the prefab was saved with.
        Vector3 pos = CurrentScene.transform.localPosition;
        pos.z = 0f;
        CurrentScene.transform.localPosition = pos;
        // Instantiate appends "(Clone)" to the name; removing it leaves the prefab name. Example:
        // "TitleScene(Clone)" becomes "TitleScene", which ChangeScene later lower-cases to
        // "titlescene" as a bundle key.
        CurrentSceneName = CurrentScene.name.Replace("(Clone)", string.Empty);
    }

    /// <summary>
    /// ゲームシーンをセットアップ
    /// </summary>
    private void setupSceneResource()
    {
        //シーンを読み込んだ時点でアニメーションが断片的に開始されてしまいますが
        //Instantiateを２回かけるとアニメーションが頭から始まるようなので調整してます
        //これ以上調整するには自分もよくわかっていません
        CurrentScene = Instantiate(sceneLoader.Resource, GameObject.Find("PositionAdjust").transform);
        //Assetのロードは終わったのでアンロードする
        sceneLoader.UnLoadAsset();
        // Zeroes z so the screen sits on the PositionAdjust plane whatever z the prefab was saved
        // with.
        Vector3 pos = CurrentScene.transform.localPosition;
        pos.z = 0f;
        CurrentScene.transform.localPosition = pos;
        // Stripping "(Clone)" keeps CurrentSceneName equal to the prefab name passed to
        // ChangeScene, without the GameScene/ prefix or the localize suffix.
        CurrentSceneName = CurrentScene.name.Replace("(Clone)", string.Empty);
    }

    /// <summary>
    ///シーン変更
    /// 
    /// </summary>
    /// <param name="path">パス.</param>
    public bool ChangeScene(string path)
    {
        // Both branches start the change through ChangeSceneResource. The asset-bundle branch
        // first unloads and forgets the bundle stored under the current scene name; Unload(true)
        // also destroys objects loaded from that bundle.
        if (UseAssetBundle)//アセットバンドルで読み込むかどうか
        {
            // 前回のASSETBUNDLEを削除する
            if (assetBundleDict.ContainsKey(CurrentSceneName.ToLower()))
            {
                assetBundleDict[CurrentSceneName.ToLower()].Unload(true);
                assetBundleDict.Remove(CurrentSceneName.ToLower());
            }
            DbgDisp.AddDisplayCommonString("このシーンは", "Resources");
            return ChangeSceneResource(path);
        }else{
            return ChangeSceneResource(path);
        }
    }


    /// <summary>
    /// アセットバンドルなシーンチェンジのフェードアウト完了後の処理
    /// </summary>
    /// <param name="path"></param>
    private void afterChangeSceneAssetBundleFO(string path)
    {
        Debug.Log(CurrentScene);
        Debug.Log(InstantiateObjects);
        // The previous screen and its container are destroyed before anything new is loaded, and
        // both fields are nulled so that no stale reference survives.
        destroySafety(CurrentScene);
        destroySafety(InstantiateObjects);
        CurrentScene = null;
        InstantiateObjects = null;

        // After the destroys, this frees assets that nothing references any more.
        Resources.UnloadUnusedAssets();
        Debug.Log("Resources.UnloadUnusedAssets();");

        //アセットバンドルの扱い
        path = path.ToLower(); //小文字しか扱えないＵｎｉｔｙの仕様
        string dir = Application.streamingAssetsPath;           // Streamingfolderに入っているという前提
        // Example: path "TitleScene" becomes "titlescene", and the file read is the
        // StreamingAssets folder plus "/titlescene".
        string fullpath = dir + "/" + path;

        //AssetBundleの更新日時を表示
        var lastWriteTime = System.IO.File.GetLastWriteTime(fullpath);
        DbgDisp.AddDisplayString(
                               "シーンファイル更新日時", lastWriteTime.ToString()
                               );

        //AssetBundleの場所指定
        var bundle = AssetBundle.LoadFromFile(fullpath);
        // The asset inside the bundle is looked up by the same lower-cased name as the file.
        CurrentScene = bundle.LoadAsset<GameObject>(path);//ここでLoadFromMemory(byte [] binary);に変更すれば暗号化可能
        // Add throws ArgumentException if a bundle for this path is still registered.
        assetBundleDict.Add(path, bundle);

        //生成したGameObjectを格納しておくためのオブジェクト生成
        InstantiateObjects = new GameObject
        {
            name = "InstantiateObjects"
        };
        InstantiateObjects.transform.parent = PositionAdjust.transform;//親の設定
        System.GC.Collect();

        // Hands control to onUpdate's state machine for the next steps.
        state = State.WaitLoading;
    }
    /// <summary>
    /// リソース取得なシーンチェンジ
    /// </summary>
    /// <param name="path"></param>
    public bool ChangeSceneResource(string path)
    {
        isNextSceneAssetBundle = false;
        // Only an idle machine accepts a change, which keeps two transitions from overlapping.
        if (state != State.Update)
        {
            return false;
        }
        // Normal path: the fade-out's completion callback runs the post-fade step. Until then
        // state is None, so onUpdate idles and further change requests return false.
        if (changeSceneFOFlag)//従来通りならv
        {
            FadeMng.PrepareFadeOutState(() =>
            {
                afterChangeSceneResourceFO(path);
            });
            state = State.None;
        }
        else
        {
            // Skip path: the fade polygon is made fully opaque at once to hide the old screen, and
            // the post-fade step then runs synchronously. This sets state to WaitLoading right
            // away.
            FadeMng.Poly.gameObject.SetActive(true);
            Color c = FadeMng.Poly.color;
            c.a = 1.0f;
            FadeMng.Poly.color = c;
            afterChangeSceneResourceFO(path);//フェードの開始時間をスキップしたい時用
            // Resetting the flag means the fade-out is skipped for this one change only.
            changeSceneFOFlag = true;
        }

        //シーンが切り替わったらセーブファイルに情報を保存しておく
        GameDataInstance.TryLoad().SaveInstanceData();
        // Returns true as soon as the change has started, before the new screen exists; the save
        // above runs in both branches.
        return true;
    }


    /// <summary>リソース取得なシーンチェンジのフェードアウト完了後の処理</summary>
    /// <param name="path"></param>
    private void afterChangeSceneResourceFO(string path)
    {
        // Example: "TitleScene" becomes "GameScene/TitleScene". The localize suffix is appended
        // when loading starts.
        path = "GameScene/" + path;

        // The timestamp only feeds the debug display; it reads the asset's path under
        // Assets/Resources with the .prefab extension.
        DateTime lastWriteTime = File.GetLastWriteTime("Assets/Resources/" + path + ".prefab");
        DbgDisp.AddDisplayString("シーンファイル更新日時", lastWriteTime.ToString());


        Debug.Log(CurrentScene);
        Debug.Log(InstantiateObjects);
        // The old screen and its container are destroyed before the load begins, so the new prefab
        // never shares the parent with them.
        destroySafety(CurrentScene);
        destroySafety(InstantiateObjects);
        CurrentScene = null;
        InstantiateObjects = null;

        Resources.UnloadUnusedAssets();
        Debug.Log("Resources.UnloadUnusedAssets();");

        string userDataLocalize = AppHelper.GetUserData().GetLocalizeString();
        // The loaded resource is "GameScene/" plus the name plus GetLocalizeString, so every
        // screen prefab needs one variant per suffix.
        sceneLoader.StartLoading(this, path + userDataLocalize, false);
        //生成したGameObjectを格納しておくためのオブジェクト生成
        InstantiateObjects = new GameObject
        {
            name = "InstantiateObjects"
        };
        // Placed under PositionAdjust beside the screen, so the next change's destroy removes
        // everything parented here.
        InstantiateObjects.transform.parent = PositionAdjust.transform;//親の設定
        System.GC.Collect();

        // onUpdate now moves to Loading on the next frame and instantiates the screen on the frame
        // after that.
        state = State.WaitLoading;
    }


    public void AddPlaySecondsSum()
    {
        // Adds the accumulated seconds to the user data's running total. Both counters are then
        // reset, so the per-second record written in onUpdate restarts from 0.
        AppHelper.GetUserData().AddPlaySecondsSum(seconds);
        seconds = 0f;
        oldSeconds = 0f;
    }
    /// <summary>
    /// 一定間隔で呼ばれるメソッド
    /// </summary>
    protected override void onUpdate()
    {
        // The base class update runs first, even on frames that return early on the back key.
        base.onUpdate();

        //どの状況でバックキーを使われても動作するように記述
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXEditor)
        {
            if (Input.GetKeyDown(KeyCode.Escape)) //バックキー入力
            {
                Debug.Log("バックキーが押された");
                OnPressedBackKey();
                return; //連続入力を避けるために抜けておく
            }
        }

        //プレイ時間をSaveDataに加える　Update()ごとにAddするのが誤差がなくていいかもしれないけれど
        //保存必須と考えると、描画フレーム数によって誤差がいくらでも出て分かりにくくなると思うので
        //保存できる程度にしときましょう
        seconds = seconds + Time.deltaTime;


        // The cast truncates. Example: oldSeconds 2.98 and seconds 3.01 give 3 != 2, so the record
        // is written with 3, once for each new whole second.
        int wholeSeconds = (int)seconds;//毎秒　頭切り捨て
        if (wholeSeconds != (int)oldSeconds)
        {
            AppHelper.GetUserData().SetRirekiCount(UserData.RirekiId.PlayJikan, wholeSeconds);//プレイ時間
        }
        oldSeconds = seconds;

        // The user-data timers run every frame regardless of pause; only skill activation stops
        // while the Game pause flag is set.
        UserData ud = AppHelper.GetUserData();
        if (ud != null)
        {
            ud.UpdateBonusTime();
            ud.UpdateSkillStockRecover();
            ud.UpdateTengokuTime();

            if (pauseFlg[(int)PauseFlgId.Game] == false)
            {
                ud.UpdateSkillActive();
            }
        }

        // At most one transition happens per frame.
        switch (state)
        {
            case State.WaitLoading:
                state = State.Loading;
                break;
            case State.Loading:
                //読み込み終わり時に実行したい項目があるならここに記述
                setupSceneResource();
                state = State.Setup;
                break;
            case State.Setup:
                state = State.WaitSetVisibleFalse;
                break;
            case State.WaitSetVisibleFalse:
                // Normal path: state is None until the fade-in callback sets Update. Skip path:
                // the fade polygon is hidden at once and the machine returns to Update in the same
                // frame.
                if (changeSceneFIFlag)
                {
                    FadeMng.PrepareFadeInState(() =>
                    {
                        state = State.Update;
                    });
                    state = State.None;
                }
                else
                {
                    FadeMng.Poly.gameObject.SetActive(false);//非表示
                    state = State.Update;
                    changeSceneFIFlag = true;//一度だけの使用に変更
                }
                
                break;
            case State.Update:
                break;
            case State.LoadingDialog:
                break;
        }
    }
    /// <summary>
    /// IAPListener処理のInvokeで呼ばれます
    /// </summary>
    /// <param name="p"></param>
    public void OnRestoreItem(Product p)
    {
        //別オブジェクトからの格納地点追加
        Debug.Log("商品情報をメモリに格納する処理");
        // The product is stored and applied immediately, so each invoke applies exactly the
        // product passed in.
        storeProduct = p;
        //格納後すぐに実行
        ApplyProductDataToSaveData();
    }


    /// <summary>
    /// OnRestoreItem処理の末尾で呼びます
    /// </summary>
    void ApplyProductDataToSaveData()
    {
        Debug.Log("商品情報をセーブデータに適用する処理");
        // A null product leaves the save data untouched.
        if (storeProduct == null)
        {
            //nullはReturnで戻す
            return;
        }
        else
        {
            Product p = storeProduct;
            {
                // A product without a receipt returns before the used flag is set, so a later
                // restore of the same product can still apply it.
                if (!p.hasReceipt) //有効なレシートであることを確認

                {
                    Debug.Log(string.Format("do not have {0}", p.definition.id));
                    return;
                }

                string itemId = p.definition.id;

                Debug.Log("190322_OnRestoreItem " + itemId);

                // Once the used flag is set for this id, any later restore of the same product
                // stops here, so the levels are granted only once.
                bool UsedFlag = AppHelper.GetUserData().GetIsKakinItemUsedFlag(itemId);

                // 使ったフラグを立てて永続的に適用
                if (UsedFlag)
                {
                    Debug.Log("OnRestoreItem:「" + itemId + "」は既に適用されているか、IDが登録されていません");
                    return; // 既に使用済み or 適用先が見つからない
                }

                // Loads the setting list from Resources here instead of using
                // KakinItemSettingListProp.
                KakinItemSettingList kakinItemSettingList = Resources.Load<KakinItemSettingList>("PreLoadData/KakinItemSetting");  // 新規ファイルのロード
                KakinItem kakinItemData = kakinItemSettingList.GetData(itemId);

                //KakinItemのIDはARRAYになってたので分解してみる
                for (int i = 0; i < kakinItemData.SetIds.Length; i++)
                {
                    // SetIds are shifted down by one to get the ShikakuId. Example: SetIds {1, 3}
                    // passes ShikakuId values 0 and 2 to AddKakinShikakuLevel, once each.
                    int id = kakinItemData.SetIds[i] - 1;
                    AppHelper.GetUserData().AddKakinShikakuLevel((UserData.ShikakuId)id);
                }


                // Marked used only after all levels are added; the save below then stores the
                // levels and the flag together.
                AppHelper.GetUserData().SetKakinItemUsedFlag(itemId);
            }
            //使用したアイテム情報が更新されたのでセーブ情報更新
            GameDataInstance.TryLoad().SaveInstanceData();

        }
    }

    /// <summary>
    /// テキストウィンドウを生成する関数
    /// </summary>
    public void OldCreateTextWindow(string text, Action onClose)
    {
        // The window is instantiated, parented under WindowCanvas and centred. OnClosed is
        // assigned before Open so the callback is in place when the window opens.
        var windowObj = Instantiate(Resources.Load("Prefabs/TextWindow") as GameObject);
        windowObj.transform.parent = WindowCanvas.transform;
        windowObj.transform.localPosition = new Vector3(0, 0, 0);

        var window = windowObj.GetComponent<TextWindowManager>();

        window.OnClosed = onClose;

        window.Open(text);

    }

    /// <summary>
    /// システム用のウインドウを生成、初期化メソッド。
    /// プレハブ等に含まれる各コンポーネントの初期化等を行います。
    /// </summary>
    /// <param name="messageNo"></param>
    /// <param name="onFinish"></param>
    /// <returns></returns>
    public Game.HanyouScene.SystemTextWindowComponent CreateTextWindowOkOnly(int messageNo, Action onFinish)
    {
        // CommonLoadLocalize returns an already instantiated object, not a prefab asset.
        GameObject prefab = CommonLoadLocalize("GameScene/SystemTextWindowScene");
        var win = prefab.GetComponent<Game.HanyouScene.SystemTextWindowComponent>();
        win.Initialize(Game.HanyouScene.WindowsMode.OKOnly, messageNo);

        // 閉じたときにバックキー反応を元に戻す
        Action prevOnPressedHook = OnPressedBackKey;
        // Captures the handler active at creation. Closing through either the button or the back
        // key restores it.
        Action cleanUpOnPressedHook = () =>
        {
            OnPressedBackKey = prevOnPressedHook;
        };

        // ボタンが押された時の処理を定義
        win.OnButtonClicked = (result) =>
        {
            // The cleanup and the captured handler are nulled after the first close, so a second
            // close completion cannot restore an outdated handler.
            win.StartClose(() =>
            {
                cleanUpOnPressedHook?.Invoke();
                cleanUpOnPressedHook = null;
                prevOnPressedHook = null;
                onFinish.Invoke();
            });
        };

        // バックキーが押された時を定義
        OnPressedBackKey = () =>
        {
            // The back key acts like OK here and calls the same onFinish.
            win.StartClose(() =>
            {
                cleanUpOnPressedHook?.Invoke();
                cleanUpOnPressedHook = null;
                prevOnPressedHook = null;
                onFinish.Invoke();
            });
        };

        // The returned window is already wired up, so a caller that replaces OnButtonClicked also
        // drops the handler restore.
        return win;
    }
    public Game.HanyouScene.SystemTextWindowComponent CreateTextWindowOkOnly(string message, Action onFinish)
    {
        // The string overload passes onFinish for both the OK button and the back key.
        return CreateTextWindowOkOnlyWithBackKey(message, onFinish, onFinish);
    }
    public Game.HanyouScene.SystemTextWindowComponent CreateTextWindowOkOnlyWithBackKey(string message, Action onFinish, Action onBackKey)
    {
        GameObject prefab = CommonLoadLocalize("GameScene/SystemTextWindowScene");
        var win = prefab.GetComponent<Game.HanyouScene.SystemTextWindowComponent>();
        win.Initialize(Game.HanyouScene.WindowsMode.OKOnly, message);

        // 閉じたときにバックキー反応を元に戻す
        Action prevOnPressedHook = OnPressedBackKey;
        Action cleanUpOnPressedHook = () =>
        {
            OnPressedBackKey = prevOnPressedHook;
        };

        // バックキーが押された時を定義
        OnPressedBackKey = () =>
        {
            win.StartClose(() =>
            {
                cleanUpOnPressedHook?.Invoke();
                cleanUpOnPressedHook = null;
                prevOnPressedHook = null;
                // Here the back key calls onBackKey instead of onFinish, while the OK button still
                // calls onFinish.
                onBackKey.Invoke();
            });
        };
        // ボタンが押された時の処理を定義
        win.OnButtonClicked = (result) =>
        {
            win.StartClose(() =>
            {
                cleanUpOnPressedHook?.Invoke();
                cleanUpOnPressedHook = null;
                prevOnPressedHook = null;
                onFinish.Invoke();
            });
        };

        return win;
    }

    /// <summary>
    /// システム用のウインドウを生成、初期化メソッド。
    /// プレハブ等に含まれる各コンポーネントの初期化等を行います。
    /// </summary>
    /// <param name="messageNo"></param>
    /// <param name="onFinishYes"></param>
    /// <param name="onFinishNo"></param>
    /// <returns></returns>
    public Game.HanyouScene.SystemTextWindowComponent CreateTextWindowYesNo(int messageNo, Action onFinishYes, Action onFinishNo)
    {
        GameObject prefab = CommonLoadLocalize("GameScene/SystemTextWindowScene");
        var win = prefab.GetComponent<Game.HanyouScene.SystemTextWindowComponent>();
        // In yes/no mode the back key counts as No.
        win.Initialize(Game.HanyouScene.WindowsMode.YesNo, messageNo);

        // 閉じたときにバックキー反応を元に戻す
        Action prevOnPressedHook = OnPressedBackKey;
        Action cleanUpOnPressedHook = () =>
        {
            OnPressedBackKey = prevOnPressedHook;
        };

        // バックキーが押された時を定義
        OnPressedBackKey = () =>
        {
            win.StartClose(() =>
            {
                cleanUpOnPressedHook?.Invoke();
                cleanUpOnPressedHook = null;
                prevOnPressedHook = null;
                onFinishNo.Invoke();
            });
        };

        // ボタンが押された時の処理を定義
        win.OnButtonClicked = (result) =>
        {
            //閉じるアニメーションなどは各ウインドウ側のコード内で記述
            win.StartClose(() =>
            {
                cleanUpOnPressedHook?.Invoke();
                cleanUpOnPressedHook = null;
                prevOnPressedHook = null;
                // Any result other than Yes, including any other button result, goes to
                // onFinishNo.
                if (result == Game.HanyouScene.ButtonResult.Yes)
                {
                    onFinishYes.Invoke();
                }
                else
                {
                    onFinishNo.Invoke();
                }
            });
        };

        return win;
    }
    public Game.HanyouScene.SystemTextWindowComponent CreateTextWindowYesNo(string message, Action onFinishYes, Action onFinishNo)
    {
        GameObject prefab = CommonLoadLocalize("GameScene/SystemTextWindowScene");
        var win = prefab.GetComponent<Game.HanyouScene.SystemTextWindowComponent>();
        win.Initialize(Game.HanyouScene.WindowsMode.YesNo, message);

        // 閉じたときにバックキー反応を元に戻す
        Action prevOnPressedHook = OnPressedBackKey;
        // Same restore pattern as above: the handler captured now comes back when the window
        // closes by either route.
        Action cleanUpHook = () =>
        {
            OnPressedBackKey = prevOnPressedHook;
        };

        // ボタンが押された時の処理を定義
        win.OnButtonClicked = (result) =>
        {
            //閉じるアニメーションなどは各ウインドウ側のコード内で記述
            win.StartClose(() =>
            {
                cleanUpHook?.Invoke();
                cleanUpHook = null;
                prevOnPressedHook = null;
                if (result == Game.HanyouScene.ButtonResult.Yes)
                {
                    onFinishYes.Invoke();
                }
                else
                {
                    onFinishNo.Invoke();
                }
            });
        };

        // バックキーが押された時を定義
        OnPressedBackKey = () =>
        {
            // The back key closes the window and calls onFinishNo, the same as pressing No.
            win.StartClose(() =>
            {
                cleanUpHook?.Invoke();
                cleanUpHook = null;
                prevOnPressedHook = null;
                onFinishNo.Invoke();
            });
        };

        return win;
    }
    /// <summary>
    /// Returns nothing, so the caller cannot reach the window component after creation.
    /// </summary>
    public void CreateImageWindowOkOnly(int imageNo, int messageNo, Action onFinish)
    {
        GameObject prefab = CommonLoadLocalize("GameScene/SystemImageWindowScene");
        var win = prefab.GetComponent<Game.HanyouScene.SystemImageWindowComponent>();
        win.Initialize(Game.HanyouScene.WindowsMode.OKOnly, imageNo, messageNo);

        // 閉じたときにバックキー反応を元に戻す
        Action prevOnPressedHook = OnPressedBackKey;
        Action cleanUpHook = () =>
        {
            OnPressedBackKey = prevOnPressedHook;
        };

        win.OnButtonClicked = (result) =>
        {
            win.StartClose(() =>
            {
                cleanUpHook?.Invoke();
                cleanUpHook = null;
                prevOnPressedHook = null;
                onFinish.Invoke();
            });
        };
        // The back key and the OK button both close the window and call onFinish.
        OnPressedBackKey = () =>
        {
            win.StartClose(() =>
            {
                cleanUpHook?.Invoke();
                cleanUpHook = null;
                prevOnPressedHook = null;
                onFinish.Invoke();
            });
        };
    }
    public void CreateImageWindowOkOnly(int imageNo, string message, Action onFinish)
    {
        GameObject prefab = CommonLoadLocalize("GameScene/SystemImageWindowScene");
        var win = prefab.GetComponent<Game.HanyouScene.SystemImageWindowComponent>();
        win.Initialize(Game.HanyouScene.WindowsMode.OKOnly, imageNo, message);

        // 閉じたときにバックキー反応を元に戻す
        Action prevOnPressedHook = OnPressedBackKey;
        Action cleanUpHook = () =>
        {
            OnPressedBackKey = prevOnPressedHook;
        };

        win.OnButtonClicked = (result) =>
        {
            win.StartClose(() =>
            {
                cleanUpHook?.Invoke();
                cleanUpHook = null;
                prevOnPressedHook = null;
                onFinish.Invoke();
            });
        };
        // The back key and the OK button both close the window and call onFinish.
        OnPressedBackKey = () =>
        {
            win.StartClose(() =>
            {
                cleanUpHook?.Invoke();
                cleanUpHook = null;
                prevOnPressedHook = null;
                onFinish.Invoke();
            });
        };
    }
    /// <summary>
    /// Image variant of the yes/no window; the back key again counts as No.
    /// </summary>
    public void CreateImageWindowYesNo(int imageNo, int messageNo, Action onFinishYes, Action onFinishNo)
    {
        GameObject prefab = CommonLoadLocalize("GameScene/SystemImageWindowScene");
        var win = prefab.GetComponent<Game.HanyouScene.SystemImageWindowComponent>();
        win.Initialize(Game.HanyouScene.WindowsMode.YesNo, imageNo, messageNo);

        // 閉じたときにバックキー反応を元に戻す
        Action prevOnPressedHook = OnPressedBackKey;
        Action cleanUpHook = () =>
        {
            OnPressedBackKey = prevOnPressedHook;
        };

        win.OnButtonClicked = (result) =>
        {
            win.StartClose(() =>
            {
                cleanUpHook?.Invoke();
                cleanUpHook = null;
                prevOnPressedHook = null;
                if (result == Game.HanyouScene.ButtonResult.Yes)
                {
                    onFinishYes.Invoke();
                }
                else
                {
                    onFinishNo.Invoke();
                }
            });
        };
        OnPressedBackKey = () =>
        {
            win.StartClose(() =>
            {
                cleanUpHook?.Invoke();
                cleanUpHook = null;
                prevOnPressedHook = null;
                onFinishNo.Invoke();
            });
        };
    }
    public void CreateImageWindowYesNo(int imageNo, string message, Action onFinishYes, Action onFinishNo)
    {
        GameObject prefab = CommonLoadLocalize("GameScene/SystemImageWindowScene");
        var win = prefab.GetComponent<Game.HanyouScene.SystemImageWindowComponent>();
        win.Initialize(Game.HanyouScene.WindowsMode.YesNo, imageNo, message);

        // 閉じたときにバックキー反応を元に戻す
        Action prevOnPressedHook = OnPressedBackKey;
        Action cleanUpHook = () =>
        {
            OnPressedBackKey = prevOnPressedHook;
        };

        win.OnButtonClicked = (result) =>
        {
            win.StartClose(() =>
            {
                cleanUpHook?.Invoke();
                cleanUpHook = null;
                prevOnPressedHook = null;
                if (result == Game.HanyouScene.ButtonResult.Yes)
                {
                    onFinishYes.Invoke();
                }
                else
                {
                    onFinishNo.Invoke();
                }
            });
        };

        // The back-key override is installed last, after the button handler.
        Debug.Log("汎用ウインドウバックキー設定");
        OnPressedBackKey = () =>
        {
            win.StartClose(() =>
            {
                cleanUpHook?.Invoke();
                cleanUpHook = null;
                prevOnPressedHook = null;
                onFinishNo.Invoke();
            });
        };
    }


    /// <summary>
    /// 汎用シーン呼び出しを自作して格納
    /// いずれ使う部分を変更予定
    /// 
    /// </summary>
    public GameObject CommonLoad(string path, bool isAssetBundle = false)
    {
        // With isAssetBundle, path is used both as the file path and as the asset name inside the
        // bundle, and the bundle is registered under path before the asset is instantiated.
        // Otherwise the object comes from Resources; if the path is missing, Resources.Load
        // returns null and Instantiate throws.
        GameObject obj;
        if (isAssetBundle)
        {
            var bundle = AssetBundle.LoadFromFile(path);
            obj = bundle.LoadAsset<GameObject>(path);//ここでLoadFromMemory(byte [] binary);に変更すれば暗号化可能
            assetBundleDict.Add(path, bundle);
            obj = Instantiate(obj);
        }
        else
        {
            Debug.Log("CommonLoad:" + path);
            obj = Instantiate(Resources.Load(path) as GameObject);
        }
        return obj;
    }
    /// <summary>
    /// 汎用シーン呼び出しを自作して格納
    /// Assetでパスが文字列で決まっているものは変わってはいけないので変数側でいじる
    /// いずれ使う部分を変更予定
    /// </summary>
    public GameObject CommonLoadLocalize(string path, bool isAssetBundle = false)
    {
        // Appends the user's localize suffix, so each localized prefab must exist under the base
        // path plus that suffix.
        string userDataLocalize = AppHelper.GetUserData().GetLocalizeString();
        path += userDataLocalize;
        return CommonLoad(path, isAssetBundle);
    }

    /// <summary>
    /// 汎用シーン呼び出しを自作して格納
    /// いずれ使う部分を変更予定
    /// 
    /// </summary>
    public static GameObject CommonLoadFromRes(string path)
    {
        // Static Resources-only version that needs no instance, so it can be called without a
        // reference to this component.
        Debug.Log("CommonLoad:" + path);
        return Instantiate(Resources.Load(path) as GameObject);
    }
    /// <summary>
    /// 汎用シーン呼び出しを自作して格納
    /// Assetでパスが文字列で決まっているものは変わってはいけないので変数側でいじる
    /// いずれ使う部分を変更予定
    /// </summary>
    public static GameObject CommonLoadLocalizeFromRes(string path)
    {
        // Jp, Cn and Zh map to the suffixes _jp, _cn and _zn; any other id leaves the path
        // unchanged.
        switch (AppHelper.GetUserData().GetLocalizeId())
        {
            case UserData.LocalizeId.Jp:
                path += "_jp";
                break;
            case UserData.LocalizeId.Cn:
                path += "_cn";
                break;
            case UserData.LocalizeId.Zh:
                path += "_zn";
                break;
        }
        return CommonLoadFromRes(path);
    }
    /// <summary>
    /// 特定のシーンでデバック機能をオフにする為の関数
    /// </summary>
    public void SetDebugKinouFalse()
    {
        // Nothing in this class sets it back to true.
        IsDebugKinou = false;
    }
    /// <summary>
    /// 特定のシーンでデバック描画をオフにする為の関数
    /// </summary>
    public void SetDebugVisibleFalse()
    {
        IsDebugVisible = false;
    }


    /// <summary>
    /// 画面の左上の座標を取得
    /// （マルチディスプレイの場合に左上のスクリーンで動くため、たまに見たらいい感じに動く。どうにかして）
    /// </summary>
    public Vector3 GetScreenTopLeft()
    {
        Vector3 point = new Vector3();
        // Screen pixel (0,0) is the bottom-left in Unity, and negating y turns it into the top for
        // a camera centred on y = 0. Example: an orthographic camera at the origin with size 5
        // maps it to y = -5, which is stored as Top = 5.
        point = MainCamera.ScreenToWorldPoint(Vector3.zero);
        point.Scale(new Vector3(1, -1, 1));

        Border.Top = point.y;
        Border.Left = point.x;

        return point;
    }
    /// <summary>
    /// 画面の右下の座標を取得
    /// （マルチディスプレイの場合に左上のスクリーンで動くため、たまに見たらいい感じに動く。どうにかして）
    /// </summary>
    public Vector3 GetScreenBottomRight()
    {
        Vector3 point = new Vector3();
        // The pixel (width, height) is the top-right corner. With y negated it becomes the bottom.
        // Example: with the same camera, y = 5 becomes Bottom = -5, matching the negative-down
        // convention of ScreenBorder.
        point = MainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        point.Scale(new Vector3(1, -1, 1));

        Border.Bottom = point.y;
        Border.Right = point.x;

        return point;
    }

}
