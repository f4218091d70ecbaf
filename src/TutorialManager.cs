/*
 * Drives a puzzle tutorial as a linear state machine over LocalState. SetPhaseState sets up one
 * phase: it limits which puzzle blocks respond through PzlScene.PBManager, switches mask and
 * text-image objects, and places and plays the FrameAnime touch cue, mostly inside nested Fader
 * callbacks. A phase either schedules AddPhaseState through MonoBehaviourHelper.Wait or waits for
 * an outside call to advance it, and AddPhaseState moves to the next enum value. Four phases close
 * a segment by calling end() and writing a tutorial state to the user data. Start must have run
 * before Phase2_1 (it sets anchorOffset), and the puzzle scene object must exist before any phase
 * is set.
 */
using System;
using Local;
using LocalExt;
using UnityEngine;
using UnityEngine.Serialization;
using UnitySerial ;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Its Prepare methods take a callback; phases put mask, text and state changes in those
	/// callbacks to order them around the fade.
	/// </summary>
	public FadeManagerSprite Fader;
	/// <summary>
	/// AddPhaseState advances by adding 1 to this enum, so declaration order is the phase order;
	/// inserting a value changes which phase follows its predecessor.
	/// </summary>
	public enum LocalState{
		Phase1_1,
		Phase1_2,
		Phase1_3,
		Phase2_1,
		Phase2_2,
		Phase2_3,
		Phase3_1,
		Phase4_1,
		Phase5_1,
		Phase5_2,
		Phase6_1,
		Phase6_2,
		Phase7_1,
		Phase7_2,
		Phase7_3,
		Phase7_4,
		Phase7_5,
		Phase7_6,
		Phase7_7,
		Phase7_8,
		Phase7_9,
		Phase8_1,
		Phase8_2_1,
		Phase8_2_2,
		Phase8_3,
		Phase8_4,
        End,
	}
	
	/// <summary>
	/// Last committed phase. Most phases assign it only inside a Fader or window callback, so until
	/// that runs AddPhaseState still advances from the previous phase. Phase1_1 never assigns it
	/// and relies on the default value, Phase1_1.
	/// </summary>
	private LocalState state;

	/// <summary>
	/// Found by setPzlScene when not assigned; every phase except End dereferences it.
	/// </summary>
	public PuzzleScene PzlScene = null;
	public Script_SpriteStudio_Root FrameAnime;
	public Script_SpriteStudio_Root RibbonAnime;
	/// <summary>
	/// Shrunk and shifted in Phase5_2 when the list-resize setting is on.
	/// </summary>
	public Transform NamekoListMask;
	/// <summary>
	/// Set once in initialize from the main camera; only its y is used, for two masks and the
	/// Phase2_1 touch cue.
	/// </summary>
	private Vector2 anchorOffset;
	
	[Serializable]
	public class TutorialPhaseData
	{
		public GameObject Mask;
		public GameObject TextImg;
	}

	/// <summary>
	/// Each value is a row index into touchIconPos, so the two must stay in the same order.
	/// </summary>
	public enum TouchIconPosId
	{
		PieceNoKeshikataSetsumei2,
		MokutekinoSetsumei2,
		SpecialPieceNoTsukurikata2,
		SpecialPieceNoTsukurikata3,
		MokenoSethumei2_1,
		MokenoSethumei2_2,
	}
	
	
	/// <summary>
	/// Indexed by casting MaskId, so the array set in the inspector needs a slot for every id used;
	/// a higher id throws IndexOutOfRangeException.
	/// </summary>
	public GameObject[] MaskList=new GameObject[5];
	/// <summary>
	/// Indexed by casting TextImgId; the same length rule as MaskList applies.
	/// </summary>
	public GameObject[] TextImgList=new GameObject[7];

	public enum MaskId
	{
		PieceNoKeshikataSetsumei2,
		MokutekinoSetsumei1,
		MokutekinoSetsumei2,
		YoukyuuShouhinWoTsukuruSetsumei,
		GohikikuruSetsumei,
		Karenamekonitsuite1,
		SpecialPieceNoTsukurikata2,
		SpecialPieceNoTsukurikata3,
		SpecialPieceNoTsukurikata5,
		SpecialPieceNoTsukurikata7,
		MokenoSethumei2_1,
		MokenoSethumei2_2,
	}

	public enum TextImgId
	{
		PieceNoKeshikataSetsumei1,
		PieceNoKeshikataSetsumei2,
		PieceNoKeshikataSetsumei3,
		MokutekinoSetsumei1,
		MokutekinoSetsumei2,
		YoukyuuShouhinWoTsukuruSetsumei,
		JiyuuniKeshitemiyou,
		IchinichinoOshigoto,
		GohikiKuruSetsumei,
		Karenamekonitsuite1,
		SpecialPieceNoTsukurikata1,
		SpecialPieceNoTsukurikata2,
		SpecialPieceNoTsukurikata3,
		SpecialPieceNoTsukurikata4,
		SpecialPieceNoTsukurikata5,
		SpecialPieceNoTsukurikata6,
		SpecialPieceNoTsukurikata7,
		SpecialPieceNoTsukurikata8,
		MokenoSethumei1,
		MokenoSethumei2,
		MokenoSethumei3,
	}

	/// <summary>
	/// Local x,y offsets for FrameAnime, one row per TouchIconPosId; MokutekinoSetsumei2 is index 1
	/// and gives (-34, -110).
	/// </summary>
	private int[,] touchIconPos = new int[,]{
		{-4, -110},
		{-34, -110},
		{60, -110},
		{17, -110},
		{-4, 14},
		{-4, -110},
	};

	private readonly Vector3 tsuboMaskPos=new Vector3(0, -99, 0);
	/// <summary>
	/// Phase2_1 places FrameAnime here plus anchorOffset.y; with an offset of 20, local y becomes
	/// -352 + 20 = -332.
	/// </summary>
	private readonly Vector3 fukidashiMaskPos=new Vector3(-66, -352, 0);
	/// <summary>
	/// Moves the SpecialPieceNoTsukurikata5 mask, shown in Phase7_4 and Phase7_6, in world space
	/// and keeps its z.
	/// </summary>
	public void SetPositionSpecialBlockMask(float x, float y){
		var v = MaskList[(int)MaskId.SpecialPieceNoTsukurikata5].transform.position;
		v.x = x;
		v.y = y;
		MaskList[(int)MaskId.SpecialPieceNoTsukurikata5].transform.position = v;
	}
	/// <summary>
	/// Sets FrameAnime's world x,y, unlike setTouchAnimePosition, which writes local position;
	/// Phase7_6 shows FrameAnime without repositioning it.
	/// </summary>
	public void SetPositionTouchAnime(float x,float y){
		var v = FrameAnime.transform.position;
		v.x = x;
		v.y = y;
		FrameAnime.transform.position = v;
	}
	
	/// <summary>
	/// Hides the touch cue, the ribbon and every text and mask slot, then shifts the two
	/// top-anchored masks once by the camera-derived y offset. Calling it twice would add the
	/// offset twice.
	/// </summary>
	private void initialize(){
		FrameAnime.gameObject.SetActive(false);
		for (int i = 0; i < TextImgList.Length; i++) {
			setTextImgVisible(i, false);
		}
		for (int i = 0; i < MaskList.Length; i++) {
			setMaskVisible(i, false);
		}
		RibbonAnime.gameObject.SetActive(false);

		var cam=AppHelper.GetUserData().SysScene.MainCamera;
		anchorOffset = Generic.Display.SpecialDisplayHelper.GetAnchorPositionForSSParts(cam);
		var pos = MaskList[(int)MaskId.MokutekinoSetsumei1].transform.position;
		pos.y += anchorOffset.y;
		MaskList[(int)MaskId.MokutekinoSetsumei1].transform.position = pos;
		pos = MaskList[(int)MaskId.Karenamekonitsuite1].transform.position;
		pos.y += anchorOffset.y;
		MaskList[(int)MaskId.Karenamekonitsuite1].transform.position = pos;
	}
	
	// Use this for initialization
	private void Start ()
	{
		// setPzlScene runs again at each SetPhaseState, so a puzzle scene created later is still
		// picked up.
		setPzlScene();
		initialize();
	}

	/// <summary>
	/// Keeps an inspector-assigned PzlScene. Otherwise it looks the object up by name and leaves
	/// PzlScene null when none exists.
	/// </summary>
	private void setPzlScene()
	{
		if (PzlScene != null)
		{
			return;
		}
		
		var localize = AppHelper.GetUserData().GetLocalizeString();
		// The name is built from the localize string plus the "(Clone)" suffix Unity gives
		// instantiated prefabs.
		var obj = GameObject.Find("PuzzleScene" + localize + "(Clone)");
		if (obj== null)
		{
			return;
		}
		PzlScene = obj.GetComponent<PuzzleScene>();
	}

	/// <summary>
	/// チュートリアルを１つ進める
	/// </summary>
	public void AddPhaseState()
	{
		// End has no case in SetPhaseState, so advancing past Phase8_4 only logs and does not
		// change state.
		if (state == LocalState.End)
		{
			return;
		}
		
		// Enum arithmetic: from Phase1_3 this gives Phase2_1.
		var nextState = state + 1;
		SetPhaseState(nextState);
	}
	
	/// <summary>
	/// Null slots are skipped, so initialize can loop over the whole array.
	/// </summary>
	private void setMaskVisible(int id, bool b)
	{
		if (MaskList[id] == null)
		{
			return;
		}
		
		MaskList[id].SetActive(b);
	}
	
	private void setMaskVisible(MaskId id, bool b)
	{
		if (MaskList[(int)id] == null)
		{
			return;
		}
		
		MaskList[(int) id].SetActive(b);
	}
	
	/// <summary>
	/// Touches every slot in array order.
	/// </summary>
	private void setMaskVisibleAll(bool b)
	{
		for (int i = 0; i < MaskList.Length; i++)
		{
			MaskList[i].SetActive(b);
		}
	}
	
	private void setTextImgVisible(int id, bool b)
	{
		if (TextImgList[id] == null)
		{
			return;
		}
		
		TextImgList[id].SetActive(b);
	}
	
	private void setTextImgVisible(TextImgId id, bool b)
	{
		if (TextImgList[(int)id] == null)
		{
			return;
		}
		
		TextImgList[(int)id].SetActive(b);
	}
	
	private void setTextImgVisibleAll(bool b)
	{
		for (int i = 0; i < TextImgList.Length; i++)
		{
			TextImgList[i].SetActive(b);
		}
	}

	/// <summary>
	/// Writes the touchIconPos row as local x,y and keeps z.
	/// </summary>
	private void setTouchAnimePosition(TouchIconPosId id)
	{
		var idx = (int)id;
		var v=FrameAnime.transform.localPosition;
		v.x = touchIconPos[idx, 0];
		v.y = touchIconPos[idx, 1];
		FrameAnime.transform.localPosition = v;
	}
	
	/// <summary>
	/// チュートリアルの状態を変更する
	/// </summary>
	public void SetPhaseState(LocalState st)
	{
		Debug.Log("SetPhaseState : " + st);
		setPzlScene();

		switch (st)
		{
			// Blocks are ignored both before the fade and again inside its callback; state is left
			// at its default.
			case LocalState.Phase1_1:
				PzlScene.PBManager.IgnoreAllBlocks();
				Fader.PrepareHalfFadeOutState(() =>
				{
					setTextImgVisible(TextImgId.PieceNoKeshikataSetsumei1, true);
					PzlScene.PBManager.IgnoreAllBlocks();
					var waiter = MonoBehaviourHelper.Wait(this, 3f, () => { AddPhaseState(); });
				});
				break;
			// Phase1_2 waits for an outside call; SetIgnoreBlockTuto1 replaces the all-blocks
			// ignore.
			case LocalState.Phase1_2:
				PzlScene.PBManager.SetIgnoreBlockTuto1();
				setTextImgVisibleAll(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisibleAll(false);
					setMaskVisible(MaskId.PieceNoKeshikataSetsumei2, true);

					Fader.PrepareHalfFadeOutState(() =>
					{
						FrameAnime.gameObject.SetActive(true);
						setTouchAnimePosition(TouchIconPosId.PieceNoKeshikataSetsumei2);
						SsaeExt.SetSsaeAnime(this, FrameAnime, 2, 0, SystemScene.PauseFlgId.Game, () => { }, -1, 0f);
						setTextImgVisible(TextImgId.PieceNoKeshikataSetsumei2, true);
						state = st;
					});
				});
				break;
			// Phase1_3: the 7f Wait starts now, not inside the fade callback, so it counts from
			// this call.
			case LocalState.Phase1_3:
				PzlScene.PBManager.IgnoreAllBlocks();
				setTextImgVisibleAll(false);
				FrameAnime.gameObject.SetActive(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisibleAll(false);
					Fader.PrepareHalfFadeOutState(() =>
					{
						setTextImgVisible(TextImgId.PieceNoKeshikataSetsumei3, true);
						state = st;
					});
				});

				var waiter1 = MonoBehaviourHelper.Wait(this, 7f, () => { AddPhaseState(); });
				break;
			// Phase2_1: after the 4f Wait the cue is hidden before advancing, so Phase2_2 turns it
			// on again.
			case LocalState.Phase2_1:
				PzlScene.PBManager.IgnoreAllBlocks();
				setTextImgVisibleAll(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisibleAll(false);
					setMaskVisible(MaskId.MokutekinoSetsumei1, true);

					Fader.PrepareHalfFadeOutState(() =>
					{
						FrameAnime.gameObject.SetActive(true);
						var v = FrameAnime.transform.localPosition;
						v.x = fukidashiMaskPos.x;
						v.y = fukidashiMaskPos.y + anchorOffset.y;
						FrameAnime.transform.localPosition = v;
						SsaeExt.SetSsaeAnime(this, FrameAnime, 0, 0, SystemScene.PauseFlgId.Game, () => { }, -1, 0f);
						setTextImgVisible(TextImgId.MokutekinoSetsumei1, true);
						state = st;
						var waiter = MonoBehaviourHelper.Wait(this, 4f, () =>
						{
							FrameAnime.gameObject.SetActive(false);
							AddPhaseState();
						});
					});
				});
				break;
			// Phase2_2 waits for an outside call.
			case LocalState.Phase2_2:
				PzlScene.PBManager.SetIgnoreBlockTuto2();
				setTextImgVisibleAll(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisibleAll(false);
					setMaskVisible(MaskId.MokutekinoSetsumei2, true);

					Fader.PrepareHalfFadeOutState(() =>
					{
						FrameAnime.gameObject.SetActive(true);
						setTouchAnimePosition(TouchIconPosId.MokutekinoSetsumei2);
						SsaeExt.SetSsaeAnime(this, FrameAnime, 2, 0, SystemScene.PauseFlgId.Game, () => { }, -1, 0f);
						setTextImgVisible(TextImgId.MokutekinoSetsumei2, true);
						state = st;
					});
				});
				break;
			// Phase2_3 commits state at once with no fades. The window opens after 2f, and its OK
			// advances to Phase3_1.
			case LocalState.Phase2_3:
				PzlScene.PBManager.IgnoreAllBlocks();
				setTextImgVisibleAll(false);
				FrameAnime.gameObject.SetActive(false);
				setMaskVisibleAll(false);
				var waiter3 = MonoBehaviourHelper.Wait(this, 2f, () =>
				{
					PzlScene.SysScene.CreateImageWindowOkOnly(8, 46, () =>
					{
						AddPhaseState();
					});
				});
				state = st;
				break;

			// Phase3_1 reuses the MokutekinoSetsumei1 mask from Phase2_1.
			case LocalState.Phase3_1:
				PzlScene.PBManager.IgnoreAllBlocks();
				setTextImgVisibleAll(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisibleAll(false);
					setMaskVisible(MaskId.MokutekinoSetsumei1, true);

					Fader.PrepareHalfFadeOutState(() => {
						setTextImgVisible(TextImgId.YoukyuuShouhinWoTsukuruSetsumei, true);
						state = st;
						var waiter = MonoBehaviourHelper.Wait(this, 7f, () => { AddPhaseState(); });
					});
				});
				break;

			// Phase4_1 ends the first segment. It never calls AddPhaseState, so Phase5_1 is
			// reached only by a direct SetPhaseState.
			case LocalState.Phase4_1:
				PzlScene.PBManager.IgnoreAllBlocks();
				setTextImgVisibleAll(false);
				Fader.PrepareHalfFadeOutState(() => {
					state = st;
					setTextImgVisible(TextImgId.JiyuuniKeshitemiyou, true);
					var waiter4 = MonoBehaviourHelper.Wait(this, 9f, () => {
						end();
						AppHelper.GetUserData().SetTutoState(UserData.TutoState.AfterPuzzleKuroya);
					}); 
				});
				break;
			
			case LocalState.Phase5_1:
				Fader.PrepareHalfFadeOutState(() => {
					state = st;
					setTextImgVisible(TextImgId.IchinichinoOshigoto, true);
					PzlScene.PBManager.IgnoreAllBlocks();
					var waiter = MonoBehaviourHelper.Wait(this, 3f, () => { AddPhaseState(); });
				});

				break;

			// Phase5_2: after the window's OK, the game pause is cleared and the menu button
			// enabled, then 1f later the mask and text appear.
			case LocalState.Phase5_2:
				setTextImgVisibleAll(false);
				state = st;
				PzlScene.PBManager.IgnoreAllBlocks();
				PzlScene.SysScene.CreateImageWindowOkOnly(1, 24, () => {
					SystemScene.SetPause(SystemScene.PauseFlgId.Game, false);
					PzlScene.PMManager.MenuButton.SetEnabled(true);
					var waiter = MonoBehaviourHelper.Wait(this, 1f, () =>
					{
						setMaskVisible(MaskId.GohikikuruSetsumei, true);
						setTextImgVisible(TextImgId.GohikiKuruSetsumei, true);

						// The mask scale is multiplied, so a scale of 1 becomes 0.45, and it moves
						// by (-120, -32).
						if (AppHelper.GetIsGekihaListResize() == true)
						{
							var v = NamekoListMask.localScale;
							v.x *= 0.45f;
							v.y *= 0.45f;
							NamekoListMask.localScale = v;
							var p = NamekoListMask.localPosition;
							p.x -= 120.0f;
							p.y -= 32.0f;
							NamekoListMask.localPosition = p;
						}
						var waiter6 = MonoBehaviourHelper.Wait(this, 8f, () => { AddPhaseState(); });
					});
				});
				break;
			
			// Phase6_1 switches immediately, with no fades.
			case LocalState.Phase6_1:
				PzlScene.PBManager.IgnoreAllBlocks();
				setTextImgVisibleAll(false);
				setMaskVisibleAll(false);
				setMaskVisible(MaskId.Karenamekonitsuite1, true);
				setTextImgVisible(TextImgId.Karenamekonitsuite1, true);
				state = st;
				var waiter2 = MonoBehaviourHelper.Wait(this, 8f, () => { AddPhaseState(); });
				break;
			
			// Phase6_2 ends the second segment once the window's OK is pressed.
			case LocalState.Phase6_2:
				setTextImgVisibleAll(false);
				setMaskVisibleAll(false);

				PzlScene.SysScene.CreateImageWindowOkOnly(9, 49, () =>
				{
					end();
					AppHelper.GetUserData().SetTutoState(UserData.TutoState.AfterPuzzleDay1);
				});
				state = st;
				break;
			
			// Phase7_1 starts the third segment and, like Phase5_1, is reached only by a direct
			// call.
			case LocalState.Phase7_1:
				Fader.PrepareHalfFadeOutState(() => {
					state = st;
					setTextImgVisible(TextImgId.SpecialPieceNoTsukurikata1, true);
					PzlScene.PBManager.IgnoreAllBlocks();
					var waiter = MonoBehaviourHelper.Wait(this, 3f, () => { AddPhaseState(); });
				});
				break;
			
			case LocalState.Phase7_2:
				PzlScene.PBManager.SetIgnoreBlockTuto7_2();
				setTextImgVisibleAll(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisibleAll(false);
					setMaskVisible(MaskId.SpecialPieceNoTsukurikata2, true);

					Fader.PrepareHalfFadeOutState(() =>
					{
						FrameAnime.gameObject.SetActive(true);
						setTouchAnimePosition(TouchIconPosId.SpecialPieceNoTsukurikata2);
						SsaeExt.SetSsaeAnime(this, FrameAnime, 2, 0, SystemScene.PauseFlgId.Game, () => { }, -1, 0f);
						setTextImgVisible(TextImgId.SpecialPieceNoTsukurikata2, true);
						state = st;
					});
				});
				break;
			
			// SetIgnoreBlockTuto7_3 is applied only inside the half-fade callback; until then
			// every block is ignored.
			case LocalState.Phase7_3:
				PzlScene.PBManager.IgnoreAllBlocks();
				setTextImgVisibleAll(false);
				FrameAnime.gameObject.SetActive(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisibleAll(false);
					setMaskVisible(MaskId.SpecialPieceNoTsukurikata3, true);

					Fader.PrepareHalfFadeOutState(() =>
					{
						FrameAnime.gameObject.SetActive(true);
						setTouchAnimePosition(TouchIconPosId.SpecialPieceNoTsukurikata3);
						PzlScene.PBManager.SetIgnoreBlockTuto7_3();
						SsaeExt.SetSsaeAnime(this, FrameAnime, 2, 0, SystemScene.PauseFlgId.Game, () => { }, -1, 0f);
						setTextImgVisible(TextImgId.SpecialPieceNoTsukurikata3, true);
						state = st;
					});
				});
				break;
			
			// The mask id (SpecialPieceNoTsukurikata5) and text id (SpecialPieceNoTsukurikata4)
			// differ here.
			case LocalState.Phase7_4:
				PzlScene.PBManager.IgnoreAllBlocks();
				setTextImgVisibleAll(false);
				FrameAnime.gameObject.SetActive(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisibleAll(false);
					setMaskVisible(MaskId.SpecialPieceNoTsukurikata5, true);

					Fader.PrepareHalfFadeOutState(() =>
					{
						setTextImgVisible(TextImgId.SpecialPieceNoTsukurikata4, true);
						state = st;
						var waiter = MonoBehaviourHelper.Wait(this, 3f, () => { AddPhaseState(); });
					});
				});
				break;
			
			case LocalState.Phase7_5:
				PzlScene.PBManager.IgnoreAllBlocks();
				setTextImgVisibleAll(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisibleAll(false);

					Fader.PrepareHalfFadeOutState(() =>
					{
						setTextImgVisible(TextImgId.SpecialPieceNoTsukurikata5, true);
						state = st;
						var waiter = MonoBehaviourHelper.Wait(this, 6f, () => { AddPhaseState(); });
					});
				});
				break;
			
			// Phase7_6 changes only the rocket ignore flag and waits for an outside call.
			// FrameAnime is shown at its last position without starting an animation.
			case LocalState.Phase7_6:
				PzlScene.PBManager.SetRocketIgnoreFlgFalse();
				setTextImgVisibleAll(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisible(MaskId.SpecialPieceNoTsukurikata5, true);

					Fader.PrepareHalfFadeOutState(() =>
					{
						FrameAnime.gameObject.SetActive(true);
						setTextImgVisible(TextImgId.SpecialPieceNoTsukurikata6, true);
						state = st;
					});
				});
				break;
			
			case LocalState.Phase7_7:
				PzlScene.PBManager.IgnoreAllBlocks();
				setTextImgVisibleAll(false);
				FrameAnime.gameObject.SetActive(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisibleAll(false);
					setMaskVisible(MaskId.SpecialPieceNoTsukurikata7, true);

					Fader.PrepareHalfFadeOutState(() =>
					{
						setTextImgVisible(TextImgId.SpecialPieceNoTsukurikata7, true);
						state = st;
						var waiter = MonoBehaviourHelper.Wait(this, 3f, () => { AddPhaseState(); });
					});
				});
				break;
			
			// Masks are not cleared first, so the Phase7_7 mask stays visible alongside
			// MokutekinoSetsumei1.
			case LocalState.Phase7_8:
				PzlScene.PBManager.IgnoreAllBlocks();
				setTextImgVisibleAll(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisible(MaskId.MokutekinoSetsumei1, true);

					Fader.PrepareHalfFadeOutState(() =>
					{
						setTextImgVisible(TextImgId.SpecialPieceNoTsukurikata8, true);
						state = st;
						var waiter = MonoBehaviourHelper.Wait(this, 6f, () => { AddPhaseState(); });
					});
				});
				break;
			
			// Phase7_9 ends the third segment once the window's OK is pressed.
			case LocalState.Phase7_9:
				setTextImgVisibleAll(false);
				setMaskVisibleAll(false);
				PzlScene.SysScene.CreateImageWindowOkOnly(10, 47, () =>
				{
					end();
					AppHelper.GetUserData().SetTutoState(UserData.TutoState.AfterPuzzleDay2);
				});
				state = st;
				break;
			
			case LocalState.Phase8_1:
				PzlScene.PBManager.IgnoreAllBlocks();
				Fader.PrepareHalfFadeOutState(() => {
					state = st;
					setTextImgVisible(TextImgId.MokenoSethumei1, true);
					var waiter = MonoBehaviourHelper.Wait(this, 3f, () => { AddPhaseState(); });
				});
				break;
			
			// Phase8_2_1 has no fade-in and does not clear masks first.
			case LocalState.Phase8_2_1:
				PzlScene.PBManager.SetIgnoreBlockTuto8_2_1();
				setTextImgVisibleAll(false);
				setMaskVisible(MaskId.MokenoSethumei2_1, true);

				Fader.PrepareHalfFadeOutState(() =>
				{
					state = st;
					FrameAnime.gameObject.SetActive(true);
					setTouchAnimePosition(TouchIconPosId.MokenoSethumei2_1);
					SsaeExt.SetSsaeAnime(this, FrameAnime, 2, 0, SystemScene.PauseFlgId.Game, () => { }, -1, 0f);
					setTextImgVisible(TextImgId.MokenoSethumei2, true);
				});
				break;
			
			// Phase8_2_2 runs synchronously and keeps the MokenoSethumei2 text from Phase8_2_1.
			case LocalState.Phase8_2_2:
				PzlScene.PBManager.SetIgnoreBlockTuto8_2_2();
				setMaskVisibleAll(false);
				setMaskVisible(MaskId.MokenoSethumei2_2, true);
				FrameAnime.gameObject.SetActive(true);
				setTouchAnimePosition(TouchIconPosId.MokenoSethumei2_2);
				SsaeExt.SetSsaeAnime(this, FrameAnime, 2, 0, SystemScene.PauseFlgId.Game, () => { }, -1, 0f);
				state = st;
				break;
			
			case LocalState.Phase8_3:
				PzlScene.PBManager.IgnoreAllBlocks();
				setTextImgVisibleAll(false);
				FrameAnime.gameObject.SetActive(false);
				Fader.PrepareFadeInState(() =>
				{
					setMaskVisibleAll(false);

					Fader.PrepareHalfFadeOutState(() =>
					{
						setTextImgVisible(TextImgId.MokenoSethumei3, true);
						state = st;
						var waiter = MonoBehaviourHelper.Wait(this, 3f, () => { AddPhaseState(); });
					});
				});
				break;
			
			// Phase8_4 is the final phase; besides clearing the tutorial state it records
			// FinishedAll in the save flags.
			case LocalState.Phase8_4:
				setTextImgVisibleAll(false);
				setMaskVisibleAll(false);
				
				var waiter5 = MonoBehaviourHelper.Wait(this,0.5f, ()=>{
					PzlScene.SysScene.CreateImageWindowOkOnly(11, 48, () =>
					{
						end();
						AppHelper.GetUserData().SetTutoState(UserData.TutoState.None);
						AppHelper.GetUserData().SetTutorialFlagForSave(UserData.TutorialFlagForSave.FinishedAll);
					});
				});

				state = st;
				break;

		}
	}
	
	/// <summary>
	/// Hides text now, and hides masks and restores block input only in the fade callback. state is
	/// left as it is.
	/// </summary>
	private void end()
	{
		setTextImgVisibleAll(false);
		Fader.PrepareFadeInState(() =>
		{
			setMaskVisibleAll(false);
			PzlScene.PBManager.ResetIgnoreBlock();
		});
	}
	
	
}
