/*
 * Checks the puzzle scene's debug menu by calling its button handlers directly, then reading the
 * user data, the board, the drawn overlay and the save files. Menu brings the game from the title
 * into a shop day and waits until the menu's drop-downs are filled before returning it. The
 * overlay test needs only the booted system scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The debug menu of the puzzle scene, through the handlers its buttons call.</summary>
public class DebugMenuTests : EngineTest
{
	static UserData Data => AppHelper.GetUserData();

	/// <summary>A shop day up (the PuzzleScene prefab of ShopDayTests), and its debug menu started.</summary>
	DebugMenuManager Menu()
	{
		var sys = Boot();
		ShopDayTests.BuildPuzzlePrefab();
		Assert.True(Host.RunUntil(() => sys.CurrentSceneName == "TitleScene_jp" && !sys.FadeMng.Poly.gameObject.activeSelf, 300));
		Data.SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedAll);
		Data.SetTipsChecked(UserData.TipsId.SkillIriguchi, true);
		// Changes scene directly instead of through the title's button.
		sys.ChangeScene("PuzzleScene");
		Assert.True(Host.RunUntil(() => sys.CurrentSceneName == "PuzzleScene_jp", 300));
		var menu = sys.CurrentScene.GetComponentInChildren<DebugMenuManager>(true);
		// A filled JobDrop shows that the menu has finished setting up.
		Assert.True(Host.RunUntil(() => menu.JobDrop.options.Count > 0, 10));
		return menu;
	}

	/// <summary>The debug button opens the menu (the game paused), its entries write the user data, the back key closes it and goes back to the puzzle's.</summary>
	[Fact]
	public void TheMenuOpensItsEntriesWorkAndTheBackKeyClosesIt()
	{
		var menu = Menu();
		menu.OpenDebugMenu();
		Assert.True(menu.Panel.activeSelf);
		// Opening the menu pauses the game.
		Assert.True(SystemScene.GetIsPause(SystemScene.PauseFlgId.Game));
		menu.AddNP();
		Assert.Equal(9999999999, Data.Np);
		menu.RankInput.text = DefineValues.Status.RankMax.ToString();
		menu.SetRank();
		Assert.Equal(DefineValues.Status.RankMax, Data.Rank);
		// Setting the rank also raises the highest rank reached.
		Assert.Equal(DefineValues.Status.RankMax, Data.GetMaxRank());

		Host.PressKey(KeyCode.Escape);
		// The first back key closes the menu and lifts the pause that opening it set.
		Assert.True(Host.RunUntil(() => !menu.Panel.activeSelf, 60));
		Assert.False(SystemScene.GetIsPause(SystemScene.PauseFlgId.Game));
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.True(SystemScene.GetIsPause(SystemScene.PauseFlgId.Game));	// the puzzle's back key asks to leave the day
		Assert.False(menu.Panel.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheThreeKindsSwitchMakesTheBoardDealThreeNormalPatterns()
	{
		var menu = Menu();
		menu.DebugBlockKindCut();
		var board = menu.PzlScene.PBManager;
		for (int y = 0; y < 7; y++) board.Seriagari();	// every cell dealt anew, a cardboard a row
		// This check relies on the enum's order: any pattern declared up to Normal3 passes, and
		// cardboard is the only other pattern allowed.
		Assert.All(board.Blocks.Cast<PzlBlock>(), b => Assert.True(b.Pattern <= PzlBlock.BlockPattern.Normal3 || b.Pattern == PzlBlock.BlockPattern.CardBoard, b.Pattern.ToString()));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheOverlayDrawsItsStringsAndCounters()
	{
		var disp = Boot().DbgDisp;
		disp.AddDisplayCommonString("tag", "text");
		disp.AddDisplayCounter("touch");
		// Counting the same tag twice draws one line with the number 2.
		disp.AddDisplayCounter("touch");
		Host.Frame();
		Assert.Contains("tag : text", GUI.Drawn);
		Assert.Contains("touch : 2", GUI.Drawn);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(DefineValues.Status.RankMax + 1)]
	public void ARankOutsideOneToRankMaxIsIgnored(int rank)
	{
		var menu = Menu();
		menu.RankInput.text = rank.ToString();
		menu.SetRank();
		// Both out-of-range inputs leave the new player's rank and highest rank at 1.
		Assert.Equal(1, Data.Rank);
		Assert.Equal(1, Data.GetMaxRank());
	}

	[Fact]
	public void TheShikakuDisplayShowsTheSelectedRow()
	{
		var menu = Menu();
		// A Dropdown's value is ignored while it has no options, so the level and on/off lists are
		// filled first: levels 0..ShikakuLevelMax, then ON and OFF.
		menu.ShikakuLvDrop.options = Enumerable.Range(0, DefineValues.Status.ShikakuLevelMax + 1).Select(i => new Dropdown.OptionData { text = "Lv" + i }).ToList();
		menu.ShikakuOnOffDrop.options = new[] { "ON", "OFF" }.Select(t => new Dropdown.OptionData { text = t }).ToList();
		menu.ShikakuDrop.value = 1;
		menu.ShikakuLvDrop.value = 3;
		menu.ApplyShikaku();
		Assert.Equal(3, Data.GetShikakuLevel(1));
		Assert.True(Data.GetIsShikakuActive(1));

		menu.ShikakuLvDrop.value = 0;
		menu.ShikakuOnOffDrop.value = 1;
		// UpdateShikakuDisp reads row 1 back from the data and overwrites the values just set:
		// level 3, and ON at index 0.
		menu.UpdateShikakuDisp();
		Assert.Equal(3, menu.ShikakuLvDrop.value);
		Assert.Equal(0, menu.ShikakuOnOffDrop.value);
	}

	[Fact]
	public void ResettingTheSaveDataStartsANewPlayer()
	{
		var menu = Menu();
		menu.AddNP();
		menu.AddDorayaki();
		Data.ChangeJob((UserData.JobId)1);
		string files = FileIO.GamePersistentDataPath;
		// The calls above have left a save file in the persistent data folder.
		Assert.True(File.Exists(files + "/savedata"));

		menu.ResetSaveData();
		Assert.Equal(0, Data.Np);
		Assert.Equal(0, Data.GetDorayakiNum());
		Assert.Equal(UserData.JobId.PanYa, Data.GetJob());
		Assert.Equal(UserData.TutorialFlagForSave.Default, Data.GetTutorialFlagForSave());
		// The reset deletes the save file and its previous copy.
		Assert.False(File.Exists(files + "/savedata"));
		Assert.False(File.Exists(files + "/savedata_prev"));
	}
}
