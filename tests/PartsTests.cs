using System.Linq;
using Game.Parts.BlinkButton;
using Game.Parts.EffectForKyouka;
using Game.Parts.OnOffSliderButton;
using Game.SettingWindow;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The screens' parts where their jobs reach them: the settings window's page buttons and the rank-up effect's max-rank banner.</summary>
public class PartsTests : EngineTest
{
	SystemScene sys;
	PuzzleScene pzl;

	static UserData Data => AppHelper.GetUserData();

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
		pzl.enabled = false;
		pzl.SysScene = sys;
		parts(pzl);
		pzl.gameObject.SetActive(true);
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
			pm.enabled = false;
			pm.SysScene = sys;
			pm.PzlScene = p;
			pm.ButtonList = new ImgButton[0];
		});
		pzl.PMManager.OnTouchedSetteiButton();
		var win = Object.FindObjectOfType<SettingWindowComponent>();
		win.OsusumeApuriButton.bbp.OnButtonTapped();
		win.JouhouButton.bbp.OnButtonTapped();
		win.AsobikataButton.bbp.OnButtonTapped();
		Assert.Equal(3, System.Linq.Enumerable.Count(System.Linq.Enumerable.Distinct(Host.OpenedUrls)));
		Assert.Equal(SettingWindowComponent.GetAsobikataUrl(), Host.OpenedUrls[2]);
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>What the banner's missing controller does: the trigger plays that state, and leaving it ends the step.</summary>
	static void Step(Animator a, string trigger, string state)
	{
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
		prefab.SaidaiOmiseRankParts.StarAnimes = Proto.Many<Animator>(prefab.SaidaiOmiseRankParts, "star", 5);
		foreach (var a in prefab.SaidaiOmiseRankParts.StarAnimes) Proto.Controller(a);
		Puzzle(p =>
		{
			var mw = p.MWManager = Proto.Child<MenuWindowManager>(p, "MWManager");
			mw.PzlScene = p;
			mw.ButtonList = Many<ImgButton>(mw, "Button", 6);
			mw.LockImageList = Proto.Many<Image>(mw, "Lock", 5);
			mw.UresujiMarkList = Proto.Many<GameObject>(mw, "Uresuji", 5);
			mw.Blinkers = Many<BlinkerAnimeController>(mw, "Blinker", System.Enum.GetValues(typeof(StatusManager.BlinkerId)).Length);
			p.PBManager = Proto.Child<PzlBlocksManager>(p, "PBManager");
			p.PBManager.enabled = false;
			var st = p.STManager = Proto.Child<StatusManager>(p, "STManager");
			st.PzlScene = p;
			st.ShouhinGradeUpCostText = Proto.Many<Text>(st, "Cost", 5);
			st.ShouhinKihonKosuuText = Proto.Many<Text>(st, "Kihon", 5);
			st.NextSeisansuuText = Proto.Many<Text>(st, "Next", 5);
			foreach (var d in new[] { st.Rank, st.RankUpCost, st.Np, st.BeforeHoushuuRate, st.BeforeSeisansuuRate })
				d.DigitImgArray = Proto.Many<Image>(d, "Digit", d == st.Rank ? 3 : 10);
		});
		Data.SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedAll);
		Data.RankUp(48);

		pzl.STManager.RankUp();
		Assert.Equal(50, Data.GetMaxRank());
		var eff = Object.FindObjectOfType<KyoukaEffect>();
		var banner = eff.SaidaiOmiseRankParts;
		Assert.Equal("× 1.05", banner.BonusString.text);
		eff.ThisAnime.EnterState("Kyouka_Opened");
		// left panel, star, right panel, closing: each starts when the one before it ends
		Step(banner.ThisAnime, "openLeft", "SaidaiOmiseLeftIn");
		Step(banner.StarAnimes[0], "starIn", "StarIn");
		Step(banner.ThisAnime, "openRight", "SaidaiOmiseRightIn");
		Assert.True(pzl.ForInputMenuWindow.gameObject.activeSelf);
		Step(banner.ThisAnime, "close", "SaidaiOmiseClosing");
		Assert.False(pzl.ForInputMenuWindow.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}
}
