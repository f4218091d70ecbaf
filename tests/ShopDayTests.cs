/*
 * Tests that run shop days on the real PuzzleScene. BuildPuzzlePrefab registers it as a prefab
 * with the named children, parts and animation prefabs its scripts load, and the day is then
 * reached from the title through SystemScene.ChangeScene. Title boots once per test instance and
 * caches sys. Day sets rank and goods levels, then waits for the first order. Tap, Serve and Group
 * play the board: Tap presses candidates until one press is taken, Serve aims at the ordered
 * pattern, and Group measures a group by flood fill. Saved reads the save file again to check what
 * a day committed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Game.HanyouScene;
using Game.Parts.NamekoList;
using UnityEngine;
using Xunit;

public class ShopDayTests : EngineTest
{
	/// <summary>
	/// The PuzzleScene prefab that SystemScene.ChangeScene("PuzzleScene") loads ("GameScene/PuzzleScene" +
	/// suffix), with the objects its scripts find by name, and the prefabs its day loads (customers, the
	/// player, shop and background, tutorial, cut-ins, special blocks). Call in a test, before or after Boot().
	/// </summary>
	public static PuzzleScene BuildPuzzlePrefab()
	{
		// One prefab is registered under all three locale names, so whichever suffix the scene
		// change appends finds it.
		var pz = Proto.Prefab<PuzzleScene>("GameScene/PuzzleScene_jp", "GameScene/PuzzleScene_cn", "GameScene/PuzzleScene_zn");
		pz.ModokiSsae.name = "nameko_999";
		pz.NamekoEffect.name = "nameko_effect";
		Proto.Child(pz, "BGParent");
		Proto.Child(pz, "View8_Tuto");
		var memori = Proto.Child(pz, "SeriagariMemoriParent");
		// Five memory children, numbered from 1, each with a SpriteRenderer.
		for (int i = 1; i <= 5; i++) Proto.Child(memori, "SeriagariMemori" + i).AddComponent<SpriteRenderer>();
		pz.KyakuCountPrefab = Anime("PuzzleScene/KyakuCount");
		pz.KairyouAnimePrefab = Anime("PuzzleScene/KairyouAnime");
		pz.PuzzleStartAnimePrefab = Anime("PuzzleScene/PuzzleStartAnime");
		pz.PuzzleCloseAnimePrefab = Anime("PuzzleScene/PuzzleCloseAnime");
		pz.PuzzleEndAnimePrefab = Anime("PuzzleScene/PuzzleEndAnime");

		pz.GekihaNamekoList = Part<GekihaNamekoListRoot>(pz, "GekihaNamekoList");
		pz.GekihaNamekoList.PrefabParts = Proto.Prefab<GekihaNamekoListPart>("PuzzleScene/GekihaNamekoListPart").gameObject;
		pz.OkyakusamanoKoeObj = Part<OkyakusamanoKoe>(pz, "OkyakusamanoKoe");
		pz.STManager = Part<StatusManager>(pz, "STManager");
		pz.RMManager = Part<ResultMenuManager>(pz, "RMManager");
		pz.RMManager.DgtCounter.Digit = Proto.Child<ParamDigit>(pz.RMManager, "Zandaka");
		pz.MWManager = Part<MenuWindowManager>(pz, "MWManager");
		// One slot per BlinkerId, left null here. Arrays below fills each null slot with a child
		// part.
		pz.MWManager.Blinkers = new Game.Parts.BlinkButton.BlinkerAnimeController[Enum.GetValues(typeof(StatusManager.BlinkerId)).Length];
		pz.PMManager = Part<PauseMenuManager>(pz, "PMManager");
		pz.KCManager = Part<KyakuCountAnimeManager>(pz, "KCManager");
		pz.DbgManager = Part<DebugMenuManager>(pz, "DbgManager");

		var go = pz.GOManager = Part<GuestOrderManager>(pz, "GOManager");
		go.FukidashiNormal.name = "message_jp";
		go.FukidashiDanger.name = "message_2_jp";
		go.Fukidashi = go.FukidashiNormal;
		// TurnNum is moved under a TurnNumParent child. worldPositionStays false keeps its local
		// position.
		go.TurnNum.transform.SetParent(Proto.Child(go, "TurnNumParent").transform, false);
		go.OrderNumDigit = Part<FukidashiDigit>(go, "OrderNumDigit");
		// One control child per order digit, numbered from 1, each holding a digit animation.
		for (int i = 1; i <= DefineValues.PzlBlock.OrderNumDigitNum; i++)
			Proto.Child<Script_SpriteStudio_Root>(Proto.Child(go, "message_num_0_Control (" + i + ")").transform, "digit");
		// One order sprite per normal block pattern.
		go.SpriteList = new List<Sprite>(Proto.Many<Sprite>(go, "order", DefineValues.PzlBlock.NormalBlockPatternNum));

		var board = pz.PBManager = Part<PzlBlocksManager>(pz, "PBManager");
		// A 7x7 board of blocks named block_x_y, each pointing back to the manager.
		for (int x = 0; x < 7; x++)
			for (int y = 0; y < 7; y++)
			{
				var b = Proto.Child(board, "block_" + x + "_" + y).AddComponent<PzlBlock>();
				b.Manager = board;
				Proto.Fill(b, 1);
			}

		// Arrays can append new MonoBehaviours to list, and the loop rereads list.Count each turn,
		// so parts created by an earlier fill get their own arrays filled too.
		// GekihaNamekoListRoot is left as it is.
		var list = new List<MonoBehaviour>(pz.GetComponentsInChildren<MonoBehaviour>(true));
		for (int i = 0; i < list.Count; i++) if (!(list[i] is GekihaNamekoListRoot)) Arrays(list[i], list);
		// Each Mishuutoku object gets a Text once Arrays has made sure the array holds objects.
		foreach (var m in pz.PMManager.Mishuutoku) m.AddComponent<UnityEngine.UI.Text>();

		var tuto = Proto.Prefab<TutorialManager>("Prefabs/Tutorial_jp", "Prefabs/Tutorial_cn", "Prefabs/Tutorial_zn");
		tuto.Fader = Part<FadeManagerSprite>(tuto, "Fader");
		// One mask and one text image per value of each enum.
		tuto.MaskList = Proto.Many<GameObject>(tuto, "Mask", Enum.GetValues(typeof(TutorialManager.MaskId)).Length);
		tuto.TextImgList = Proto.Many<GameObject>(tuto, "TextImg", Enum.GetValues(typeof(TutorialManager.TextImgId)).Length);

		// Animation prefabs for every job, numbered 01 to JobNum, both nameko and shop.
		for (int job = 1; job <= DefineValues.Status.JobNum; job++)
		{
			Anime(string.Format("Nameko/nameko_job{0:00}_anim", job));
			Anime(string.Format("Shop/shop_{0:00}", job));
		}
		// Kinds 1 to 15. The name is "nameko0" + kind, so kind 1 gives nameko01_anim and kind 10
		// gives nameko010_anim.
		for (int kind = 1; kind <= 15; kind++) Anime("Nameko/nameko0" + kind + "_anim");
		foreach (var p in new[] { "Nameko/nameko_099", "Nameko/nameko_op01_anim", "Nameko/nameko_ed_01", "Nameko/nameko_ed_02", "Prefabs/BG_op", "Prefabs/BG",
			"SpecialBlocks/bomb_anim", "SpecialBlocks/cardboard_anim", "SpecialBlocks/rocket01_anim", "SpecialBlocks/rocket02_anim",
			"SpecialBlocks/kabi_anim", "SpecialBlocks/star_anim", "SpecialBlocks/angel_panel", "SpecialBlocks/mucin_anim" })
			Anime(p);
		foreach (var p in new[] { "OpCutin/op_cutin", "OpCutin/congrat", "OpCutin/ed1_cutin", "OpCutin/ed2_cutin" })
			Anime(p + "_jp", p + "_cn", p + "_zn");
		foreach (int tips in new[] { 1, 8, 9, 10, 11, 16 })
		{
			// The Sprite is created through Activator with non-public constructors allowed, named
			// mainImage, and registered under each tips number's path.
			var art = (Sprite)Activator.CreateInstance(typeof(Sprite), true);
			art.name = "mainImage";
			Host.RegisterPrefab(string.Format("Images/WindowImages/tips_{0:00}_jp/mainImage", tips), art);
		}
		return pz;
	}

	/// <summary>A prefab asset holding one SpriteStudio animation.</summary>
	static GameObject Anime(string path, params string[] more) => Proto.Prefab<Script_SpriteStudio_Root>(path, more).gameObject;

	/// <summary>A game part child whose back reference to the scene is set before its fields are filled.</summary>
	static T Part<T>(Component parent, string name) where T : Component
	{
		var c = Proto.Child(parent, name).AddComponent<T>();
		var f = typeof(T).GetField("PzlScene");
		// GetComponentInParent climbs to the enclosing scene. For OrderNumDigit, created under
		// GOManager, it reaches the puzzle scene above it.
		if (f != null && f.FieldType == typeof(PuzzleScene)) f.SetValue(c, parent.GetComponentInParent<PuzzleScene>());
		Proto.Fill(c, 1);
		return c;
	}

	/// <summary>Array fields of the game's parts as the prefab filled them: null entries (5 for a missing array) become children.</summary>
	static void Arrays(MonoBehaviour c, List<MonoBehaviour> more)
	{
		// Only types from the game's assembly are touched, so engine and library components keep
		// their arrays as they are.
		if (c.GetType().Assembly != typeof(PuzzleScene).Assembly) return;
		foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			// Only public, serialized, single-dimension arrays of GameObject, components or
			// sprites are considered.
			var t = f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1 && !f.IsNotSerialized ? f.FieldType.GetElementType() : null;
			if (t == null || !(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || typeof(Sprite).IsAssignableFrom(t))) continue;
			var a = (Array)f.GetValue(c);
			// An array with entries and no nulls is kept as it is.
			if (a != null && a.Length > 0 && Array.IndexOf(a, null) < 0) continue;
			// A null or empty array becomes 5 slots. An array with nulls keeps its length and its
			// non-null entries.
			var filled = Array.CreateInstance(t, a == null || a.Length == 0 ? 5 : a.Length);
			for (int i = 0; i < filled.Length; i++)
			{
				object e = a != null && i < a.Length ? a.GetValue(i) : null;
				// A GameObject slot becomes a child named after the field plus the index, for
				// example Mishuutoku0.
				if (e == null && t == typeof(GameObject)) e = Proto.Child(c, f.Name + i);
				else if (e == null && typeof(Sprite).IsAssignableFrom(t)) e = Activator.CreateInstance(t, true);
				else if (e == null)
				{
					var go = Proto.Child(c, f.Name + i);
					// Transform and RectTransform can't be added as components, so the child's own
					// transform is used.
					var comp = t == typeof(Transform) || t == typeof(RectTransform) ? go.transform : go.AddComponent(t);
					Proto.Fill(comp, 1);
					// New MonoBehaviours join the caller's list so that their own arrays are
					// filled later in the same loop.
					if (comp is MonoBehaviour mb) more.Add(mb);
					e = comp;
				}
				filled.SetValue(e, i);
			}
			f.SetValue(c, filled);
		}
	}

	SystemScene sys;
	static UserData Data => AppHelper.GetUserData();

	/// <summary>The title up behind the genuine check, and the puzzle prefab registered.</summary>
	TitleScene Title()
	{
		// A later call reuses the booted system and returns the current title.
		if (sys != null) return sys.CurrentScene.GetComponent<TitleScene>();
		sys = Boot();
		BuildPuzzlePrefab();
		// Waits for the jp title scene and for the fade polygon to go inactive.
		Assert.True(Host.RunUntil(() => sys.CurrentSceneName == "TitleScene_jp" && !sys.FadeMng.Poly.gameObject.activeSelf, 300));
		return sys.CurrentScene.GetComponent<TitleScene>();
	}

	/// <summary>A shop day of a player past the tutorial, up to the first customer's order.</summary>
	PuzzleScene Day(int level = 1, int rank = 1)
	{
		Title();
		// From the starting rank 1, RankUp(rank - 1) gives the requested rank; for example, rank 2
		// takes one step.
		Data.RankUp(rank - 1);
		Data.SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedAll);
		Data.SetTipsChecked(UserData.TipsId.SkillIriguchi, true);
		// Runs level - 1 rounds of level-ups over every normal colour, so level 10 means nine
		// rounds per colour.
		for (int i = 1; i < level; i++)
			for (int c = 0; c < DefineValues.PzlBlock.NormalBlockPatternNum; c++) Data.LevelUpShouhin((PzlBlock.BlockColor)c);
		sys.ChangeScene("PuzzleScene");
		Assert.True(Host.RunUntil(() => sys.CurrentSceneName == "PuzzleScene_jp", 300));
		var pz = sys.CurrentScene.GetComponent<PuzzleScene>();
		// The day is ready once the current guest's State is Update and the order digits are
		// showing.
		Assert.True(Host.RunUntil(() => pz.GetCurrentGuestNameko()?.State == PuzzleScene.GuestState.Update && pz.GOManager.OrderNumDigit.gameObject.activeSelf, 300));
		return pz;
	}

	/// <summary>Taps the blocks the filter picks (normal, without mucin) until the board takes one, and lets it settle.</summary>
	static bool Tap(PuzzleScene pz, Func<PzlBlock, bool> pick)
	{
		foreach (var b in pz.PBManager.Blocks)
			if (PzlBlock.IsNormalBlock(b.Pattern) && !b.IsMucin && pick(b))
			{
				b.OnPointerDown(null);
				// If the board still accepts erases, the press wasn't taken, so the next candidate
				// is tried.
				if (pz.PBManager.GetIsCanErase()) continue;
				// Otherwise it waits up to 300 frames for the board to accept again or to leave
				// Update.
				Host.RunUntil(() => pz.PBManager.GetIsCanErase() || pz.PBManager.GetState() != PzlBlocksManager.State.Update, 300);
				return true;
			}
		// No candidate was taken.
		return false;
	}

	/// <summary>Taps the ordered pattern, or any block when the board has none of it.</summary>
	static void Serve(PuzzleScene pz)
	{
		if (!Tap(pz, b => b.Pattern == pz.GOManager.OrderPattern)) Tap(pz, b => true);
	}

	/// <summary>The size of the same-coloured group a tap on b erases.</summary>
	static int Group(PuzzleScene pz, PzlBlock b)
	{
		var seen = new HashSet<PzlBlock> { b };
		var next = new Queue<PzlBlock>(seen);
		while (next.Count > 0)
		{
			var p = next.Dequeue();
			// Breadth-first search: a neighbour is one step away in BX or BY (the differences sum
			// to 1), has the same Color, is normal and is not IsMucin.
			foreach (var n in pz.PBManager.Blocks)
				if (Math.Abs(n.BX - p.BX) + Math.Abs(n.BY - p.BY) == 1 && n.Color == b.Color && PzlBlock.IsNormalBlock(n.Pattern) && !n.IsMucin && seen.Add(n)) next.Enqueue(n);
		}
		return seen.Count;
	}

	[Fact]
	public void ADayStartsWithACustomerAndAnOrder()
	{
		var pz = Day();
		var guest = pz.GetCurrentGuestNameko();
		Assert.True(guest.Ssae.gameObject.activeInHierarchy);
		Assert.Equal(PzlBlock.BlockPattern.Normal1, pz.GOManager.OrderPattern);
		// The remaining order count must be at least this customer's OrderNum.
		Assert.True(pz.GOManager.GetOrderNumRest() >= pz.GOManager.CurrentNamekoData.OrderNum);
		Assert.True(pz.GOManager.OrderNumDigit.gameObject.activeSelf);
		// The turns before withering come from ParamData[0] of the NamekoDieSetting row for the
		// current kind.
		Assert.Equal(sys.NamekoDieSettingListProp.GetData((int)pz.GOManager.CurrentNamekoKind).ParamData[0], pz.kareRestTurn);
		Assert.Single(Data.GetStageUserData().NamekoKinds);
		Assert.Equal(PzlBlocksManager.State.Update, pz.PBManager.GetState());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ErasingTheOrderedPatternClearsTheOrderAndPaysTheReward()
	{
		// Goods at level 10 and rank 2.
		var pz = Day(10, 2);
		var customer = pz.GOManager.CurrentNamekoData;
		var served = pz.GetCurrentGuestNameko().Ssae;
		while (Data.GetStageUserData().Rewards.Count == 0) Serve(pz);
		decimal rate = Data.GetRankSetting().RewardRate;
		// The reward is Reward times the rank's RewardRate, rounded up. For example, 101 × 1.05 =
		// 106.05 gives 107.
		Assert.Equal(new List<int> { (int)Math.Ceiling(customer.Reward * rate) }, Data.GetStageUserData().Rewards);
		Assert.Equal(1, Data.GetStageGuestCount());
		Assert.Equal(1, Data.GetRirekiCount(UserData.RirekiId.ManzokuSasetaOkyakusannoKazu));
		Assert.True(Host.RunUntil(() => !served.gameObject.activeSelf, 300));
		// The served guest's animation hides and a new guest replaces it.
		Assert.NotSame(served, pz.GetCurrentGuestNameko().Ssae);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ACustomerOutOfTurnsWithers()
	{
		var pz = Day();
		var before = pz.GetCurrentGuestNameko().Ssae;
		while (pz.kareRestTurn > 0) Assert.True(Tap(pz, b => b.Pattern != pz.GOManager.OrderPattern));
		// At 0 the customer hasn't withered yet; the next taken tap triggers it.
		Assert.False(pz.GOManager.KaretaFlag);
		PzlBlock least = null;
		// Picks the ordered-pattern block with the smallest group, so the final tap clears as
		// little of the order as the board allows.
		foreach (var b in pz.PBManager.Blocks)
			if (b.Pattern == pz.GOManager.OrderPattern && !b.IsMucin && (least == null || Group(pz, b) < Group(pz, least))) least = b;
		Assert.True(Tap(pz, b => b == least));
		Assert.True(pz.GOManager.KaretaFlag);
		Assert.True(Data.GetStageUserData().KareFlag[0]);
		// The withered customer's animation is one named nameko_099.
		Assert.StartsWith("nameko_099", pz.GetCurrentGuestNameko().Ssae.name);
		Host.RunFrames(1);
		// The previous animation is destroyed a frame later, which Unity's null equality reports.
		Assert.True(before.gameObject == null);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ADrawPastTheCommonShareGivesARareOrGoldCustomer()
	{
		Title();
		foreach (var row in sys.NamekoSettingListProp.Data)
			for (int r = 0; r < 4; r++) row.NamekoDataList[r].Rate = r % 2 == 1 ? 512 : 0;
		var pz = Day();
		// Four more guests make five recorded kinds, and none of them may be Normal.
		for (int i = 0; i < 4; i++) pz.AppearNextGuest(true);
		Assert.Equal(5, Data.GetStageUserData().NamekoKinds.Count);
		Assert.DoesNotContain((int)GuestOrderManager.NamekoKind.Normal, Data.GetStageUserData().NamekoKinds);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheNightShowsTheResultAndRepaysTheDebt()
	{
		Title();
		// Resetting the goal level makes the debt equal goal 1's Zandaka.
		Data.InitMokuhyoLv();
		long debt = sys.MokuhyoSettingListProp.GetData(1).Zandaka;
		Assert.Equal(debt, (long)Data.GetKariirezandaka());
		var pz = Day(10);
		var rm = pz.RMManager;
		// Up to 3000 frames, serving whenever the guest is waiting and the board takes taps, until
		// the result view shows.
		for (int i = 0; i < 3000 && !rm.View.activeInHierarchy; i++)
		{
			if (pz.GetCurrentGuestNameko().State == PuzzleScene.GuestState.Update && pz.PBManager.GetIsCanErase()) Serve(pz);
			Host.Frame();
		}
		Assert.True(rm.View.activeInHierarchy);
		var rewards = Data.GetStageUserData().Rewards;
		long earned = 0;
		rewards.ForEach(r => earned += r);
		// Five customers served, each paying one reward.
		Assert.Equal(5, rewards.Count);
		Assert.Equal(earned, (long)rm.Uriage.GetNumber());
		Assert.Equal(5, (int)rm.Kyakusuu.GetNumber());
		rm.OnTouchedResult();
		// The first tap on the result counts the debt down by the day's earnings.
		Assert.Equal(debt - earned, (long)rm.DgtCounter.GetZandaka());
		Host.Pace = true;
		rm.OnTouchedResult();
		// The second tap closes the result and brings the menu back.
		Assert.True(Host.RunUntil(() => pz.MWManager.Down.gameObject.activeSelf && !rm.View.activeSelf, 300));
		// Debt, Np and the saved debt all reflect the earnings; for example, a debt of 10000 with
		// earnings of 600 leaves 9400.
		Assert.Equal(debt - earned, (long)Data.GetKariirezandaka());
		Assert.Equal(earned, (long)Data.Np);
		Assert.Equal(debt - earned, (long)Saved().GetKariirezandaka());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void ANewPlayersTutorialDayEndsWithTheSavedTutorialFlagAdvanced()
	{
		var title = Title();
		Host.NewPrefab("GameScene/TenshokuListScene_jp");	// the job-change screen the opening ends on (another issue's)
		Data.SetRiyoukiyakuDouiFlgTrue();
		title.ChangeSceneToPuzzle();
		Assert.True(Host.RunUntil(() => sys.CurrentSceneName == "PuzzleScene_jp", 300));
		var pz = sys.CurrentScene.GetComponent<PuzzleScene>();
		Assert.Equal(sys.MokuhyoSettingListProp.GetData(1).Zandaka, (long)Data.GetKariirezandaka());
		SystemImageWindowComponent tapped = null;
		// Each frame taps OK once on a newly shown image window (tapped remembers the last one),
		// and otherwise serves when the board allows. Frames advance 0.1 s each, for up to 3000
		// frames, until the state reaches Tenshoku.
		for (int i = 0; i < 3000 && !Data.GetIsTutoState(UserData.TutoState.Tenshoku); i++)
		{
			var ok = UnityEngine.Object.FindObjectOfType<SystemImageWindowComponent>();
			if (ok != null && ok != tapped) (tapped = ok).OKButton.bbp.OnButtonTapped();
			else if (ok == null && pz.PBManager.GetIsCanErase()) Serve(pz);
			Host.Frame(0.1f);
		}
		Assert.True(Data.GetIsTutoState(UserData.TutoState.Tenshoku));
		pz.PlayOpAnime2();	// as TenshokuListShousaiScene.TenshokuEffectTuto ends
		// Waits for PuzzleDay1 and for the current scene to change.
		Assert.True(Host.RunUntil(() => Data.GetIsTutoState(UserData.TutoState.PuzzleDay1) && sys.CurrentScene != pz.gameObject, 600));
		// The saved tutorial flag must be FinishedKuroya.
		Assert.Equal(UserData.TutorialFlagForSave.FinishedKuroya, Saved().GetTutorialFlagForSave());
		Assert.Empty(Host.Exceptions);
	}

	static UserData Saved()
	{
		var bs = new ByteStorage();
		// Opens savedata through FileIO and decodes it into a new UserData, so the checks see the
		// file rather than the live data.
		using (var fs = FileIO.CreateInstance("savedata")) bs.Read(fs);
		var u = new UserData();
		u.LoadData(bs, true);
		return u;
	}
}
