/*
 * Tests that drive real game parts on scene objects the harness builds. Each test sets up only the
 * objects a part reaches, triggers the part as the game would (a menu tap, a rank-up, an animator
 * state) and checks what it leaves behind. The sys and pzl fields carry the booted system scene
 * and the puzzle scene between setup and the assertions. Banner stages are advanced by hand
 * through Step, because each stage starts only when the state before it ends. The longer tests
 * finish by requiring Host.Exceptions to be empty, so a part that records an exception fails even
 * when its visible result looks right.
 */
using System.Linq;
using Game.Parts.BlinkButton;
using Game.Parts.EffectForKyouka;
using Game.Parts.OnOffSliderButton;
using Game.SettingWindow;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The screens' parts where their jobs reach them: the settings window's page buttons, the rank-up effect's max-rank banner, digits and polygons.</summary>
public class PartsTests : EngineTest
{
	/// <summary>
	/// The booted system scene. Puzzle copies it into the puzzle scene, and the pause manager is
	/// wired to it as well, so Boot has to run before Puzzle.
	/// </summary>
	SystemScene sys;
	PuzzleScene pzl;

	static UserData Data => AppHelper.GetUserData();

	/// <summary>
	/// Creates n children through Proto.Many and runs Proto.Fill(c, 1) on each one, so every
	/// element a manager receives has been filled before the scene is set active.
	/// </summary>
	static T[] Many<T>(Component parent, string name, int n) where T : Component
	{
		var list = Proto.Many<T>(parent, name, n);
		foreach (var c in list) Proto.Fill(c, 1);
		return list;
	}

	/// <summary>A puzzle scene whose day stays off, with the parts named; sys is booted first.</summary>
	void Puzzle(System.Action<PuzzleScene> parts)
	{
		pzl = Proto.Scene<PuzzleScene>("PuzzleScene_jp(Clone)");
		// Disabling PuzzleScene stops its own update from running, which is what keeps the day off
		// while single parts are tested.
		pzl.enabled = false;
		pzl.SysScene = sys;
		// parts runs before SetActive(true), so components it adds and wires already have their
		// fields set when they first wake.
		parts(pzl);
		pzl.gameObject.SetActive(true);
		// Two frames give the newly active parts their start-up before the test acts on them.
		Host.RunFrames(2);
	}

