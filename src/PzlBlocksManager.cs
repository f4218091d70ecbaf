using System;
using System.Collections;
using System.Collections.Generic;
using LocalExt;
using UnityEngine;

/// <summary>
/// The puzzle board. The blocks are the PzlBlock children of this object (named "..._x_y"); they
/// are never destroyed, only reused through CreateBlock and SetPattern.
/// A touch on a normal block erases its group of the same colour and reports the products of
/// each erased pattern to PuzzleScene; a group of RocketGroupNum or more leaves a special block on
/// the touched cell. A touched special block plays its invoke animation and raises the stack
/// multiplier (RateElem) of the normal blocks it reaches: a bomb its 8 neighbours, a rocket its
/// row (Yoko) or column (Tate), a star StarTargetNum random blocks, an angel panel every block.
/// Cardboard and mould break, and mucin comes off, when a group next to them is erased or a
/// special reaches them. Then the columns fall and the emptied cells are refilled from the top.
/// </summary>
public class PzlBlocksManager : LocalMono
{
	public enum State
	{
		Update,
		None,
		NoneTuto
	}

	private enum PanelAreaAnimeId
	{
		Normal,
		Danger,
		Out
	}

	private enum Phase
	{
		Idle,
		Erasing,
		Falling
	}

	// 特殊ブロックができるグループの大きさ
	private const int RocketGroupNum = 5;
	private const int BombGroupNum = 7;
	private const int StarGroupNum = 9;
	private const int AngelGroupNum = 12;
	// 星1つで倍率が上がるブロック数
	private const int StarTargetNum = 5;
	// 落下の加速 (localPosition per second, per second)
	private const float FallAccel = 3000f;
	// 揺れ幅
	private const float ShakeWidth = 3f;
	private const float ConnectorFadeTime = 0.1f;
	// お客さんが危険（残り5ターン以下）な時のセイサンスウの上乗せ
	private const decimal SetsujitsusaRate = 0.1m;

	/// <summary>
	/// Tutorial boards, row 0 at the top: '1'..'5' Normal1..5, 'a'..'e' the same under mucin,
	/// 'K' mould. The groups the tutorial lets the player touch are at tutoCells.
	/// </summary>
	private static readonly string[] tutoLayoutKuroya = new string[]
	{
		"1245124",
		"4512451",
		"2124512",
		"5451245",
		"1254521",
		"4533342",
		"2511125"
	};

	private static readonly string[] tutoLayoutDay2 = new string[]
	{
		"1345134",
		"5134513",
		"3451345",
		"1513451",
		"4135134",
		"3314531",
		"4422222"
	};

	private static readonly string[] tutoLayoutDay3 = new string[]
	{
		"2345234",
		"4523452",
		"3452345",
		"5235c23",
		"2311145",
		"4523452",
		"23K5552"
	};

	public SystemScene SysScene;

	public PuzzleScene PzlScene;

	public Script_SpriteStudio_Root PanelArea;

	public SpriteRenderer[] Connectors = new SpriteRenderer[0];

	public PzlBlock[,] Blocks;

	/// <summary>
	/// Blocks landed per column in the current fall (PzlBlock.Gravity counts them).
	/// </summary>
	public int[] FallenBlockNum;

	/// <summary>
	/// Erased blocks whose out animation has ended in the current touch.
	/// </summary>
	public int ErasedBlockCount;

	public List<LittleStarSsaeDataList> lssdAll = new List<LittleStarSsaeDataList>();

	/// <summary>
	/// Blocks already aimed at by a star in the current touch.
	/// </summary>
	public List<PzlBlock> kaburiCheck = new List<PzlBlock>();

	private State state = State.None;
	private Phase phase;
	private int invokeAnimeCount;
	private int eraseTarget;
	private int[] fallingNum;
	private bool[,] ignore;
	private bool isTengokuTime;
	private bool isDanger;
	private bool isShaking;
	private TutorialManager.LocalState? tutoPhase;
	private TutorialManager.LocalState? touchedTutoPhase;
	private PzlBlock createdSpecial;

