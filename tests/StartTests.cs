/*
 * Boots the system scene through the shared test base and checks the start-up path. The tables
 * load, the title fades in and the save file is written. The system Yes/No text and image dialogs
 * answer once, ignore taps while they open or close, and give the back key back when they close.
 * Every test begins with Boot and then runs frames through Host, so fades and dialog animations
 * can move on before the asserts.
 */
using System;
using Game.HanyouScene;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
	[Fact]
	public void BootLoadsTheTablesAndFadesTheTitleIn()
	{
		var sys = Boot();
		Assert.NotNull(sys.SystemMessageSettingListProp);
		Assert.Equal(25, sys.RankSettingListProp.Length);
		// This waits up to 200 frames, until the title is the current scene and its fade has
		// ended.
		Assert.True(Host.RunUntil(() => sys.CurrentScene != null && sys.CurrentSceneName == "TitleScene_jp" && !sys.FadeMng.Fading, 200));
		Assert.NotNull(sys.CurrentScene.GetComponent<TitleScene>());
		Assert.True(Host.Quit);
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(FileIO.GamePersistentDataPath, "savedata")));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void YesNoDialogCallsItsButtonAndRestoresTheBackKey(bool yes)
	{
		var sys = Boot();
		int before = 0, yesCount = 0, noCount = 0;
		// This counting handler is installed before the dialog takes over the back key. Calling it
		// at the end shows the dialog put it back.
		SystemScene.OnPressedBackKey = () => before++;
		var w = sys.CreateTextWindowYesNo(98, () => yesCount++, () => noCount++);
		Assert.Equal(sys.SystemMessageSettingListProp.GetData(98).Text, w.Description.text);
		(yes ? w.HaiButton : w.IieButton).bbp.OnButtonTapped();
		// Three frames let the close finish and the window destroy itself. Unity's == then makes
		// the destroyed component compare equal to null.
		Host.RunFrames(3);
		Assert.Equal(yes ? 1 : 0, yesCount);
		Assert.Equal(yes ? 0 : 1, noCount);
		Assert.True(w == null);
		SystemScene.OnPressedBackKey();
		Assert.Equal(1, before);
	}

	[Fact]
	public void ATapWhileADialogOpensOrClosesIsNoAnswer()
	{
		var sys = Boot();
		int yesCount = 0, noCount = 0;
		var w = sys.CreateTextWindowYesNo(98, () => yesCount++, () => noCount++);
		// Restarting the open puts the window back into its opening state, so the first tap lands
		// while it opens.
		w.StartOpen(null);
		w.HaiButton.bbp.OnButtonTapped();	// while it opens
		Host.RunFrames(2);
		// After two frames the Hai tap is accepted and starts the close. The Iie tap right after
		// it must be ignored.
		w.HaiButton.bbp.OnButtonTapped();
		w.IieButton.bbp.OnButtonTapped();	// while it closes
		// Sprite is built through its non-public constructor and registered under the path the
		// image window loads its picture from.
		var art = (Sprite)Activator.CreateInstance(typeof(Sprite), true);
		art.name = "mainImage";
		Host.RegisterPrefab("Images/WindowImages/tips_01_jp/mainImage", art);
		sys.CreateImageWindowYesNo(1, 98, () => yesCount++, () => noCount++);
		var iw = UnityEngine.Object.FindObjectOfType<SystemImageWindowComponent>();
		iw.HaiButton.bbp.OnButtonTapped();
		iw.IieButton.bbp.OnButtonTapped();	// while it closes
		Host.RunFrames(3);
		// Sound 31 counts the two accepted Yes taps. Sound 32 never plays, because each No tap
		// came while a window was closing.
		Assert.Equal(2, SE(31));
		Assert.Equal(0, SE(32));
		Assert.Equal(2, yesCount);
		Assert.Equal(0, noCount);
	}

	[Fact]
	public void BackKeyAnswersNoAndRestoresTheBackKey()
	{
		var sys = Boot();
		int before = 0, yesCount = 0, noCount = 0;
		SystemScene.OnPressedBackKey = () => before++;
		sys.CreateTextWindowYesNo(98, () => yesCount++, () => noCount++);
		Host.PressKey(KeyCode.Escape);
		Host.RunFrames(3);
		Assert.Equal(0, yesCount);
		Assert.Equal(1, noCount);
		SystemScene.OnPressedBackKey();
		Assert.Equal(1, before);
	}
}
