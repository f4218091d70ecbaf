/*
 * Drives the title scene's buttons after boot and checks the results in the user data, the files
 * written and the dialogs shown. Title boots and uses Up to wait until the title is current and
 * its fade is over. Answer finds the open system text dialog, taps OK or Yes/No, and returns the
 * dialog's text. Backup and Restore chain the three dialogs of each cloud flow. Cloud saves are
 * written as files named by cloud user id in a folder under the test's data folder, so a local
 * save with another id is refused both ways.
 */
using System.IO;
using Game.HanyouScene;
using UnityEngine;
using UnityEngine.Purchasing;
using VALVIDORUnityNativeBridge.Scripts.CloudSave;
using Xunit;
using Key = CloudSaveMessages.MessageKey;

/// <summary>The title's jobs, from its handlers (tests begin behind the genuine check, which has quit the player).</summary>
public class TitleTests : EngineTest
{
	/// <summary>
	/// Title sets this field, and Up and Text read it, so Title must run first.
	/// </summary>
	SystemScene sys;

	TitleScene Title()
	{
		sys = Boot();
		return Up("TitleScene_jp").GetComponent<TitleScene>();
	}

	/// <summary>Runs frames until that scene is up and SystemScene takes scene changes again.</summary>
	GameObject Up(string scene)
	{
		Assert.True(Host.RunUntil(() => sys.CurrentSceneName == scene, 200));
		// Frames run before the fade check, so the check cannot pass before a fade has begun.
		Host.RunFrames(3);
		Assert.True(Host.RunUntil(() => !sys.FadeMng.Fading, 200));
		Host.Frame();
		return sys.CurrentScene;
	}

	/// <summary>
	/// This is read afresh on every access, so it follows InitData and language changes on the live
	/// save.
	/// </summary>
	static UserData Data => AppHelper.GetUserData();

	string Text(int id) => sys.SystemMessageSettingListProp.GetData(id).Text;

	/// <summary>Taps the open system dialog's OK (or Yes/No) and lets it close; returns its text.</summary>
	static string Answer(bool yes = true)
	{
		Host.RunFrames(2);
		var w = Object.FindObjectOfType<SystemTextWindowComponent>();
		string text = w.Description.text;
		(w.OKButton.gameObject.activeSelf ? w.OKButton : yes ? w.HaiButton : w.IieButton).bbp.OnButtonTapped();
		Host.RunFrames(3);
		return text;
	}

	/// <summary>The backup flow through its dialogs; returns the last message.</summary>
	string Backup(TitleScene title)
	{
		title.SakuseiButton.OnClicked();
		// The first dialog explains, the second is confirmed with Yes, and the third reports the
		// outcome, whose text is returned.
		Assert.Equal(Text((int)Key.Sakusei), Answer());
		Assert.Equal(Text((int)Key.Sakusei_Kakunin), Answer(true));
		return Answer();
	}

	string Restore(TitleScene title)
	{
		title.FukugenButton.OnClicked();
		Assert.Equal(Text((int)Key.Fukugen), Answer());
		Assert.Equal(Text((int)Key.Fukugen_Kakunin), Answer(true));
		return Answer();
	}

