/*
 * Shows a modal text window with an OK button or Yes/No buttons. Initialize sets the text and
 * buttons but does not open the window. StartOpen and StartClose each play one animation and run
 * their callback when the animator enters the state that ends it, and both share isAnimating as a
 * guard. A tap reports its result through OnButtonClicked at once, and again through
 * ReservedClosedCallback after the close finishes, just before the object is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityAnimations.Zukan;
using Game.ZukanScene;
using Game.Title;

namespace Game.HanyouScene
{
	public class SystemTextWindowComponent : MonoBehaviour
	{
		public Text Description;

		public Animator BaseAnime;

		public ZukanBlinkButtonComponent OKButton;

		public ZukanBlinkButtonComponent HaiButton;

		public ZukanBlinkButtonComponent IieButton;

		public Canvas ThisCanvas;

		public Action<ButtonResult> OnButtonClicked = delegate{};

		private SystemScene sysScene;

		/// <summary>
		/// Shared guard for opening and closing: while either animation runs, StartOpen, StartClose
		/// and the buttons' taps are ignored.
		/// </summary>
		private bool isAnimating;

		/// <summary>
		/// Receives the same result as OnButtonClicked, but only once the close animation has
		/// reached InitializeAndWaitOpening.
		/// </summary>
		public Action<ButtonResult> ReservedClosedCallback;

		private void Awake()
		{
			this.sysScene = AppHelper.GetUserData().SysScene;
			this.isAnimating = false;
		}

		public void Initialize(WindowsMode mode, int msgNo)
		{
			var text = sysScene.SystemMessageSettingListProp.GetData(msgNo).Text;
			Initialize(mode, text);
		}

		public void Initialize(WindowsMode mode, string text)
		{
			SystemScene.Aamc.PlaySE((int)AudioManager.SE.Saenai4);
			BaseAnime.Update(0);

			// Reset here so that StartOpen is accepted after Initialize.
			this.isAnimating = false;

			if (mode == WindowsMode.OKOnly)
			{
				this.HaiButton.gameObject.SetActive(false);
				this.IieButton.gameObject.SetActive(false);
				this.OKButton.gameObject.SetActive(true);
			}
			else
			{
				this.HaiButton.gameObject.SetActive(true);
				this.IieButton.gameObject.SetActive(true);
				this.OKButton.gameObject.SetActive(false);
			}

			// Taps during either animation are dropped. StartClose's callback carries the tapped
			// result on to ReservedClosedCallback.
			HaiButton.bbp.OnButtonTapped = () =>
			{
				if (isAnimating) return;
				this.OnButtonClicked(ButtonResult.Yes);
				SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
				Debug.Log("はいがタップされました");
				StartClose(() =>
				{
					this.ReservedClosedCallback?.Invoke(ButtonResult.Yes);
				});
			};

			IieButton.bbp.OnButtonTapped = () =>
			{
				if (isAnimating) return;
				this.OnButtonClicked(ButtonResult.No);
				SystemScene.Aamc.PlaySE(32);
				Debug.Log("いいえがタップされました");
				StartClose(() =>
				{
					this.ReservedClosedCallback?.Invoke(ButtonResult.No);
				});
			};
			OKButton.bbp.OnButtonTapped = () =>
			{
				if (isAnimating) return;
				this.OnButtonClicked(ButtonResult.OK);
				SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
				Debug.Log("OKがタップされました");
				StartClose(() =>
				{
					this.ReservedClosedCallback?.Invoke(ButtonResult.OK);
				});
			};
			
			
			Description.text = text;
		}

		public void StartOpen(Action callback)
		{
			if (BaseAnime == null)
			{
				return;
			}

			if (isAnimating)
			{
				return;
			}

			// Set before the trigger and cleared only in the WaitClosing callback, which marks the
			// end of the open animation.
			isAnimating = true;

			CellStateCallback stateCallback = BaseAnime.GetBehaviour<CellStateCallback>();
			stateCallback.ignoreForFirst = false;

			stateCallback.RegisterOnStateEnterCallback((a, b, c) =>
			{
				Debug.Log("開きました");
				callback?.Invoke();
				isAnimating = false;
			}, "WaitClosing");
			BaseAnime.SetTrigger("open");
		}

		public void StartClose(Action callback)
		{
			if (BaseAnime == null)
			{
				return;
			}

			if (isAnimating)
			{
				return;
			}

			isAnimating = true;
			SystemScene.Aamc.PlaySE(36);
			CellStateCallback stateCallback = BaseAnime.GetBehaviour<CellStateCallback>();
			stateCallback.ignoreForFirst = false;

			// The callback, the flag reset and the destroy all run on entering
			// InitializeAndWaitOpening, in that order.
			stateCallback.RegisterOnStateEnterCallback((a, b, c) =>
			{
				Debug.Log("閉じました");
				callback?.Invoke();
				isAnimating = false;
				Destroy(gameObject);
			}, "InitializeAndWaitOpening");
			BaseAnime.SetTrigger("close");
		}

		/// <summary>
		/// Sets the main camera as the canvas camera and applies the given sorting order. It
		/// returns this so calls can be chained.
		/// </summary>
		public SystemTextWindowComponent SetCanvasState(int order)
		{
			ThisCanvas.worldCamera = Camera.main;
			ThisCanvas.sortingOrder = order;
			return this;
		}
	}
}
