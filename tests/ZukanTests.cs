/*
 * Drives the encyclopedia, shop-encyclopedia and resume scenes inside the engine test host,
 * checking what each screen shows and how it closes. The constructor boots the system, waits for
 * the title scene and its fade to finish, and enters the night puzzle scene that every test opens
 * screens from. Zukan() registers placeholder sprites and hand-built prefabs, then opens the
 * encyclopedia through the night scene's button, so it must run after any save data a test
 * changes. The Tap and Back helpers send the input, then advance a few frames so the scene can
 * react before the asserts.
 */
using System.Linq;
using Game.ZukanScene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ZukanTests : EngineTest
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets a freshly booted system and
	/// night scene.
	/// </summary>
	SystemScene sys;
	PuzzleScene pz;
	/// <summary>
	/// Read again on every access rather than cached in a field.
	/// </summary>
	static UserData Data => AppHelper.GetUserData();

	public ZukanTests()
	{
		// What the missing controllers do: a cell's open and pop end in WaitClosing, a blink button's release in Closed.
		Host.AnimatorRules["openOnSelect"] = "WaitClosing";
		Host.AnimatorRules["pop"] = "WaitClosing";
		Host.AnimatorRules["releaseBlink"] = "Closed";
		Proto.Parts.UnionWith(new[] { typeof(ShokugyouSentakuRoot), typeof(ShokugyouCellComponent),
			typeof(ZukanShokugyouPuzzlePanelsComponent), typeof(ShokugyouShousaiRoot), typeof(ZukanCommonButtons), typeof(RirekishoRootComponent) });
		// Each RunUntil below fails the constructor if its condition is not met within 200.
		sys = Boot();
		// The title comes up first (behind the genuine check); the scenes here open over it.
		Assert.True(Host.RunUntil(() => sys.CurrentSceneName == "TitleScene_jp", 200));
		Host.RunFrames(3);
		Assert.True(Host.RunUntil(() => !sys.FadeMng.Fading, 200));
		// The close button sits in the lower bar, which the encyclopedia duplicates.
		sys.CommonBar.TojiruButton.transform.SetParent(sys.CommonBar.Down, false);
		pz = Night(sys);
		pz.kareRestTurn = 5;
	}

	/// <summary>
	/// Registers an empty sprite under "path/name" whose name is set to name, so a scene that loads
	/// that key gets a sprite the asserts can identify by name.
	/// </summary>
	static void Sheet(string path, string name)
	{
		var s = Sprite.Create(null, default, default);
		s.name = name;
		Host.RegisterPrefab(path + "/" + name, s);
	}

	ZukanScene Zukan()
	{
		// One pass per job, matching the 25 cells asserted later. Job 0, for example, gets the
		// cell sheet "resource_003_2_0" and the folder "pz_resource_01" with block00 to block09,
		// each also in a "_secret" form.
		for (int job = 0; job < 25; job++)
		{
			Sheet("Images/resource_003_2", "resource_003_2_" + job);
			for (int i = 0; i < 10; i++)
			{
				Sheet(string.Format("Images/BlockTextures/pz_resource_{0:00}", job + 1), string.Format("block{0:00}", i));
				Sheet(string.Format("Images/BlockTextures/pz_resource_{0:00}", job + 1), string.Format("block{0:00}_secret", i));
			}
		}
		// Star, panel and piece counts are built by hand: 2 stars per cell, 5 on the job root, and
		// 10 panel images and pieces.
		var cell = Proto.Prefab<ShokugyouCellComponent>("Prefabs/ShokugyouCell");
		cell.RankStars = Proto.Many<Image>(cell, "star", 2);
		var z = Proto.Prefab<ZukanScene>("GameScene/ZukanScene_jp");
		z.ShokugyouListRoot.ShokugyouCellPrefab = cell.gameObject;
		var root = z.ShokugyouRoot = Proto.Child<ShokugyouRootComponent>(z, "ShokugyouRoot");
		root.Scene = z;
		root.RankStars = Proto.Many<Image>(root, "star", 5);
		root.ThisShokugyouCellImage.RankStars = Proto.Many<Image>(root.ThisShokugyouCellImage, "star", 2);
		root.PuzzlePanel.PuzzlePanelImages = Proto.Many<Image>(root.PuzzlePanel, "panel", 10);
		root.PuzzlePanel.Pieces = Enumerable.Range(0, 10).Select(i => Proto.Child<ShokugyouPieceComponent>(root.PuzzlePanel, "piece" + i)).ToArray();
		// These start hidden so the tests can tell that a tap, not the prefab, turned them on.
		root.gameObject.SetActive(false);
		root.ShousaiRoot.gameObject.SetActive(false);
		z.BlockerForList.SetActive(false);
		// The scene is opened through the night scene's own button; the returned instance is the
		// opened one, not the prefab.
		pz.MWManager.OnTouchedZukanButton();
		z = Opened<ZukanScene>();
		Host.RunFrames(60);
		return z;
	}

	/// <summary>
	/// The tests rely on a cell's index matching its job's sheet number, for example cells[2]
	/// showing "resource_003_2_2".
	/// </summary>
	static ShokugyouCellComponent[] Cells(ZukanScene z) => z.ShokugyouListRoot.TargetForShokugyouList.GetComponentsInChildren<ShokugyouCellComponent>();

	/// <summary>
	/// The cell gets a null pointer event, so its click handler must not read the event data.
	/// </summary>
	static void Tap(ShokugyouCellComponent cell) { cell.OnPointerClick(null); Host.RunFrames(2); }
	/// <summary>
	/// Blink buttons and pieces react to a press followed by a release.
	/// </summary>
	static void Tap(ZukanBlinkButtonComponent b) { b.EventDown(); b.EventUp(); Host.RunFrames(3); }
	static void Tap(ShokugyouPieceComponent p) { p.EventDown(); p.EventUp(); Host.RunFrames(3); }

	static void Back() { Host.PressKey(KeyCode.Escape); Host.RunFrames(3); }

	[Fact]
	public void ANeverPlayedJobShowsLockedAndAPlayedOneItsTextAndTheProductsMade()
	{
		Data.ChangeJob(UserData.JobId.FruitsYa);
		pz.OnEraseBlocks(PzlBlock.BlockPattern.Normal4Ex, 3);
		var z = Zukan();
		var cells = Cells(z);
		Assert.Equal(25, cells.Length);
		Assert.Same(z.ShokugyouListRoot.SecretSprite, cells[1].CellImage.sprite);
		Assert.Equal("resource_003_2_2", cells[2].CellImage.sprite.name);
		Assert.Equal(sys.JobSettingListProp.GetData(UserData.JobId.FruitsYa).Name, cells[2].JobTitle.text);
		Assert.Equal(new[] { true, false }, cells[2].RankStars.Select(s => s.gameObject.activeSelf));	// star value 0: one star

		// Counter for sound 33 read before the locked cell is tapped; the tap must add exactly one
		// and leave the job root hidden.
		int refused = SE(33);
		Tap(cells[1]);
		Assert.False(z.ShokugyouRoot.gameObject.activeSelf);
		Assert.Equal(refused + 1, SE(33));

		Tap(cells[2]);
		var root = z.ShokugyouRoot;
		var job = sys.JobSettingListProp.GetData(UserData.JobId.FruitsYa);
		Assert.True(root.gameObject.activeSelf);
		Assert.Equal(job.Name, root.Title.text);
		Assert.Equal(job.Text, root.Setsumei.text);
		Assert.Equal("×1", root.Bonus.text);
		// After the erase above, panel 8 shows its plain block sprite while panel 0, whose product
		// was never made, keeps the secret one.
		Assert.Equal("block08", root.PuzzlePanel.PuzzlePanelImages[8].sprite.name);
		Assert.Equal("block00_secret", root.PuzzlePanel.PuzzlePanelImages[0].sprite.name);

		// Tapping the unmade piece 0 must not open the detail view; tapping the made piece 8 must.
		Tap(root.PuzzlePanel.Pieces[0]);
		Assert.False(root.ShousaiRoot.gameObject.activeSelf);
		Tap(root.PuzzlePanel.Pieces[8]);
		Assert.True(root.ShousaiRoot.gameObject.activeSelf);
		Assert.Equal(sys.ProductSettingListProp.GetData(UserData.JobId.FruitsYa, 8).Name, root.ShousaiRoot.Title.text);
		Assert.Equal(sys.ProductSettingListProp.GetData(UserData.JobId.FruitsYa, 8).Text, root.ShousaiRoot.Setsumei.text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PagingSkipsTheLockedJobs()
	{
		Data.ChangeJob(UserData.JobId.FruitsYa);
		var z = Zukan();
		Tap(Cells(z)[2]);
		// Next from FruitsYa lands on PanYa, whose panel 0 is still secret because nothing of it
		// was made.
		Tap(z.ShokugyouRoot.CommonButtons.NextButton);
		Assert.Equal(sys.JobSettingListProp.GetData(UserData.JobId.PanYa).Name, z.ShokugyouRoot.Title.text);
		Assert.Equal("block00_secret", z.ShokugyouRoot.PuzzlePanel.PuzzlePanelImages[0].sprite.name);
		Tap(z.ShokugyouRoot.CommonButtons.PrevButton);
		Assert.Equal(sys.JobSettingListProp.GetData(UserData.JobId.FruitsYa).Name, z.ShokugyouRoot.Title.text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheBackKeyClosesPieceThenJobThenTheEncyclopedia()
	{
		pz.OnEraseBlocks(PzlBlock.BlockPattern.Normal1, 1);
		var z = Zukan();
		Assert.False(pz.MWManager.Down.gameObject.activeSelf);
		Tap(Cells(z)[0]);
		var root = z.ShokugyouRoot;
		Tap(root.PuzzlePanel.Pieces[0]);
		// The detail view is already closing when Back is pressed, so this Back acts on the job
		// root and sends it to InitializeAndWaitOpening.
		root.ShousaiRoot.StartClosing();
		Back();
		Assert.Equal("InitializeAndWaitOpening", root.ThisAnime.CurrentState);
		Assert.False(z.BlockerForList.activeSelf);
		Back();
		Host.RunFrames(20);
		// Unity's overloaded equality makes a destroyed object compare equal to null.
		Assert.True(z == null);
		// Closing the encyclopedia must re-enable every night-scene button and show its lower bar
		// again.
		Assert.True(pz.MWManager.ButtonList.All(b => b.GetComponent<Button>().interactable));
		Assert.True(pz.MWManager.Down.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheShopEncyclopediaUnlocksGradesByTheMaxRankReached()
	{
		Data.ChangeJob(UserData.JobId.FruitsYa);
		Data.RankUp(11);
		Proto.Prefab<Script_SpriteStudio_Root>("Shop/shop_03");
		Proto.Prefab<OmiseZukanComponent>("GameScene/OmiseZukan");
		var z = Zukan();
		Tap(Cells(z)[2]);
		z.ShokugyouRoot.OnOmiseZukanButtonTapped();
		Host.RunFrames(2);
		var shop = Object.FindObjectOfType<OmiseZukanComponent>();
		var interior = shop.InteriorParent.GetComponentInChildren<Script_SpriteStudio_Root>();
		var shown = new System.Collections.Generic.List<int>();
		// Three Next taps give the animation indexes 1, 2 and 3 + 11, after the rank-up by 11;
		// Prev then goes back to 2.
		for (int i = 0; i < 3; i++)
		{
			shop.OnNextButtonTouched();
			shown.Add(interior.IndexAnimation);
		}
		Assert.Equal(new[] { 1, 2, 3 + 11 }, shown);
		Assert.Equal("15~19", shop.RankNumText.text);
		shop.OnPrevButtonTouched();
		Assert.Equal(2, interior.IndexAnimation);

		// The first Back closes only the shop view; the second acts on the job root.
		Back();
		Assert.True(shop == null);
		Back();
		Assert.Equal("InitializeAndWaitOpening", z.ShokugyouRoot.ThisAnime.CurrentState);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheResumeListsARowPerTableRowWithTheCountsHeld()
	{
		Proto.Prefab<RirekishoKoumokuEntryComponent>("Prefabs/RirekishoEntry");
		var prefab = Proto.Prefab<RirekishoSceneRoot>("GameScene/RirekishoScene_jp");
		prefab.RirekishoMain.RirekishoKoumokuEntryPrefab = Resources.Load<GameObject>("Prefabs/RirekishoEntry");
		prefab.Anim = prefab.RirekishoMain.ThisAnimation;
		Data.ChangeJob(UserData.JobId.FruitsYa);
		Data.AddRirekiCount(UserData.RirekiId.ManzokuSasetaOkyakusannoKazu, 1234);
		// 2 * 3600 + 5 = 7205 seconds, so the formatted total starts with "2:00:".
		Data.AddPlaySecondsSum(2 * 3600 + 5);

		pz.PMManager.OnTouchedRirekishoButton();
		var r = Object.FindObjectOfType<RirekishoSceneRoot>();
		// The test enters the first state by hand so that the opening can proceed.
		r.Anim.EnterState("InitializeAndWaitOpening"); // the controller's first state
		Host.RunFrames(3);

		Assert.True(r != null);
		var rows = r.RirekishoMain.ScrollListViewContentRoot.GetComponentsInChildren<RirekishoKoumokuEntryComponent>();
		var table = sys.RirekishoSettingListProp.Data;
		// The first two table rows get no entry, so row i shows table row i + 2; that is why the
		// id is reduced by 2 below.
		Assert.Equal(table.Count - 2, rows.Length);
		Assert.Equal(table.Skip(2).Select(t => t.Name), rows.Select(e => e.EntryName.text));
		Assert.Equal(sys.JobSettingListProp.GetData(UserData.JobId.FruitsYa).Name, rows[0].EntryValue.text);
		Assert.Equal(Data.GetPlaySecondsSumString(), rows[1].EntryValue.text);
		Assert.StartsWith("2:00:", rows[1].EntryValue.text);
		// The count of 1234 added above is shown with a thousands separator.
		Assert.Equal("1,234", rows[(int)UserData.RirekiId.ManzokuSasetaOkyakusannoKazu - 2].EntryValue.text);
		Assert.False(pz.PMManager.Down.gameObject.activeSelf);

		Back();
		Host.RunFrames(2);
		Assert.True(r == null);
		// Closing the resume must bring back the lower bar and re-enable the buttons that opening
		// it changed.
		Assert.True(pz.PMManager.Down.gameObject.activeSelf);
		Assert.True(pz.PMManager.ButtonList.All(b => b.GetComponent<Button>().interactable));
		Assert.Empty(Host.Exceptions);
	}
}