	[Theory]
	[InlineData(UserData.TutorialFlagForSave.Default, UserData.TutoState.PuzzleKuroya)]
	[InlineData(UserData.TutorialFlagForSave.FinishedAll, UserData.TutoState.None)]
	public void TermsThenStartSwitchesToThePuzzleInItsTutorialState(UserData.TutorialFlagForSave saved, UserData.TutoState state)
	{
		var title = Title();
		// The puzzle scene prefab is registered so that the switch has something to load.
		Host.NewPrefab("GameScene/PuzzleScene_jp");
		Data.SetTutorialFlagForSave(saved);
		title.ChangeSceneToPuzzle();
		// The terms come first. Each link button opens one URL, and consent stays unset until
		// Accept is clicked.
		Assert.Equal(Text(13), title.KiyakuUI.RiyouKiyakuContentsText.text);
		title.KiyakuUI.KiyakuButton.OnClicked();
		title.KiyakuUI.PPButton.OnClicked();
		Assert.Equal(2, Host.OpenedUrls.Count);
		Assert.False(Data.GetRiyoukiyakuDouiFlg());
		title.KiyakuUI.AcceptButton.OnClicked();
		Up("PuzzleScene_jp");
		Assert.True(Data.GetRiyoukiyakuDouiFlg());
		Assert.True(Data.GetIsTutoState(state));
		// The job is checked only for the default save, whose tutorial state is PuzzleKuroya.
		if (saved == UserData.TutorialFlagForSave.Default) Assert.Equal(UserData.JobId.Kuroya, Data.GetJob());
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "first_open_date")));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BackKeyAsksToQuitAlsoAfterTheLanguageWindowIsClosedAndTheQuitSaves()
	{
		var title = Title();
		Data.AddDorayaki(9);
		int dorayaki = Data.GetDorayakiNum();
		title.LangButton.OnClicked();
		// Closing the language window must leave the back key asking the quit question.
		title.LangSettingUI.YameruButton.OnClicked();
		Host.PressKey(KeyCode.Escape);
		Assert.Equal(Text(98), Answer(true));
		Assert.True(Host.Quit);
		Assert.Empty(Host.Exceptions);

		Host.Reset();	// the next start reads what the quit saved
		// The device is rebuilt over the same data folder, so the dorayaki count is read from the
		// file the quit wrote.
		SystemSceneBuilder.Device(DataFolder);
		SystemSceneBuilder.RegisterPrefabs();
		Assert.Equal(dorayaki, GameDataInstance.TryLoad().CurrentData.GetDorayakiNum());
	}

	[Fact]
	public void LanguageChangeLoadsTheOtherLanguagesTables()
	{
		var title = Title();
		title.LangButton.OnClicked();
		title.LangSettingUI.CnButton.OnClicked();
		Answer(true);
		// The language change replaces the title, and the destroyed old component compares equal
		// to null.
		Assert.True(Host.RunUntil(() => title == null, 200));
		var cn = Up("TitleScene_jp").GetComponent<TitleScene>(); // the stand-in prefab keeps one name under every suffix
		Assert.Equal(UserData.LocalizeId.Cn, Data.GetLocalizeId());
		Assert.Equal(Resources.Load<SystemMessageSettingList>("PreLoadData/SystemMessageSetting_cn").GetData(13).Text, Text(13));
		Assert.NotEqual(Resources.Load<SystemMessageSettingList>("PreLoadData/SystemMessageSetting").GetData(13).Text, Text(13));
		// The language button's face must be the fifth sprite in its list after switching to Cn.
		Assert.Same(cn.LangButtonSprites[4], cn.LangButton.ButtonFace.sprite);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void HowToPlayOpensTheCurrentLanguagesPage()
	{
		var title = Title();
		// The language is set on the save directly, so the URL is built from the saved id at the
		// time of the tap.
		Data.SetLocaliseId(UserData.LocalizeId.Zh);
		title.AsobikataButton.OnClicked();
		var url = Assert.Single(Host.OpenedUrls);
		Assert.Equal(Game.SettingWindow.SettingWindowComponent.GetAsobikataUrl(), url);
		Assert.Contains("/zhtw/", url);
	}

	[Fact]
	public void BackupThenRestoreOnAnotherLocalSaveBringsTheValuesBack()
	{
		var title = Title();
		// Cloud files are written here, one file per cloud user id.
		CloudSaveProcess.Folder = Path.Combine(DataFolder, "cloud");
		Data.AddDorayaki(7);
		int dorayaki = Data.GetDorayakiNum();
		Assert.Equal(Text((int)Key.Sakusei_Seikou), Backup(title));

		// another local save: a fresh one, with no cloud id yet
		Data.InitData();
		// Saving the fresh data gives a local save whose dorayaki count differs from the backup.
		GameDataInstance.TryLoad().SaveInstanceData();
		Assert.NotEqual(dorayaki, Data.GetDorayakiNum());

		Assert.Equal(Text((int)Key.Fukugen_Seikou), Restore(title));
		Assert.Equal(dorayaki, Data.GetDorayakiNum());
		// The restore also brings back the backup's cloud id.
		Assert.Equal("local-user", Data.GetCloudUserID());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BackupAndRestoreForAnotherUserAreRefusedAndTheDataStays()
	{
		var title = Title();
		CloudSaveProcess.Folder = Path.Combine(DataFolder, "cloud");
		Backup(title);
		// These bytes are kept to show that the refused backup leaves the first user's cloud file
		// as it was.
		byte[] cloud = File.ReadAllBytes(Path.Combine(CloudSaveProcess.Folder, "local-user"));

		// a local save that belongs to another cloud user
		Data.InitData();
		Data.SetCloudUserID("another-user");
		Data.AddDorayaki(3);
		int dorayaki = Data.GetDorayakiNum();
		GameDataInstance.TryLoad().SaveInstanceData();

		Assert.Equal(Text((int)Key.Sakusei_IDError), Backup(title));
		Assert.Equal(cloud, File.ReadAllBytes(Path.Combine(CloudSaveProcess.Folder, "local-user")));
		Assert.Equal(Text((int)Key.Fukugen_IDError), Restore(title));
		Assert.Equal(dorayaki, Data.GetDorayakiNum());
		Assert.Equal("another-user", Data.GetCloudUserID());
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void OfflineShowsTheStoresErrorAndFreesTheTitle(bool backup)
	{
		var title = Title();
		// With no network, both buttons stop at the store's first error message.
		Application.internetReachability = NetworkReachability.NotReachable;
		(backup ? title.SakuseiButton : title.FukugenButton).OnClicked();
		Assert.Equal(CodelessIAPStoreListener.ErrorMessages[0], Answer());
		// Escape must then open the quit question, which shows the title takes input again.
		// Answering No keeps the player running.
		Host.PressKey(KeyCode.Escape);
		Assert.Equal(Text(98), Answer(false));
	}
}
