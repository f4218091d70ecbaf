/*
 * Tests that open the qualification screen from the night menu and drive getting, raising and
 * toggling qualifications, checking dorayaki, levels and what the screens show. The constructor
 * boots a system for every test and marks the first-qualification tip as checked. Open builds the
 * screen, its right window, the view popup and the get screen as prefabs before tapping the menu
 * button. A get runs from the screen's get button through a yes dialog into the get screen. That
 * step destroys the first screen, and the menu's lower bar returns once the get screen closes.
 */
using System.Collections.Generic;
using Game.HanyouScene;
using Game.ShikakuScene;
using Game.ShikakuScene.ShikakuGetAndShoukyuu;
using Game.ShikakuScene.ShikakuView;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ShikakuTests : EngineTest
{
	SystemScene sys;
	UserData ud;
	PuzzleScene pzl;

	public ShikakuTests()
	{
		sys = Boot();
		ud = AppHelper.GetUserData();
		ud.SetTipsChecked(UserData.TipsId.FirstShikaku, true);
	}

	/// <summary>The qualification screen as the night menu opens it, with the prefabs it and the get screen load.</summary>
	ShikakuScene Open()
	{
		pzl = Night(sys);
		// Unlocking is required for the menu button to open the screen. Without it the button
		// refuses, as BeforeTheFirstJobChangeTheQualificationsButtonRefuses shows.
		ud.SetUnlockedShikaku();
		Proto.Parts.Add(typeof(ShikakuWindow));
		var s = Proto.Prefab<ShikakuScene>("GameScene/ShikakuScene_jp");
		s.transform.localScale = new Vector3(0.5f, 0.5f, 1f);	// its canvas, scaled to the screen
		s.ButtonList = Proto.Many<Image>(s, "button", 1);
		s.RaycastTargetList = Proto.Many<Image>(s, "raycast", 1);
		var w = s.RightWindow;
		w.currentKoumokus = new List<ShikakuShojiKoumoku>();
		w.LabelBasePrefab = Proto.Prefab<ShikakuWindowLabel>("Test/Label");
		var row = Proto.Prefab<ShikakuShojiKoumoku>("Test/Koumoku");
		row.gameObject.AddComponent<Image>();
		row.Stars = Proto.Many<Image>(row, "star", 5);
		// Row prefab for the right window, with an Image and five star images.
		w.ShojiKoumokuPrefab = row;

		var view = Proto.Prefab<ShikakuViewRoot>("Prefabs/ShikakuView/ShikakuView_jp");
		view.Stars = Proto.Many<Image>(view, "star", 5);

		var get = Proto.Prefab<ShikakuGetAndShoukyuuScene>("GameScene/ShikakuGetAndShoukyuuScene_jp");
		var cell = Proto.Prefab<JobCellComponent>("Test/Cell");
		cell.Stars = Proto.Many<Image>(cell, "star", 5);
		get.CellPrefab = cell.gameObject;
		var eff = Proto.Prefab<ShikakuGetAndShoukyuuEffect>("Test/Effect");
		eff.Stars = Proto.Many<Image>(eff, "star", 5);
		eff.GetShikakuPrefab = Proto.Prefab<Script_SpriteStudio_Root>("Test/GetAnime").gameObject;
		eff.ShoukyuuPrefab = Proto.Prefab<Script_SpriteStudio_Root>("Test/ShoukyuuAnime").gameObject;
		get.EffectPrefab = eff.gameObject;

		pzl.MWManager.OnTouchedShikakuButton();
		// s now refers to the opened instance rather than the prefab.
		s = Opened<ShikakuScene>();
		s.Aitsu.EnterState("InitializeAndWaitOpening"); // the controller's entry state
		Host.RunFrames(3);
		return s;
	}

	[Theory]
	[InlineData(0)]
	[InlineData(2)]
	public void GetWithEnoughDorayakiSpendsTheCostAndRaisesTheChosenOneLevel(int start)
	{
		const int id = 3;
		ud.SetShikakuLevel(id, start);
		// The cost is read after the level is set, with true. Adding cost + 7 means exactly 7
		// remain after paying.
		int cost = ud.GetDorayakiCost(true);
		ud.AddDorayaki(cost + 7);
		var screen = Open();

		screen.OnGetButtonTapped();
		var ask = Object.FindObjectOfType<SystemTextWindowComponent>();
		Assert.Contains(cost.ToString(), ask.Description.text);
		ask.HaiButton.bbp.OnButtonTapped();
		Host.RunFrames(3);
		// The yes answer destroys the qualification screen and opens the get screen carrying the
		// cost.
		Assert.True(screen == null);
		var get = Object.FindObjectOfType<ShikakuGetAndShoukyuuScene>();
		Assert.Equal(cost, get.CostDorayaki);

		// Ids below 72 are listed in order while none is at the maximum.
		var cell = get.ListViewContent.GetChild(id).GetComponent<JobCellComponent>();
		// A level above 0 shows the ShoukyuuButton, which is tapped in that case; otherwise the
		// GetButton is tapped. The effect's IsShoukyuu follows the same choice.
		Assert.Equal(start > 0, cell.ShoukyuuButton.gameObject.activeSelf);
		(start > 0 ? cell.ShoukyuuButton : cell.GetButton).bbp.OnButtonTapped();
		Assert.Equal(start > 0, Object.FindObjectOfType<ShikakuGetAndShoukyuuEffect>().IsShoukyuu);

		Assert.Equal(7, ud.GetDorayakiNum());
		Assert.Equal(start + 1, ud.GetShikakuLevel(id));
		// Allows up to 600 frames for the effect to finish and the get screen to be destroyed.
		Assert.True(Host.RunUntil(() => get == null, 600));
		Assert.Empty(Host.Exceptions);
		Assert.True(pzl.MWManager.Down.gameObject.activeSelf);
	}

	[Fact]
	public void GetWithTooLittleDorayakiSpendsNothing()
	{
		int cost = ud.GetDorayakiCost(true);
		ud.AddDorayaki(cost - 1);
		var screen = Open();

		screen.OnGetButtonTapped();
		var ok = Object.FindObjectOfType<SystemTextWindowComponent>();
		// The dialog must show system message 41.
		Assert.Equal(sys.SystemMessageSettingListProp.GetData(41).Text, ok.Description.text);
		ok.OKButton.bbp.OnButtonTapped();
		Host.RunFrames(3);

		Assert.Equal(cost - 1, ud.GetDorayakiNum());
		Assert.Null(Object.FindObjectOfType<ShikakuGetAndShoukyuuScene>());
		// The screen's first button is enabled again after the dialog closes.
		Assert.True(screen.ButtonList[0].enabled);

		Host.PressKey(KeyCode.Escape);
		Assert.True(Host.RunUntil(() => screen == null && pzl.MWManager.Down.gameObject.activeSelf, 30));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BeforeTheFirstJobChangeTheQualificationsButtonRefuses()
	{
		pzl = Night(sys);
		int refused = SE(33);
		pzl.MWManager.OnTouchedShikakuButton();
		// Fifteen frames pass without the screen opening, and the menu's lower bar stays up.
		Host.RunFrames(15);
		Assert.Equal(refused + 1, SE(33));
		Assert.True(pzl.MWManager.Down.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(0, 1, true)]
	[InlineData(DefineValues.Status.ShikakuLevelMax, DefineValues.Status.ShikakuLevelMax, false)]
	public void RaisingGoesOneLevelUpToTheMaximum(int start, int expected, bool active)
	{
		// From 0, one raise gives 1 and switches the qualification on. At the maximum, the level
		// stays at the maximum and the qualification is not switched on.
		ud.SetShikakuLevel(7, start);
		ud.AddKakinShikakuLevel((UserData.ShikakuId)7);
		Assert.Equal(expected, ud.GetShikakuLevel(7));
		Assert.Equal(active, ud.GetIsShikakuActive(7));
	}

	[Fact]
	public void WithEveryQualificationAtTheMaximumThereIsNoGetButton()
	{
		// Every qualification is set to the maximum, so the screen shows message 10 and no get
		// button.
		for (int i = 0; i < UserData.ShikakuNum; i++) ud.SetShikakuLevel(i, DefineValues.Status.ShikakuLevelMax);
		var screen = Open();
		Assert.False(screen.ShikakuGetButton.gameObject.activeSelf);
		Assert.Equal(sys.SystemMessageSettingListProp.GetData(10).Text, screen.ModokiSerifText.text);
	}

	[Fact]
	public void TogglingARowSwitchesTheQualificationAndItsRate()
	{
		const int red = 2;
		// Index 2 at level 1 and active: its rate row shows ×1.05 while on and ×1.0 while off.
		ud.SetShikakuLevel(red, 1);
		ud.SetShikakuActive((UserData.ShikakuId)red, true);
		var screen = Open();
		var row = screen.RightWindow.currentKoumokus[0];
		var redRate = screen.RightWindow.cacheSeisanKoumoku[1].RightText;
		Assert.Equal("×1.05", redRate.text);

		row.SwitchOnOff();
		Assert.False(ud.GetIsShikakuActive(red));
		Assert.Equal("×1.0", redRate.text);
		row.SwitchOnOff();
		Assert.True(ud.GetIsShikakuActive(red));
	}

	[Fact]
	public void UnderAScaledCanvasEveryListRowKeepsItsOwnScale()
	{
		var screen = Open();
		// Every child of the list root, including the divider, must keep scale one even though the
		// canvas is scaled to 0.5.
		var rows = screen.RightWindow.Target.transform;
		Assert.NotNull(rows.Find("HasenObject(Clone)"));	// the divider after the rate labels
		foreach (Transform row in rows) Assert.Equal(Vector3.one, row.localScale);
	}

	[Fact]
	public void RowTapOpensThePopupWhichTakesTheBackKeyAndGivesItBack()
	{
		ud.SetShikakuLevel(4, 3);
		var screen = Open();
		// Keeps the screen's back handler so it can be compared after the popup closes.
		var screenBack = SystemScene.OnPressedBackKey;

		// Tapping the first row, here qualification 4 at level 3, opens the view with 3 stars and
		// installs the view's own back handler.
		screen.RightWindow.currentKoumokus[0].OnPointerClick(new PointerEventData(null));
		var view = Object.FindObjectOfType<ShikakuViewRoot>();
		Assert.Equal((UserData.ShikakuId)4, view.TargetShikaku);
		Assert.Equal(3, view.StarNum);
		Assert.NotEqual(screenBack, SystemScene.OnPressedBackKey);

		// Escape closes only the popup. The screen's handler comes back and the screen remains.
		Host.PressKey(KeyCode.Escape);
		Assert.True(Host.RunUntil(() => view == null, 10));
		Assert.Equal(screenBack, SystemScene.OnPressedBackKey);
		Assert.True(screen != null);
		Assert.Empty(Host.Exceptions);
	}
}