	protected override void onStart()
	{
		SysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		PzlBlock[] list = GetComponentsInChildren<PzlBlock>();
		int w = 0;
		int h = 0;
		for (int i = 0; i < list.Length; i++)
		{
			w = Mathf.Max(w, list[i].BX + 1);
			h = Mathf.Max(h, list[i].BY + 1);
		}
		Blocks = new PzlBlock[w, h];
		FallenBlockNum = new int[w];
		fallingNum = new int[w];
		ignore = new bool[w, h];
		string[] layout = getTutoLayout();
		for (int i = 0; i < list.Length; i++)
		{
			PzlBlock b = list[i];
			b.Manager = this;
			Blocks[b.BX, b.BY] = b;
			b.CreateBlock(b.BX, b.BY);
			if (layout == null)
			{
				setPatternWithAnime(b, getRandomPattern());
			}
			else
			{
				setLayoutPattern(b, layout[b.BY][b.BX]);
			}
		}
		SetPanelAreaNormal();
	}

	protected override void onUpdate()
	{
		if (SystemScene.GetIsPause(SystemScene.PauseFlgId.Game))
		{
			return;
		}
		updateShake();
		if (phase == Phase.Erasing && invokeAnimeCount == 0 && ErasedBlockCount >= eraseTarget)
		{
			startFall();
		}
		else if (phase == Phase.Falling)
		{
			updateFall();
		}
	}

	public void SetState(State st)
	{
		state = st;
	}

	public State GetState()
	{
		return state;
	}

	/// <summary>
	/// A touch is taken only in Update and while no earlier touch is still erasing or falling.
	/// </summary>
	public bool GetIsCanErase()
	{
		return state == State.Update && phase == Phase.Idle;
	}

	public int GetInvokeAnimeCount()
	{
		return invokeAnimeCount;
	}

	public void ResetInvokeAnimeCount()
	{
		invokeAnimeCount = 0;
	}

	/// <summary>
	/// isTouch is false when another special block sets this one off.
	/// </summary>
	public void OnBlockTouched(PzlBlock block, bool isTouch)
	{
		if (isTouch)
		{
			if (ignore[block.BX, block.BY])
			{
				return;
			}
			// ムチン付き・ダンボール・カビは触っても何も起きない
			if (PzlBlock.IsNormalBlock(block.Pattern) ? block.IsMucin : !getIsInvokable(block.Pattern))
			{
				return;
			}
			phase = Phase.Erasing;
			eraseTarget = 0;
			ErasedBlockCount = 0;
			createdSpecial = null;
			touchedTutoPhase = tutoPhase;
			// 天国時間中は手数を使わない
			if (!isTengokuTime)
			{
				PzlScene.SubTurn();
			}
		}
		if (PzlBlock.IsNormalBlock(block.Pattern))
		{
			eraseGroup(block);
		}
		else
		{
			invoke(block);
		}
	}

	/// <summary>
	/// Products a colour yields: level x rank rate x count x (1 + the colour's and the job's
	/// production bonus %) x (1 + setsujitsusaOrZero), rounded up. count is the number of blocks
	/// with each block's stack multiplier (a x4 block counts 4).
	/// </summary>
	public long CalcDamage(PzlBlock.BlockColor color, int lv, decimal rate, int combo, decimal setsujitsusaOrZero)
	{
		UserData userData = AppHelper.GetUserData();
		decimal colorUp = 0m;
		switch (color)
		{
		case PzlBlock.BlockColor.Red:
			colorUp = userData.PassiveSkill.SeisanUpRed;
			break;
		case PzlBlock.BlockColor.Blue:
			colorUp = userData.PassiveSkill.SeisanUpBlue;
			break;
		case PzlBlock.BlockColor.Yellow:
			colorUp = userData.PassiveSkill.SeisanUpYellow;
			break;
		case PzlBlock.BlockColor.Green:
			colorUp = userData.PassiveSkill.SeisanUpGreen;
			break;
		case PzlBlock.BlockColor.Purple:
			colorUp = userData.PassiveSkill.SeisanUpPurple;
			break;
		}
		decimal shikakuRate = 1.0m + AppHelper.PercentToRate(colorUp + userData.CurrentSeisanUpWithJobBonusPercent);
		decimal num = lv * rate * combo * shikakuRate * (1.0m + setsujitsusaOrZero);
		return (long)Math.Ceiling(num);
	}

