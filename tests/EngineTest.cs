using System.IO;
using UnityEngine;

/// <summary>Each test starts from a fresh engine state (the engine's state is static) and its own data folder.</summary>
public abstract class EngineTest
{
	protected readonly string DataFolder;

	protected EngineTest()
	{
		Host.Reset();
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
