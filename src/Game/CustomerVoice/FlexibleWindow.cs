/*
 * Lays out a nine-part window frame around a medium rectangle ad area and switches the native
 * rectangle ad view on and off around the window's animations. Open runs calculatePositions, which
 * sizes the frame from the canvas, the screen, the notch margins and the ad size. It stores the ad
 * offset in offsetXDP and offsetYDP. The ad is turned on when the open state exits. The OK button
 * leads to OnClose, which turns the ad off with the same offsets, plays the close animation and
 * then runs the callback that Open stored.
 */
using System;
using Game.Title;
using Helper.Animator;
using Helper.VariousDisplay;
using Native;
using Native.Ads;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using Vector2 = UnityEngine.Vector2;

namespace Game.CustomerVoice
{
	[ExecuteInEditMode]
	public class FlexibleWindow : MonoBehaviour, IStateMachineEventReceiver
	{
		public TitleOptionBlinkButton OKButton;

		/// <summary>
		/// Needs at least four sprites: 0 and 1 are used when Initialize gets isPresent false, and
		/// 2 and 3 when it is true.
		/// </summary>
		public Sprite[] ButtonSprites;

		public RectTransform CanvasSize;

		public Animator ThisAnime;

		public RectTransform UpperPartRoot;

		public Image PartLU;

		public Image PartCU;

		public Image PartRU;

		public Image PartLC;

		public Image PartCC;

		public Image PartRC;

		public Image PartLB;

		public Image PartCB;

		public Image PartRB;

		public Text Line1;

		public Text Line2;
		
		public int BottomBannerAdHeight ;

		private StateMachineCallbackMediator mediator = new StateMachineCallbackMediator();

		private System.Action onClosed = delegate {
		};

		private const int TitleOffsetForTop = 32;

		private const int TitleOffsetForTopHalf = 16;

		private const int TitleSizeHeightHalf = 60;

		private const int PartHalfSize = 12;

		private const int UpperSize = 432;

		private const int LowwerSize = 24;
        private const int centerX = 0;


		/// <summary>
		/// Written by calculatePositions and read by both ad state calls; they stay zero until Open
		/// has run.
		/// </summary>
		private int offsetXDP;
		private int offsetYDP;

		/// <summary>
		/// Places every part in anchored canvas units around a frame centred on x 0 and on half the
		/// game offset. Example: canvas height 1280, Screen.height 1920, scale 3 and an ad 250 high
		/// give offsetYPixcel = 1280 × 250 / 640 = 500. That makes a frame 956 high, and with a
		/// zero game offset its yMin is −478 and its yMax is 478.
		/// </summary>
		private void calculatePositions()
		{
			float sceneHeightDelta = CanvasSize.sizeDelta.y;
			float sceneWidthDelta = CanvasSize.sizeDelta.x;
			int screenWidth = UnityEngine.Screen.width;
			int screenHeight = UnityEngine.Screen.height;
			Vector2 notchMargin = ComplexScreen.GetNotchMargin(screenWidth, screenHeight);
			float notchPixelMargin = notchMargin.x;
			float notchPixelMargin2 = notchMargin.y;
            
            int gameOffset = BottomBannerAdHeight +
                ComplexScreen.CalculateGameSize(screenHeight, notchPixelMargin2, sceneHeightDelta) -
                ComplexScreen.CalculateGameSize(screenHeight, notchPixelMargin, sceneHeightDelta);
           
			// Integer division, so an odd offset loses half a unit.
			int gameOffsetPos = gameOffset / 2;

			var scenecoord = new Vector2( centerX, gameOffsetPos);
			Vector2 mediumRectangleSize = RectangleAdsUtils.GetMediumRectangleSize();

			float frameX = mediumRectangleSize.x;
			float frameY = mediumRectangleSize.y;
			float displayScale = NativeDisplayInfo.GetDisplayScale();
			int offsetYPixcel = (int)(sceneHeightDelta * (frameY / (screenHeight / displayScale)));
			int offsetXPixcel = (int)(sceneHeightDelta * (frameX / (screenHeight / displayScale)));
			int half = offsetYPixcel / 2;

			var frameSize = new Vector2(
				sceneWidthDelta,
				456 + offsetYPixcel //456 = 24(Buttom base size) + 432(Under base size)
			);
			Rect frameRect = new Rect(scenecoord - frameSize / 2f, frameSize);
			// Corner and edge parts sit 12 inside the frame edges, which gives −466 for the
			// example frame.
			float sp = frameRect.yMin + PartHalfSize;
			float scaledWidth = frameRect.width - 24f;

			UIEx.SetAnchoredPos(PartRB, frameRect.xMax - PartHalfSize, sp);
			UIEx.SetAnchoredPos(PartLB, frameRect.xMin + PartHalfSize, sp);
			UIEx.SetAnchoredPos(PartCB, frameRect.center.x, sp);
			UIEx.SetWidth(PartCB, scaledWidth);

			float positionY = frameRect.center.y - TitleOffsetForTopHalf;
			// Removes the 32-unit title band and two 12-unit half parts, so a 956-high frame gives
			// 900.
			float scaledHeight = frameRect.height - TitleOffsetForTop - 24f;
			UIEx.SetAnchoredPos(PartRC, frameRect.xMax - PartHalfSize, positionY);
			UIEx.SetHeight(PartRC, scaledHeight);

			UIEx.SetAnchoredPos(PartLC, frameRect.xMin + PartHalfSize, positionY);
			UIEx.SetHeight(PartLC, scaledHeight);

			UIEx.SetAnchoredPos(PartCC, frameRect.center.x, positionY);
			UIEx.SetSize(PartCC, scaledWidth, scaledHeight);

			// Upper
			float upPos = frameRect.yMax - PartHalfSize - TitleOffsetForTop;
			UIEx.SetAnchoredPos(PartRU, frameRect.xMax - PartHalfSize, upPos);
			UIEx.SetAnchoredPos(PartLU, frameRect.xMin + PartHalfSize, upPos);
			UIEx.SetAnchoredPos(PartCU, frameRect.center.x, upPos);
			UIEx.SetWidth(PartCU, scaledWidth);

			UIEx.SetAnchoredPos(UpperPartRoot, frameRect.center.x, frameRect.yMax - TitleSizeHeightHalf);

			// 持つウィンドウの位置
			float offset1ypos = frameRect.yMax - UpperSize - half;

			offsetXDP = ComplexScreen.CalculateNativeDPSize(0, sceneHeightDelta, screenHeight, displayScale);
			offsetYDP = ComplexScreen.CalculateNativeDPSize(offset1ypos, sceneHeightDelta, screenHeight, displayScale);
		}

