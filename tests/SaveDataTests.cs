/*
 * Tests that save through GameDataInstance and then call Restart, which resets the host and loads
 * again from the same data folder, so only what reached disk survives. They cover a round trip of
 * player values, play time counted once per session, and falling back from a damaged save to
 * savedata_prev and then to new-player data.
 */
using System.IO;
using System.Numerics;
using UnityEngine;
using Xunit;

public class SaveDataTests : EngineTest
{
	static string SaveFile(string name) => Path.Combine(FileIO.GamePersistentDataPath, name);

	// The device's next start: a fresh engine over the same data folder.
	GameDataInstance Restart()
	{
		// The running engine is dropped, and the device and prefabs are set up again before
		// TryLoad reads the files.
		Host.Reset();
		SystemSceneBuilder.Device(DataFolder);
		SystemSceneBuilder.RegisterPrefabs();
		return GameDataInstance.TryLoad();
	}

	[Fact]
	public void SavedPlayerIsReadBackWithTheSameValues()
	{
		Boot();
		var gdi = GameDataInstance.TryLoad();
		var ud = gdi.CurrentData;
		ud.AddNp(new BigInteger(123456789));
		ud.AddDorayaki(7);
		ud.SetLocaliseId(UserData.LocalizeId.Cn);
		ud.SetCloudUserID("user-1");
		gdi.SaveInstanceData();
		byte[] saved = gdi.GetRawUserData();

		var again = Restart();
		// The reloaded raw bytes must equal the saved ones byte for byte.
		Assert.Equal(saved, again.GetRawUserData());
		Assert.Equal(new BigInteger(123456789), again.CurrentData.Np);
		Assert.Equal(UserData.LocalizeId.Cn, again.CurrentData.GetLocalizeId());
	}

	[Fact]
	public void EverySessionsPlayTimeReachesTheTotalOnce()
	{
		Boot();
		Host.RunFrames(5, 1f);	// five seconds of play, the résumé not opened
		Host.Pause(true);	// to the background: the game saves
		// Five one-second frames give "0:00:05".
		Assert.Equal("0:00:05", Restart().CurrentData.GetPlaySecondsSumString());

		var sys = Boot();
		Host.RunFrames(2, 1f);
		// The second session's 2 seconds are added here, and the pause save must not add them
		// again: 5 + 2 gives "0:00:07".
		sys.AddPlaySecondsSum();	// the résumé adds this session's seconds, then the game saves at once
		Host.Pause(true);
		Assert.Equal("0:00:07", Restart().CurrentData.GetPlaySecondsSumString());
	}

	[Fact]
	public void ACorruptSaveFallsBackToThePreviousOneThenToANewPlayer()
	{
		Boot();
		var gdi = GameDataInstance.TryLoad();
		gdi.CurrentData.AddDorayaki(5);
		gdi.SaveInstanceData();
		int first = gdi.CurrentData.GetDorayakiNum();
		gdi.CurrentData.AddDorayaki(5);
		gdi.SaveInstanceData();
		Host.Reset();

		var bytes = File.ReadAllBytes(SaveFile("savedata"));
		// Flipping the last byte damages the newest file, so the load must fall back to the
		// earlier save, which holds the first value.
		bytes[bytes.Length - 1] ^= 0xFF;
		File.WriteAllBytes(SaveFile("savedata"), bytes);
		Assert.Equal(first, Restart().CurrentData.GetDorayakiNum());

		Host.Reset();
		// Both files are unreadable, so the load must give the values of a freshly initialised
		// UserData.
		File.WriteAllBytes(SaveFile("savedata"), new byte[] { 1, 2, 3 });
		File.WriteAllBytes(SaveFile("savedata_prev"), new byte[] { 4, 5 });
		var fresh = new UserData();
		fresh.InitData();
		Assert.Equal(fresh.GetDorayakiNum(), Restart().CurrentData.GetDorayakiNum());
		// A second TryLoad after the fallback must still give the new player's Np.
		Assert.Equal(fresh.Np, GameDataInstance.TryLoad().CurrentData.Np);
	}
}
