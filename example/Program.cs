// The start: does the engine's part (the data folder, the system scene, the prefabs its first
// steps load) and runs frames until the title is up or the player quits.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-example");
		SystemSceneBuilder.Device(data);
		SystemSceneBuilder.RegisterPrefabs();
		SystemSceneBuilder.RegisterTitle();
		var sys = SystemSceneBuilder.Build();
		Host.Pace = true;

		int frame = 0;
		for (; frame < 600 && !Host.Quit; frame++)
		{
			Host.Frame();
			if (sys.CurrentScene != null && !sys.FadeMng.Fading && frame > 2 && sys.CurrentSceneName.StartsWith("TitleScene")) break;
		}
		Console.WriteLine("Tables loaded: " + (sys.SystemMessageSettingListProp != null && sys.JobSettingListProp != null && sys.RankSettingListProp != null ? "yes" : "no")
			+ $" (jobs {sys.JobSettingListProp?.Data.Count}, system messages {sys.SystemMessageSettingListProp?.Data.Count})");
		Console.WriteLine("Save file: " + Path.Combine(FileIO.GamePersistentDataPath, "savedata") + (File.Exists(Path.Combine(FileIO.GamePersistentDataPath, "savedata")) ? " (written)" : " (not yet written)"));
		Console.WriteLine("Scene up after " + frame + " frames: " + (sys.CurrentSceneName ?? "(none)"));
		Console.WriteLine(Host.Quit ? "The genuine check found no genuine install: the player quit." : "The player is running.");
		foreach (var e in Host.Exceptions) Console.WriteLine("Script exception: " + e);
	}
}
