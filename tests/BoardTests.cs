using System.Linq;
using Library_SpriteStudio;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The puzzle board through PzlBlock's touch, as PuzzleScene sets it up.</summary>
public class BoardTests : EngineTest
{
	PuzzleScene pzl;
	PzlBlocksManager board;

	static readonly string[] specialPrefabs = { "bomb_anim", "cardboard_anim", "rocket01_anim", "rocket02_anim", "kabi_anim", "star_anim", "angel_panel", "mucin_anim" };

	/// <summary>
	/// The 7 x 7 board on the first tutorial day's layout (rows from the top, 1..5 = Normal1..5):
	/// 1245124 / 4512451 / 2124512 / 5451245 / 1254521 / 4533342 / 2511125. Beside it the
	/// PuzzleScene parts OnEraseBlocks reaches: the customer walks in and orders `order`.
	/// </summary>
	void Build(PzlBlock.BlockPattern order)
	{
		Boot();
		SystemScene.SetPause(SystemScene.PauseFlgId.Game, false);	// static: an earlier test may leave it set
		AppHelper.GetUserData().SetTutoState(UserData.TutoState.PuzzleKuroya);
		foreach (var p in specialPrefabs) Proto.Child(Host.NewPrefab("SpecialBlocks/" + p), "ssae").AddComponent<Script_SpriteStudio_Root>();
		Host.NewPrefab("SpecialBlocks/block_bonus").AddComponent<Script_SpriteStudio_Root>();
		pzl = Proto.Scene<PuzzleScene>("PuzzleScene");
		pzl.GOManager = Proto.Scene<GuestOrderManager>("GOManager");
		pzl.DbgManager = Proto.Scene<DebugMenuManager>("DbgManager");
		pzl.GuestNameko[0] = new PuzzleScene.GuestData { State = PuzzleScene.GuestState.WaitGuestIn };
		pzl.GOManager.OrderPattern = order;
		board = Proto.Scene<PzlBlocksManager>("PzlBlocks");
		board.PzlScene = pzl;
		pzl.PBManager = board;
		for (int x = 0; x < 7; x++)
			for (int y = 0; y < 7; y++)
			{
				var go = Proto.Child(board, "pzl_block_" + x + "_" + y);
				var b = go.AddComponent<PzlBlock>();
				b.ControlPrefab = Proto.Child(go, "ControlPrefab");
				Proto.Child(b.ControlPrefab, "block_anim").AddComponent<Script_SpriteStudio_Root>();
			}
		board.gameObject.SetActive(true);
		Host.Frame();
		board.SetState(PzlBlocksManager.State.Update);
	}

	PzlBlock At(int x, int y) => board.Blocks[x, y];

	static void Touch(PzlBlock b) => b.OnPointerDown(new PointerEventData(null));

	void Settle() => Assert.True(Host.RunUntil(() => board.GetIsCanErase(), 300));

	long Products => pzl.GOManager.ProductDuringInAnime;

	[Fact]
	public void TouchErasesTheGroupThenTheColumnsFallAndRefill()
	{
		Build(PzlBlock.BlockPattern.Normal3);
		var group = new[] { At(2, 5), At(3, 5), At(4, 5) };
		var above = At(3, 4);
		var below = At(3, 6);
		Touch(At(3, 5));
		Assert.All(group, b => Assert.True(b.Erased));
		Assert.False(board.GetIsCanErase());
		Settle();
		Assert.Equal(3, Products);
		Assert.Same(above, At(3, 5));
		Assert.Same(below, At(3, 6));
		Assert.Equal(PzlBlock.BlockPattern.Normal4, above.Pattern);
		Assert.Equal(DefineValues.PzlBlock.GetDefaultPzlBlockPos(3, 5), above.transform.localPosition);
		for (int x = 2; x <= 4; x++)
		{
			Assert.Contains(At(x, 0), group);
			Assert.False(At(x, 0).Erased);
			Assert.True(PzlBlock.IsNormalBlock(At(x, 0).Pattern));
			Assert.Equal(DefineValues.PzlBlock.GetDefaultPzlBlockPos(x, 0), At(x, 0).transform.localPosition);
		}
		Assert.Empty(Host.Exceptions);
	}

