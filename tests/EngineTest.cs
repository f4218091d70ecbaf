using System.IO;
using UnityEngine;

/// <summary>Each test starts from a fresh engine state (the engine's state is static) and its own data folder.</summary>
public abstract class EngineTest
{
	protected readonly string DataFolder;

	protected EngineTest()
	{
		Host.Reset();
		// A fresh process: the game's static state as at launch.
		System.Array.Clear(SystemScene.pauseFlg, 0, SystemScene.pauseFlg.Length);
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
}
