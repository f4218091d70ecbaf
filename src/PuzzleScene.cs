/*
 * Runs one shop day of the block puzzle. Initialize loads the job's player sprite, background,
 * shop and first guest, then starts the puzzle from the start animation's callback. onUpdate
 * measures the unpaused time between frames into SysScene.KeikaJikan and steps a small stage state
 * machine. Block erasures arrive through OnEraseBlocks, which takes them off the current guest's
 * order; a cleared order goes to atOrderCleared, which lowers norma and either brings the next
 * guest through AppearNextGuest or moves the stage toward night. Guests alternate between two
 * GuestData slots chosen by currentGuestId. Most steps chain animations through callbacks passed
 * to SetSsaeAnime, so effects happen in the order the callbacks nest, not in source order.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Local;
using LocalExt;
using Generic.Display;
using Game.Parts.NamekoList;
using UnityEngine.UI;

/// <summary>
/// The lifecycle enters through the LocalMono overrides: onStart runs Initialize once, and onUpdate
/// drives the per-frame timing and the stage state machine.
/// </summary>
public class PuzzleScene : LocalMono
{

	// Ssae制御変数
	public Button ForInputMenuWindow;

	public Sprite[] JobSpriteList;
	/// <summary>
	/// Not serialized, so it is null on each scene load until playOpAnime loads it; PlayOpAnime2
	/// reuses it and can only run after playOpAnime.
	/// </summary>
	[NonSerialized]
	public Script_SpriteStudio_Root OpNamekoAnime;
	/// <summary>
	/// Loaded in playOpAnime and replayed by PlayOpAnime2 for the later cut-ins, so both halves of
	/// the opening share this one instance.
	/// </summary>
	private Script_SpriteStudio_Root OpCutinAnime;
	/// <summary>
	/// Set by PlayPuzzleCloseAnime and never destroyed, so playOpAnime can show it again mirrored
	/// after the close animation ends.
	/// </summary>
	private Script_SpriteStudio_Root antenAnime;
	private Script_SpriteStudio_Root congratAnime;
	/// <summary>
	/// Holds the cut-in of whichever ending played last: PlayEdAnime1 stores ed1 here and
	/// PlayEdAnime2 stores ed2 here.
	/// </summary>
	private Script_SpriteStudio_Root edCutinAnime1;
	[NonSerialized]
	public Script_SpriteStudio_Root edNamekoAnime1;
	public GameObject PlayerNamekoTenshokuView;
	public GameObject TutorialView;
	public GameObject BGView;
	public GameObject View4;
	public Canvas UICanvas;
	public Canvas UICanvasTemae;
	public SystemScene SysScene;
	public PzlBlocksManager PBManager;
	public GuestOrderManager GOManager;
	public StatusManager STManager;
	public ResultMenuManager RMManager;
	public MenuWindowManager MWManager;
	public PauseMenuManager PMManager;
	public KyakuCountAnimeManager KCManager;
	public TutorialManager TutoManager;
	public DebugMenuManager DbgManager;

	public GameObject KyakuCountPrefab;
	public GameObject KairyouAnimePrefab;
	/// <summary>
	/// The start, close and end prefabs are instantiated again under PuzzleAnimeView each time they
	/// play; of the three, only the end animation's instance is destroyed once it finishes.
	/// </summary>
	public GameObject PuzzleStartAnimePrefab;
	public GameObject PuzzleCloseAnimePrefab;
	public GameObject PuzzleEndAnimePrefab;

	public Script_SpriteStudio_Root PuzzleStartAnime;
	public GameObject PuzzleAnimeView;

	/// <summary>
	/// One renderer per gauge mark. Initialize fills the slots from the child names, so
	/// "SeriagariMemori3" lands at index 2, and updateSeriagari lights the first N of them.
	/// </summary>
	private SpriteRenderer[] seriagariMemori = new SpriteRenderer[5];
	/// <summary>
	/// Shop animation indices queued by AddBgChangeAnimeId. Nothing plays while a menu is open;
	/// OnMenuClosed drains the queue in order through playAllBgChangeAnime.
	/// </summary>
	private Queue<int> bgChangeAnimeList = new Queue<int>();

	/// <summary>
	/// Seconds for the gauge to fill. updateSeriagari splits it evenly over the five marks.
	/// </summary>
	public int SeriagariInterval;
	/// <summary>
	/// UTC time of the previous unpaused frame. onUpdate resets it after a pause so paused time
	/// never counts as elapsed.
	/// </summary>
	private DateTime prevFrameDate;
	/// <summary>
	/// Unpaused seconds summed by updateSeriagari since the last RestartSeriagari.
	/// </summary>
	private double totalSeriagariPastSeconds;
	/// <summary>
	/// While true, onUpdate polls updateTengokuTime, which clears this flag once the user data
	/// reports no time left.
	/// </summary>
	public bool IsTengokuTime;

	public Script_SpriteStudio_Root ShopSsae;
	public Script_SpriteStudio_Root BGSsae;

	public GameObject GuestParent;
	public Script_SpriteStudio_Root PlayerNamekoSsae;
	/// <summary>
	/// Index of the active GuestData slot, 0 or 1. AppearNextGuest toggles it and
	/// GetPastGuestNameko returns the other slot.
	/// </summary>
	private int currentGuestId;
    public Script_SpriteStudio_Root ModokiSsae;
	/// <summary>
	/// None is a holding state. updateStage switches to it as soon as it starts the end animation,
	/// so that animation is not started again on later frames.
	/// </summary>
	public enum StageState
	{
		None,
		Morning,
		WaitNight,
		WaitNightTuto,
		Night,
	}
	public StageState LocalStageState;

	/// <summary>
	/// WaitGuestIn lasts while the guest's In animation runs; products made then are banked in
	/// GOManager.ProductDuringInAnime instead of being applied. Update means OnEraseBlocks applies
	/// products to the order at once. Out is set as the guest leaves.
	/// </summary>
	public enum GuestState
	{
		None,
		WaitGuestIn,
		DispComment,
		Out,
		Update,

	}

	/// <summary>
	/// These enum values are cast to int and used as animation indices on the sprite roots, so
	/// their order must match the order of the animations in each asset.
	/// </summary>
	public enum PlayerNamekoAnimeId
	{
		Wait1,
		Wait2,
		MakeProduct,
		Miokuri,
	}

	public enum GuestNamekoAnimeId
	{
		In,
        Wait1,
        Wait2,
        Wait3,
		GetAllProduct,
		Out,
		GetProduct,
	}

	public enum BGAnimeId
	{
		MorningToEvening,
		EveningToNight,
		NightToMorning,	
	}
    /// <summary>
    /// Anime4_2 sits between Anime4 and Anime5, which moves Anime5 and Anime6 up to indices 5 and
    /// 6.
    /// </summary>
    public enum OpNamekoAnimeId
    {
        Anime1,
        Anime2,
        Anime3,
        Anime4,
        Anime4_2,
        Anime5,
        Anime6,
    }
    public enum OpCutinAnimeId
    {
        Anime1,
        Anime2,
        Anime3,
        Anime4,
        Anime5,
    }
    public GameObject NamekoAnimeParent;
    public enum BoxAnimeId
	{
		DropN,
		OpenN,
		DropR,
		OpenR,
	}
    public enum ModokiAnimeId
    {
        Wait,
        GetProduct,
    }
    /// <summary>
    /// OpNamekoAnime のアニメ番号 (SetSsaeAnime takes the number as int)
    /// </summary>
    public static class MenuShop2Animation
    {
        /// <summary>
        /// Evaluates to 4, because Anime4_2 is the fifth member of OpNamekoAnimeId counted from 0.
        /// </summary>
        public const int TutoNamekoShop = (int)OpNamekoAnimeId.Anime4_2;
    }

	/// <summary>
	/// State of one guest slot: its progress through arrival, order and leaving, and the sprite
	/// root currently shown for it.
	/// </summary>
	public class GuestData
	{
		public GuestState State;
		/// <summary>
		/// Stays -1 until Initialize sets it to the slot's own index.
		/// </summary>
		public int Id = -1;
		/// <summary>
		/// Null until a guest sprite is created for the slot. AppearNextGuest destroys a leftover
		/// sprite before it reuses the slot.
		/// </summary>
		public Script_SpriteStudio_Root Ssae = null;
		public GuestData()
		{
		}
	}
	/// <summary>
	/// Two slots let the outgoing guest play its Out animation while the next guest plays In;
	/// currentGuestId chooses the active one.
	/// </summary>
	public GuestData[] GuestNameko = new GuestData[2];
	/// <summary>
	/// Whether the last onUpdate saw the game paused. The first unpaused frame after a pause uses
	/// it to restart timing.
	/// </summary>
	private bool prevPauseFlg;
	/// <summary>
	/// Makes the block shake fire only once per gauge cycle; RestartSeriagari clears it.
	/// </summary>
	private bool shakedFlg;
	/// <summary>
	/// Guests left to serve this day, starting at 5. SubNorma lowers it and stops at 0;
	/// atOrderCleared treats 1 as the last guest arriving and 0 as the day being over.
	/// </summary>
	private int norma = 5;
	/// <summary>
	/// Gates onPressedBackKey so only one confirmation dialog opens. The close and end animations
	/// clear it while they run.
	/// </summary>
	private bool isCanBackkey = true;
	/// <summary>
	/// Turns left for the current guest. CreateGuestNamekoSsae sets it per guest, SubTurn counts it
	/// down, and KareCheck acts once it reaches 0.
	/// </summary>
	public int kareRestTurn;
	private DateTime now;
	/// <summary>
	/// Set false when the gauge shake starts and true again by RestartSeriagari.
	/// </summary>
	public bool ShakeEndFlag;
	public GameObject DamageParent;
	/// <summary>
	/// While true, updateStage holds WaitNight and WaitNightTuto and does not start the end
	/// animation.
	/// </summary>
	private bool waitNightCount;
	private long playJikan;

	/// <summary>
	/// All scene setup happens in Initialize, started from the LocalMono start hook.
	/// </summary>
	protected override void onStart()
	{
		Initialize();
	}

	protected override void onAwake()
	{
	}

	/// <summary>
	/// Pauses the game behind a yes/no dialog. The first callback leaves for the title scene; the
	/// second unpauses and allows the back key again.
	/// </summary>
	private void onPressedBackKey()
	{
		Debug.Log("パズルシーンでバックキー");

		// Returns when a dialog is already open or when a close or end animation has disabled the
		// back key, so repeated presses never stack dialogs.
		if (isCanBackkey == false) {
			return;
		}
		isCanBackkey = false;
		PMManager.PauseMenuButton.SetActive(false);
		// ここにメニュー開いて休憩してニューゲームしねぇ？描画
		SystemScene.SetPause(SystemScene.PauseFlgId.Game, true);
		SysScene.CreateTextWindowYesNo(99,
        	delegate {
        		SysScene.processPuzzleSceneToTitleScene();
        		SysScene.ChangeScene("TitleScene");
        	},
        	delegate {
				SystemScene.SetPause(SystemScene.PauseFlgId.Game, false);
				isCanBackkey = true;
				// パズル中に戻った時にユーザーデータを参照して再表示する
				// チュートリアル中は表示しない
				var ud = AppHelper.GetUserData();
				// The pause-menu button comes back only outside the tutorial and only when
				// IkinariMisejimai is unlocked, the same rule Initialize follows.
				if (!ud.GetIsTutorial() && ud.GetIsUnlocked(UserData.UnlockFunctionId.IkinariMisejimai))
				{
					PMManager.PauseMenuButton.SetActive(true);
				}
        	});
	}

    /// <summary>
    /// Anchors three sprite hierarchies to the main camera through SetAnchorForSSParts: the nameko
    /// layer, the background root and the guest order manager. Initialize calls it last, after
    /// those objects have their children.
    /// </summary>
    private void adjustSsae()
    {
        Camera cam = SysScene.MainCamera;
		SpecialDisplayHelper.SetAnchorForSSParts (cam, NamekoAnimeParent);
		Vector3 pos;
		pos = NamekoAnimeParent.transform.position;
		NamekoAnimeParent.transform.position = pos;



        // Found by name on each call, so the scene must contain an object named "BGParent".
        BGParent = GameObject.Find("BGParent");
		SpecialDisplayHelper.SetAnchorForSSParts (cam, BGParent);
		pos = BGParent.transform.position;
		BGParent.transform.position = pos;

		SpecialDisplayHelper.SetAnchorForSSParts (cam, GOManager.gameObject);
		pos = GOManager.gameObject.transform.position;
		GOManager.gameObject.transform.position = pos;
    }

    public GekihaNamekoListRoot GekihaNamekoList;
    public Script_SpriteStudio_Root NamekoEffect;

    public OkyakusamanoKoe OkyakusamanoKoeObj;
	/// <summary>
	/// Not serialized; adjustSsae looks it up by name.
	/// </summary>
	[System.NonSerialized] public GameObject BGParent;

	/// <summary>
	/// Reset to false in Initialize and set true by Retire, which marks that the day ended early.
	/// </summary>
	public bool IkinariMisejimaiFlg;
	public bool OkyakusamaNoKoeRectangleAdsConsumed;

	public List<GameObject> AdjustObjectsList = new List<GameObject>();

    /// <summary>
    /// Sets the scene up in dependency order: it resets stage data and binds SysScene, loads the
    /// player, background and shop, creates the first guest, and queues the start animation. The
    /// puzzle itself starts only in that animation's callback, which switches PBManager to Update.
    /// </summary>
    public void Initialize()
    {
		var ud = AppHelper.GetUserData();
		IkinariMisejimaiFlg = false;
		OkyakusamaNoKoeRectangleAdsConsumed = false;
		// Clears the per-stage data before anything below reads GuestNum or appends to the
		// per-guest lists.
		ud.ResetStageUserData();
		// Replaces any SysScene set in the inspector with the scene object of that name; every
		// SysScene call below depends on it.
		SysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        SystemScene.SetPause(SystemScene.PauseFlgId.Game, false);
		// Routes the platform back key to this scene. OnMenuClosed installs the same handler
		// again.
		SystemScene.OnPressedBackKey = delegate () {
			onPressedBackKey ();
		};
		OkyakusamanoKoeObj.PzlScene = this;

		ForInputMenuWindow.gameObject.SetActive (false);

		if (ud.GetIsTutorial()) {
			ud.InitializePassiveSkill ();
		} else {
			// チュートリアル中以外はパッシブスキル初期化しない
			ud.UpdatePassiveSkill ();
		}

        // The player sprite comes from a job-specific resource path and sits at the origin of
        // NamekoAnimeParent.
        string path = AppHelper.GetJobNamekoResourcePath(AppHelper.GetUserData().GetJob());
        GameObject go = SysScene.CommonLoad(path);
        go.transform.parent = NamekoAnimeParent.transform;
        go.transform.localPosition = Vector3.zero;
        PlayerNamekoSsae = go.GetComponent<Script_SpriteStudio_Root>();
        // ModokiSsae and NamekoEffect are found by name. The effect stays hidden until a guest
        // withers or an order is cleared, and ModokiSsae is hidden during the Kuroya tutorial.
        ModokiSsae = GameObject.Find("nameko_999").GetComponent<Script_SpriteStudio_Root>();
        NamekoEffect = GameObject.Find("nameko_effect").GetComponent<Script_SpriteStudio_Root>();
        NamekoEffect.gameObject.SetActive(false);
        if(AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.PuzzleKuroya))
        {
            ModokiSsae.gameObject.SetActive(false);
        }

        // loadBG must run before setBgMorning, because setBgMorning plays on the BGSsae that
        // loadBG assigns.
        loadBG();

        LocalStageState = StageState.Morning;
        setBgMorning();

		Debug.Log ("アスペクト比：" + AdjustCamera.GetDeviceAspect());
		// On devices where AppHelper asks for it, the list is shrunk to 45 percent and moved 25
		// left and 32 down in local units.
		if (AppHelper.GetIsGekihaListResize ()) {
			GekihaNamekoList.transform.localScale = new Vector3 (0.45f, 0.45f, 1.0f);
			var pos = GekihaNamekoList.transform.localPosition;
			pos.x -= 25f;
			pos.y -= 32f;
			GekihaNamekoList.transform.localPosition = pos;
		}

		GekihaNamekoList.InitializeWithUnknown(5);
		GekihaNamekoList.StartOpenPopup(delegate (string str) {
			Debug.Log("開きました");
		});

        // The start animation is the gate into play. Its callback shows the guest count, hides the
        // animation, switches PBManager to Update, and then either loads the tutorial manager or
        // shows the one-time tip.
        var obj = GameObject.Instantiate(PuzzleStartAnimePrefab);
        obj.transform.SetParent(PuzzleAnimeView.transform, false);
        PuzzleStartAnime = obj.GetComponent<Script_SpriteStudio_Root>();
        this.SetSsaeAnime(PuzzleStartAnime, 0, 1, SystemScene.PauseFlgId.Game, () =>
        {
			var count = AppHelper.GetUserData().GetStageUserData().GuestNum;
            SystemScene.Aamc.PlaySE(22);
            // GuestNum counts from 0 for the current guest, so the first guest is shown as count +
            // 1 = 1.
            KCManager.DispKyakuCount(count + 1);
            PuzzleAnimeView.SetActive(false);
            PuzzleStartAnime.gameObject.SetActive(false);
			PBManager.SetState(PzlBlocksManager.State.Update);
			if (ud.GetIsTutorial()) {
				TutorialView = GameObject.Find ("View8_Tuto");
				TutoManager = SysScene.CommonLoadLocalize ("Prefabs/Tutorial").GetComponent<TutorialManager> ();
				TutoManager.transform.parent = TutorialView.transform;
				TutoManager.transform.localPosition = Vector3.zero;
				// Each puzzle tutorial state maps to its own first phase. Any other tutorial state
				// loads the manager without setting a phase.
				switch (ud.GetTutoState()) {
					case UserData.TutoState.PuzzleKuroya:
						TutoManager.SetPhaseState (TutorialManager.LocalState.Phase1_1);
					break;
					case UserData.TutoState.PuzzleDay1:
						TutoManager.SetPhaseState (TutorialManager.LocalState.Phase5_1);
					break;
					case UserData.TutoState.PuzzleDay2:
						TutoManager.SetPhaseState (TutorialManager.LocalState.Phase7_1);
					break;
					case UserData.TutoState.PuzzleDay3:
						TutoManager.SetPhaseState (TutorialManager.LocalState.Phase8_1);
					break;
				}
			} else if (ud.GetIsUnlocked(UserData.UnlockFunctionId.IkinariMisejimai) && !ud.GetIsTipsChecked(UserData.TipsId.SkillIriguchi)) {
				SystemScene.SetPause(SystemScene.PauseFlgId.Game, true);
				PMManager.MenuButton.SetEnabled(false);
				var data = SysScene.SystemMessageSettingListProp;
				SysScene.CreateImageWindowOkOnly(
					16,
					data.GetData(68).Text,
					delegate {
						SystemScene.SetPause(SystemScene.PauseFlgId.Game, false);
						PMManager.MenuButton.SetEnabled(true);
						ud.SetTipsChecked(UserData.TipsId.SkillIriguchi, true);
					});
				
			}
        });

        SystemScene.Aamc.StopBgmAll();
        var jobId = ud.GetJob();
        var bgmVal = 1;
        // Jobs are grouped into four BGM choices. Any job not listed keeps the default of 1, and
        // the Kuroya tutorial forces 1 whatever the job.
        switch (jobId) {
	        case UserData.JobId.PanYa:
	        case UserData.JobId.DoubutsuYa:
	        case UserData.JobId.FruitsYa:
	        case UserData.JobId.OmatsuriYa:
	        case UserData.JobId.HakkutsuYa:
	        case UserData.JobId.SportsYa:
	        case UserData.JobId.FudousanYa:
		        bgmVal = 1;
		        break;
	        case UserData.JobId.JinzaihakenYa:
	        case UserData.JobId.KinokoYa:
	        case UserData.JobId.RyoushiYa:
	        case UserData.JobId.MenshokuninYa:
	        case UserData.JobId.SushiYa:
	        case UserData.JobId.HeroYa:
		        bgmVal = 2;
		        break;
	        case UserData.JobId.HonYa:
	        case UserData.JobId.BukibouguYa:
	        case UserData.JobId.RestaurantYa:
	        case UserData.JobId.SaibaiYa:
	        case UserData.JobId.BijutsuYa:
	        case UserData.JobId.RocketYa:
		        bgmVal = 3;
		        break;
	        case UserData.JobId.TanteiYa:
	        case UserData.JobId.HimitsunokoujouYa:
	        case UserData.JobId.KaitouYa:
	        case UserData.JobId.NinjaYa:
	        case UserData.JobId.Kuroya:
	        case UserData.JobId.HunterYa:
		        bgmVal = 4;
		        break;
	       default:
		       break;
        }
        if(ud.GetIsTutoState(UserData.TutoState.PuzzleKuroya))
        {
            bgmVal = 1;
        }
        SystemScene.Aamc.PlayJngAndBgm(1, bgmVal);
        // The result menu stays hidden and inactive until setNight brings it back.
        RMManager.SetVisible(false);
        RMManager.gameObject.SetActive(false);

        // Registers AnimEndPlayerNameko as the end callback for the player sprite, so its idle
        // animations keep cycling.
        PlayerNamekoSsae.FunctionPlayEnd = AnimEndPlayerNameko;


        this.SetSsaeAnime(PlayerNamekoSsae, (int)PlayerNamekoAnimeId.Wait1, 1, SystemScene.PauseFlgId.Game,() =>
        {
        });
        // Both slots are created, but only slot 0 gets a guest here. currentGuestId is still 0, so
        // the ssae read below is that new guest.
        for (int i = 0; i < GuestNameko.Length; i++)
        {
            GuestNameko[i] = new GuestData();
            GuestNameko[i].Id = i;
            GuestNameko[i].Ssae = null;
        }
        GuestNameko[0].Ssae = CreateGuestNamekoSsae();
        GuestNameko[0].State = GuestState.WaitGuestIn;
        Script_SpriteStudio_Root ssae = GuestNameko[currentGuestId].Ssae;
        // Read after CreateGuestNamekoSsae, which sets GOManager.CurrentNamekoKind for the new
        // guest.
        var namekoId = SysScene.NamekoDieSettingListProp.GetData((int)GOManager.CurrentNamekoKind).No;
        GekihaNamekoList.EnterWithLoad(namekoId, delegate (string str) {
        });
        // Products made during the In animation are banked and applied in this callback, which may
        // clear the order at once; the guest then starts a random wait animation.
        this.SetSsaeAnime(ssae, (int)GuestNamekoAnimeId.In, 1, SystemScene.PauseFlgId.Game, () => {  
            ApplyProductDuringInAnime();
            SetGuestAnimeWait(ssae);
        });

        // Starts timing from now, so the first unpaused frame sees only a short elapsed time.
        prevFrameDate = DateTime.UtcNow;

        // Each child renderer must be named "SeriagariMemori" followed by 1 to 5; the number, less
        // one, picks the slot.
        SpriteRenderer[] memoriRenderers = GameObject.Find("SeriagariMemoriParent").GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < memoriRenderers.Length; i++)
        {
            string key = memoriRenderers[i].name.Replace("SeriagariMemori", string.Empty);
            seriagariMemori[int.Parse(key) - 1] = memoriRenderers[i];
        }


		// The Kuroya tutorial gets no shop sprite here.
		if (!AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.PuzzleKuroya))
        {
            loadShopAnime();
        }
        

		// All gauge marks start hidden; updateSeriagari lights them as time passes.
		for(int i = 0; i < seriagariMemori.Length; i++)
        {
            seriagariMemori[i].enabled = false;
        }
        adjustSsae();
    }

    /// <summary>
    /// Loads the job's shop sprite into BGView at y 0 and z -1, one unit off the background's z 0.
    /// It starts the rank-based animation from getBGAnimeId and stops it straight away.
    /// </summary>
    private void loadShopAnime()
    {
        string path = AppHelper.GetShopResourcePath(AppHelper.GetUserData().GetJob());
        GameObject go = SysScene.CommonLoad(path);
        ShopSsae = go.GetComponent<Script_SpriteStudio_Root>();
        int bgAnimeId = getBGAnimeId();

        ShopSsae.gameObject.SetActive(true);
        ShopSsae.gameObject.transform.parent = BGView.transform;
        var pos = ShopSsae.gameObject.transform.localPosition;
        pos.z = -1f;
        pos.y = 0f;
        ShopSsae.gameObject.transform.localPosition = pos;
        ShopSsae.AnimationPlay(bgAnimeId, 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
        ShopSsae.AnimationStop();
    }

    /// <summary>
    /// 転職時の背景読み込み
    /// </summary>
    public void LoadShopAnimeTenshoku()
    {
        var job = AppHelper.GetUserData().GetJob();

        string path = AppHelper.GetShopResourcePath(job);
        GameObject go = SysScene.CommonLoad(path);
        ShopSsae = go.GetComponent<Script_SpriteStudio_Root>();
        int bgAnimeId = getBGAnimeId();

        ShopSsae.gameObject.SetActive(true);
        ShopSsae.gameObject.transform.parent = BGView.transform;
        var pos = ShopSsae.gameObject.transform.localPosition;
        pos.z = -1f;
        pos.y = 0f;
        ShopSsae.gameObject.transform.localPosition = pos;
		this.SetSsaeAnime(ShopSsae, 0, 1, SystemScene.PauseFlgId.Tenshoku, () =>
		{
		});
    }

    /// <summary>
    /// チュートリアル中の背景読み込み
    /// </summary>
    public void LoadShopAnimeTuto()
    {
        var job = UserData.JobId.PanYa;
		
        string path = AppHelper.GetShopResourcePath(job);
        GameObject go = SysScene.CommonLoad(path);
        ShopSsae = go.GetComponent<Script_SpriteStudio_Root>();
        int bgAnimeId = getBGAnimeId();
        ShopSsae.gameObject.SetActive(true);
        ShopSsae.gameObject.transform.parent = BGView.transform;
        var pos = ShopSsae.gameObject.transform.localPosition;
        pos.z = -1f;
        pos.y = 0f;
        ShopSsae.gameObject.transform.localPosition = pos;
		this.SetSsaeAnime(ShopSsae, 0, 1, SystemScene.PauseFlgId.Tenshoku, () =>
		{
		});
    }

    /// <summary>
    /// The Kuroya tutorial uses the opening background prefab; every other state loads the shared
    /// BG prefab through loadJobBG. Either way the result sits at z 0 and becomes BGSsae.
    /// </summary>
    private void loadBG()
    {
        if (AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.PuzzleKuroya))
        {
            GameObject go = SysScene.CommonLoad("Prefabs/BG_op");
            go.transform.parent = BGView.transform;
            var pos = go.transform.localPosition;
            pos.z = 0f;
            pos.y = 0f;
            go.transform.localPosition = pos;
            BGSsae = go.GetComponent<Script_SpriteStudio_Root>();
        }
        else
        {
	        loadJobBG(AppHelper.GetUserData().GetJob());
        }
    }

    /// <summary>
    /// Loads the same BG prefab for any jobId. playOpAnime also calls it when it swaps out the
    /// opening background.
    /// </summary>
    private void loadJobBG(UserData.JobId jobId)
    {
	    GameObject go = SysScene.CommonLoad("Prefabs/BG");
	    go.transform.parent = BGView.transform;
	    var pos = go.transform.localPosition;
	    pos.z = 0f;
	    pos.y = 0f;
	    go.transform.localPosition = pos;
	    BGSsae = go.GetComponent<Script_SpriteStudio_Root>();
    }

    /// <summary>
    /// Picks one of three wait animations. Rolls of 0, 1 and 2 map to Wait1, Wait2 and Wait3, and
    /// any other value falls back to Wait1. It passes 0 as the play count, where the other calls
    /// here pass 1.
    /// </summary>
    public void SetGuestAnimeWait(Script_SpriteStudio_Root ssae)
    {
        GuestNamekoAnimeId animeId;
        switch (RandomUtil.GetMTRandomInt(3))
        {
            case 0:
                animeId = GuestNamekoAnimeId.Wait1;
                break;
            case 1:
                animeId = GuestNamekoAnimeId.Wait2;
                break;
            case 2:
                animeId = GuestNamekoAnimeId.Wait3;
                break;
            default:
                animeId = GuestNamekoAnimeId.Wait1;
                break;
        }
        Debug.Log("id = " + animeId);
        this.SetSsaeAnime(ssae, (int)animeId, 0, SystemScene.PauseFlgId.Game, () =>
        {
        });
    }

    /// <summary>
    /// Creates the next guest. It draws a rarity, draws a kind within that rarity, sets
    /// kareRestTurn from the kind's settings, records the kind in stage data, publishes the choice
    /// to GOManager and loads the sprite. GOManager.KaretaFlag is cleared first, so each new guest
    /// can wither again.
    /// </summary>
    private Script_SpriteStudio_Root CreateGuestNamekoSsae()
    {
		var ud = AppHelper.GetUserData();
		GOManager.KaretaFlag = false;
        var guestCount = AppHelper.GetUserData().GetStageGuestCount();

        // The guest count is capped at Data.Count, so guests past the end of the settings list
        // keep using the setting for that cap.
        if(guestCount >= SysScene.NamekoSettingListProp.Data.Count)
        {
            guestCount = SysScene.NamekoSettingListProp.Data.Count;
        }
        var setting = SysScene.NamekoSettingListProp.GetData(guestCount);
        Debug.Log("何匹目か：" + guestCount);

        // The roll is out of 1024. Normal's rate is taken as its share, and the rest of the 1024
        // is the share for every other rarity.
        var rarityRoll = RandomUtil.GetMTRandomInt(1024);
        int namekoRarity = -1;
        {
            var originRate = setting.NamekoDataList[0].Rate;
            var originRedRestRate = 1024 - originRate;

            int addRate = 0;
            if (ud.GetActiveSkillFlagList(UserData.SkillId.Yobikomijouzu)) addRate = 50;
            var rareShutsugenUp = 0m;
            rareShutsugenUp += ud.PassiveSkill.ShutsugenUpRare;
            // addRate first holds a bonus percentage (50 with Yobikomijouzu, plus the passive rare
            // bonus) and is then reused as the roll threshold. Example: Normal rate 824 leaves
            // 200; when PercentToRate of the bonus is 0 the threshold stays 200, so rolls from 0
            // to 199 go to the non-normal draw.
            addRate = originRedRestRate + (int)(originRedRestRate * AppHelper.PercentToRate(addRate + rareShutsugenUp));
            if (rarityRoll < addRate)
            {
                var originGoldRate = setting.NamekoDataList[(int)GuestOrderManager.NamekoRarity.Gold].Rate;

                var goldShutsugenUp = 0m;
                goldShutsugenUp += ud.PassiveSkill.ShutsugenUpGold;
                       
                // dice scales the gold rate by the passive gold bonus and sets the range for
                // goldRoll below.
                var dice = (int)(originGoldRate * AppHelper.PercentToRate(goldShutsugenUp));

                // A second roll within the original rest share picks between gold and the other
                // rarities. Example: gold rate 20 sends rolls from 0 to 19 to the gold draw.
                var rareRoll = RandomUtil.GetMTRandomInt(originRedRestRate);
                if (rareRoll < originGoldRate)
                {
                    // The gold draw can fail to pick a rarity when goldRoll is not below rate 3.
                    // namekoRarity then stays -1 and is turned into common below.
                    var goldRoll = RandomUtil.GetMTRandomInt(dice);
                    var rateSum = 0;
                    for (int i = 0; i < setting.NamekoDataList.Count; i++)
                    {
                        if (i != (int)GuestOrderManager.NamekoRarity.Gold)
                        {
                            continue;
                        }
                        rateSum += setting.NamekoDataList[i].Rate;
                        if (goldRoll < rateSum)
                        {
                            namekoRarity = i;
                            break;
                        }
                    }
                }
                else
                {
                    // Non-gold branch. rareRoll is past the gold share, so the running sum starts there;
                    // it adds the rates of rarities other than 0 and 3 and picks the first one
                    // whose running sum exceeds rareRoll.
                    var rateSum = originGoldRate;
                    for (int i = 0; i < setting.NamekoDataList.Count; i++)
                    {
                        if (i == (int)GuestOrderManager.NamekoRarity.Normal)
                        {
                            continue;
                        }
                        if (i == (int)GuestOrderManager.NamekoRarity.Gold)
                        {
                            continue;
                        }
                        rateSum += setting.NamekoDataList[i].Rate;
                        if (rareRoll < rateSum)
                        {
                            namekoRarity = i;
                            break;
                        }
                    }

                }
            }
            else
            {
                namekoRarity = (int)GuestOrderManager.NamekoRarity.Normal;
            }
        } //抽選終了

		// The Kuroya tutorial always gets a normal guest, although the draw above still uses up
		// its random rolls.
		if (AppHelper.GetUserData ().GetIsTutoState (UserData.TutoState.PuzzleKuroya)) {
			namekoRarity = (int)GuestOrderManager.NamekoRarity.Normal;
		}

        if(namekoRarity < 0)
        {
            namekoRarity = (int)GuestOrderManager.NamekoRarity.Normal;
        }
        Debug.Log("なめこのレアリティ抽選結果：" + (GuestOrderManager.NamekoRarity)namekoRarity);

		if(namekoRarity == (int)GuestOrderManager.NamekoRarity.Gold)
		{
			SystemScene.Aamc.PlaySE(27);
		}
        // Kinds are chosen uniformly within the rarity, and the random call is skipped when there
        // is only one. GetNamekoKindFromRarity must return at least one kind, or the index below
        // fails.
        GuestOrderManager.NamekoKind[] namekoKindList = GuestOrderManager.GetNamekoKindFromRarity((GuestOrderManager.NamekoRarity)namekoRarity);
        var kindRand = 0;
        if(namekoKindList.Length > 1)
        {
            kindRand = RandomUtil.GetMTRandomInt(namekoKindList.Length);
        }
        Debug.Log("namekoKindList.Length = " + namekoKindList.Length + ", kindRand = " + kindRand);
        var kind = namekoKindList[kindRand];
        Debug.Log("なめこの種類抽選結果：" + kind);

        // Example: a kind whose ParamData[0] is 10, with a passive GuestLifespanUp of 2, gets 12
        // turns. The passive value is cast to int, so any fraction is dropped.
        kareRestTurn = SysScene.NamekoDieSettingListProp.GetData((int)kind).ParamData[0];
        Debug.Log("次のなめこのターン数（デフォルト）　" + kareRestTurn);
        kareRestTurn = kareRestTurn + (int)AppHelper.GetUserData().PassiveSkill.GuestLifespanUp;
        Debug.Log("次のなめこのターン数（資格効果適用後）　" + kareRestTurn);

        // NamekoKinds and KareFlag each gain one entry per guest. SetGuestNamekoKare indexes
        // KareFlag by GuestNum, which matches because each guest is created right after GuestNum
        // reaches its index.
        AppHelper.GetUserData().GetStageUserData().NamekoKinds.Add((int)kind);
        AppHelper.GetUserData().GetStageUserData().KareFlag.Add(false);

        // CurrentNamekoData is indexed by the drawn rarity, so NamekoDataList must hold an entry
        // for every rarity value.
        GOManager.CurrentNamekoData = setting.NamekoDataList[namekoRarity];
        GOManager.CurrentNamekoKind = kind;
        GOManager.ErasedKasarnegakeRate = false;

        // The resource key is the kind plus one after a literal "0": kind 0 loads
        // "Nameko/nameko01_anim" and kind 11 loads "Nameko/nameko012_anim".
        var key = (int)(kind) + 1;
        var resPath = "Nameko/nameko0" + key + "_anim";
        GameObject go = SysScene.CommonLoad(resPath);
        // Every guest starts at the origin of GuestParent. AppearNextGuest moves the outgoing
        // guest to z -2 so the two are apart in depth.
        go.transform.parent = GuestParent.transform;
        go.transform.localPosition = Vector3.zero;

        return go.GetComponent<Script_SpriteStudio_Root>();
    }

    public GuestData GetCurrentGuestNameko()
    {
        return GuestNameko[currentGuestId];
    }

    /// <summary>
    /// Returns the slot that is not current: 1 when currentGuestId is 0, otherwise 0. This depends
    /// on there being exactly two slots.
    /// </summary>
    public GuestData GetPastGuestNameko()
    {
        int pastGuestId = 0;
        if (currentGuestId == 0)
        {
            pastGuestId = 1;
        }
        return GuestNameko[pastGuestId];
    }

    /// <summary>
    /// Background frame index from rank, one step per BgChangeRank ranks, capped at 10. For
    /// example, with BgChangeRank 5, rank 27 gives 5.
    /// </summary>
    private int getBGAnimeId()
    {
        int rank = AppHelper.GetUserData().Rank;
        // Integer division, so a rank below BgChangeRank gives 0. BgChangeRank must not be zero.
        int bgId = rank / DefineValues.Status.BgChangeRank;
        if (bgId > 10)
        {
            bgId = 10;
        }
        return bgId;
    }

	/// <summary>
	/// Only queues the index; it plays when OnMenuClosed runs playAllBgChangeAnime.
	/// </summary>
	public void AddBgChangeAnimeId(int n)
	{
		bgChangeAnimeList.Enqueue (n);
	}

    /// <summary>
    /// Starts a new gauge cycle: elapsed time goes back to zero and the next cycle may shake the
    /// blocks again.
    /// </summary>
    public void RestartSeriagari()
    {
        totalSeriagariPastSeconds = 0;
        shakedFlg = false;
        ShakeEndFlag = true;
    }

    private void updateDebugSkillMessage()
    {
    }

    /// <summary>
    /// Per-frame entry point. Nothing runs in the Tenshoku tutorial state or while the Game pause
    /// flag is set; otherwise it publishes the elapsed time, checks the tengoku timer and steps the
    /// stage.
    /// </summary>
    protected override void onUpdate()
    {
        if (AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.Tenshoku))
        {
            return;
        }

        SysScene.DbgDisp.AddDisplayString("stageState", LocalStageState.ToString());
        updateDebugSkillMessage();

        if (SystemScene.GetIsPause(SystemScene.PauseFlgId.Game))
        {
            // Returns without moving prevFrameDate, so the time spent paused is thrown away on the
            // next unpaused frame rather than counted.
            prevPauseFlg = true;
            return;
        }

        now = DateTime.UtcNow;

        // Example: after a 3-second pause the first unpaused frame sets prevFrameDate to now, so
        // elapsed is 0 instead of 3.
        if (prevPauseFlg)
        {
            prevFrameDate = now;
        }
        var elapsed = now - prevFrameDate;
        // Shared through SysScene: updateSeriagari adds this value to its running total.
        SysScene.KeikaJikan = elapsed.TotalSeconds;

		if (IsTengokuTime)
        {
            updateTengokuTime();
        }

        updateStage();

        prevFrameDate = now;
        // Reads the flag again after the updates, so a pause set during this frame makes the next
        // unpaused frame restart its timing.
        prevPauseFlg = SystemScene.GetIsPause(SystemScene.PauseFlgId.Game);
    }

    /// <summary>
    /// Morning and Night do nothing here. The WaitNight states wait until no block animations are
    /// pending; WaitNight also needs PBManager back in Update. Either one then starts the end
    /// animation once and moves to Night in its callback.
    /// </summary>
    private void updateStage()
    {
        switch (LocalStageState)
        {
            case StageState.Morning:
                break;
            case StageState.WaitNight:
                if (waitNightCount)
                {
                    break;
                }

                if (PBManager.GetInvokeAnimeCount() > 0)
                {
                    break;
                }
                if (PBManager.GetState() != PzlBlocksManager.State.Update)
                {
                    break;
                }

                playPuzzleEndAnime(()=>
                {
                    LocalStageState = StageState.Night;
                    setNight();
                });
                // Set right away because the end animation's callback comes later; without this
                // every frame in WaitNight would start another end animation.
                LocalStageState = StageState.None;
                break;
            case StageState.WaitNightTuto:
                if (waitNightCount)
                {
                    break;
                }

                if (PBManager.GetInvokeAnimeCount() > 0)
                {
                    break;
                }

                // Unlike WaitNight, the tutorial path does not require PBManager to be in Update
                // before ending.
                playPuzzleEndAnime(()=>
                {
                    LocalStageState = StageState.Night;
                    setNightTuto();
                });
                LocalStageState = StageState.None;
                break;
            case StageState.Night:
                break;

        }
    }

    /// <summary>
    /// Stops the block manager, switches to the closing BGM and plays the end animation. The back
    /// key is allowed again only in the AfterPuzzleKuroya tutorial state and is disabled otherwise.
    /// </summary>
    private void playPuzzleEndAnime(Action onFinish)
    {
        PBManager.SetState(PzlBlocksManager.State.None);
        SystemScene.Aamc.StopBgmAll();
        var bgmVal = 6;
		if (AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.AfterPuzzleKuroya)) {
			bgmVal = 8;
			isCanBackkey = true;
		} else {
			isCanBackkey = false;
		}
		SystemScene.Aamc.PlayJngAndBgm(2, bgmVal);

        PuzzleAnimeView.SetActive(true);
        var obj = GameObject.Instantiate(PuzzleEndAnimePrefab);
        obj.transform.parent = PuzzleAnimeView.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        Script_SpriteStudio_Root PuzzleEndAnimeSsae
            = obj.GetComponent<Script_SpriteStudio_Root>();
        // onFinish runs before the instance is destroyed, so the callback can still use the
        // animation objects.
        this.SetSsaeAnime(PuzzleEndAnimeSsae, 0, 1, SystemScene.PauseFlgId.Game, () =>
        {
            PuzzleAnimeView.SetActive(false);
            onFinish.Invoke();
            Destroy(obj);
        });
    }

    /// <summary>
    /// Blocks the back key while the close animation plays and allows it again before onFinish
    /// runs. The instance stays in antenAnime instead of being destroyed.
    /// </summary>
    public void PlayPuzzleCloseAnime(Action onFinish)
    {
		isCanBackkey = false;
        PuzzleAnimeView.SetActive(true);
        var obj = GameObject.Instantiate(PuzzleCloseAnimePrefab);
        obj.transform.parent = PuzzleAnimeView.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        antenAnime = obj.GetComponent<Script_SpriteStudio_Root>();
        this.SetSsaeAnime(antenAnime, 0, 1, SystemScene.PauseFlgId.Game, () =>
        {
			isCanBackkey = true;
            PuzzleAnimeView.SetActive(false);
            onFinish.Invoke();
        });
    }

    /// <summary>
    /// Withers the current guest. It marks the guest list as failed, sets this guest's KareFlag
    /// entry, swaps the guest sprite for the withered prefab and plays the effect at z -2, first
    /// index 0 and then index 1.
    /// </summary>
    public void SetGuestNamekoKare()
    {
GekihaNamekoList.CheckFailure(delegate (string e) {
Debug.Log("失敗チェック付いた");
});
        GekihaNamekoList.ChangeToKare(delegate (string e) {
Debug.Log("枯れた");
});
        AppHelper.GetUserData().GetStageUserData().KareFlag[AppHelper.GetUserData().GetStageUserData().GuestNum] = true;
        // Keeps KareCheck from withering the same guest twice, and makes atOrderCleared skip
        // CheckSuccess and the clear effect. CreateGuestNamekoSsae clears it for the next guest.
        GOManager.KaretaFlag = true;
        GameObject obj = Instantiate(Resources.Load("Nameko/nameko_099") as GameObject);
        obj.transform.parent = GuestParent.transform;
        obj.transform.localPosition = Vector3.zero;
        Script_SpriteStudio_Root ssae = obj.GetComponent<Script_SpriteStudio_Root>();
        // The old guest sprite is destroyed before the slot takes the replacement, so only the
        // withered sprite stays under GuestParent.
        destroySafety(GuestNameko[currentGuestId].Ssae.gameObject);
        GuestNameko[currentGuestId].Ssae = ssae;
        SetGuestAnimeWait(ssae);
        NamekoEffect.gameObject.SetActive(true);
        NamekoEffect.transform.localPosition = new Vector3(0f, 0f, -2f);
        this.SetSsaeAnime(NamekoEffect, 0, 1, SystemScene.PauseFlgId.Game, () =>
        {
            this.SetSsaeAnime(NamekoEffect, 1, 0, SystemScene.PauseFlgId.Game, () =>
            {

            });
        });
    }

    /// <summary>
    /// Advances the gauge from the summed elapsed time. Example: a 30 s interval over 5 marks gives
    /// 6 s per mark. At 25 s the count is 4, so four marks are lit and the shake fires once; from
    /// 30 s on, all five are lit.
    /// </summary>
    private void updateSeriagari()
    {
        totalSeriagariPastSeconds += SysScene.KeikaJikan;
        var seriagariTime = totalSeriagariPastSeconds;
		int seriagariKikan = SeriagariInterval;

        // The count is floored by the int cast, so the marks fill in steps.
        int currentSeriagariCount = (int)(seriagariTime/ (seriagariKikan / (seriagariMemori.Length * 1.0)));
        if (currentSeriagariCount == (seriagariMemori.Length - 1)
           && !shakedFlg)
        {
            if (!shakedFlg)
            {
                PBManager.ShakeBlocks();
                ShakeEndFlag = false;
                shakedFlg = true;
                SystemScene.Aamc.PlaySE(15);
            }
        }
        for (int i = 0; i < seriagariMemori.Length; i++)
        {
            if (i < currentSeriagariCount)
            {
                //セリメモを増やす
                seriagariMemori[i].enabled = true;
            }
            else
            {
                //セリメモを減らす
                seriagariMemori[i].enabled = false;
            }
        }
		// Once the full interval has passed, Seriagari is called on every frame with PBManager in
		// Update until RestartSeriagari resets the total.
		if (PBManager.GetState () == PzlBlocksManager.State.Update) {
	        if (seriagariTime >= seriagariKikan) {
				//一定間隔を超えたらせり
	            PBManager.Seriagari();
	        }
		}
    }

    /// <summary>
    /// Fades the connectors first, then after 0.1 s stops the blocks and hides the board, pause
    /// button, guest list and gauge. The background then plays EveningToNight, after which the game
    /// pauses and the results open.
    /// </summary>
    private void setNight()
    {
        PBManager.FadeOutAllConnectors();
        NamekoEffect.gameObject.SetActive(false);
        this.Wait(0.1f, ()=>
        {
            PBManager.SetState(PzlBlocksManager.State.None);
            PBManager.FadeOutAllBlocks();
            PBManager.FadeOutPanelArea();
            PMManager.PauseMenuButton.SetActive(false);
            GekihaNamekoList.gameObject.SetActive(false);
            for (int i = 0; i < seriagariMemori.Length; i++)
            {
                seriagariMemori[i].gameObject.SetActive(false);
            }
            this.SetSsaeAnime(BGSsae, (int)BGAnimeId.EveningToNight, 1, SystemScene.PauseFlgId.Game, () =>
            {
                SystemScene.SetPause(SystemScene.PauseFlgId.Game, true);
                RMManager.gameObject.SetActive(true);
                RMManager.SetVisible(true);

                RMManager.SetResult();

                // Written after SetResult has run.
                AppHelper.GetUserData().GetStageUserData().RestNorma = 1;
            });
        });
    }

    /// <summary>
    /// The tutorial night skips the results: the board fades at once and the opening animation
    /// follows the EveningToNight background change.
    /// </summary>
    private void setNightTuto()
    {
        PBManager.SetState(PzlBlocksManager.State.NoneTuto);
        PBManager.FadeOutAllBlocks();
        PBManager.FadeOutAllConnectors();
        PBManager.FadeOutPanelArea();
        PMManager.PauseMenuButton.SetActive(false);
        GekihaNamekoList.gameObject.SetActive(false);
		this.SetSsaeAnime(BGSsae, (int)BGAnimeId.EveningToNight, 1, SystemScene.PauseFlgId.Game, () =>
        {
            playOpAnime();
        });
    }

    /// <summary>
    /// Ends the day early. It closes the pause menu, goes straight to WaitNight so updateStage runs
    /// the end sequence, sends the current guest out and hides the order bubble. norma is left as
    /// it is.
    /// </summary>
    public void Retire()
    {
        SystemScene.Aamc.PlaySE(28);
        NamekoEffect.gameObject.SetActive(false);
        PMManager.ClosePauseMenu();
        LocalStageState = StageState.WaitNight;
        var guest = GetCurrentGuestNameko().Ssae;

        // Uses the Tenshoku pause group, as the other guest Out animations do, rather than Game.
        this.SetSsaeAnime(guest, (int)GuestNamekoAnimeId.Out, 1, SystemScene.PauseFlgId.Tenshoku, () =>
        {
            guest.gameObject.SetActive(false);
            SystemScene.Aamc.PlaySE(26);
        });

        GOManager.Fukidashi.gameObject.SetActive(false);
        GOManager.Comment.gameObject.SetActive(false);
        AppHelper.GetUserData().AddRirekiCount(UserData.RirekiId.IkinariMisejimaiNoShiyouKaisuu, 1);
		IkinariMisejimaiFlg = true;
    }

    //現在のなめこが降ってくる箱を選ぶ
    private int chooseDrop()
    {
        // Always 0, which atOrderCleared reads as no drop.
        return 0;
    }

    /// <summary>
    /// Handles a cleared order. It lowers norma, picks the count display or end state, plays the
    /// clear sound and effect, animates the served guest, brings in the next guest, and asks
    /// GOManager for a new block order while guests remain.
    /// </summary>
    private void atOrderCleared()
    {
		if(AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.AfterPuzzleKuroya))
		{
			// In the AfterPuzzleKuroya tutorial the board stops accepting blocks once the order is
			// cleared.
			PBManager.IgnoreAllBlocks();
		}

        AppHelper.GetUserData().AddRirekiCount(UserData.RirekiId.ManzokuSasetaOkyakusannoKazu, 1);
        SubNorma();
        if (!GOManager.KaretaFlag)
        {
GekihaNamekoList.CheckSuccess(delegate (string e) {
Debug.Log("成功チェックついた");
});
        }

        // Worked from norma 5: clears 1 to 3 leave 4, 3 and 2 and show the next count; clear 4
        // leaves 1 and switches to the evening background and last count; clear 5 leaves 0 and
        // sets WaitNight.
        if (norma == 1)	//SubNorma()を通っているので1で終了判定です
        {
            SystemScene.Aamc.PlaySE(24);
            SystemScene.Aamc.PlayBGM(5);
            //終業BG
            this.SetSsaeAnime(BGSsae, (int)BGAnimeId.MorningToEvening, 1, SystemScene.PauseFlgId.Game, () =>
            {
            });
            KCManager.DispLastKyakuCount();
            SystemScene.Aamc.PlaySE(23);
        }
        else if (norma == 0)	//SubNorma()を通っているので0で終了判定です
        {
            LocalStageState = StageState.WaitNight;
        }
        else
        {
            var nowCount = AppHelper.GetUserData().GetStageUserData().GuestNum;
            // GuestNum still belongs to the guest just served, because AppearNextGuest increments
            // it below, so + 2 shows the count of the guest who comes next.
            KCManager.DispKyakuCount(nowCount + 2);
            SystemScene.Aamc.PlaySE(22);
        }

        GOManager.OnOrderClear();
		// The sound depends on the guest: one for a guest whose turns ran out, one for the Ougon
		// kind, and one for every other guest.
		if (kareRestTurn <= 0) {
			SystemScene.Aamc.PlaySE(20);
		} else if (GOManager.CurrentNamekoKind == GuestOrderManager.NamekoKind.Ougon) {
			SystemScene.Aamc.PlaySE(21);
		} else {
			SystemScene.Aamc.PlaySE(19);
		}
        // Taken before AppearNextGuest switches currentGuestId, so the GetAllProduct animation
        // below plays on the guest just served.
        var nowGuest = GetCurrentGuestNameko().Ssae;
        int presentResult = chooseDrop();
        var dropFlg = presentResult != 0;
        dropFlg = false;
        if (dropFlg)
        {
            GOManager.SetComment(delegate ()
            {
            });
        }


        // The clear effect plays at z 2 with index 2 only for guests that did not wither, and
        // hides itself when done.
        if (GOManager.KaretaFlag)
        {
            NamekoEffect.gameObject.SetActive(false);
        }
        else
        {
            NamekoEffect.gameObject.SetActive(true);
            NamekoEffect.transform.localPosition = new Vector3(0f, 0f, 2f);
            this.SetSsaeAnime(NamekoEffect, 2, 1, SystemScene.PauseFlgId.Game, () =>
            {
                NamekoEffect.gameObject.SetActive(false);
            });
        }

        this.SetSsaeAnime(nowGuest, (int)GuestNamekoAnimeId.GetAllProduct, 1, SystemScene.PauseFlgId.Game, () =>
        {
            if (dropFlg)
            {
                int Id = 0;
                if (presentResult == 1)// R
                {
                    Id = 0;
                }
                else if (presentResult == 2)// O
                {
                    Id = 2;
                }
            }
        });
        // The next guest starts arriving at once; the served guest leaves only when
        // GOManager.SetComment calls back into OutPastGuestNameko.
        if (!dropFlg)
        {
            //吹き出し終了してから次のゲームを作る
            AppearNextGuest(false);
        }
        // When norma is 0 no guest follows, so no new block order is chosen.
        if(norma >= 1)
        {
            GOManager.ChooseBlockOrder();
        }
    }

    /// <summary>
    /// Runs at the end of a guest's In animation. It applies the banked products, then either
    /// clears the order or sets the order and turn count and switches the guest to Update so later
    /// erasures apply directly.
    /// </summary>
    private void ApplyProductDuringInAnime()
    {
        bool cleared = GOManager.SubOrderNum(GOManager.ProductDuringInAnime);
        // The bank is emptied before atOrderCleared can bring in the next guest, so products are
        // never counted twice. Example: an order of 3 with 5 banked clears the moment the guest
        // arrives.
        GOManager.ProductDuringInAnime = 0;
        if (cleared)
        {
            atOrderCleared();
        }

        else
        {
            GOManager.SetOrder();
            GOManager.SetRestTurn(kareRestTurn);
            GetCurrentGuestNameko().State = GuestState.Update;
        }
    }

    /// <summary>
    /// Moves to the next guest. GuestNum advances and the slot toggles; unless this is the
    /// AfterPuzzleKuroya tutorial or norma is 0, a new guest is created in the now-current slot and
    /// plays In. The previous guest then leaves, at once when atDropped is true, or after the
    /// comment otherwise.
    /// </summary>
    public void AppearNextGuest(bool atDropped)
    {
        AppHelper.GetUserData().GetStageUserData().GuestNum++;
        currentGuestId++;
        if (currentGuestId >= GuestNameko.Length)
        {
            currentGuestId = 0;
        }
        Script_SpriteStudio_Root past = GetPastGuestNameko().Ssae;
		if(!AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.AfterPuzzleKuroya) && norma >= 1)
		{
	        // The slot being reused may still hold the guest from two arrivals ago, already hidden
	        // after its Out; it is destroyed before the new sprite replaces it.
	        if (GuestNameko[currentGuestId].Ssae != null)
	        {
	            Debug.Log("前のなめこがのこっていたら削除");
	            destroySafety(GuestNameko[currentGuestId].Ssae.gameObject);
	        }

	        Vector3 pos = past.transform.localPosition;
	        pos.z = -2f;
	        past.transform.localPosition = pos;
	        // Creating the guest also resets kareRestTurn and GOManager's current kind for the new
	        // guest.
	        GuestNameko[currentGuestId].Ssae = CreateGuestNamekoSsae();
	        GuestNameko[currentGuestId].State = GuestState.WaitGuestIn;
	        Script_SpriteStudio_Root ssae = GuestNameko[currentGuestId].Ssae;
			var namekoId = SysScene.NamekoDieSettingListProp.GetData((int)GOManager.CurrentNamekoKind).No;
			GekihaNamekoList.EnterWithLoad(namekoId, delegate (string str) {
			});
	        this.SetSsaeAnime(ssae, (int)GuestNamekoAnimeId.In, 1, SystemScene.PauseFlgId.Game, () =>
	        {
                ApplyProductDuringInAnime();
	            SetGuestAnimeWait(ssae);
	        });
		}
        if(atDropped)
        {
                this.SetSsaeAnime(past, (int)GuestNamekoAnimeId.Out, 1, SystemScene.PauseFlgId.Tenshoku, () =>
                {
                    past.gameObject.SetActive(false);
                    SystemScene.Aamc.PlaySE(26);
                });
        }
        else
        {
            GOManager.SetComment(delegate () {
				Debug.Log ("190517_普通のOUT");
                OutPastGuestNameko();
            });

        }
     }

    /// <summary>
    /// Sends the non-current guest out. After the Out animation the guest is hidden, and in the
    /// AfterPuzzleKuroya tutorial this is where the stage moves to WaitNightTuto.
    /// </summary>
    public void OutPastGuestNameko()
    {
        Script_SpriteStudio_Root past = GetPastGuestNameko().Ssae;
        GetPastGuestNameko().State = GuestState.Out;

        this.SetSsaeAnime(past, (int)GuestNamekoAnimeId.Out, 1, SystemScene.PauseFlgId.Tenshoku, () =>
        {
            SystemScene.Aamc.PlaySE(26);
            past.gameObject.SetActive(false);
			if(AppHelper.GetUserData().GetIsTutoState(UserData.TutoState.AfterPuzzleKuroya))
			{
				LocalStageState = StageState.WaitNightTuto;
			}
        });
    }

    /// <summary>
    /// Called for each erased group. Every pattern is recorded for the job's zukan. A matching
    /// pattern is banked while the guest is still arriving and taken off the order afterwards. A
    /// pattern that does not match only shows a warning when turns are running low.
    /// </summary>
    public void OnEraseBlocks(PzlBlock.BlockPattern ptn, long shouhinNum)
    {
        AppHelper.GetUserData().SetZukanBlockFlag(AppHelper.GetUserData().GetJob(), (int)ptn); // 作った商品を図鑑に載せる
        if (GOManager.OrderPattern == ptn)
        {
            if (GetCurrentGuestNameko().State == GuestState.WaitGuestIn)
            {
                // In debug mode with DebugKantanOrderClearFlg set, one matching erase counts as
                // the whole remaining order.
                if (DebugFlgChecker.IsDebugMode)
                {
                    if (DbgManager.DebugKantanOrderClearFlg)
                    {
                        GOManager.ProductDuringInAnime += GOManager.GetOrderNumRest();
                    }
                    else
                    {
                        GOManager.ProductDuringInAnime += shouhinNum;
                    }
                }
                else
                {
                    GOManager.ProductDuringInAnime += shouhinNum;
                }
            }
            else
            {
                bool cleared = false;
                if (DebugFlgChecker.IsDebugMode)
                {
                    if (DbgManager.DebugKantanOrderClearFlg)
                    {
                        cleared = GOManager.SubOrderNum(GOManager.GetOrderNumRest());
                    }
                    else
                    {
                        cleared = GOManager.SubOrderNum(shouhinNum);
                    }
                }
                else
                {
                    cleared = GOManager.SubOrderNum(shouhinNum);
                }
                // Example: 3 left and 2 products erased leaves 1, so the order is not cleared and
                // the wither check runs before the bubble animation.
                if (cleared)
                {
                    atOrderCleared();
                }
                else
                {
                    KareCheck();

                    //吹き出ししゅぽしゅぽ
                    GOManager.PlayFukidashiAnimeAtSub();
                }
            }
        }
        else
        {
            // Only a wrong pattern with fewer than 5 turns left plays the bubble warning.
            if (kareRestTurn < 5)
            {
                this.SetSsaeAnime(GOManager.Fukidashi, (int)GuestOrderManager.FukidashiAnimeId.Warning, 1, SystemScene.PauseFlgId.Game, () =>
                {
            });
            }
        }
    }

    public void StartTengokuTime()
    {
    }

    /// <summary>
    /// 天国時間
    /// </summary>
    private void updateTengokuTime()
    {
        if (AppHelper.GetUserData().GetTengokuTimeRest() == 0)
        {
            IsTengokuTime = false;

            PBManager.SetTengokuTime(false, () =>
            {

            });
        }
    }

    public void OnMenuOpened()
    {
        SystemScene.SetPause(SystemScene.PauseFlgId.Game, true);
    }

    /// <summary>
    /// Besides unpausing, it plays any shop changes queued while the menu was open and installs the
    /// back-key handler again.
    /// </summary>
    public void OnMenuClosed()
    {
        SystemScene.SetPause(SystemScene.PauseFlgId.Game, false);
        if (bgChangeAnimeList.Count >= 1)
        {
            ShopSsae.gameObject.SetActive(true);
            playAllBgChangeAnime();
        }
        SystemScene.OnPressedBackKey = delegate () {
            onPressedBackKey ();
        };
    }

    /// <summary>
    /// Plays the queued shop animations one by one. Peek leaves the index queued until its
    /// animation ends, and the callback dequeues it and recurses. Example: queue [2, 3] plays 2,
    /// then 3, then stops. The queue must not be empty on entry; OnMenuClosed checks this.
    /// </summary>
    private void playAllBgChangeAnime()
    {
        Debug.Log("playAnime : " + bgChangeAnimeList.Peek());
        SystemScene.Aamc.PlaySE(43);
        this.SetSsaeAnime(ShopSsae, bgChangeAnimeList.Peek(), 1, SystemScene.PauseFlgId.Game, () =>
        {
            bgChangeAnimeList.Dequeue();
            if (bgChangeAnimeList.Count > 0)
            {
                playAllBgChangeAnime();
            }
        });
    }

    /// <summary>
    /// End callback for the player sprite. After Wait1 it replays Wait1, or half the time plays
    /// Wait2 first; after Wait2 it goes back to Wait1. Other animations are not restarted here. It
    /// always returns true.
    /// </summary>
    public bool AnimEndPlayerNameko(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
    {
        // コールバック
        if (InstanceRoot.IndexAnimation == (int)PlayerNamekoAnimeId.Wait1)
        {
            var value = RandomUtil.GetMTRandomInt(2);

            if(value == 0)
            {
                this.SetSsaeAnime(InstanceRoot, (int)PlayerNamekoAnimeId.Wait2, 1, SystemScene.PauseFlgId.Game, () =>
                {
                    this.SetSsaeAnime(InstanceRoot, (int)PlayerNamekoAnimeId.Wait1, 1, SystemScene.PauseFlgId.Game, () =>
                    {
                    });
                });
            }
            else
            {
                this.SetSsaeAnime(InstanceRoot, (int)PlayerNamekoAnimeId.Wait1, 1, SystemScene.PauseFlgId.Game, () =>
                {
                });
            }

        }
        else if (InstanceRoot.IndexAnimation == (int)PlayerNamekoAnimeId.Wait2)
        {
            this.SetSsaeAnime(InstanceRoot, (int)PlayerNamekoAnimeId.Wait1, 1, SystemScene.PauseFlgId.Game, () =>
{
});
        }

        return true;
    }

    private void setBgNight()
    {
        BGSsae.AnimationPlay((int)BGAnimeId.EveningToNight, 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
    }

    private void setBgMorning()
    {
        BGSsae.AnimationPlay((int)BGAnimeId.NightToMorning, 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE);
    }

    /// <summary>
    /// Second half of the opening. It needs OpNamekoAnime and OpCutinAnime from playOpAnime,
    /// alternates nameko and cut-in animations, then closes and reloads this scene without fades.
    /// </summary>
    public void PlayOpAnime2()
    {
        OpNamekoAnime.transform.parent = NamekoAnimeParent.transform;
        OpNamekoAnime.transform.localPosition = Vector3.zero;
        OpNamekoAnime.transform.localScale = Vector3.one;
        this.SetSsaeAnime(OpNamekoAnime, (int)OpNamekoAnimeId.Anime5, 1, SystemScene.PauseFlgId.Game, () =>
    {
        PuzzleAnimeView.SetActive(true);
        OpCutinAnime.transform.parent = PuzzleAnimeView.transform;
        OpCutinAnime.transform.localPosition = new Vector3(0f, 0f, -100f);
        OpCutinAnime.transform.localScale = Vector3.one;
        SystemScene.Aamc.PlaySE(49);
        this.SetSsaeAnime(OpCutinAnime, (int)OpCutinAnimeId.Anime4, 1, SystemScene.PauseFlgId.Game, () =>
{
    this.SetSsaeAnime(OpNamekoAnime, (int)OpNamekoAnimeId.Anime6, 1, SystemScene.PauseFlgId.Game, () =>
{
        this.SetSsaeAnime(OpCutinAnime, (int)OpCutinAnimeId.Anime5, 1, SystemScene.PauseFlgId.Game, () =>
        {
            PlayPuzzleCloseAnime(() =>
            {
                // The tutorial state is set before the reload, so the next Initialize takes the
                // PuzzleDay1 path and starts tutorial phase Phase5_1.
                AppHelper.GetUserData().SetTutoState(UserData.TutoState.PuzzleDay1);
                AppHelper.GetUserData().SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedKuroya);
                SysScene.SetNextChangeSceneFI_OFF();
                SysScene.SetNextChangeSceneFO_OFF();
                SysScene.ChangeScene("PuzzleScene");
            });
        });
});
});
    });


    }

    /// <summary>
    /// First half of the opening, run after the tutorial night. Cut-in and nameko animations
    /// alternate, the close animation covers a swap from the opening background to the PanYa
    /// background, and the scene then moves to the Tenshoku tutorial and opens the job list.
    /// </summary>
    private void playOpAnime()
    {
        GameObject obj = SysScene.CommonLoadLocalize("OpCutin/op_cutin");
        OpCutinAnime = obj.GetComponent<Script_SpriteStudio_Root>();
        PuzzleAnimeView.SetActive(true);
        OpCutinAnime.transform.parent = PuzzleAnimeView.transform;
        OpCutinAnime.transform.localPosition = new Vector3(0f, 0f, -100f);

        this.SetSsaeAnime(OpCutinAnime, (int)OpCutinAnimeId.Anime1, 1, SystemScene.PauseFlgId.Game, () =>
        {
            GameObject obj2 = SysScene.CommonLoad("Nameko/nameko_op01_anim");
            OpNamekoAnime = obj2.GetComponent<Script_SpriteStudio_Root>();
            OpNamekoAnime.transform.parent = NamekoAnimeParent.transform;
            OpNamekoAnime.transform.localPosition = Vector3.zero;
            // The opening nameko replaces the player sprite, which stays hidden for the rest of
            // the opening.
            PlayerNamekoSsae.gameObject.SetActive(false);
            this.SetSsaeAnime(OpNamekoAnime, (int)OpNamekoAnimeId.Anime1, 1, SystemScene.PauseFlgId.Game, () =>
            {
                this.SetSsaeAnime(OpCutinAnime, (int)OpCutinAnimeId.Anime2, 1, SystemScene.PauseFlgId.Game, () =>
                {
                    this.SetSsaeAnime(OpNamekoAnime, (int)OpNamekoAnimeId.Anime2, 1, SystemScene.PauseFlgId.Game, () =>
                    {
                        this.SetSsaeAnime(OpNamekoAnime, (int)OpNamekoAnimeId.Anime3, 1, SystemScene.PauseFlgId.Game, () =>
                        {
                            PuzzleAnimeView.SetActive(true);
                            PlayPuzzleCloseAnime(() =>
                            {
                                antenAnime.gameObject.SetActive(true);
                                PuzzleAnimeView.SetActive(true);
                                SystemScene.Aamc.PlaySE(50);
                                this.SetSsaeAnime(OpCutinAnime, (int)OpCutinAnimeId.Anime3, 1, SystemScene.PauseFlgId.Game, () =>
{
                                    // The new background is loaded before setBgMorning because
                                    // setBgMorning plays on the BGSsae that loadJobBG assigns.
                                    destroySafety(BGSsae.gameObject);
                                    loadJobBG(UserData.JobId.PanYa);
                                    PuzzleAnimeView.SetActive(true);
                                    // The close animation replays mirrored on x, and its callback
                                    // restores the normal scale.
                                    antenAnime.transform.localScale = new Vector3(-1f, 1f, 1f);
                                    this.SetSsaeAnime(antenAnime, 0, 1, SystemScene.PauseFlgId.Game, () =>
                                    {
                                        antenAnime.transform.localScale = Vector3.one;
                                    }, -1, -1f);

                                    setBgMorning();
                                    this.SetSsaeAnime(OpNamekoAnime, (int)OpNamekoAnimeId.Anime4, 1, SystemScene.PauseFlgId.Game, () =>
                                    {
                                        // Setting the Tenshoku state makes onUpdate return at its
                                        // top from the next frame on.
                                        AppHelper.GetUserData().SetTutoState(UserData.TutoState.Tenshoku);
                                        SysScene.CommonLoadLocalize("GameScene/TenshokuListScene");
                                        SysScene.CommonBar.InAnime(CommonBarManager.TitleId.Tenshoku, delegate ()
                                        { }, false);
                                        Camera cameraOld = UICanvas.worldCamera;
                                        UICanvas.worldCamera = SysScene.BlurManager.ForOneShot;
                                        SysScene.SetBlur(true);
                                        SysScene.ShitajiManager.SetBlackZ(ShitajiBlackManager.CanvasZ.Tenshoku);
                                    });

                                });
                            });
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// First ending, played under the Ending pause group. Congratulations, cut-in and nameko
    /// animations run strictly in sequence through nested callbacks, and the player and Modoki
    /// sprites are hidden; the last cut-in step hands off to atEnding1End.
    /// </summary>
    public void PlayEdAnime1()
    {
        // BGM切替
        SystemScene.Aamc.StopBgmAll();
        SystemScene.Aamc.PlayJngAndBgm(5, 9);
        // Congratulations
        GameObject obj = SysScene.CommonLoadLocalize("OpCutin/congrat");
        PuzzleAnimeView.SetActive(true);
        obj.transform.SetParent(PuzzleAnimeView.transform, false);
        congratAnime = obj.GetComponent<Script_SpriteStudio_Root>();
        // Plays congratulations animation 0; PlayEdAnime2 plays index 1 of the same prefab.
        this.SetSsaeAnime(congratAnime, 0, 1, SystemScene.PauseFlgId.Ending, () =>
        {
            // ED1
            obj = SysScene.CommonLoadLocalize("OpCutin/ed1_cutin");
            obj.transform.SetParent(PuzzleAnimeView.transform, false);
            edCutinAnime1 = obj.GetComponent<Script_SpriteStudio_Root>();
            this.SetSsaeAnime(edCutinAnime1, 0, 1, SystemScene.PauseFlgId.Ending, () =>
            {
                // なめこ
                obj = SysScene.CommonLoad("Nameko/nameko_ed_01");
                obj.transform.SetParent(NamekoAnimeParent.transform, false);
                edNamekoAnime1 = obj.GetComponent<Script_SpriteStudio_Root>();
                edNamekoAnime1.transform.localPosition = Vector3.zero;
                PlayerNamekoSsae.gameObject.SetActive(false);
                ModokiSsae.gameObject.SetActive(false);
                this.SetSsaeAnime(edNamekoAnime1, 0, 1, SystemScene.PauseFlgId.Ending, () =>
                {
                    // なめこ_カットイン
                    this.SetSsaeAnime(edCutinAnime1, 1, 1, SystemScene.PauseFlgId.Ending, () =>
                    {
                        this.SetSsaeAnime(edNamekoAnime1, 1, 1, SystemScene.PauseFlgId.Ending, () =>
                        {
                            SystemScene.Aamc.PlaySE(49);
                            this.SetSsaeAnime(edCutinAnime1, 2, 1, SystemScene.PauseFlgId.Ending, () =>
                            {
                                this.SetSsaeAnime(edNamekoAnime1, 2, 1, SystemScene.PauseFlgId.Ending, () =>
                                {
                                    this.SetSsaeAnime(edCutinAnime1, 3, 1, SystemScene.PauseFlgId.Ending, () =>
                                    {
                                        this.SetSsaeAnime(edCutinAnime1, 4, 1, SystemScene.PauseFlgId.Ending, () =>
                                            {
                                                this.SetSsaeAnime(edCutinAnime1, 5, 1, SystemScene.PauseFlgId.Ending, () =>
                                                {
                                                    this.SetSsaeAnime(edCutinAnime1, 6, 1, SystemScene.PauseFlgId.Ending, () =>
                                                    {
                                                        atEnding1End();
                                                    });
                                                });
                                            });
                                    });
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// ハッピーエンド１シーケンス終了
    /// </summary>
    private void atEnding1End()
    {
        // エンディング1クリア済みを記録
        AppHelper.GetUserData().SetIsPlayedEnding1True();
        // 借金返済対象に残高代入
        AppHelper.GetUserData().SetMokuhyouZandaka();
        // リザルト一覧へ遷移
        SysScene.CommonBar.InAnime(CommonBarManager.TitleId.Shuukei, delegate ()
        { }, false);
        RMManager.DgtCounter.SetZandaka(AppHelper.GetUserData().GetKariirezandaka());
        RMManager.ResetSkipFlag();
        RMManager.ResultIn();
        RMManager.DgtCounter.Skip();
        RMManager.ApplyHensai();
    }

    /// <summary>
    /// Second ending, a shorter chain on the same fields as PlayEdAnime1. Unlike the first ending
    /// it hides only the Modoki sprite and leaves the player sprite visible.
    /// </summary>
    public void PlayEdAnime2()
    {
        // BGM切替
        SystemScene.Aamc.StopBgmAll();
        SystemScene.Aamc.PlayJngAndBgm(7, 9);
        // Congratulations
        GameObject obj = SysScene.CommonLoadLocalize("OpCutin/congrat");
        PuzzleAnimeView.SetActive(true);
        obj.transform.SetParent(PuzzleAnimeView.transform, false);
        congratAnime = obj.GetComponent<Script_SpriteStudio_Root>();
        this.SetSsaeAnime(congratAnime, 1, 1, SystemScene.PauseFlgId.Ending, () =>
        {
            // ED2
            obj = SysScene.CommonLoadLocalize("OpCutin/ed2_cutin");
            obj.transform.SetParent(PuzzleAnimeView.transform, false);
            edCutinAnime1 = obj.GetComponent<Script_SpriteStudio_Root>();
            this.SetSsaeAnime(edCutinAnime1, 0, 1, SystemScene.PauseFlgId.Ending, () =>
            {
                // なめこ
                obj = SysScene.CommonLoad("Nameko/nameko_ed_02");
                obj.transform.SetParent(NamekoAnimeParent.transform, false);
                edNamekoAnime1 = obj.GetComponent<Script_SpriteStudio_Root>();
                edNamekoAnime1.transform.localPosition = Vector3.zero;
                ModokiSsae.gameObject.SetActive(false);
                this.SetSsaeAnime(edNamekoAnime1, 0, 1, SystemScene.PauseFlgId.Ending, () =>
                {
                    // なめこ_カットイン
                    this.SetSsaeAnime(edCutinAnime1, 1, 1, SystemScene.PauseFlgId.Ending, () =>
                    {
                        this.SetSsaeAnime(edNamekoAnime1, 1, 1, SystemScene.PauseFlgId.Ending, () =>
                        {
                            this.SetSsaeAnime(edCutinAnime1, 2, 1, SystemScene.PauseFlgId.Ending, () =>
                            {
                                this.SetSsaeAnime(edCutinAnime1, 3, 1, SystemScene.PauseFlgId.Ending, () =>
                                {
                                    atEnding2End();
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// ハッピーエンド２シーケンス終了
    /// NewGameへのリンク表示
    /// </summary>
    private void atEnding2End()
    {
        // エンディング2クリア済みを記録
        AppHelper.GetUserData().SetIsPlayedEnding2True();
        SysScene.CommonFadeMng.PrepareFadeOutState(delegate ()
        {
            SysScene.CreateTextWindowOkOnly(42,
                delegate
                {
                    SysScene.CommonFadeMng.PrepareFadeInState(delegate ()
                    {
                        SysScene.CommonBar.InAnime(CommonBarManager.TitleId.Shuukei, delegate ()
                        { }, false);
                        RMManager.ResetSkipFlag();
                        RMManager.ResultIn();
                        RMManager.DgtCounter.Skip();
                        RMManager.ApplyHensai();
                    });
                });
        });
    }

    /// <summary>
    /// Counts a turn down and updates the display, stopping at 0. It never withers the guest
    /// itself; KareCheck does that.
    /// </summary>
    public void SubTurn()
    {
        if (kareRestTurn > 0)
        {
            kareRestTurn--;
            Debug.Log("残りターン　" + kareRestTurn);
            GOManager.SetRestTurn(kareRestTurn);
        }
    }

    /// <summary>
    /// 枯れ判定
    /// </summary>
    public void KareCheck()
    {
        if (kareRestTurn <= 0 && !GOManager.KaretaFlag)
        {
            SystemScene.Aamc.PlaySE(25);
            SetGuestNamekoKare();
        }
    }

    /// <summary>
    /// ノルマ減算
    /// </summary>
    public void SubNorma()
    {
        norma--;
        if (norma < 0)
        {
            norma = 0;
        }
    }

    public int GetNorma()
    {
        return norma;
    }
}
