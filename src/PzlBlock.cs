/*
 * A puzzle-grid block component whose Awake step reads its grid coordinates from the GameObject
 * name. SetPattern either recolors the base animation for normal patterns or instantiates a
 * special overlay prefab, and SetMucin adds or removes a separate Mucin overlay in the same slot.
 * RateElem indexes a multiplier that getBlockRateElem clamps and that a lazily created badge
 * displays. Fall takes a target height from Manager.Blocks, and Gravity moves the block toward it
 * and reports the landing to the manager. Touches go through the manager, and Erase plays an
 * animation before counting the block as erased in its end callback.
 */
using Library_SpriteStudio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PzlBlock : LocalMono, IPointerDownHandler
{
	public enum BlockColor
	{
		Red,
		Blue,
		Yellow,
		Green,
		Purple,
		None
	}

	public enum BlockPattern
	{
		Normal1,
		Normal2,
		Normal3,
		Normal4,
		Normal5,
		Normal1Ex,
		Normal2Ex,
		Normal3Ex,
		Normal4Ex,
		Normal5Ex,
		Bomb,
		CardBoard,
		RocketYoko,
		RocketTate,
		Kabi,
		Star,
		Angel,
		None
	}

	public enum MucinAnimeId
	{
		Wait,
		Break,
		In,
		Out
	}

	public enum NormalAnimeId
	{
		Landing,
		Wait,
		Out,
		Affected,
		In
	}

	public enum BlockBonusAnimeId
	{
		X2,
		X2Out,
		X4,
		X4Out,
		X8,
		X8Out,
		X12,
		X12Out,
		X24,
		X24Out,
		X32,
		X32Out,
		X64,
		X64Out,
		X128,
		X128Out
	}

	public enum BombAnimeId
	{
		Wait,
		Invoke,
		Out
	}

	public enum CardBoardAnimeId
	{
		Wait,
		Break,
		In,
		Out
	}

	public enum RocketAnimeId
	{
		Wait,
		Invoke,
		Out
	}

	public enum KabiAnimeId
	{
		Break,
		In,
		Appear,
		Wait,
		Roll,
		Jump,
		Out
	}

	public enum StarAnimeId
	{
		Wait,
		Out
	}

	public enum AngelAnimeId
	{
		Invoke,
		Wait,
		In,
		Out
	}

	public PzlBlocksManager Manager;

	public Script_SpriteStudio_Root Ssae;

	public PzlBlock.BlockPattern Pattern;

	public bool SameChecked;

	public bool Erased;

	public int FallCount;

	/// <summary>
	/// Target local y, set by Fall and reached by Gravity.
	/// </summary>
	private float fallingGoalY;

	/// <summary>
	/// Change in local y for each Gravity call; Fall resets it to 0 and this class never changes it
	/// otherwise.
	/// </summary>
	public float FallingParam;

	/// <summary>
	/// Set to UTC now by Fall; nothing in this class reads it.
	/// </summary>
	public DateTime DateStartFalling;

	public bool isFalling;

	/// <summary>
	/// Active for normal and Mucin blocks; SetPattern deactivates it once a special overlay exists.
	/// </summary>
	public GameObject ControlPrefab;

	/// <summary>
	/// The single overlay slot, parented to this block at z -2, holding either a special-pattern
	/// prefab or a Mucin prefab; every creation path destroys the previous occupant first.
	/// </summary>
	private GameObject specialBlockPrefab;

	public Script_SpriteStudio_Root SpecialBlockSsae;

	public bool IsMucin;

	/// <summary>
	/// Multiplier element; SetRateElem keeps it within getBlockRateElem's limits, and 0 means no
	/// badge.
	/// </summary>
	public int RateElem;

	/// <summary>
	/// Multipliers for elements 0 to 3; elements of 4 or more are read from ShikakuSetting data in
	/// GetBlockRate.
	/// </summary>
	public int[] blockRate = new int[4]
	{
		1,
		2,
		4,
		8
	};

	public bool IsInvoked;

	public bool IsStartedOut;
	public bool IsStarted;

	/// <summary>
	/// BY and BX stay -1 until Initialize parses them from the object name.
	/// </summary>
	public int BY = -1;

	public int BX = -1;

	/// <summary>
	/// CreateBlock sets this to 0.
	/// </summary>
	public int EraseId = -1;

	public List<int> EraseTogetherList = new List<int>();

	public PzlBlock.BlockColor Color = PzlBlock.BlockColor.None;

	/// <summary>
	/// Badge object created on demand by DispKasanegakeRate and destroyed when element 0 is
	/// displayed.
	/// </summary>
	private Script_SpriteStudio_Root kasanegakeRateSsae;

	public Script_SpriteStudio_Root SpecialBlockAppearEffect;

	/// <summary>
	/// Converts RateElem to a multiplier: clamped elements 0 to 3 map through blockRate to 1, 2, 4
	/// or 8, and higher elements read parameter 1 of ShikakuSetting ParamData[elem - 4]. Example:
	/// RateElem 5 without the active Shikaku clamps to 3 and returns 8; with it active and a max of
	/// at least 5, it reads ParamData[1].
	/// </summary>
	public int GetBlockRate()
	{
		int rateElem = RateElem;
		int rate = -1;
		int id = (int)UserData.ShikakuId.BairitsuJougenAgeShi;
		UserData userData = AppHelper.GetUserData();
		// Clamping comes first, so the branch below sees the clamped element, not the raw field.
		rateElem = getBlockRateElem(rateElem);
		if (rateElem < blockRate.Length)
		{
			rate = blockRate[rateElem];
		}
		else
		{
			ShikakuSetting data = Manager.SysScene.ShikakuSettingListProp.GetData(id);
			rate = (int)data.ParamData[rateElem - blockRate.Length].GetParam(1);
		}
		UnityEngine.Debug.Log("重ねがけレート取得　" + rate);
		return rate;
	}

	/// <summary>
	/// Values below 4 pass through, including negative ones. At 4 or above, the result is capped at
	/// GetKasanegakeRateElemMax when BairitsuJougenAgeShi is owned and active; otherwise it falls
	/// back to 3, the last blockRate index. Example: 6 with a max of 5 gives 5.
	/// </summary>
	private int getBlockRateElem(int rateElem)
	{
		int result = rateElem;
		UserData userData = AppHelper.GetUserData();
		if (rateElem < blockRate.Length)
		{
			result = rateElem;
		}
		else
		{
			if (userData.GetIsOwningAndActiveShikaku(UserData.ShikakuId.BairitsuJougenAgeShi))
			{
				int kasanegakeRateElemMax = userData.GetKasanegakeRateElemMax();
				if (kasanegakeRateElemMax < rateElem)
				{
					return kasanegakeRateElemMax;
				}
				return rateElem;
			}
			result = blockRate.Length - 1;
		}
		return result;
	}

	/// <summary>
	/// Each Normal pattern and its Ex variant share one color; special patterns and None give None.
	/// </summary>
	public static PzlBlock.BlockColor GetBlockColor(PzlBlock.BlockPattern ptn)
	{
		PzlBlock.BlockColor result = PzlBlock.BlockColor.None;
		switch (ptn)
		{
		case PzlBlock.BlockPattern.Normal1:
		case PzlBlock.BlockPattern.Normal1Ex:
			result = PzlBlock.BlockColor.Red;
			break;
		case PzlBlock.BlockPattern.Normal2:
		case PzlBlock.BlockPattern.Normal2Ex:
			result = PzlBlock.BlockColor.Blue;
			break;
		case PzlBlock.BlockPattern.Normal3:
		case PzlBlock.BlockPattern.Normal3Ex:
			result = PzlBlock.BlockColor.Yellow;
			break;
		case PzlBlock.BlockPattern.Normal4:
		case PzlBlock.BlockPattern.Normal4Ex:
			result = PzlBlock.BlockColor.Green;
			break;
		case PzlBlock.BlockPattern.Normal5:
		case PzlBlock.BlockPattern.Normal5Ex:
			result = PzlBlock.BlockColor.Purple;
			break;
		}
		return result;
	}

	/// <summary>
	/// Raises the multiplier once per call. A Rocket, Bomb or Star effect on a block at element 0
	/// jumps straight to element 2 (x4) when the matching passive skill flag is set. Every other
	/// case steps up by one, and only if the next element does not exceed GetKasanegakeRateElemMax.
	/// Example: element 0 hit by a Bomb without the skill becomes 1 (x2).
	/// </summary>
	public void AddRateElem(PzlBlock.BlockPattern spBlcPtn)
	{
		UserData userData = AppHelper.GetUserData();
		switch (spBlcPtn)
		{
		case PzlBlock.BlockPattern.RocketYoko:
		case PzlBlock.BlockPattern.RocketTate:
			if (userData.PassiveSkill.AffectedBlockRate_x4Rocket && RateElem == 0)
			{
				SetRateElem(2);
				return;
			}
			break;
		case PzlBlock.BlockPattern.Bomb:
			if (userData.PassiveSkill.AffectedBlockRate_x4Bomb && RateElem == 0)
			{
				SetRateElem(2);
				return;
			}
			break;
		case PzlBlock.BlockPattern.Star:
			if (userData.PassiveSkill.AffectedBlockRate_x4Star && RateElem == 0)
			{
				SetRateElem(2);
				return;
			}
			break;
		}
		// Skill cases that did not return fall through to this single step; SetRateElem clamps
		// again.
		if (RateElem + 1 <= AppHelper.GetUserData().GetKasanegakeRateElemMax())
		{
			SetRateElem(RateElem + 1);
		}
	}

	/// <summary>
	/// Plays the Out variant of the current badge once. An element outside 1 to 8 leaves animeNo at
	/// -1, and that value is still passed on.
	/// </summary>
	public void PlayOutAnimeKasanegakeRate()
	{
		int animeNo = -1;
		// For each element 1 to 8, the Out entry directly follows the show entry that
		// DispKasanegakeRate uses, e.g. X2 is 0 and X2Out is 1.
		switch (RateElem)
		{
		case 1:
			animeNo = (int)PzlBlock.BlockBonusAnimeId.X2Out;
			break;
		case 2:
			animeNo = (int)PzlBlock.BlockBonusAnimeId.X4Out;
			break;
		case 3:
			animeNo = (int)PzlBlock.BlockBonusAnimeId.X8Out;
			break;
		case 4:
			animeNo = (int)PzlBlock.BlockBonusAnimeId.X12Out;
			break;
		case 5:
			animeNo = (int)PzlBlock.BlockBonusAnimeId.X24Out;
			break;
		case 6:
			animeNo = (int)PzlBlock.BlockBonusAnimeId.X32Out;
			break;
		case 7:
			animeNo = (int)PzlBlock.BlockBonusAnimeId.X64Out;
			break;
		case 8:
			animeNo = (int)PzlBlock.BlockBonusAnimeId.X128Out;
			break;
		}
		LocalExt.SsaeExt.SetSsaeAnime(this, kasanegakeRateSsae, animeNo, 1, SystemScene.PauseFlgId.Game, delegate
		{
		}, -1, 0f);
	}

	/// <summary>
	/// Element 0 destroys any badge, elements 1 to 8 select the matching show animation, and any
	/// other value returns with nothing changed.
	/// </summary>
	public void DispKasanegakeRate(int r)
	{
		int anmeNo = -1;
		switch (r)
		{
		case 0:
			if (kasanegakeRateSsae != null)
			{
				destroySafety(kasanegakeRateSsae.gameObject);
			}
			return;
		case 1:
			anmeNo = (int)PzlBlock.BlockBonusAnimeId.X2;
			break;
		case 2:
			anmeNo = (int)PzlBlock.BlockBonusAnimeId.X4;
			break;
		case 3:
			anmeNo = (int)PzlBlock.BlockBonusAnimeId.X8;
			break;
		case 4:
			anmeNo = (int)PzlBlock.BlockBonusAnimeId.X12;
			break;
		case 5:
			anmeNo = (int)PzlBlock.BlockBonusAnimeId.X24;
			break;
		case 6:
			anmeNo = (int)PzlBlock.BlockBonusAnimeId.X32;
			break;
		case 7:
			anmeNo = (int)PzlBlock.BlockBonusAnimeId.X64;
			break;
		case 8:
			anmeNo = (int)PzlBlock.BlockBonusAnimeId.X128;
			break;
		default:
			return;
		}
		// The badge prefab is loaded only on first use; later calls reuse it and only switch
		// animation.
		if (kasanegakeRateSsae == null)
		{
			GameObject badge = UnityEngine.Object.Instantiate(Resources.Load("SpecialBlocks/block_bonus") as GameObject);
			badge.transform.parent = base.transform;
			// Uses the same -2 z offset as the special and Mucin overlays.
			badge.transform.localPosition = new Vector3(0f, 0f, -2f);
			kasanegakeRateSsae = badge.GetComponent<Script_SpriteStudio_Root>();
		}
		// The show animation passes play count 0, while the Out variants pass 1.
		LocalExt.SsaeExt.SetSsaeAnime(this, kasanegakeRateSsae, anmeNo, 0, SystemScene.PauseFlgId.Game, delegate
		{
		}, -1, 0f);
	}

	/// <summary>
	/// Stores and displays the clamped element, so RateElem always stays within getBlockRateElem's
	/// limits.
	/// </summary>
	public void SetRateElem(int r)
	{
		int clampedElem = getBlockRateElem(r);
		RateElem = clampedElem;
		DispKasanegakeRate(clampedElem);
	}

	/// <summary>
	/// Clears the multiplier and destroys the badge through DispKasanegakeRate(0).
	/// </summary>
	public void ResetRateElem()
	{
		RateElem = 0;
		DispKasanegakeRate(0);
	}

	/// <summary>
	/// Depends on enum order: values 0 to 9 are Normal1 through Normal5Ex, so inserting a pattern
	/// before Bomb shifts this range.
	/// </summary>
	public static bool IsNormalBlock(PzlBlock.BlockPattern ptn)
	{
		if (0 <= (int)ptn && (int)ptn <= 9)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The last two underscore-separated parts of the name become BX and BY; for example, a name
	/// ending in _3_7 gives BX 3 and BY 7. int.Parse throws if either part is not an integer.
	/// </summary>
	public void Initialize()
	{
		GameObject gameObject = base.gameObject.transform.parent.gameObject;
		Ssae = base.gameObject.GetComponentInChildren<Script_SpriteStudio_Root>();
		string name = base.gameObject.name;
		char[] separator = new char[1]
		{
			'_'
		};
		string[] parts = name.Split(separator);
		BX = int.Parse(parts[parts.Length - 2]);
		BY = int.Parse(parts[parts.Length - 1]);
	}

	/// <summary>
	/// Coordinates are parsed as soon as the object wakes, because Fall and Gravity index manager
	/// arrays with BX.
	/// </summary>
	protected override void onAwake()
	{
		Initialize();
	}

	protected override void onStart()
	{
	}

	/// <summary>
	/// Each call adds FallingParam to local y while the result stays above fallingGoalY; otherwise
	/// the call snaps to the goal, counts the landing in column BX, plays Landing once and clears
	/// isFalling. Example: y 100, step -30, goal 50 moves to 70, then 40 is not above 50, so the
	/// block snaps to 50.
	/// </summary>
	public void Gravity()
	{
		float step = FallingParam;
		if (fallingGoalY < base.gameObject.transform.localPosition.y + step)
		{
			Vector3 localPosition = base.gameObject.transform.localPosition;
			localPosition.y += step;
			base.gameObject.transform.localPosition = localPosition;
			return;
		}
		Vector3 goalPosition = base.gameObject.transform.localPosition;
		goalPosition.y = fallingGoalY;
		base.gameObject.transform.localPosition = goalPosition;
		Manager.FallenBlockNum[BX]++;
		SetNormalBlockAnime((int)PzlBlock.NormalAnimeId.Landing, 1, SystemScene.PauseFlgId.Game, delegate
		{
		});
		// FallCount is not reset here.
		isFalling = false;
	}

	/// <summary>
	/// Moves the block transform to its BX, BY slot and resets the Ssae transform to the block's
	/// origin.
	/// </summary>
	public void SetDefaultPosition()
	{
		base.transform.localPosition = DefineValues.PzlBlock.GetDefaultPzlBlockPos(BX, BY);
		Ssae.transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// Reuses this object for a new cell by clearing erase state, storing the coordinates, forcing
	/// the base animation visible and moving it to its slot. Pattern, RateElem and overlays are not
	/// changed here.
	/// </summary>
	public void CreateBlock(int x, int y)
	{
		SameChecked = false;
		EraseId = 0;
		Erased = false;
		FallCount = 0;
		BX = x;
		BY = y;
		EraseTogetherList.Clear();
		// This is the same call as SetVisible(true).
		Ssae.HideSetForce(0, false, true);
		SetDefaultPosition();
	}

	/// <summary>
	/// Plays Out once and raises ErasedBlockCount only when that animation ends. The overlay, Mucin
	/// included, and the badge are removed immediately.
	/// </summary>
	private void eraseNormal()
	{
		LocalExt.SsaeExt.SetSsaeAnime(this, Ssae, (int)PzlBlock.NormalAnimeId.Out, 1, SystemScene.PauseFlgId.Game, delegate
		{
			Manager.ErasedBlockCount++;
			UnityEngine.Debug.Log("190301_++ErasedBlockCount eraseNormal() : " + BX + ", " + BY + "[" + Pattern + "]");
		}, -1, 0f);
		if (specialBlockPrefab != null)
		{
			UnityEngine.Debug.Log("delete " + base.name);
			// Deactivating first hides the overlay at once, because Unity's Destroy takes effect
			// only at the end of the frame.
			specialBlockPrefab.SetActive(false);
			UnityEngine.Object.Destroy(specialBlockPrefab);
			specialBlockPrefab = null;
		}
		ResetRateElem();
	}

	/// <summary>
	/// Removes the overlay and badge without any animation; Erase calls it once a break animation
	/// has ended.
	/// </summary>
	private void eraseSpecial()
	{
		if (specialBlockPrefab != null)
		{
			UnityEngine.Debug.Log("delete " + base.name);
			specialBlockPrefab.SetActive(false);
			UnityEngine.Object.Destroy(specialBlockPrefab);
			specialBlockPrefab = null;
		}
		ResetRateElem();
	}

	/// <summary>
	/// Erased is set at once, but ErasedBlockCount rises only after an animation ends. CardBoard
	/// and Kabi play their overlay's Break animation and immediately add 1 to their history
	/// counter. Every other pattern takes the normal Out path on the base animation.
	/// </summary>
	public void Erase()
	{
		Erased = true;
		if (Pattern == PzlBlock.BlockPattern.CardBoard)
		{
			LocalExt.SsaeExt.SetSsaeAnime(this, SpecialBlockSsae, (int)PzlBlock.CardBoardAnimeId.Break, 1, SystemScene.PauseFlgId.Game, delegate
			{
				Manager.ErasedBlockCount++;
				UnityEngine.Debug.Log("190301_++ErasedBlockCount Erase() : " + BX + ", " + BY + "[" + Pattern + "]");
				eraseSpecial();
			}, -1, 0f);
			AppHelper.GetUserData().AddRirekiCount(UserData.RirekiId.DanboruwoKeshitaSousuu, new System.Numerics.BigInteger(1L));
		}
		else if (Pattern == PzlBlock.BlockPattern.Kabi)
		{
			LocalExt.SsaeExt.SetSsaeAnime(this, SpecialBlockSsae, (int)PzlBlock.KabiAnimeId.Break, 1, SystemScene.PauseFlgId.Game, delegate
			{
				Manager.ErasedBlockCount++;
				UnityEngine.Debug.Log("190301_++ErasedBlockCount Erase() : " + BX + ", " + BY + "[" + Pattern + "]");
				eraseSpecial();
			}, -1, 0f);
			AppHelper.GetUserData().AddRirekiCount(UserData.RirekiId.KabiWoKeshitaSousuu, new System.Numerics.BigInteger(1L));
		}
		else
		{
			eraseNormal();
		}
	}

	/// <summary>
	/// HideSetForce takes a hide flag, so the visibility argument is negated.
	/// </summary>
	public void SetVisible(bool b)
	{
		Ssae.HideSetForce(0, !b, true);
	}

	/// <summary>
	/// Ignored while the Game pause flag is set. Otherwise the touch always restarts Seriagari, and
	/// only when the manager allows erasing does it reset the invoke count and the lssdAll and
	/// kaburiCheck collections before calling OnBlockTouched.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (!SystemScene.GetIsPause(SystemScene.PauseFlgId.Game))
		{
			Manager.PzlScene.RestartSeriagari();
			if (Manager.GetIsCanErase())
			{
				Manager.ResetInvokeAnimeCount();
				// Clearing each inner LssdList first empties those list objects for any other
				// holder, not just removes them from lssdAll.
				for (int i = 0; i < Manager.lssdAll.Count; i++)
				{
					Manager.lssdAll[i].LssdList.Clear();
				}
				Manager.lssdAll.Clear();
				Manager.kaburiCheck.Clear();
				Manager.OnBlockTouched(this, true);
			}
		}
	}

	/// <summary>
	/// The true case replaces any current overlay, whether special or an earlier Mucin, with a new
	/// mucin_anim instance and points SpecialBlockSsae at it. The false case removes the overlay
	/// only if it is a Mucin one.
	/// </summary>
	public void SetMucin(bool b)
	{
		if (b)
		{
			if (specialBlockPrefab != null)
			{
				UnityEngine.Debug.Log("SetMucin true " + base.name + ", " + Pattern + ", " + specialBlockPrefab);
				specialBlockPrefab.SetActive(false);
				destroySafety(specialBlockPrefab);
				specialBlockPrefab = null;
				SpecialBlockSsae = null;
				IsMucin = false;
			}
			GameObject overlay = null;
			overlay = (UnityEngine.Object.Instantiate(Resources.Load("SpecialBlocks/mucin_anim") as GameObject));
			overlay.SetActive(true);
			specialBlockPrefab = overlay;
			SpecialBlockSsae = overlay.GetComponentInChildren<Script_SpriteStudio_Root>();
			overlay.name = "Mucin_" + base.name;
			overlay.transform.parent = base.transform;
			overlay.transform.localPosition = new Vector3(0f, 0f, -2f);
			// ControlPrefab stays active under Mucin, whereas SetPattern deactivates it for
			// special overlays.
			ControlPrefab.SetActive(true);
			IsMucin = true;
		}
		else if (IsMucin && specialBlockPrefab != null)
		{
			UnityEngine.Debug.Log("SetMucin false " + base.name + ", " + Pattern + ", " + specialBlockPrefab);
			specialBlockPrefab.SetActive(false);
			destroySafety(specialBlockPrefab);
			specialBlockPrefab = null;
			IsMucin = false;
		}
	}

	/// <summary>
	/// The pattern's enum value becomes the cell number of part blc0, so cells 0 to 9 must follow
	/// the order Normal1 to Normal5Ex. Color mirrors GetBlockColor for these patterns.
	/// </summary>
	public void SetNormalBlockPattern(PzlBlock.BlockPattern ptn)
	{
		ControlPrefab.SetActive(true);
		int index = Ssae.IDGetParts("blc0");
		switch (ptn)
		{
		case PzlBlock.BlockPattern.Normal1:
		case PzlBlock.BlockPattern.Normal1Ex:
			Color = PzlBlock.BlockColor.Red;
			break;
		case PzlBlock.BlockPattern.Normal2:
		case PzlBlock.BlockPattern.Normal2Ex:
			Color = PzlBlock.BlockColor.Blue;
			break;
		case PzlBlock.BlockPattern.Normal3:
		case PzlBlock.BlockPattern.Normal3Ex:
			Color = PzlBlock.BlockColor.Yellow;
			break;
		case PzlBlock.BlockPattern.Normal4:
		case PzlBlock.BlockPattern.Normal4Ex:
			Color = PzlBlock.BlockColor.Green;
			break;
		case PzlBlock.BlockPattern.Normal5:
		case PzlBlock.BlockPattern.Normal5Ex:
			Color = PzlBlock.BlockColor.Purple;
			break;
		}
		Ssae.CellChange(index, 0, (int)ptn, true);
		// Animation 4 is NormalAnimeId.In, played once.
		LocalExt.SsaeExt.SetSsaeAnime(this, Ssae, 4, 1, SystemScene.PauseFlgId.Game, delegate
		{
		}, -1, 0f);
	}

	/// <summary>
	/// Destroys whichever overlay is held; SetPattern calls it only when IsMucin is false.
	/// </summary>
	public void DeleteSpecialBlock()
	{
		if (!(specialBlockPrefab == null))
		{
			specialBlockPrefab.SetActive(false);
			destroySafety(specialBlockPrefab);
			specialBlockPrefab = null;
		}
	}

	/// <summary>
	/// Clears the invoke flags and stores the pattern. A normal pattern keeps any Mucin overlay and
	/// only recolors the base animation. A special pattern clears Color, removes every overlay,
	/// instantiates that pattern's prefab at z -2 and deactivates ControlPrefab.
	/// </summary>
	public void SetPattern(PzlBlock.BlockPattern ptn)
	{
		IsInvoked = false;
		IsStartedOut = false;
		Pattern = ptn;
		// A Mucin overlay survives a change to a normal pattern, while for special patterns
		// SetMucin(false) below removes it.
		if (!IsMucin)
		{
			DeleteSpecialBlock();
		}
		if (IsNormalBlock(ptn))
		{
			SetNormalBlockPattern(ptn);
			return;
		}
		Color = PzlBlock.BlockColor.None;
		SetMucin(false);
		GameObject overlay = null;
		switch (ptn)
		{
		case PzlBlock.BlockPattern.Bomb:
			overlay = (UnityEngine.Object.Instantiate(Resources.Load("SpecialBlocks/bomb_anim") as GameObject));
			break;
		case PzlBlock.BlockPattern.CardBoard:
			overlay = (UnityEngine.Object.Instantiate(Resources.Load("SpecialBlocks/cardboard_anim") as GameObject));
			break;
		case PzlBlock.BlockPattern.RocketTate:
			overlay = (UnityEngine.Object.Instantiate(Resources.Load("SpecialBlocks/rocket02_anim") as GameObject));
			break;
		case PzlBlock.BlockPattern.RocketYoko:
			overlay = (UnityEngine.Object.Instantiate(Resources.Load("SpecialBlocks/rocket01_anim") as GameObject));
			break;
		case PzlBlock.BlockPattern.Kabi:
			overlay = (UnityEngine.Object.Instantiate(Resources.Load("SpecialBlocks/kabi_anim") as GameObject));
			break;
		case PzlBlock.BlockPattern.Star:
			overlay = (UnityEngine.Object.Instantiate(Resources.Load("SpecialBlocks/star_anim") as GameObject));
			break;
		case PzlBlock.BlockPattern.Angel:
			overlay = (UnityEngine.Object.Instantiate(Resources.Load("SpecialBlocks/angel_panel") as GameObject));
			break;
		}
		// Every special pattern except None gets a prefab here. None leaves overlay null, which
		// makes this line throw.
		overlay.SetActive(true);
		specialBlockPrefab = overlay;
		SpecialBlockSsae = overlay.GetComponentInChildren<Script_SpriteStudio_Root>();
		overlay.name = ptn + "_" + base.name;
		overlay.transform.parent = base.transform;
		overlay.transform.localPosition = new Vector3(0f, 0f, -2f);
		// Sets the base animation to NormalAnimeId.Wait (1) with play count 0 underneath the
		// overlay.
		LocalExt.SsaeExt.SetSsaeAnime(this, Ssae, 1, 0, SystemScene.PauseFlgId.Game, delegate
		{
		}, -1, 0f);
		ControlPrefab.SetActive(false);
		// Only Kabi gets an end callback, which chains its idle animations; the other patterns get
		// null.
		if (ptn == PzlBlock.BlockPattern.Kabi)
		{
			SpecialBlockSsae.FunctionPlayEnd = AnimEndKabi;
		}
		else
		{
			SpecialBlockSsae.FunctionPlayEnd = null;
		}
	}

	/// <summary>
	/// Returns false and changes nothing when FallCount is 0. Otherwise the goal y is copied from
	/// Manager.Blocks[BX, BY + FallCount]; for example, BY 2 with FallCount 3 uses row 5, and an
	/// index past the array throws.
	/// </summary>
	public bool Fall()
	{
		if (FallCount == 0)
		{
			return false;
		}
		fallingGoalY = Manager.Blocks[BX, BY + FallCount].transform.localPosition.y;
		FallingParam = 0f;
		isFalling = true;
		DateStartFalling = DateTime.UtcNow;
		return true;
	}

	/// <summary>
	/// A negative animeNo skips the call, so callers can pass -1 for no animation; onEndAnime is
	/// then never invoked.
	/// </summary>
	public void SetNormalBlockAnime(int animeNo, int playTimes, SystemScene.PauseFlgId pauseId, Action onEndAnime, int endFrame = -1)
	{
		if (animeNo >= 0)
		{
			LocalExt.SsaeExt.SetSsaeAnime(this, Ssae, animeNo, playTimes, pauseId, onEndAnime, endFrame, 0f);
		}
	}

	/// <summary>
	/// Same guard, but plays on the overlay's SpecialBlockSsae.
	/// </summary>
	public void SetAnimeSpecialBlock(int animeNo, int playTimes, SystemScene.PauseFlgId pauseId, Action onEndAnime, int endFrame = -1)
	{
		if (animeNo >= 0)
		{
			LocalExt.SsaeExt.SetSsaeAnime(this, SpecialBlockSsae, animeNo, playTimes, pauseId, onEndAnime, endFrame, 0f);
		}
	}

	/// <summary>
	/// Set as FunctionPlayEnd for Kabi overlays. When Wait ends, a random value of 0 picks Roll, 1
	/// picks Jump and any other value replays Wait. When Roll or Jump ends, Wait plays again, and
	/// any other animation such as Break ends without chaining.
	/// </summary>
	public bool AnimEndKabi(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
	{
		UnityEngine.Debug.Log("AnimEndKabi " + InstanceRoot.IndexAnimation);
		if (InstanceRoot.IndexAnimation == (int)PzlBlock.KabiAnimeId.Wait)
		{
			int roll = RandomUtil.GetMTRandomInt(3);
			if (roll == 0)
			{
				LocalExt.SsaeExt.SetSsaeAnime(this, InstanceRoot, (int)PzlBlock.KabiAnimeId.Roll, 1, SystemScene.PauseFlgId.Game, delegate
				{
				}, -1, 0f);
			}
			else if (roll == 1)
			{
				LocalExt.SsaeExt.SetSsaeAnime(this, InstanceRoot, (int)PzlBlock.KabiAnimeId.Jump, 1, SystemScene.PauseFlgId.Game, delegate
				{
				}, -1, 0f);
			}
			else
			{
				LocalExt.SsaeExt.SetSsaeAnime(this, InstanceRoot, (int)PzlBlock.KabiAnimeId.Wait, 1, SystemScene.PauseFlgId.Game, delegate
				{
				}, -1, 0f);
			}
		}
		else if (InstanceRoot.IndexAnimation == (int)PzlBlock.KabiAnimeId.Roll || InstanceRoot.IndexAnimation == (int)PzlBlock.KabiAnimeId.Jump)
		{
			LocalExt.SsaeExt.SetSsaeAnime(this, InstanceRoot, (int)PzlBlock.KabiAnimeId.Wait, 1, SystemScene.PauseFlgId.Game, delegate
			{
			}, -1, 0f);
		}
		return true;
	}
}