	private void eraseGroup(PzlBlock block)
	{
		List<PzlBlock> group = new List<PzlBlock>();
		collectGroup(block, block.Color, group);
		UserData userData = AppHelper.GetUserData();
		// パターンごとのブロック数（重ねがけ倍率込み）
		Dictionary<PzlBlock.BlockPattern, int> combo = new Dictionary<PzlBlock.BlockPattern, int>();
		int minX = block.BX;
		int maxX = block.BX;
		int minY = block.BY;
		int maxY = block.BY;
		for (int i = 0; i < group.Count; i++)
		{
			PzlBlock b = group[i];
			b.SameChecked = false;
			combo.TryGetValue(b.Pattern, out int n);
			combo[b.Pattern] = n + b.GetBlockRate();
			if (b.RateElem > 0)
			{
				PzlScene.GOManager.ErasedKasarnegakeRate = true;
			}
			minX = Mathf.Min(minX, b.BX);
			maxX = Mathf.Max(maxX, b.BX);
			minY = Mathf.Min(minY, b.BY);
			maxY = Mathf.Max(maxY, b.BY);
		}
		int lv = userData.GetShouhinLevel(block.Color);
		decimal rate = userData.GetRankSetting().SeisanRate;
		foreach (KeyValuePair<PzlBlock.BlockPattern, int> kv in combo)
		{
			long num = CalcDamage(block.Color, lv, rate, kv.Value, isDanger ? SetsujitsusaRate : 0m);
			// 多めに生産：発動中は資格レベルのParam倍を上乗せする
			num += (long)(num * getActiveSkillParam(UserData.SkillId.Oomeniseisan));
			// これだけ生産：発動中は消した通常ブロックを注文の商品として数える（注文がある間）
			PzlBlock.BlockPattern order = PzlScene.GOManager.OrderPattern;
			PzlBlock.BlockPattern ptn = userData.GetActiveSkillFlagList(UserData.SkillId.Koredakeseisan) && order != PzlBlock.BlockPattern.None ? order : kv.Key;
			// なんでも換金：発動中は注文でない商品が1個につき資格レベルのParam NPになる
			if (ptn != order)
			{
				userData.AddNp((long)(num * getActiveSkillParam(UserData.SkillId.Nandemokankin)));
			}
			UnityEngine.Debug.Log("消したブロック " + kv.Key + " x" + kv.Value + " → " + num);
			PzlScene.OnEraseBlocks(ptn, num);
		}

		PzlBlock.BlockPattern sp = PzlBlock.BlockPattern.None;
		if (group.Count >= AngelGroupNum)
		{
			sp = PzlBlock.BlockPattern.Angel;
		}
		else if (group.Count >= StarGroupNum)
		{
			sp = PzlBlock.BlockPattern.Star;
		}
		else if (group.Count >= BombGroupNum)
		{
			sp = PzlBlock.BlockPattern.Bomb;
		}
		else if (group.Count >= RocketGroupNum)
		{
			// 横長のグループは横ロケット
			sp = (maxX - minX >= maxY - minY) ? PzlBlock.BlockPattern.RocketYoko : PzlBlock.BlockPattern.RocketTate;
		}
		for (int i = 0; i < group.Count; i++)
		{
			if (group[i] != block || sp == PzlBlock.BlockPattern.None)
			{
				eraseBlock(group[i]);
			}
		}
		for (int i = 0; i < group.Count; i++)
		{
			int x = group[i].BX;
			int y = group[i].BY;
			hitObstacle(x - 1, y);
			hitObstacle(x + 1, y);
			hitObstacle(x, y - 1);
			hitObstacle(x, y + 1);
		}
		if (sp != PzlBlock.BlockPattern.None)
		{
			block.ResetRateElem();
			setPatternWithAnime(block, sp);
			createdSpecial = block;
		}
	}

