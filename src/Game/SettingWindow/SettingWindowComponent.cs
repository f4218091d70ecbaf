/*
 * Runs the settings window: volume cursors, on/off sliders for music and sound effects, and three
 * buttons that open localized web pages. Awake wires the buttons and registers with the animator's
 * StateMachineWatcher. It then shows the black backdrop, opens the window and positions the
 * controls from user data. Finally it installs handlers that write each change back to user data
 * and reapply the audio volume. Open and Close store a callback on the mediator for a named
 * state's exit, which OnStateExit forwards, and then fire the animator trigger.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Game.Title;
using Helper.Animator;

namespace Game.SettingWindow
{
	public class SettingWindowComponent : MonoBehaviour, IStateMachineEventReceiver
	{
		#region Public Field

		public RectTransform ThisRectTransform;
		public RectTransform MusicCursor;
		public RectTransform SECursor;
		public Parts.OnOffSliderButton.OnOffSliderButton MusicOOS;
		public Parts.OnOffSliderButton.OnOffSliderButton SEOOS;
		public TitleOptionBlinkButton OsusumeApuriButton;
		public TitleOptionBlinkButton JouhouButton;
		public TitleOptionBlinkButton AsobikataButton;
		public Animator ThisAnime;
		private PuzzleScene pzlScene;

		#endregion

		#region Event System

		public System.Action<VolumeCategory, int> OnVolumeChanged = delegate { ; };
		public System.Action OnOsusumeAppButtonClicked = delegate { ; };
		public System.Action OnJouhouButtonClicked = delegate { ; };
		public System.Action OnAsobikataButtonClicked = delegate { ; };
		/// <summary>
		/// Holds the exit callbacks set by Open and Close; OnStateExit feeds it.
		/// </summary>
		private StateMachineCallbackMediator mediator = new StateMachineCallbackMediator();

		#endregion

		private void Awake()
		{
			var userdata = AppHelper.GetUserData();

			string localizeStr = AppHelper.GetUserData().GetLocalizeString();
			// The puzzle scene is found by its clone name, which includes the localize string, so
			// this lookup depends on that naming.
			pzlScene = GameObject.Find("PuzzleScene" + localizeStr + "(Clone)").GetComponent<PuzzleScene>();

			OsusumeApuriButton.OnClicked = this.OnOsusumeApuriClicked;
			JouhouButton.OnClicked = this.OnJouhouClicked;
			AsobikataButton.OnClicked = this.OnAsobikataClicked;

			var sm = ThisAnime.GetBehaviour<StateMachineWatcher>();
			// Makes this component the receiver of the watcher's state events; OnStateExit passes
			// them on to the mediator.
			sm.RegisterCallback(this);
			AppHelper.GetUserData().SysScene.ShitajiManager.SetBlackVisible(true, 1);
			AppHelper.GetUserData().SysScene.ShitajiManager.SetBlackZ(ShitajiBlackManager.CanvasZ.Setting, 1);
			Open(delegate
			{
				Debug.Log("設定画面開いた");
			});

			//初期化
			Initialize(userdata.BgmVolumePos + 1, userdata.SeVolumePos + 1, userdata.BgmOnFlg, userdata.SeOnFlg);

			// These handlers replace the no-op defaults only after Open and Initialize have run.
			// Each one picks its page by the current localize id, and any id not listed falls back
			// to the Jp page.
			OnOsusumeAppButtonClicked = delegate {
				SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
				Debug.Log("おすすめ");
				string url = string.Empty;
				switch (AppHelper.GetUserData().GetLocalizeId())
				{
					case UserData.LocalizeId.Jp:
						url = "https://apps-portal.example/osusume/";
						break;
					case UserData.LocalizeId.Zh:
						url = "https://apps-portal.example/zh/app/";
						break;
					case UserData.LocalizeId.Cn:
						url = "https://studio-games.example/zh-CN/games/";
						break;
					default:
						url = "https://apps-portal.example/osusume/";
						break;
				}
				Application.OpenURL(url);
			};
			OnJouhouButtonClicked = delegate {
				SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
				Debug.Log("情報");
				string url = string.Empty;
				switch (AppHelper.GetUserData().GetLocalizeId())
				{
					case UserData.LocalizeId.Jp:
						url = "https://apps-portal.example/namekoten/info/";
						break;
					case UserData.LocalizeId.Zh:
						url = "https://apps-portal.example/namekoten/zhtw/info/";
						break;
					case UserData.LocalizeId.Cn:
						url = "https://apps-portal.example/namekoten/zhcn/info/";
						break;
					default:
						url = "https://apps-portal.example/namekoten/info/";
						break;
				}
				Application.OpenURL(url);
			};
			OnAsobikataButtonClicked = delegate {
				SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
				Debug.Log("遊び方");
				Application.OpenURL(GetAsobikataUrl());
			};
			OnVolumeChanged = delegate(VolumeCategory category, int i) {
				Debug.Log(string.Format("{0}の音量を{1}にする", category, i));
				if (category == VolumeCategory.Music) {
					// Cursor volumes 1 to 4 are stored as positions 0 to 3; Awake adds the 1 back
					// when initializing the cursors.
					userdata.BgmVolumePos = i - 1;
				} else {
					userdata.SeVolumePos = i - 1;
				}

				// The volume is reapplied from user data before the tap sound plays, so the sound
				// uses the new level.
				SystemScene.Aamc.SetVolumeFromUserData(userdata);
				SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
			};
			MusicOOS.OnChanged = delegate(bool state) {
				SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
				Debug.Log(string.Format("Musicが{0}になった", state));
				userdata.BgmOnFlg = state;
				SystemScene.Aamc.SetVolumeFromUserData(userdata);
			};
			SEOOS.OnChanged = delegate(bool state) {
				SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
				Debug.Log(string.Format("Seが{0}になった", state));
				userdata.SeOnFlg = state;
				SystemScene.Aamc.SetVolumeFromUserData(userdata);
			};
		}

		/// <summary>
		/// Static, so no window instance is needed; any id not listed falls back to the Jp page.
		/// </summary>
		public static string GetAsobikataUrl()
		{
			string url = string.Empty;
			switch (AppHelper.GetUserData().GetLocalizeId())
			{
				case UserData.LocalizeId.Jp:
					url = "https://apps-portal.example/namekoten/app/";
					break;
				case UserData.LocalizeId.Zh:
					url = "https://apps-portal.example/namekoten/zhtw/app/";
					break;
				case UserData.LocalizeId.Cn:
					url = "https://apps-portal.example/namekoten/zhcn/app/";
					break;
				default:
					url = "https://apps-portal.example/namekoten/app/";
					break;
			}
			return url;
		}

		/// <summary>
		/// この画面を開く
		/// </summary>
		public void Open(System.Action onOpenedCallback) {
			// The callback runs when the mediator receives the exit of WindowMoveEnter, which
			// OnStateExit forwards after the open trigger.
			mediator.SetExitCallback ("WindowMoveEnter", delegate(string str) {
				if(onOpenedCallback != null) {
					onOpenedCallback ();
				}
			});
			ThisAnime.SetTrigger ("open");
		}

		/// <summary>
		/// この画面を閉じる
		/// </summary>
		public void Close(System.Action onClosedCallback)
		{
			mediator.SetExitCallback ("WindowMoveExit", delegate(string str) {
				if (onClosedCallback != null) {
					onClosedCallback ();
				}
				// The window destroys itself once the closing state exits, so each later opening
				// needs a new instance.
				GameObject.Destroy (this.gameObject);
			});
			// When the animator is gone the trigger is skipped, but the exit callback is still
			// stored.
			if (ThisAnime != null) {
				ThisAnime.SetTrigger ("close");
			}
		}

		/// <summary>
		/// 画面の初期化
		/// </summary>
		/// <param name="musicVolume">Music volume.</param>
		/// <param name="seVolume">Se volume.</param>
		/// <param name="enableMusic">If set to <c>true</c> enable music.</param>
		/// <param name="enabuleSE">If set to <c>true</c> enabule se.</param>
		public void Initialize(int musicVolume, int seVolume, bool enableMusic, bool enabuleSE)
		{
			moveCursor (1, musicVolume);
			moveCursor (2, seVolume);
			MusicOOS.SetOnOffState (enableMusic);
			SEOOS.SetOnOffState (enabuleSE);
		}

		void OnAsobikataClicked()
		{
			if (OnAsobikataButtonClicked != null) {
				OnAsobikataButtonClicked ();
			}
		}

		void OnJouhouClicked()
		{
			if (OnJouhouButtonClicked != null) {
				OnJouhouButtonClicked ();
			}
		}

		void OnOsusumeApuriClicked()
		{
			if (OnOsusumeAppButtonClicked != null) {
				OnOsusumeAppButtonClicked ();
			}
		}

		public void OnRangeTapped(BaseEventData e)
		{
			var p = e as PointerEventData;
			if (p == null) {
				return;
			}

			//このGameObjectの親の座標ではなく
			//このGameObject自身のローカル座標で掴みたい
			Vector2 localPos;
			// pressPosition is the screen point where the press began; it is converted into this
			// window's own local space.
			RectTransformUtility.ScreenPointToLocalPointInRectangle (ThisRectTransform, p.pressPosition, p.pressEventCamera, out localPos);

			//音量島を判定
			int category = localPos.y > 0f ? 1 : 2;
			float x = localPos.x;
			int vol = x < -40f ? 1 : x < 10f ? 2 : x < 60f ? 3 : 4;

			moveCursor (category, vol);

			if (OnVolumeChanged != null) {
				// Category 1 is reported as Music and 2 as SE.
				OnVolumeChanged (category == 1 ?  VolumeCategory.Music : VolumeCategory.SE, vol);
			}
		}

		void moveCursor(int category, int volume)
		{
			// Category 1 moves MusicCursor and 2 moves SECursor. Volumes 1 to 4 set x to -75, -25,
			// 25 or 75 (for example, volume 3 gives -75 + 2*50 = 25), and y is left unchanged.
			var c = new RectTransform[] { MusicCursor, SECursor };
			var v = c[category-1].anchoredPosition;
			v.x = -75 + ((volume - 1) * 50);
			c[category-1].anchoredPosition = v;		
		}

		/// <summary>演出用ステートの入場完了を受けてコールバックされます</summary>
		public void OnStateEnter (Animator a, AnimatorStateInfo asi, int layerIndex)
		{
		}

		/// <summary>状態演出用のステートの退場完了を受けてコールバックされます</summary>
		public void OnStateExit (Animator a, AnimatorStateInfo asi, int layerIndex)
		{
			// Every state exit goes to the mediator, which holds the callbacks that Open and Close
			// stored by state name.
			mediator.InvokeOnExit (a, asi, layerIndex);

		}

		public enum VolumeCategory
		{
			Music,
			SE
		}
	}
}
