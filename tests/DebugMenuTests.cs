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
		sys.ChangeScene("PuzzleScene");
		Assert.True(Host.RunUntil(() => sys.CurrentSceneName == "PuzzleScene_jp", 300));
		var menu = sys.CurrentScene.GetComponentInChildren<DebugMenuManager>(true);
		Assert.True(Host.RunUntil(() => menu.JobDrop.options.Count > 0, 10));
		return menu;
	}

	[Fact]
	public void AddingNpAndSettingTheRankWriteTheUserData()
	{
		var menu = Menu();
		menu.AddNP();
		Assert.Equal(9999999999, Data.Np);
		menu.RankInput.text = DefineValues.Status.RankMax.ToString();
		menu.SetRank();
		Assert.Equal(DefineValues.Status.RankMax, Data.Rank);
		Assert.Equal(DefineValues.Status.RankMax, Data.GetMaxRank());
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(DefineValues.Status.RankMax + 1)]
	public void ARankOutsideOneToRankMaxIsIgnored(int rank)
	{
		var menu = Menu();
		menu.RankInput.text = rank.ToString();
		menu.SetRank();
		Assert.Equal(1, Data.Rank);
		Assert.Equal(1, Data.GetMaxRank());
	}

	[Fact]
	public void TheShikakuDisplayShowsTheSelectedRow()
	{
		var menu = Menu();
		menu.ShikakuLvDrop.options = Enumerable.Range(0, DefineValues.Status.ShikakuLevelMax + 1).Select(i => new Dropdown.OptionData { text = "Lv" + i }).ToList();
		menu.ShikakuOnOffDrop.options = new[] { "ON", "OFF" }.Select(t => new Dropdown.OptionData { text = t }).ToList();
		menu.ShikakuDrop.value = 1;
		menu.ShikakuLvDrop.value = 3;
		menu.ApplyShikaku();
		Assert.Equal(3, Data.GetShikakuLevel(1));
		Assert.True(Data.GetIsShikakuActive(1));

		menu.ShikakuLvDrop.value = 0;
		menu.ShikakuOnOffDrop.value = 1;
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
		Assert.True(File.Exists(files + "/savedata"));

		menu.ResetSaveData();
		Assert.Equal(0, Data.Np);
		Assert.Equal(0, Data.GetDorayakiNum());
		Assert.Equal(UserData.JobId.PanYa, Data.GetJob());
		Assert.Equal(UserData.TutorialFlagForSave.Default, Data.GetTutorialFlagForSave());
		Assert.False(File.Exists(files + "/savedata"));
		Assert.False(File.Exists(files + "/savedata_prev"));
	}
}
