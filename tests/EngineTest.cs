using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Each test starts from a fresh engine state (the engine's state is static) and its own data folder.</summary>
public abstract class EngineTest
{
	protected readonly string DataFolder;

	protected EngineTest()
	{
		Host.Reset();
		// A fresh process: the game's static state as at launch.
		Array.Clear(SystemScene.pauseFlg, 0, SystemScene.pauseFlg.Length);
		SystemScene.OnPressedBackKey = () => { };
		((System.Collections.Generic.Stack<System.Action>)typeof(SystemScene).GetField("_onPressedBackKeyStack", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
		DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		SystemSceneBuilder.Device(DataFolder);
	}

	/// <summary>The system scene with its tables loaded, as the start leaves it before the first scene.</summary>
	protected SystemScene Boot()
	{
		SystemSceneBuilder.RegisterPrefabs();
		SystemSceneBuilder.RegisterTitle();
		var sys = SystemSceneBuilder.Build();
		Host.Frame();
		return sys;
	}

	/// <summary>The puzzle scene at night, its menus only (its Start, which begins a day, stays off): the menu window in,
	/// with the status panel it redraws, and the pause menu.</summary>
	protected static PuzzleScene Night(SystemScene sys)
	{
		var p = Proto.Scene<PuzzleScene>("PuzzleScene_jp(Clone)");
		p.enabled = false;
		p.SysScene = sys;
		var mw = p.MWManager = Proto.Child<MenuWindowManager>(p, "MWManager");
		mw.PzlScene = p;
		mw.ButtonList = new[] { Proto.Child<ImgButton>(mw, "button") };
		mw.LockImageList = Proto.Many<Image>(mw, "lock", 5);
		mw.UresujiMarkList = Proto.Many<GameObject>(mw, "uresuji", 5);
		mw.Blinkers = Proto.Many<Game.Parts.BlinkButton.BlinkerAnimeController>(mw, "blinker", Enum.GetValues(typeof(StatusManager.BlinkerId)).Length);
		foreach (var b in mw.Blinkers) Proto.Fill(b, 1);
		var st = p.STManager = Proto.Child<StatusManager>(p, "Status");
		st.PzlScene = p;
		st.Rank.DigitImgArray = Proto.Many<Image>(st.Rank, "digit", 3);
		st.ShouhinGradeUpCostText = Proto.Many<Text>(st, "cost", 5);
		st.ShouhinKihonKosuuText = Proto.Many<Text>(st, "kihon", 5);
		st.NextSeisansuuText = Proto.Many<Text>(st, "next", 5);
		p.GOManager = Proto.Child<GuestOrderManager>(p, "GOManager");
		p.PBManager = Proto.Child<PzlBlocksManager>(p, "Board");
		var pm = p.PMManager = Proto.Child<PauseMenuManager>(p, "PMManager");
		p.GOManager.enabled = p.PBManager.enabled = pm.enabled = false;
		pm.ButtonList = new[] { Proto.Child<ImgButton>(pm, "button") };
		pm.SysScene = sys;
		pm.PzlScene = p;
		p.gameObject.SetActive(true);
		Host.Pace = true;	// the menus slide by the wall clock
		Host.Frame();
		mw.MenuWindowIn();
		Host.RunFrames(15);
		return p;
	}

	/// <summary>The screen a menu's handler opened, once it is up.</summary>
	protected static T Opened<T>() where T : UnityEngine.Object
	{
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() != null, 100));
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>How many times the sound effect has played.</summary>
	protected static int SE(int id) => GameObject.Find("AudioSE" + id).GetComponent<AudioSource>().PlayedClips.Count;
}
