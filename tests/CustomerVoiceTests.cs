/*
 * Checks the customer-voice window, the present and the ad frame during a shop day, using the
 * handlers the game connects to them. Day starts from the title, so the puzzle scene comes up the
 * same way it does in play. Each test then touches, taps or presses the back key, runs frames and
 * checks the scene objects, the system scene's flags and the user data.
 */
using System.Linq;
using Game.CustomerVoice;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CustomerVoiceTests : EngineTest
{
	/// <summary>
	/// Set by Day; the tests read the system scene through this field after calling it.
	/// </summary>
	SystemScene sys;
	static UserData Data => AppHelper.GetUserData();

	/// <summary>A shop day past the tutorial, started from the title, up to the first customer's order, with the rectangle-ad window registered.</summary>
	PuzzleScene Day()
	{
		sys = Boot();
		ShopDayTests.BuildPuzzlePrefab();
		Proto.Parts.Add(typeof(FlexibleWindow));
		var ad = Proto.Prefab<RectangleAdsCanvas>("Prefabs/RectangleAd/RectangleAdCanvas_jp", "Prefabs/RectangleAd/RectangleAdCanvas_cn", "Prefabs/RectangleAd/RectangleAdCanvas_zn");
		ad.gameObject.AddComponent<Canvas>();
		// Four button sprites; the first test expects the OK button's face to be the third one.
		ad.TargetUIRoot.ButtonSprites = Proto.Many<Sprite>(ad.TargetUIRoot, "button", 4);
		Assert.True(Host.RunUntil(() => sys.CurrentSceneName == "TitleScene_jp" && !sys.FadeMng.Poly.gameObject.activeSelf, 300));
		Data.SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedAll);
		Data.SetTipsChecked(UserData.TipsId.SkillIriguchi, true);
		Data.SetRiyoukiyakuDouiFlgTrue();
		sys.CurrentScene.GetComponent<TitleScene>().ChangeSceneToPuzzle();
		Assert.True(Host.RunUntil(() => sys.CurrentSceneName == "PuzzleScene_jp", 300));
		var pz = sys.CurrentScene.GetComponent<PuzzleScene>();
		// The day is ready once the current guest reaches Update; the null check covers frames
		// before there is any current guest.
		Assert.True(Host.RunUntil(() => pz.GetCurrentGuestNameko()?.State == PuzzleScene.GuestState.Update, 300));
		return pz;
	}

	/// <summary>What the window's missing controller does: the open (or close) state is played and left.</summary>
	static void Play(FlexibleWindow w, string state)
	{
		// The frames before and after let the window's own frame code run around the two state
		// changes.
		Host.Frame();
		w.ThisAnime.EnterState(state);
		w.ThisAnime.EnterState("WaitClosing");
		Host.Frame();
	}

	/// <summary>
	/// All returns true for an empty ButtonList, so an empty menu counts as enabled.
	/// </summary>
	static bool MenuEnabled(PuzzleScene pz) => pz.MWManager.ButtonList.All(b => b.GetComponent<Button>().interactable);

	[Fact]
	public void TouchingTheCustomerShowsOneOfTheirLinesAndTheFirstTimeThePresent()
	{
		var pz = Day();
		pz.OkyakusamanoKoeObj.OnTouched();
		var w = Object.FindObjectOfType<FlexibleWindow>();
		// Both shown lines must come from the same entry in the message list; the test accepts any
		// entry.
		Assert.Contains(sys.NamekoMessageSettingListProp.Data, m => m.MessageLine1 == w.Line1.text && m.MessageLine2 == w.Line2.text);
		Assert.Same(w.ButtonSprites[2], w.OKButton.ButtonFace.sprite);
		// The first touch sets the present flag and clears the first-time flag, and the menu stays
		// disabled while the window is open.
		Assert.True(sys.PresentFlag);
		Assert.False(Data.FirstOkyakusamanoKoeFlag);
		Assert.False(MenuEnabled(pz));
		Play(w, "RootRectangleWindowOpen");
		Assert.True(pz.OkyakusamaNoKoeRectangleAdsConsumed);
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ClosingTheVoiceGivesTheBackKeyBack(bool byButton)
	{
		var pz = Day();
		// This is the back-key handler from before the window opened; closing the window must put
		// back this same delegate.
		var before = SystemScene.OnPressedBackKey;
		pz.OkyakusamanoKoeObj.OnTouched();
		var w = Object.FindObjectOfType<FlexibleWindow>();
		Play(w, "RootRectangleWindowOpen");
		if (byButton) w.OKButton.bbp.OnButtonTapped();
		else { Host.PressKey(KeyCode.Escape); Host.Frame(); }
		Assert.Contains("close", w.ThisAnime.Triggers);
		Play(w, "RootRectangleWindowClose");
		// A destroyed Unity object compares equal to null, so this checks that the window was
		// destroyed.
		Assert.True(w == null);
		Assert.False(pz.OkyakusamanoKoeObj.gameObject.activeSelf);
		Assert.True(MenuEnabled(pz));
		Assert.Same(before, SystemScene.OnPressedBackKey);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ThePresentBringsTheNextCustomerIn()
	{
		var pz = Day();
		Proto.Prefab<TextWindowManager>("Prefabs/TextWindow");
		var go = Proto.Child(pz, "Present");
		go.AddComponent<Script_SpriteStudio_Root>();
		var present = go.AddComponent<PresentManager>();
		present.PzlScene = pz;
		int guests = Data.GetStageUserData().GuestNum;
		var first = pz.GetCurrentGuestNameko();

		// Tapping the present adds one guest to the count and brings in a new current guest, which
		// has to walk in again.
		present.OnPointerDown(null);
		Assert.Equal(guests + 1, Data.GetStageUserData().GuestNum);
		Assert.NotSame(first, pz.GetCurrentGuestNameko());
		Assert.Equal(PuzzleScene.GuestState.WaitGuestIn, pz.GetCurrentGuestNameko().State);
		Assert.True(Host.RunUntil(() => !go.activeSelf, 100));
		Assert.Equal("プレゼントをもらった", Object.FindObjectOfType<TextWindowManager>().Message.text);
		Assert.True(Host.RunUntil(() => pz.GetCurrentGuestNameko().State == PuzzleScene.GuestState.Update, 100));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheAdFrameComesWithThePuzzleAndGoesWhenItReturnsToTheTitle()
	{
		Day();
		Assert.True(sys.Koukokuwaku.activeSelf);
		Host.PressKey(KeyCode.Escape);
		Host.RunFrames(2);
		// The back key in the puzzle opens the system dialog, and tapping Hai leaves for the
		// title. The ad frame is already off before the title becomes the current scene.
		Object.FindObjectOfType<Game.HanyouScene.SystemTextWindowComponent>().HaiButton.bbp.OnButtonTapped();
		Host.RunFrames(3);
		Assert.False(sys.Koukokuwaku.activeSelf);
		Assert.True(Host.RunUntil(() => sys.CurrentSceneName == "TitleScene_jp", 300));
	}
}