	/// <summary>
	/// The Param of a skill's qualification at its level (clamped to 1..the last level, as the
	/// skill text reads it), or 0 while the skill is not active.
	/// </summary>
	private decimal getActiveSkillParam(UserData.SkillId id)
	{
		UserData userData = AppHelper.GetUserData();
		if (!userData.GetActiveSkillFlagList(id))
		{
			return 0m;
		}
		int shikaku = (int)UserData.ShikakuId.YobikomiJouzuShi + (int)id;
		List<ShikakuParamData> param = SysScene.ShikakuSettingListProp.GetData(shikaku).ParamData;
		return param[Mathf.Clamp(userData.GetShikakuLevel(shikaku), 1, param.Count) - 1].GetParam(1);
	}

	private void collectGroup(PzlBlock b, PzlBlock.BlockColor color, List<PzlBlock> group)
	{
		if (b.SameChecked || !PzlBlock.IsNormalBlock(b.Pattern) || b.IsMucin || b.Color != color)
		{
			return;
		}
		b.SameChecked = true;
		group.Add(b);
		int x = b.BX;
		int y = b.BY;
		if (x > 0) collectGroup(Blocks[x - 1, y], color, group);
		if (x < Blocks.GetLength(0) - 1) collectGroup(Blocks[x + 1, y], color, group);
		if (y > 0) collectGroup(Blocks[x, y - 1], color, group);
		if (y < Blocks.GetLength(1) - 1) collectGroup(Blocks[x, y + 1], color, group);
	}

	private void eraseBlock(PzlBlock b)
	{
		b.Erase();
		eraseTarget++;
	}

	/// <summary>
	/// Next to an erased group: cardboard and mould break, mucin comes off.
	/// </summary>
	private void hitObstacle(int x, int y)
	{
		if (x < 0 || y < 0 || x >= Blocks.GetLength(0) || y >= Blocks.GetLength(1))
		{
			return;
		}
		PzlBlock b = Blocks[x, y];
		if (b.Erased)
		{
			return;
		}
		if (b.Pattern == PzlBlock.BlockPattern.CardBoard || b.Pattern == PzlBlock.BlockPattern.Kabi)
		{
			eraseBlock(b);
		}
		else if (b.IsMucin)
		{
			b.SetAnimeSpecialBlock((int)PzlBlock.MucinAnimeId.Break, 1, SystemScene.PauseFlgId.Game, delegate
			{
				b.SetMucin(false);
			});
		}
	}

	private static bool getIsInvokable(PzlBlock.BlockPattern ptn)
	{
		return ptn == PzlBlock.BlockPattern.Bomb || ptn == PzlBlock.BlockPattern.RocketYoko || ptn == PzlBlock.BlockPattern.RocketTate
			|| ptn == PzlBlock.BlockPattern.Star || ptn == PzlBlock.BlockPattern.Angel;
	}

	private void invoke(PzlBlock sp)
	{
		if (sp.IsInvoked)
		{
			return;
		}
		sp.IsInvoked = true;
		invokeAnimeCount++;
		int animeNo = (int)PzlBlock.BombAnimeId.Invoke;
		if (sp.Pattern == PzlBlock.BlockPattern.Star)
		{
			animeNo = (int)PzlBlock.StarAnimeId.Out;
		}
		else if (sp.Pattern == PzlBlock.BlockPattern.Angel)
		{
			animeNo = (int)PzlBlock.AngelAnimeId.Invoke;
		}
		sp.SetAnimeSpecialBlock(animeNo, 1, SystemScene.PauseFlgId.Game, delegate
		{
			if (sp.Pattern == PzlBlock.BlockPattern.Star)
			{
				launchStars(sp);
				return;
			}
			int w = Blocks.GetLength(0);
			int h = Blocks.GetLength(1);
			for (int x = 0; x < w; x++)
			{
				for (int y = 0; y < h; y++)
				{
					bool hit = false;
					switch (sp.Pattern)
					{
					case PzlBlock.BlockPattern.Bomb:
						hit = Mathf.Abs(x - sp.BX) <= 1 && Mathf.Abs(y - sp.BY) <= 1;
						break;
					case PzlBlock.BlockPattern.RocketYoko:
						hit = y == sp.BY;
						break;
					case PzlBlock.BlockPattern.RocketTate:
						hit = x == sp.BX;
						break;
					case PzlBlock.BlockPattern.Angel:
						hit = true;
						break;
					}
					if (hit)
					{
						affect(Blocks[x, y], sp.Pattern);
					}
				}
			}
			endInvoke(sp);
		});
	}

