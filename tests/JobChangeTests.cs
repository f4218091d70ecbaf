/*
 * Checks the job change started from the night shop's menu: the preparation screen, its dialogs,
 * the list of candidate jobs, the detail screen and the effect shown after a change. The
 * constructor boots the system scene, registers the prefabs and sprites those screens load,
 * connects their parts by hand and brings up the puzzle scene at night. The tests then press
 * buttons through their callbacks or the back key, run frames until the next screen appears, and
 * check the user data, the previous values kept on the system scene, and which screens still
 * exist.
 */
using System.Linq;
using Game.HanyouScene;
using Game.ShikakuScene.ShikakuTenshoku;
using Game.ShikakuScene.ShikakuTenshokuChoose;
using Game.ZukanScene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobChangeTests : EngineTest
{
	/// <summary>
	/// Both are set in the constructor; xUnit creates a new instance for each test, so every test
	/// gets its own.
	/// </summary>
	readonly SystemScene sys;
	readonly PuzzleScene pzl;

	static UserData Data => AppHelper.GetUserData();

	/// <summary>The system scene, the night shop behind the menu, and the prefabs the job change loads.</summary>
	public JobChangeTests()
	{
		sys = Boot();
		Data.SetTipsChecked(UserData.TipsId.TenshokuGamen, true);
		Host.AnimatorRules["releaseBlink"] = "Closed";	// a blink button's tap ends its blink
		Host.AnimatorRules["openOnSelect"] = "WaitClosing";
		Host.AnimatorRules["pop"] = "WaitClosing";
		Proto.Parts.Add(typeof(Shikaku_Tenshoku));
		Proto.Parts.Add(typeof(ShikakuTenshokuRoot));
		Proto.Parts.Add(typeof(TenshokuListRoot));
		// Twenty-five sprites become loadable by name under Images/resource_003_2/.
		foreach (var s in Proto.Many<Sprite>(sys, "resource_003_2_", 25)) Host.RegisterPrefab("Images/resource_003_2/" + s.name, s);
		for (int i = 1; i <= 25; i++)
		{
			// The names use two digits; for example, i = 7 gives Nameko/nameko_job07_anim and
			// Shop/shop_07.
			Proto.Prefab<Script_SpriteStudio_Root>(string.Format("Nameko/nameko_job{0:00}_anim", i));
			Proto.Prefab<Script_SpriteStudio_Root>(string.Format("Shop/shop_{0:00}", i));
		}
		Proto.Prefab<AfterTenshoku>("GameScene/AfterTenshoku_jp");

		var list = Proto.Prefab<TenshokuListScene>("GameScene/TenshokuListScene_jp");
		var cell = Proto.Prefab<ShokugyouCellComponent>("Cell");
		cell.RankStars = Proto.Many<Image>(cell, "star", 2);
		list.ShokugyouListRoot.ShokugyouCellPrefab = cell.gameObject;
		// The list's blocker starts off; the back-key test checks that it is off again after the
		// detail screen closes.
		list.BlockerForList.SetActive(false);

		var shousai = Proto.Prefab<TenshokuListShousaiScene>("GameScene/TenshokuListShousai_jp");
		shousai.JobImageList = Proto.Many<Image>(shousai, "jobImage", 1);
		shousai.JobName = Proto.Many<Text>(shousai, "jobName", 1);
		var root = shousai.gameObject.AddComponent<ShikakuTenshokuChooseRoot>();
		Proto.Fill(root, 0);
		root.AllAnime = new[] { root.HeaderAnime };
		root.FirstObjects = Proto.Many<Animator>(root, "panel", 3);
		root.DescriptionObects = Proto.Many<Animator>(root, "description", 1);
		var choose = shousai.gameObject.AddComponent<Shikaku_Tenshoku_Choose>();
		choose.Target = root;
		choose.ListShousaiScene = shousai;

		var junbi = Proto.Prefab<TenshokuJunbiScene>("GameScene/TenshokuJunbiScene_jp");
		junbi.ButtonList = Proto.Many<Image>(junbi, "button", 2);
		junbi.ChooseManager.Scene = junbi;
		junbi.ChooseManager.Target.AllAnime = new[] { junbi.Anim };

		pzl = Night(sys);
		// Indexed by job id: the detail screen is expected to show JobSpriteList[(int)job].
		pzl.JobSpriteList = Proto.Many<Sprite>(pzl, "job", 25);
	}

	/// <summary>The preparation screen as the night menu opens it.</summary>
	TenshokuJunbiScene Junbi()
	{
		// Opened waits up to 100 frames for the screen to exist.
		pzl.MWManager.OnTouchedTenshokuButton();
		var junbi = Opened<TenshokuJunbiScene>();
		junbi.Anim.EnterState("InitializeAndWaitOpening");	// the controller's entry state
		Host.RunFrames(2);
		// Down followed by up is one tap of the screen's choose button; Dialog then reads the
		// dialog this opens.
		junbi.ChooseManager.Target.UICallbackEntry_ButtonDown();
		junbi.ChooseManager.Target.UICallbackEntry_ButtonUp();
		return junbi;
	}

	/// <summary>The system dialog that is open now.</summary>
	static SystemTextWindowComponent Dialog()
	{
		// Two frames let a dialog opened by the last action appear; the result is null if none
		// did.
		Host.RunFrames(2);
		return Object.FindObjectOfType<SystemTextWindowComponent>();
	}

	static void Answer(SystemTextWindowComponent w)
	{
		(w.OKButton.gameObject.activeSelf ? w.OKButton : w.HaiButton).bbp.OnButtonTapped();
		Host.RunFrames(3);
	}

	string Message(int id) => sys.SystemMessageSettingListProp.GetData(id).Text;

	[Fact]
	public void BelowTheRankTheEntryOffersOkOnly()
	{
		// One rank below TenshokuKanouLevel, so the change is refused.
		Data.Rank = DefineValues.Status.TenshokuKanouLevel - 1;
		var junbi = Junbi();
		Assert.Equal(Message((int)SystemScene.SystemMessageId.TenshokuKettei), junbi.Serifu.text);
		var w = Dialog();
		Assert.Equal(Message(39), w.Description.text);
		Assert.True(w.OKButton.gameObject.activeSelf);
		Assert.False(w.HaiButton.gameObject.activeSelf);
		Assert.Null(Object.FindObjectOfType<AfterTenshoku>());
		Answer(w);
		Assert.True(junbi.ButtonList.All(b => b.enabled));
		Assert.Null(Object.FindObjectOfType<TenshokuListScene>());

		Host.PressKey(KeyCode.Escape);
		// The back key closes the preparation screen and brings back the menu window's Down.
		Assert.True(Host.RunUntil(() => junbi == null && pzl.MWManager.Down.gameObject.activeSelf, 30));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void WithNoPuzzleSceneFoundTheBackKeyStillClosesTheScreenAndClearsTheBlur()
	{
		// With the puzzle scene destroyed and the blur on, the preparation screen is loaded
		// directly. The back key must still remove it and turn off the first black overlay.
		Object.Destroy(pzl.gameObject);
		Host.Frame();
		sys.SetBlur(true);
		var junbi = sys.CommonLoadLocalize("GameScene/TenshokuJunbiScene", false).GetComponent<TenshokuJunbiScene>();
		Host.Frame();
		junbi.Anim.EnterState("InitializeAndWaitOpening");
		Host.PressKey(KeyCode.Escape);
		Assert.True(Host.RunUntil(() => junbi == null, 30));
		Assert.False(sys.ShitajiManager.Black[0].activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AtTheRankAConfirmedChangeSetsTheNewJobKeepsThePreviousAndPaysTheDorayaki()
	{
		Data.Rank = DefineValues.Status.TenshokuKanouLevel;
		// The reward is taken for PanYa, a new player's job, at the current rank.
		int reward = Data.GetRewardDorayakiNum(UserData.JobId.PanYa, Data.Rank);
		var junbi = Junbi();
		Assert.Equal(Message((int)SystemScene.SystemMessageId.TenshokuKanou), junbi.Serifu.text);
		Assert.Equal(reward.ToString(), junbi.MoraeruDorayaki.text);
		Assert.Equal("1", junbi.NokoriHoshinoKazu.text);	// the nearest job that needs stars needs one
		var w = Dialog();
		Assert.Equal(Message(38), w.Description.text);
		// The after-change panel shows the reward while the confirmation dialog is open, and it is
		// gone once the dialog is answered.
		Assert.Equal(reward.ToString(), Object.FindObjectOfType<AfterTenshoku>().DorayakiText.text);
		Answer(w);
		Assert.Null(Object.FindObjectOfType<AfterTenshoku>());

		// a candidate's cell opens its detail; its 転職 button changes the job
		var list = Object.FindObjectOfType<TenshokuListScene>();
		Host.RunFrames(3);
		// The first cell holds whichever job was drawn first, so the test reads its id instead of
		// naming a job.
		var cell = list.ShokugyouListRoot.TargetForShokugyouList.GetChild(0).GetComponent<ShokugyouCellComponent>();
		var job = (UserData.JobId)cell.ThisId;
		cell.OnPointerClick(null);
		Host.RunFrames(3);
		var shousai = Object.FindObjectOfType<TenshokuListShousaiScene>();
		Assert.Equal(job, shousai.SelectedJobId);
		Assert.Same(pzl.JobSpriteList[(int)job], shousai.JobImageList[0].sprite);
		shousai.ChooseManager.Target.UICallbackEntry_ButtonDown();
		shousai.ChooseManager.Target.UICallbackEntry_ButtonUp();
		// The tap changes the job: the rank goes back to 1, one change is counted, and the old
		// job, rank and dorayaki (0 here) are kept on the system scene.
		Host.RunFrames(3);
		Assert.Equal(job, Data.GetJob());
		Assert.Equal(1, Data.Rank);
		Assert.Equal(1, Data.GetJobChangeCount());
		Assert.Equal(UserData.JobId.PanYa, sys.PrevJobId);
		Assert.Equal(DefineValues.Status.TenshokuKanouLevel, sys.PrevRank);
		Assert.Equal(0, sys.PrevDorayaki);
		Assert.Equal(reward, Data.GetDorayakiNum());

		// the effect ends in the dorayaki the change brought (its moves time by the wall clock)
		Host.Pace = true;
		Assert.True(Host.RunUntil(() => Object.FindObjectOfType<SystemTextWindowComponent>() != null, 600));
		// The final dialog shows message 45, with (1) replaced by the reward.
		Assert.Equal(Message(45).Replace("(1)", reward.ToString()), Dialog().Description.text);
		Assert.True(list == null);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheTutorialsJobChangeOffersPanYaAlone()
	{
		Data.SetTutoState(UserData.TutoState.Tenshoku);
		var list = sys.CommonLoadLocalize("GameScene/TenshokuListScene", false).GetComponent<TenshokuListScene>();	// as the opening loads it
		Host.Frame();
		Assert.Equal(new[] { UserData.JobId.PanYa }, list.ShokugyouListRoot.SelectedJobIdList);
		Assert.Equal(1, list.ShokugyouListRoot.TargetForShokugyouList.childCount);
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(1, false, 6)]	// eleven released besides the current job: six drawn
	[InlineData(3, true, 10)]	// the third skill: ten drawn; three more released, but they need stars
	[InlineData(0, false, 1)]	// only one other job released
	public void TheDrawOffersReleasedJobsOtherThanTheCurrentOneEachOnce(int goalLv, bool selectable3, int count)
	{
		var jobs = sys.JobSettingListProp.Data;
		// Goal 0 is the test's own case: every job after jobs[0] is moved to timing 2 and the goal
		// set to 1, so only jobs[0] is released and exactly one job is drawn.
		if (goalLv == 0)
		{
			goalLv = 1;
			for (int i = 1; i < jobs.Count; i++) jobs[i].KaihouTiming = 2;
		}
		// FruitsYa is the current job, so it must never be drawn.
		Data.SetJobForced(UserData.JobId.FruitsYa);
		Data.SetMokuhyoLv(goalLv);
		Data.CopyTmpToMokuhyoData();
		Data.PassiveSkill.SelectableJob3 = selectable3;
		var list = sys.CommonLoadLocalize("GameScene/TenshokuListScene", false).GetComponent<TenshokuListScene>();
		Host.Frame();
		for (int n = 0; n < 30; n++)
		{
			var drawn = list.ShokugyouListRoot.SelectedJobIdList;
			Assert.Equal(count, drawn.Count);
			Assert.Equal(count, drawn.Distinct().Count());
			Assert.DoesNotContain(UserData.JobId.FruitsYa, drawn);
			Assert.All(drawn, j => Assert.True(jobs[(int)j].KaihouTiming <= goalLv && jobs[(int)j].Tokusei.EndsWith(",0")));	// no stars yet
			// Draws again; thirty draws check that the count and the rules hold for each result.
			list.StartShokugyouList();
		}
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheBackKeyInTheFirstDetailOpenedReturnsToTheList()
	{
		Data.SetTutoState(UserData.TutoState.None);
		Assert.True(Host.RunUntil(() => Object.FindObjectOfType<TitleScene>() != null, 200));	// the title has taken the back key
		Host.Frame();
		var list = sys.CommonLoadLocalize("GameScene/TenshokuListScene", false).GetComponent<TenshokuListScene>();
		Host.RunFrames(3);
		list.ShokugyouListRoot.TargetForShokugyouList.GetChild(0).GetComponent<ShokugyouCellComponent>().OnPointerClick(null);
		Host.RunFrames(3);
		var shousai = Object.FindObjectOfType<TenshokuListShousaiScene>();
		// With this rule the close trigger enters Closing, and the test then enters the header's
		// Closed state by hand.
		Host.AnimatorRules["close"] = "Closing";
		Host.PressKey(KeyCode.Escape);
		Host.RunFrames(3);
		shousai.ChooseManager.Target.HeaderAnime.EnterState("Closed");	// the header's closing ends
		Host.Frame();
		Assert.True(shousai == null);
		// Closing the detail screen lifts the list's blocker and leaves the list in place.
		Assert.False(list.BlockerForList.activeSelf);
		Assert.True(list != null);
		Assert.Empty(Host.Exceptions);
	}
}