	[Fact]
	public void TheSettingsWindowsPageButtonsOpenTheirPages()
	{
		sys = Boot();
		Proto.Parts.Add(typeof(OnOffSliderButton));
		Proto.Prefab<SettingWindowComponent>("Prefabs/SettingWindow/BaseWindow_jp");
		Puzzle(p =>
		{
			var pm = p.PMManager = Proto.Child<PauseMenuManager>(p, "PMManager");
			// The pause manager is disabled and given an empty ButtonList, so only
			// OnTouchedSetteiButton runs, not its per-frame logic.
			pm.enabled = false;
			pm.SysScene = sys;
			pm.PzlScene = p;
			pm.ButtonList = new ImgButton[0];
		});
		// Opening the settings from the pause menu builds the SettingWindow prefab registered
		// above, and that instance is then found by type.
		pzl.PMManager.OnTouchedSetteiButton();
		var win = Object.FindObjectOfType<SettingWindowComponent>();
		win.OsusumeApuriButton.bbp.OnButtonTapped();
		win.JouhouButton.bbp.OnButtonTapped();
		win.AsobikataButton.bbp.OnButtonTapped();
		// Each of the three buttons must open a different URL. Distinct collapses repeats, so a
		// button that opens another button's URL makes the count fall below 3.
		Assert.Equal(3, System.Linq.Enumerable.Count(System.Linq.Enumerable.Distinct(Host.OpenedUrls)));
		// The third URL comes from the last tap and must equal what GetAsobikataUrl returns.
		Assert.Equal(SettingWindowComponent.GetAsobikataUrl(), Host.OpenedUrls[2]);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>What the banner's missing controller does: the trigger plays that state, and leaving it ends the step.</summary>
	static void Step(Animator a, string trigger, string state)
	{
		// The part must have set the trigger. Entering the state and then state + "End" is where
		// the part starts its next stage.
		Assert.Contains(trigger, a.Triggers);
		a.EnterState(state);
		a.EnterState(state + "End");
	}

	[Fact]
	public void ANewMaxRankOfFiftyShowsTheBannerAndTheMenuWaitsForItToClose()
	{
		sys = Boot();
		Proto.Parts.Add(typeof(BlinkerAnimeController));
		Proto.Parts.Add(typeof(SaidaiUIPartsComponent));
		var prefab = Proto.Prefab<KyoukaEffect>("Prefabs/Effect/EffectForKyouka_jp");
		// The banner gets five star animators, each passed through Proto.Controller, because the
		// rank-up path plays StarAnimes[0].
		prefab.SaidaiOmiseRankParts.StarAnimes = Proto.Many<Animator>(prefab.SaidaiOmiseRankParts, "star", 5);
		foreach (var a in prefab.SaidaiOmiseRankParts.StarAnimes) Proto.Controller(a);
		Puzzle(p =>
		{
			var mw = p.MWManager = Proto.Child<MenuWindowManager>(p, "MWManager");
			mw.PzlScene = p;
			mw.ButtonList = Many<ImgButton>(mw, "Button", 6);
			mw.LockImageList = Proto.Many<Image>(mw, "Lock", 5);
			mw.UresujiMarkList = Proto.Many<GameObject>(mw, "Uresuji", 5);
			// One blinker for each StatusManager.BlinkerId value, so indexing by any id stays in
			// range.
			mw.Blinkers = Many<BlinkerAnimeController>(mw, "Blinker", System.Enum.GetValues(typeof(StatusManager.BlinkerId)).Length);
			p.PBManager = Proto.Child<PzlBlocksManager>(p, "PBManager");
			p.PBManager.enabled = false;
			var st = p.STManager = Proto.Child<StatusManager>(p, "STManager");
			st.PzlScene = p;
			st.ShouhinGradeUpCostText = Proto.Many<Text>(st, "Cost", 5);
			st.ShouhinKihonKosuuText = Proto.Many<Text>(st, "Kihon", 5);
			st.NextSeisansuuText = Proto.Many<Text>(st, "Next", 5);
			// Rank gets 3 digit images and each of the other counters gets 10. Every counter needs
			// its image array before a value is written to it.
			foreach (var d in new[] { st.Rank, st.RankUpCost, st.Np, st.BeforeHoushuuRate, st.BeforeSeisansuuRate })
				d.DigitImgArray = Proto.Many<Image>(d, "Digit", d == st.Rank ? 3 : 10);
		});
		Data.SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedAll);
		// From the starting rank 1, 48 rank-ups give 49. The RankUp call below then reaches 50,
		// which is a new maximum and the case in which the banner shows.
		Data.RankUp(48);

		pzl.STManager.RankUp();
		Assert.Equal(50, Data.GetMaxRank());
		var eff = Object.FindObjectOfType<KyoukaEffect>();
		var banner = eff.SaidaiOmiseRankParts;
		Assert.Equal("× 1.05", banner.BonusString.text);
		// The rank-up effect must reach its opened state before the banner's first trigger is
		// checked.
		eff.ThisAnime.EnterState("Kyouka_Opened");
		// left panel, star, right panel, closing: each starts when the one before it ends
		Step(banner.ThisAnime, "openLeft", "SaidaiOmiseLeftIn");
		Step(banner.StarAnimes[0], "starIn", "StarIn");
		Step(banner.ThisAnime, "openRight", "SaidaiOmiseRightIn");
		// While the banner runs, the menu's input blocker stays active, so the menu under the
		// banner can't be used.
		Assert.True(pzl.ForInputMenuWindow.gameObject.activeSelf);
		Step(banner.ThisAnime, "close", "SaidaiOmiseClosing");
		// The blocker is hidden only after the closing state ends.
		Assert.False(pzl.ForInputMenuWindow.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ABannerWithAStarPositionOutsideTheFiveStarsStillCloses()
	{
		var banner = Proto.Scene<SaidaiUIPartsComponent>("Banner");
		banner.gameObject.SetActive(true);
		bool done = false;
		// Star position 5 is one past the last of the five stars. The sequence then plays no star
		// step between the panels, and the completion callback still has to fire.
		banner.Initialize(5, "× 1.05");
		banner.StartAnime(() => done = true);
		Step(banner.ThisAnime, "openLeft", "SaidaiOmiseLeftIn");
		Step(banner.ThisAnime, "openRight", "SaidaiOmiseRightIn");
		Step(banner.ThisAnime, "close", "SaidaiOmiseClosing");
		Assert.True(done);
	}

	[Fact]
	public void DigitsWithFewerSlotsHideTheirLeadingZerosAndCommas()
	{
		var s = Proto.Scene<ParamDigitSsae>("Ssae");
		// DigitImgArray already exists on the component, and CopyTo fills its first five slots.
		Proto.Many<Script_SpriteStudio_Root>(s, "digit", 5).CopyTo(s.DigitImgArray, 0);
		s.CommaArray[0] = Proto.Child<Script_SpriteStudio_Root>(s, "comma");
		var d = Proto.Scene<ParamDigit>("Digits");
		Proto.Many<Image>(d, "digit", 5).CopyTo(d.DigitImgArray, 0);
		d.CommaArray[0] = Proto.Child<Image>(d, "comma");
		var f = Proto.Scene<ParamDigitFloat>("Float");
		f.DigitImgArray = Proto.Many<Image>(f, "digit", 2);
		// Two images resized to 4 leave slots 2 and 3 null, so the float display has to cope with
		// empty slots.
		System.Array.Resize(ref f.DigitImgArray, 4);
		foreach (var c in new Component[] { s, d, f }) c.gameObject.SetActive(true);
		s.SetNumber(42);
		d.SetNumber(42);
		f.SetNumber(4.5f);
		// 42 needs two digits, so GetDigitNum reports 2, and slot 2 and the first comma must be
		// hidden.
		Assert.Equal(2, s.GetDigitNum());
		Assert.Equal(2, d.GetDigitNum());
		// The SpriteStudio display hides a slot by deactivating its object, while the Image
		// display disables the component. That is why the two asserts test different properties.
		Assert.False(s.DigitImgArray[2].gameObject.activeSelf || s.CommaArray[0].gameObject.activeSelf);
		Assert.False(d.DigitImgArray[2].enabled || d.CommaArray[0].enabled);
		Assert.False(f.DigitImgArray[1].enabled);
	}

	[Fact]
	public void PolygonsReadTheirTextureWithoutCopyingTheMaterial()
	{
		// Both polygon types get this single material instance. Reading Renderer.materials would
		// give the renderer its own copies, so Assert.Same fails if either type reads its texture
		// that way.
		var mat = new Material((Shader)null) { mainTexture = new Texture2D(64, 64) };
		foreach (var t in new[] { typeof(SimplePolygon), typeof(SimplePolygon3) })
		{
			var go = new GameObject(t.Name);
			go.AddComponent<MeshRenderer>().materials = new[] { mat };
			go.AddComponent(t);
			Host.RunFrames(2);
			Assert.Same(mat, go.GetComponent<MeshRenderer>().sharedMaterials[0]);
		}
	}
}