	/// <summary>
	/// Little stars fly to blocks no other star of this touch has aimed at; each raises its
	/// block's multiplier when it lands.
	/// </summary>
	private void launchStars(PzlBlock sp)
	{
		LittleStarSsaeDataList list = new LittleStarSsaeDataList();
		lssdAll.Add(list);
		List<PzlBlock> cand = new List<PzlBlock>();
		foreach (PzlBlock b in Blocks)
		{
			if (PzlBlock.IsNormalBlock(b.Pattern) && !b.IsMucin && !b.Erased && !kaburiCheck.Contains(b))
			{
				cand.Add(b);
			}
		}
		while (list.LssdList.Count < StarTargetNum && cand.Count > 0)
		{
			int idx = (cand.Count > 1) ? RandomUtil.GetMTRandomInt(cand.Count) : 0;
			PzlBlock t = cand[idx];
			cand.RemoveAt(idx);
			kaburiCheck.Add(t);
			GameObject go = UnityEngine.Object.Instantiate(Resources.Load("SpecialBlocks/star_anim") as GameObject);
			go.transform.parent = base.transform;
			go.transform.localPosition = t.transform.localPosition + new Vector3(0f, 0f, -3f);
			LittleStarSsaeData d = new LittleStarSsaeData();
			d.Ssae = go.GetComponentInChildren<Script_SpriteStudio_Root>();
			d.BX = t.BX;
			d.BY = t.BY;
			list.LssdList.Add(d);
		}
		if (list.LssdList.Count == 0)
		{
			endInvoke(sp);
			return;
		}
		foreach (LittleStarSsaeData d in list.LssdList)
		{
			this.SetSsaeAnime(d.Ssae, (int)PzlBlock.StarAnimeId.Out, 1, SystemScene.PauseFlgId.Game, delegate
			{
				affect(Blocks[d.BX, d.BY], PzlBlock.BlockPattern.Star);
				destroySafety(d.Ssae.gameObject);
				list.invokeStarCount++;
				if (list.invokeStarCount == list.LssdList.Count)
				{
					endInvoke(sp);
				}
			});
		}
	}

	/// <summary>
	/// A normal block gets its multiplier raised, mucin comes off, cardboard and mould break and
	/// another special block goes off too.
	/// </summary>
	private void affect(PzlBlock b, PzlBlock.BlockPattern spPtn)
	{
		if (b.Erased || b.IsInvoked)
		{
			return;
		}
		if (PzlBlock.IsNormalBlock(b.Pattern))
		{
			if (b.IsMucin)
			{
				hitObstacle(b.BX, b.BY);
				return;
			}
			b.AddRateElem(spPtn);
			b.SetNormalBlockAnime((int)PzlBlock.NormalAnimeId.Affected, 1, SystemScene.PauseFlgId.Game, delegate
			{
			});
		}
		else if (getIsInvokable(b.Pattern))
		{
			OnBlockTouched(b, false);
		}
		else
		{
			hitObstacle(b.BX, b.BY);
		}
	}

	/// <summary>
	/// The special block is used up: its overlay goes and the cell is refilled with the others.
	/// </summary>
	private void endInvoke(PzlBlock sp)
	{
		sp.Erased = true;
		sp.DeleteSpecialBlock();
		sp.ResetRateElem();
		eraseTarget++;
		ErasedBlockCount++;
		invokeAnimeCount--;
	}

	/// <summary>
	/// Each remaining block falls by the number of erased blocks below it.
	/// </summary>
	private void startFall()
	{
		int w = Blocks.GetLength(0);
		for (int x = 0; x < w; x++)
		{
			FallenBlockNum[x] = 0;
			fallingNum[x] = 0;
			int erased = 0;
			for (int y = Blocks.GetLength(1) - 1; y >= 0; y--)
			{
				PzlBlock b = Blocks[x, y];
				if (b.Erased)
				{
					erased++;
				}
				else
				{
					b.FallCount = erased;
					if (b.Fall())
					{
						fallingNum[x]++;
					}
				}
			}
		}
		phase = Phase.Falling;
	}