		public void Initialize(string text1, string text2, bool isPresent)
		{
			Line1.text = text1;
			Line2.text = text2;

			if (isPresent)
			{
				OKButton.SetSprites(ButtonSprites[2], ButtonSprites[3]);
			}
			else
			{
				OKButton.SetSprites(ButtonSprites[0], ButtonSprites[1]);
			}

			OKButton.ApplyNativeSize();
		}

		private void Awake()
		{
			RectangleAdsUtils.InitializeRectangleAdViewForAndroid();
			OKButton.OnClicked = delegate
			{
				OnClose();
			};
		}

		/// <summary>
		/// The ad is switched off before the animation starts, using the offsets from the last
		/// calculatePositions. The exit callback is set before the trigger so that the close
		/// state's exit reaches it.
		/// </summary>
		public void OnClose()
		{
			RectangleAdsUtils.SetRectangleAdViewState(false, offsetXDP, offsetYDP);
			Debug.Log("OKボタンが押された");
			SystemScene.Aamc.PlaySE(32);
			
			StateMachineWatcher stateMachineWatcher = ThisAnime.GetBehaviour<StateMachineWatcher>();
			stateMachineWatcher.RegisterCallback(this);
			mediator.SetExitCallback("RootRectangleWindowClose", delegate
			{
				onClosed?.Invoke();
			});
			
			ThisAnime.SetTrigger("close");
		}

		private void Update()
		{
		}

		/// <summary>
		/// Positions are computed first because the offsets feed the ad call. The ad is switched on
		/// only when the open state exits, and onOpen runs after that.
		/// </summary>
		public void Open(System.Action onOpen, System.Action onClose)
		{
			calculatePositions();
			onClosed = onClose;
			StateMachineWatcher stateMachineWatcher = ThisAnime.GetBehaviour<StateMachineWatcher>();
			stateMachineWatcher.RegisterCallback(this);
			mediator.SetExitCallback("RootRectangleWindowOpen", delegate
			{
				RectangleAdsUtils.SetRectangleAdViewState(true, offsetXDP, offsetYDP);
				onOpen?.Invoke();
			});
			ThisAnime.SetTrigger("open");
		}

		public void OnStateEnter(Animator a, AnimatorStateInfo asi, int layerIndex)
		{
		}

		public void OnStateExit(Animator a, AnimatorStateInfo asi, int layerIndex)
		{
			mediator.InvokeOnExit(a, asi, layerIndex);
		}
	}
}
