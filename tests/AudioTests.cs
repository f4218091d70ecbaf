/*
 * Tests the audio master by calling it the way the game does and then reading the AudioSource
 * children it plays through. Each test sets the volume positions in the user data, applies them
 * with SetVolumeFromUserData, plays sounds, runs frames and checks each source's volume and
 * isPlaying.
 */
using UnityEngine;
using Xunit;

/// <summary>The audio master of the system scene (SystemScene.Aamc) over its AudioSource children.</summary>
public class AudioTests : EngineTest
{
	AppAudioMasterComponent Audio()
	{
		Boot();
		return SystemScene.Aamc;
	}

	/// <summary>
	/// Finds a source by its child name under the master object; for example, BGM 5 plays on
	/// AudioBGM5.
	/// </summary>
	static AudioSource Source(string name) =>
		GameObject.Find(AppAudioMasterComponent.AppAudioMasterName).transform.Find(name).GetComponent<AudioSource>();

	[Theory]
	[InlineData(1, true, 0.5f)]
	[InlineData(2, false, 0f)]
	public void BgmPlaysAtTheUserDataVolume(int volumePos, bool bgmOn, float volume)
	{
		var audio = Audio();
		var ud = AppHelper.GetUserData();
		ud.BgmVolumePos = volumePos;
		ud.SeVolumePos = 0;
		ud.BgmOnFlg = bgmOn;
		audio.SetVolumeFromUserData(ud);
		audio.PlayBGM(5);
		audio.PlaySE(22);
		Host.Frame();
		var bgm = Source("AudioBGM5");
		Assert.True(bgm.isPlaying);
		// Position 1 with BGM on gives 0.5, and with BGM off the volume is 0. SE position 0 gives
		// SE 22 a volume of 0.25.
		Assert.Equal(volume, bgm.volume);
		Assert.Equal(0.25f, Source("AudioSE22").volume);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void JingleDucksTheBgmThenItComesBack(bool bgmStoppedMeanwhile)
	{
		var audio = Audio();
		var ud = AppHelper.GetUserData();
		ud.BgmVolumePos = 3;
		ud.BgmOnFlg = true;
		audio.SetVolumeFromUserData(ud);
		audio.PlayBGM(40);
		// Jingle 0 plays on AudioJNG1 and halves the BGM while it runs.
		audio.PlayJNGStopBgm(0);
		Host.Frame();
		var bgm = Source("AudioBGM40");
		Assert.True(Source("AudioJNG1").isPlaying);
		Assert.Equal(0.5f, bgm.volume);
		if (bgmStoppedMeanwhile) audio.StopBgmAll();
		Assert.True(Host.RunUntil(() => !Source("AudioJNG1").isPlaying, 100));
		if (bgmStoppedMeanwhile) audio.PlayBGM(40);
		else Assert.Equal(0.5f, bgm.volume);
		// After the jingle the BGM climbs back to 1 within 60 frames, even when it was stopped and
		// played again in the meantime.
		Assert.True(Host.RunUntil(() => bgm.volume == 1f, 60));
		Assert.True(bgm.isPlaying);
	}

	[Fact]
	public void SetVolBgmSetsThePlayingBgmAndLeavesNoneAlone()
	{
		var audio = Audio();
		var ud = AppHelper.GetUserData();
		// No BGM is playing yet, so this call must not fail.
		audio.SetVolBgm(ud, 0.3f);
		audio.PlayBGM(5);
		audio.SetVolBgm(ud, 0.3f);
		Assert.Equal(0.3f, Source("AudioBGM5").volume);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void FadeOutEndsInSilence(bool bgm)
	{
		var audio = Audio();
		var src = Source(bgm ? "AudioBGM3" : "AudioJNG3");
		// A one-minute clip keeps the source from ending on its own within the frames run here, so
		// only the fade can make it silent.
		src.clip = AudioClip.Create("long", 44100 * 60, 1, 44100, false);
		if (bgm) { audio.PlayBGM(3); audio.FadeOutBGM(2); }
		else { audio.PlayJNG(3); audio.FadeOutJNG(2); }
		Host.RunFrames(5);
		Assert.InRange(src.volume, 0.01f, 0.99f);
		Host.RunFrames(150);
		Assert.False(src.isPlaying && src.volume > 0);
	}

	[Fact]
	public void LoadedAddSePlaysAtTheSeVolume()
	{
		var audio = Audio();
		var ud = AppHelper.GetUserData();
		ud.SeVolumePos = 1;
		ud.SeOnFlg = true;
		audio.SetVolumeFromUserData(ud);
		var clip = AudioClip.Create("added", 44100, 1, 44100, false);
		audio.LoadAddSe(3, clip);
		audio.PlayAddSE(3);
		Host.Frame();
		var se = Source("AddSE03");
		Assert.Equal(new[] { clip }, se.PlayedClips);
		Assert.Equal(0.5f, se.volume);
	}
}