	private void updateFall()
	{
		foreach (PzlBlock b in Blocks)
		{
			if (b.isFalling)
			{
				b.FallingParam -= FallAccel * Time.deltaTime * Time.deltaTime;
				b.Gravity();
			}
		}
		for (int x = 0; x < FallenBlockNum.Length; x++)
		{
			if (FallenBlockNum[x] < fallingNum[x])
			{
				return;
			}
		}
		settle();
	}

	/// <summary>
	/// Puts the landed blocks in their new cells and reuses the erased ones as new blocks in the
	/// emptied top cells.
	/// </summary>
	private void settle()
	{
		int w = Blocks.GetLength(0);
		int h = Blocks.GetLength(1);
		for (int x = 0; x < w; x++)
		{
			PzlBlock[] col = new PzlBlock[h];
			int n = 0;
			for (int y = 0; y < h; y++)
			{
				PzlBlock b = Blocks[x, y];
				if (b.Erased)
				{
					col[n++] = b;
				}
				else
				{
					col[y + b.FallCount] = b;
				}
			}
			for (int y = 0; y < h; y++)
			{
				PzlBlock b = col[y];
				bool renew = b.Erased;
				Blocks[x, y] = b;
				b.CreateBlock(x, y);
				if (renew)
				{
					setPatternWithAnime(b, getRandomPattern());
				}
			}
		}
		phase = Phase.Idle;
		// チュートリアルの操作待ちフェーズを進める
		if (touchedTutoPhase.HasValue)
		{
			if (touchedTutoPhase == TutorialManager.LocalState.Phase7_3 && createdSpecial != null)
			{
				Vector3 pos = createdSpecial.transform.position;
				PzlScene.TutoManager.SetPositionSpecialBlockMask(pos.x, pos.y);
				PzlScene.TutoManager.SetPositionTouchAnime(pos.x, pos.y);
			}
			touchedTutoPhase = null;
			PzlScene.TutoManager.AddPhaseState();
		}
	}

	private PzlBlock.BlockPattern getRandomPattern()
	{
		// デバッグの「ブロック3種」がONなら通常ブロックの最初の3種だけ配る
		bool kindCut = DebugFlgChecker.IsDebugMode && PzlScene.DbgManager.DebugBlockKindCutFlg;
		return (PzlBlock.BlockPattern)RandomUtil.GetMTRandomInt(kindCut ? 3 : DefineValues.PzlBlock.NormalBlockPatternNum);
	}

	/// <summary>
	/// Sets the pattern and starts a special block's waiting animation (mould plays it once, so
	/// its play-end handler can pick the next idle move).
	/// </summary>
	private void setPatternWithAnime(PzlBlock b, PzlBlock.BlockPattern ptn)
	{
		b.SetPattern(ptn);
		switch (ptn)
		{
		case PzlBlock.BlockPattern.Kabi:
			b.SetAnimeSpecialBlock((int)PzlBlock.KabiAnimeId.Wait, 1, SystemScene.PauseFlgId.Game, delegate
			{
			});
			break;
		case PzlBlock.BlockPattern.Angel:
			b.SetAnimeSpecialBlock((int)PzlBlock.AngelAnimeId.Wait, 0, SystemScene.PauseFlgId.Game, delegate
			{
			});
			break;
		case PzlBlock.BlockPattern.Bomb:
		case PzlBlock.BlockPattern.CardBoard:
		case PzlBlock.BlockPattern.RocketYoko:
		case PzlBlock.BlockPattern.RocketTate:
		case PzlBlock.BlockPattern.Star:
			b.SetAnimeSpecialBlock(0, 0, SystemScene.PauseFlgId.Game, delegate
			{
			});
			break;
		}
	}

	private string[] getTutoLayout()
	{
		UserData userData = AppHelper.GetUserData();
		if (userData.GetIsTutoState(UserData.TutoState.PuzzleKuroya))
		{
			return tutoLayoutKuroya;
		}
		if (userData.GetIsTutoState(UserData.TutoState.PuzzleDay2))
		{
			return tutoLayoutDay2;
		}
		if (userData.GetIsTutoState(UserData.TutoState.PuzzleDay3))
		{
			return tutoLayoutDay3;
		}
		return null;
	}