	/// <summary>
	/// A special block at (3,5) raises the multiplier of the blocks it reaches (a bomb its eight
	/// neighbours, a rocket its row or column) without erasing them, breaks the cardboard at (4,5)
	/// if it reaches it, and is used up. Then the row of three Normal1 at the bottom pays 1 per
	/// block, 2 per block it reached.
	/// </summary>
	[Theory]
	[InlineData(PzlBlock.BlockPattern.Bomb, 6, true)]
	[InlineData(PzlBlock.BlockPattern.RocketYoko, 3, true)]
	[InlineData(PzlBlock.BlockPattern.RocketTate, 4, false)]
	public void SpecialBlockRaisesTheMultiplierOfWhatItReaches(PzlBlock.BlockPattern special, long products, bool cardboardBreaks)
	{
		Build(PzlBlock.BlockPattern.Normal1);
		var sp = At(3, 5);
		var cardboard = At(4, 5);
		sp.SetPattern(special);
		cardboard.SetPattern(PzlBlock.BlockPattern.CardBoard);
		var bottom = new[] { At(2, 6), At(3, 6), At(4, 6) };
		var left = At(2, 5);
		Touch(sp);
		Settle();
		Assert.Same(left, At(2, 5));
		Assert.Same(sp, At(3, 0));
		Assert.True(PzlBlock.IsNormalBlock(sp.Pattern));
		Assert.Equal(cardboardBreaks, PzlBlock.IsNormalBlock(cardboard.Pattern));
		Assert.Equal(bottom, new[] { At(2, 6), At(3, 6), At(4, 6) });
		Assert.All(bottom, b => Assert.Equal(PzlBlock.BlockPattern.Normal1, b.Pattern));
		Assert.Equal(0, Products);

		Touch(At(3, 6));
		Settle();
		Assert.Equal(products, Products);
		Assert.Equal(products > 3, pzl.GOManager.ErasedKasarnegakeRate);
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(PzlBlocksManager.State.None)]
	public void TouchOutsideUpdateDoesNothing(PzlBlocksManager.State state)
	{
		Build(PzlBlock.BlockPattern.Normal3);
		board.SetState(state);
		var before = board.Blocks.Cast<PzlBlock>().ToArray();
		Touch(At(3, 5));
		Host.RunFrames(30);
		Assert.Equal(before, board.Blocks.Cast<PzlBlock>().ToArray());
		Assert.DoesNotContain(before, b => b.Erased);
		Assert.Equal(0, Products);
	}

	[Fact]
	public void TutorialIgnoredBlockCannotBeErased()
	{
		Build(PzlBlock.BlockPattern.Normal3);
		board.SetIgnoreBlockTuto1();
		Touch(At(3, 5));
		Host.RunFrames(30);
		Assert.False(At(3, 5).Erased);
		Assert.True(board.GetIsCanErase());
		Assert.Equal(0, Products);
	}

	/// <summary>
	/// The three blocks at (2..4,6) erased while a production skill is active (Lv1: Param 1), then
	/// the three Normal3 that fall there erased after it ends: 多めに生産 doubles the ordered
	/// products, これだけ生産 counts an unordered pattern toward the order, なんでも換金 pays 1 NP
	/// a product of an unordered pattern.
	/// </summary>
	[Theory]
	[InlineData(UserData.SkillId.Oomeniseisan, true, 6, 0)]
	[InlineData(UserData.SkillId.Koredakeseisan, false, 3, 0)]
	[InlineData(UserData.SkillId.Nandemokankin, false, 0, 3)]
	public void AProductionSkillChangesWhatAnEraseGivesWhileItIsActive(UserData.SkillId skill, bool ordered, long products, long np)
	{
		Build(ordered ? PzlBlock.BlockPattern.Normal1 : PzlBlock.BlockPattern.Normal5);
		var data = AppHelper.GetUserData();
		data.RecoverSkillStock(skill);
		data.UseSkill(skill);
		Touch(At(3, 6));
		Settle();
		Assert.Equal(products, Products);
		Assert.Equal(np, (long)data.Np);

		Assert.True(Host.RunUntil(() => !data.GetActiveSkillFlagList(skill), 60, 1f));
		if (ordered) pzl.GOManager.OrderPattern = PzlBlock.BlockPattern.Normal3;
		Touch(At(3, 6));
		Settle();
		Assert.Equal(products + (ordered ? 3 : 0), Products);
		Assert.Equal(np, (long)data.Np);
		Assert.Empty(Host.Exceptions);
	}
}
