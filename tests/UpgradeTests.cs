/*
 * Tests product upgrades, rank-ups, skill stock and the settings window against a puzzle scene
 * built by hand. Puzzle boots to the title and then uses Proto to create the scene, its block
 * manager, menu window, status and pause managers and their UI arrays. PuzzleScene and the block
 * manager stay disabled, so no day runs. Menu adds a finished tutorial, the first skill and a
 * running-day state, then opens the pause menu. The tests call manager methods directly and check
 * UserData, the saved file, sound counts and the displayed text.
 */
using System.IO;
using System.Linq;
using Game.Parts.BlinkButton;
using Game.Parts.EffectForKyouka;
using Game.Parts.OnOffSliderButton;
using Game.SettingWindow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : EngineTest
{
	/// <summary>
	/// Puzzle sets these fields, and every test calls Puzzle or Menu before using them.
	/// </summary>
	SystemScene sys;
	PuzzleScene pzl;

	static UserData Data => AppHelper.GetUserData();

	/// <summary>
	/// The parts of the puzzle scene that the night menu, the pause menu and the settings window use:
	/// the status manager, the menu window, the pause menu and the block manager (their day stays off).
	/// </summary>
	void Puzzle()
	{
		sys = Boot();
		// the start's title is up first (it takes the back key), as before the switch to the puzzle
		Assert.True(Host.RunUntil(() => sys.CurrentSceneName == "TitleScene_jp" && !sys.FadeMng.Fading, 200));
		Proto.Parts.Add(typeof(BlinkerAnimeController));
		Proto.Parts.Add(typeof(SaidaiUIPartsComponent));
		Proto.Parts.Add(typeof(OnOffSliderButton));
		// The upgrade effect and the settings window are created later from these resource paths,
		// so they are registered up front.
		Proto.Prefab<KyoukaEffect>("Prefabs/Effect/EffectForKyouka_jp");
		Proto.Prefab<SettingWindowComponent>("Prefabs/SettingWindow/BaseWindow_jp");
		pzl = Proto.Scene<PuzzleScene>("PuzzleScene_jp(Clone)");
		// The scene's own update stays off; only the managers wired below take part.
		pzl.enabled = false;
		pzl.SysScene = sys;
		pzl.PBManager = Proto.Child<PzlBlocksManager>(pzl, "PBManager");
		pzl.PBManager.enabled = false;

		var mw = pzl.MWManager = Proto.Child<MenuWindowManager>(pzl, "MWManager");
		mw.PzlScene = pzl;
		mw.ButtonList = Many<ImgButton>(mw, "Button", 6);
		mw.LockImageList = Many<Image>(mw, "Lock", 5);
		mw.UresujiMarkList = Proto.Many<GameObject>(mw, "Uresuji", 5);
		// The menu gets one blinker per StatusManager.BlinkerId value, so the array follows the
		// enum.
		mw.Blinkers = Many<BlinkerAnimeController>(mw, "Blinker", System.Enum.GetValues(typeof(StatusManager.BlinkerId)).Length);

		var st = pzl.STManager = Proto.Child<StatusManager>(pzl, "STManager");
		st.PzlScene = pzl;
		st.ShouhinGradeUpCostText = Many<Text>(st, "Cost", 5);
		st.ShouhinKihonKosuuText = Many<Text>(st, "Kihon", 5);
		st.NextSeisansuuText = Many<Text>(st, "Next", 5);
		// With a maximum of 100, each upgrade's 20 points move the gauge by 20, so four upgrades
		// show 80.
		st.RankGauge.maxValue = 100;
		// the digit images each number shows: three for the rank, ten for the others
		foreach (var d in new[] { st.Rank, st.RankUpCost, st.Np, st.BeforeHoushuuRate, st.BeforeSeisansuuRate })
			d.DigitImgArray = Proto.Many<Image>(d, "Digit", d == st.Rank ? 3 : 10);

		var pm = pzl.PMManager = Proto.Child<PauseMenuManager>(pzl, "PMManager");
		pm.ButtonList = Many<ImgButton>(pm, "Button", 4);
		pm.SkillName = Many<Text>(pm, "SkillName", 5);
		pm.Setsumei = Many<Text>(pm, "Setsumei", 5);
		pm.Shiyouchu = Proto.Many<GameObject>(pm, "Shiyouchu", 4);
		pm.ShiyouchuText = Many<Text>(pm, "ShiyouchuText", 4);
		pm.Locks = Proto.Many<GameObject>(pm, "Lock", 4);
		pm.ShiyouFuka = Proto.Many<GameObject>(pm, "ShiyouFuka", 4);
		pm.ShiyouButtons = Proto.Many<GameObject>(pm, "ShiyouButton", 4);
		pm.StockTextArray = Many<Text>(pm, "Stock", 4);
		// Mishuutoku holds GameObjects, so Text parts are made and their objects are taken.
		pm.Mishuutoku = Many<Text>(pm, "Mishuutoku", 4).Select(t => t.gameObject).ToArray();
		pm.HatsudouTime = Many<Text>(pm, "Hatsudou", 4);
		pm.StockRecoveryTime = Many<Text>(pm, "Recovery", 4);
		pm.TsuginoStockMade = Many<Text>(pm, "Tsugino", 4);

		// The object is activated only after every reference is set, so the managers' start-up
		// sees them filled.
		pzl.gameObject.SetActive(true);
		Host.RunFrames(2);
	}

	/// <summary>
	/// This works like Proto.Many, but each created component is also passed to Proto.Fill with 1.
	/// </summary>
	static T[] Many<T>(Component parent, string name, int n) where T : Component
	{
		var list = Proto.Many<T>(parent, name, n);
		foreach (var c in list) Proto.Fill(c, 1);
		return list;
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void UpgradeSpendsTheNpAndRaisesTheLevelOnlyWithEnoughNp(bool enough)
	{
		Puzzle();
		Data.SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedAll);
		int cost = Data.GetshouhinSetting(PzlBlock.BlockColor.Red).CostToNext;
		// With cost - 1 NP the upgrade must be refused; with exactly the cost it must go through.
		Data.AddNp(enough ? cost : cost - 1);
		pzl.STManager.UpdateParamDisp();

		pzl.STManager.GradeUpRed();

		// With enough NP, NP drops from cost to 0, Red rises from level 1 to 2, 20 points are
		// added and the spent cost is recorded. Without enough NP, all of these stay unchanged.
		Assert.Equal(enough ? 0 : cost - 1, (int)Data.Np);
		Assert.Equal(enough ? 2 : 1, Data.GetShouhinLevel(PzlBlock.BlockColor.Red));
		Assert.Equal(enough ? 20 : 0, Data.GetKyoukaPoint());
		Assert.Equal(enough ? cost : 0, (int)Data.GetRirekiCount(UserData.RirekiId.ShouhinKyoukaNiTsukattaNpSougaku));
		Assert.Equal(!enough, SE(33) > 0);	// the refusal sound
		// The label shows the current next-level cost followed by NP.
		Assert.Equal(Data.GetshouhinSetting(PzlBlock.BlockColor.Red).CostToNext + "NP", pzl.STManager.ShouhinGradeUpCostText[0].text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheUpgradeThatFillsTheGaugeRanksTheShopUpAndSavesIt()
	{
		Puzzle();
		Data.SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedAll);
		var st = pzl.STManager;
		long rankCost = sys.RankSettingListProp[0].GetData(1).CostToNext;
		// The NP covers five product upgrades at Red's cost, the first rank cost and 1000 extra.
		Data.AddNp(5 * Data.GetshouhinSetting(PzlBlock.BlockColor.Red).CostToNext + rankCost + 1000);
		st.UpdateParamDisp();
		st.GradeUpRed(); st.GradeUpBlue(); st.GradeUpYellow(); st.GradeUpGreen();
		// Four upgrades give 80 points, short of a full gauge, so the rank stays 1.
		Assert.Equal(1, Data.Rank);
		Assert.Equal(80, (int)st.RankGauge.value);

		// The fifth upgrade reaches 100. The rank becomes 2, the points reset to 0 and the rank
		// cost is taken, leaving the 1000 extra.
		st.GradeUpPurple();
		Assert.Equal(2, Data.Rank);
		Assert.Equal(2, Data.GetMaxRank());
		Assert.Equal(0, Data.GetKyoukaPoint());
		Assert.Equal(1000, (int)Data.Np);
		Assert.Equal(sys.RankSettingListProp[0].GetData(2).CostToNext, (long)st.RankUpCost.GetNumber());	// the NP the next rank needs
		// The savedata file is read back into a fresh UserData to show the rank-up was written to
		// disk.
		var saved = new ByteStorage();
		using (var fs = File.OpenRead(Path.Combine(FileIO.GamePersistentDataPath, "savedata"))) saved.Read(fs);
		var savedData = new UserData();
		savedData.LoadData(saved, true);
		Assert.Equal(2, savedData.Rank);

		// the menu's buttons wait for the rank-up effect
		var button = pzl.MWManager.ButtonList[0].GetComponent<Button>();
		Assert.False(button.interactable);
		// Entering the effect's opened state re-enables the menu buttons, and the input-blocking
		// menu window stays hidden.
		Object.FindObjectOfType<KyoukaEffect>().ThisAnime.EnterState("Kyouka_Opened");
		Assert.True(button.interactable);
		Assert.False(pzl.ForInputMenuWindow.gameObject.activeSelf);

		// the product whose upgrade ranked the shop up can be upgraded again at the new rank
		st.GradeUpPurple();
		Assert.Equal(3, Data.GetShouhinLevel(PzlBlock.BlockColor.Purple));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AtTheTopRankTheGaugeNoLongerFillsAndTheRankCostIsNotTaken()
	{
		Puzzle();
		Data.SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedAll);
		// Together with one upgrade's 20, these 80 points would fill the gauge. At RankMax no
		// rank-up happens, and the points and the rank cost are left alone.
		Data.AddKyoukaPoint(80);
		Data.RankUp(DefineValues.Status.RankMax - 1);
		int cost = Data.GetshouhinSetting(PzlBlock.BlockColor.Red).CostToNext;
		Data.AddNp(cost + 1000000);

		pzl.STManager.GradeUpRed();
		Assert.Equal(DefineValues.Status.RankMax, Data.Rank);
		Assert.Equal(80, Data.GetKyoukaPoint());
		// Only Red's cost is spent, so 1000000 remains.
		Assert.Equal(1000000, (int)Data.Np);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AProductAtTheTopLevelShowsMaxAndRefusesTheUpgrade()
	{
		Puzzle();
		Data.SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedAll);
		// Red is raised to ShouhinLevelMax and each step is counted, without spending NP.
		for (int i = 1; i < UserData.ShouhinLevelMax; i++)
		{
			Data.LevelUpShouhin(PzlBlock.BlockColor.Red);
			Data.AddKyoukaKaisuu((int)PzlBlock.BlockColor.Red);
		}
		Data.AddNp(1000000);
		pzl.STManager.UpdateParamDisp();
		Assert.Equal("MAX", pzl.STManager.ShouhinGradeUpCostText[0].text);

		// At the top level the upgrade is refused, so NP and points are untouched.
		pzl.STManager.GradeUpRed();
		Assert.Equal(1000000, (int)Data.Np);
		Assert.Equal(0, Data.GetKyoukaPoint());
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>The pause menu opened during the day, the first-skill tips already seen, the first skill owned.</summary>
	PauseMenuManager Menu()
	{
		Puzzle();
		Data.SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedAll);
		Data.SetTipsChecked(UserData.TipsId.FirstSkill, true);
		Data.AddKakinShikakuLevel(UserData.ShikakuId.YobikomiJouzuShi);
		// The block manager's state is set without enabling it, so the pause menu acts as during a
		// day.
		pzl.PBManager.SetState(PzlBlocksManager.State.Update);	// the day is being played
		pzl.PMManager.OpenPauseMenu();
		Host.RunFrames(2);
		return pzl.PMManager;
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ASkillWithStockIsUsedOnceAndWithoutStockNothingHappens(bool stock)
	{
		var pm = Menu();
		// Recovering fills the stock to three; without it the stock is zero.
		if (stock) Data.RecoverSkillStock(UserData.SkillId.Yobikomijouzu);
		Host.RunFrames(1);
		Assert.Equal(stock ? "3" : "0", pm.StockTextArray[0].text);

		// With stock, one is spent, the active flag and the use count are set and the in-use mark
		// shows. With no stock, nothing changes.
		pm.StartSkill_Senden();
		Host.RunFrames(1);
		Assert.Equal(stock ? 2 : 0, Data.GetSkillStock(UserData.SkillId.Yobikomijouzu));
		Assert.Equal(stock, Data.GetActiveSkillFlagList(UserData.SkillId.Yobikomijouzu));
		Assert.Equal(stock ? 1 : 0, (int)Data.GetRirekiCount(UserData.RirekiId.YobikomijouzunoShiyoukaisuu));
		Assert.Equal(stock, pm.Shiyouchu[0].activeSelf);
		Assert.Equal(stock ? "2" : "0", pm.StockTextArray[0].text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AUsedStockComesBackAsTimePasses()
	{
		var pm = Menu();
		Data.RecoverSkillStock(UserData.SkillId.Yobikomijouzu);
		sys.SkillSettingListProp.GetData(0).RecoverSeconds = 0.5m;	// a short recovery for the test
		pm.StartSkill_Senden();
		Host.Pace = true;
		Host.RunFrames(2);
		Assert.Equal(2, Data.GetSkillStock(UserData.SkillId.Yobikomijouzu));
		// Up to 60 frames are allowed for the shortened recovery to bring the stock back from 2 to
		// 3.
		Assert.True(Host.RunUntil(() => Data.GetSkillStock(UserData.SkillId.Yobikomijouzu) == 3, 60));
		Host.RunFrames(1);
		Assert.Equal("3", pm.StockTextArray[0].text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AVolumeTapInTheSettingsWindowReachesTheSaveDataAndTheAudioMaster()
	{
		var pm = Menu();
		// The menu's back-key handler is kept so the test can check it is restored when the window
		// closes.
		var closeMenu = SystemScene.OnPressedBackKey;
		pm.OnTouchedSetteiButton();
		var win = Object.FindObjectOfType<SettingWindowComponent>();
		// The window must be parented to the puzzle's front UI canvas.
		Assert.Same(pzl.UICanvasTemae.transform, win.transform.parent);

		win.OnRangeTapped(new PointerEventData(null) { pressPosition = new Vector2(100, 20) });	// music, the fourth step
		// Step index 3 maps to the full BGM volume of 1.
		Assert.Equal(3, Data.BgmVolumePos);
		Assert.Equal(1f, SystemScene.Aamc.GetBGMVolume());
		// Clicking the sound-effect switch turns effects off, both in the save and in the audio
		// master.
		win.SEOOS.OnPointerClick(null);
		Assert.False(Data.SeOnFlg);
		Assert.Equal(0f, SystemScene.Aamc.GetSEVolume());

		// the back key closes the window and gives the close button and the back key back to the menu
		Host.PressKey(KeyCode.Escape);
		Host.RunFrames(1);
		// The animator's states are entered directly to end the exit animation without waiting for
		// it.
		win.ThisAnime.EnterState("WindowMoveExit");
		win.ThisAnime.EnterState("Closed");
		Host.RunFrames(1);
		Assert.True(win == null);
		Assert.Same(closeMenu, SystemScene.OnPressedBackKey);
		Assert.Same(closeMenu, sys.CommonBar.OnTojiru);
		Assert.Empty(Host.Exceptions);
	}
}