	private void setLayoutPattern(PzlBlock b, char c)
	{
		if (c == 'K')
		{
			setPatternWithAnime(b, PzlBlock.BlockPattern.Kabi);
		}
		else if (c >= 'a')
		{
			b.SetPattern((PzlBlock.BlockPattern)(c - 'a'));
			b.SetMucin(true);
			b.SetAnimeSpecialBlock((int)PzlBlock.MucinAnimeId.Wait, 0, SystemScene.PauseFlgId.Game, delegate
			{
			});
		}
		else
		{
			b.SetPattern((PzlBlock.BlockPattern)(c - '1'));
		}
	}

	/// <summary>
	/// The blocks shake until PuzzleScene sets ShakeEndFlag.
	/// </summary>
	public void ShakeBlocks()
	{
		isShaking = true;
	}

	private void updateShake()
	{
		if (!isShaking)
		{
			return;
		}
		isShaking = !PzlScene.ShakeEndFlag;
		foreach (PzlBlock b in Blocks)
		{
			Vector3 pos = Vector3.zero;
			if (isShaking)
			{
				pos.x = ShakeWidth * (RandomUtil.GetMTRandomInt(3) - 1);
				pos.y = ShakeWidth * (RandomUtil.GetMTRandomInt(3) - 1);
			}
			b.Ssae.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// せり上がり: every column moves up one row; the top block comes back as the new bottom
	/// row, which brings one cardboard in a random column.
	/// </summary>
	public void Seriagari()
	{
		if (phase != Phase.Idle)
		{
			return;
		}
		int w = Blocks.GetLength(0);
		int h = Blocks.GetLength(1);
		int cardBoardX = RandomUtil.GetMTRandomInt(w);
		for (int x = 0; x < w; x++)
		{
			PzlBlock top = Blocks[x, 0];
			for (int y = 0; y < h - 1; y++)
			{
				Blocks[x, y] = Blocks[x, y + 1];
				Blocks[x, y].CreateBlock(x, y);
			}
			Blocks[x, h - 1] = top;
			top.ResetRateElem();
			top.SetMucin(false);
			top.CreateBlock(x, h - 1);
			setPatternWithAnime(top, (x == cardBoardX) ? PzlBlock.BlockPattern.CardBoard : getRandomPattern());
		}
		PzlScene.RestartSeriagari();
	}

	public void FadeOutAllBlocks()
	{
		foreach (PzlBlock b in Blocks)
		{
			b.IsStartedOut = true;
			b.SetNormalBlockAnime((int)PzlBlock.NormalAnimeId.Out, 1, SystemScene.PauseFlgId.Game, delegate
			{
			});
			b.SetAnimeSpecialBlock(getOutAnimeId(b), 1, SystemScene.PauseFlgId.Game, delegate
			{
			});
			b.PlayOutAnimeKasanegakeRate();
		}
	}

	private static int getOutAnimeId(PzlBlock b)
	{
		if (b.IsMucin)
		{
			return (int)PzlBlock.MucinAnimeId.Out;
		}
		switch (b.Pattern)
		{
		case PzlBlock.BlockPattern.Bomb:
			return (int)PzlBlock.BombAnimeId.Out;
		case PzlBlock.BlockPattern.CardBoard:
			return (int)PzlBlock.CardBoardAnimeId.Out;
		case PzlBlock.BlockPattern.RocketYoko:
		case PzlBlock.BlockPattern.RocketTate:
			return (int)PzlBlock.RocketAnimeId.Out;
		case PzlBlock.BlockPattern.Kabi:
			return (int)PzlBlock.KabiAnimeId.Out;
		case PzlBlock.BlockPattern.Star:
			return (int)PzlBlock.StarAnimeId.Out;
		case PzlBlock.BlockPattern.Angel:
			return (int)PzlBlock.AngelAnimeId.Out;
		}
		return -1;
	}

	public void FadeOutAllConnectors()
	{
		StartCoroutine(fadeOutConnectors());
	}

	private IEnumerator fadeOutConnectors()
	{
		float t = 0f;
		while (t < ConnectorFadeTime)
		{
			t += Time.deltaTime;
			for (int i = 0; i < Connectors.Length; i++)
			{
				Color c = Connectors[i].color;
				c.a = Mathf.Clamp01(1f - t / ConnectorFadeTime);
				Connectors[i].color = c;
			}
			yield return null;
		}
	}

	public void FadeOutPanelArea()
	{
		this.SetSsaeAnime(PanelArea, (int)PanelAreaAnimeId.Out, 1, SystemScene.PauseFlgId.Game, delegate
		{
		});
	}

	/// <summary>
	/// Danger (the customer has 5 turns or fewer) also adds SetsujitsusaRate to the products.
	/// </summary>
	public void SetPanelAreaDanger()
	{
		isDanger = true;
		this.SetSsaeAnime(PanelArea, (int)PanelAreaAnimeId.Danger, 0, SystemScene.PauseFlgId.Game, delegate
		{
		});
	}

	public void SetPanelAreaNormal()
	{
		isDanger = false;
		this.SetSsaeAnime(PanelArea, (int)PanelAreaAnimeId.Normal, 0, SystemScene.PauseFlgId.Game, delegate
		{
		});
	}

	/// <summary>
	/// 天国時間: touches use no turns while it lasts.
	/// </summary>
	public void SetTengokuTime(bool b, Action onFinish)
	{
		isTengokuTime = b;
		onFinish();
	}

	#region Tutorial
	public void IgnoreAllBlocks()
	{
		tutoPhase = null;
		setIgnoreAll(true);
	}

	public void ResetIgnoreBlock()
	{
		tutoPhase = null;
		setIgnoreAll(false);
	}

	public void SetIgnoreBlockTuto1()
	{
		setIgnoreTuto(TutorialManager.LocalState.Phase1_2, 3, 6);
	}

	public void SetIgnoreBlockTuto2()
	{
		setIgnoreTuto(TutorialManager.LocalState.Phase2_2, 3, 6);
	}

	public void SetIgnoreBlockTuto7_2()
	{
		setIgnoreTuto(TutorialManager.LocalState.Phase7_2, 0, 6);
	}

	public void SetIgnoreBlockTuto7_3()
	{
		setIgnoreTuto(TutorialManager.LocalState.Phase7_3, 4, 6);
	}

	public void SetIgnoreBlockTuto8_2_1()
	{
		setIgnoreTuto(TutorialManager.LocalState.Phase8_2_1, 3, 4);
	}

	public void SetIgnoreBlockTuto8_2_2()
	{
		setIgnoreTuto(TutorialManager.LocalState.Phase8_2_2, 4, 6);
	}

	/// <summary>
	/// Lets the rockets (made in Phase7_3) be touched.
	/// </summary>
	public void SetRocketIgnoreFlgFalse()
	{
		tutoPhase = TutorialManager.LocalState.Phase7_6;
		foreach (PzlBlock b in Blocks)
		{
			if (b.Pattern == PzlBlock.BlockPattern.RocketYoko || b.Pattern == PzlBlock.BlockPattern.RocketTate)
			{
				ignore[b.BX, b.BY] = false;
			}
		}
	}

	private void setIgnoreAll(bool b)
	{
		for (int x = 0; x < ignore.GetLength(0); x++)
		{
			for (int y = 0; y < ignore.GetLength(1); y++)
			{
				ignore[x, y] = b;
			}
		}
	}

	/// <summary>
	/// Only the group at (x, y) of the tutorial board can be touched; its touch ends the phase.
	/// </summary>
	private void setIgnoreTuto(TutorialManager.LocalState ph, int x, int y)
	{
		setIgnoreAll(true);
		tutoPhase = ph;
		List<PzlBlock> group = new List<PzlBlock>();
		collectGroup(Blocks[x, y], Blocks[x, y].Color, group);
		for (int i = 0; i < group.Count; i++)
		{
			group[i].SameChecked = false;
			ignore[group[i].BX, group[i].BY] = false;
		}
	}
	#endregion
}
