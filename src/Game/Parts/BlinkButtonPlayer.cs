/*
 * Turns press, release and exit events into a blink animation and a tap callback.
 * ExecuteOnButtonDown starts the blink. ExecuteOnButtonUp schedules the release and starts a
 * coroutine on ForCoroutine, which checks each frame until the blink layer's state is tagged
 * Closed and then calls OnButtonTapped. ExecuteOnButtonExit cancels a press that has not been
 * released. Initialize must run first to set the animator and layer indices, and ForceTerminate
 * empties the callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Helper.Unity;
using System.Runtime.CompilerServices;

namespace Game.Parts
{
	public class BlinkButtonPlayer
	{
		enum LocalButtonState
		{
			None = -1,
			WaitInput = 0, // 押下待ち
			WaitUpOrExit = 1, // 押し込んで点滅中
			ScheduledRelease, // OnUpがきた
		}

		// 描画用
		public Animator TargetAnimatorForBlink;

		public MonoBehaviour ForCoroutine;

		private int _baseLayerIndex;

		private int _blinkLayerIndex = 1;

		private LocalButtonState _buttonState;

		/// <summary>
		/// Set on press and cleared by exit or when the release coroutine ends, so a new press
		/// waits for the blink to finish.
		/// </summary>
		private bool _buttonAnimeGuard;

		public System.Action OnButtonTapped = delegate { };

		public System.Action OnButtonWillTapped = delegate { };

		public bool IsOpenedState
		{
			get
			{
				AnimatorStateInfo info = TargetAnimatorForBlink.GetCurrentAnimatorStateInfo(_baseLayerIndex);
				return info.tagHash == TagHashOpened;
			}
		}

		public bool IsClosedState
		{
			get
			{
				AnimatorStateInfo info = TargetAnimatorForBlink.GetCurrentAnimatorStateInfo(_baseLayerIndex);
				return info.tagHash == TagHashClosed;
			}
		}

		public bool IsBlinkingClosedState
		{
			get
			{
				AnimatorStateInfo info = TargetAnimatorForBlink.GetCurrentAnimatorStateInfo(_blinkLayerIndex);
				return info.tagHash == TagHashClosed;
			}
		}

		private static readonly int TagHashOpened = Animator.StringToHash("Opened");

		private static readonly int TagHashClosed = Animator.StringToHash("Closed");

		/// <summary>
		/// ボタンを紐づける。初期化は行わない
		/// </summary>
		/// <param name="targetAnime"></param>
		/// <param name="forCoRoutine"></param>
		public void Initialize(Animator targetAnime, MonoBehaviour forCoRoutine)
		{
			this.TargetAnimatorForBlink = targetAnime;
			this.ForCoroutine = forCoRoutine;

			// Layers are found by name. Unity returns -1 for a missing name, and that value then
			// replaces the default blink index of 1.
			this._baseLayerIndex = TargetAnimatorForBlink.GetLayerIndex("Base Layer");
			this._blinkLayerIndex = TargetAnimatorForBlink.GetLayerIndex("Blink Layer");

			this._buttonState = LocalButtonState.WaitInput;
			this._buttonAnimeGuard = false;
		}

		/// <summary>
		/// タテコーポイント押し込みの際呼ぶ
		/// </summary>
		public void ExecuteOnButtonDown()
		{
			if (this._buttonState != LocalButtonState.WaitInput)
			{
				return;
			}

			if (this._buttonAnimeGuard)
			{
				return;
			}

			this._buttonAnimeGuard = true;
			this._buttonState = LocalButtonState.WaitUpOrExit;
			this.TargetAnimatorForBlink.SetTrigger("blink");
		}

		/// <summary>
		/// タテコーポイント離した時呼ぶ
		/// </summary>
		public void ExecuteOnButtonUp()
		{
			if (this._buttonState != LocalButtonState.WaitUpOrExit)
			{
				return;
			}

			// OnButtonWillTapped fires at release, before the blink closes; OnButtonTapped fires
			// only later, from the coroutine.
			this._buttonState = LocalButtonState.ScheduledRelease;
			this.OnButtonWillTapped();
			this.TargetAnimatorForBlink.SetTrigger("releaseBlink");

			this.ForCoroutine.StartCoroutine(WillFireOnClick());
		}

		private IEnumerator WillFireOnClick()
		{
			for (; ;)
			{
				// Stops without firing if the state has left ScheduledRelease, as happens after
				// ForceTerminate.
				if (this._buttonState != LocalButtonState.ScheduledRelease)
				{
					break;
				}

				if (this.IsBlinkingClosedState)
				{
					OnButtonTapped();
					break;
				}

				yield return null;
			}

			// Accepts input again unless the state was changed meanwhile (ForceTerminate leaves None).
			this._buttonAnimeGuard = false;
			if (this._buttonState == LocalButtonState.ScheduledRelease)
				this._buttonState = LocalButtonState.WaitInput;
		}

		/// <summary>
		/// ボタンから離脱したとき呼ぶ
		/// </summary>
		public void ExecuteOnButtonExit()
		{
			// Leaving after release does not cancel anything, and the scheduled tap still fires.
			if (this._buttonState == LocalButtonState.ScheduledRelease)
			{
				return;
			}

			this._buttonState = LocalButtonState.WaitInput;
			this._buttonAnimeGuard = false;
			this.TargetAnimatorForBlink.SetTrigger("cancelBlink");
		}

		public void ForceTerminate()
		{
			this.TargetAnimatorForBlink.SetTrigger("cancelBlink");
			this.OnButtonTapped = delegate { };
			this.OnButtonWillTapped = delegate { };
			// Press and release both refuse None. An exit still resets it to WaitInput, but by
			// then the callbacks are already empty.
			this._buttonState = LocalButtonState.None;
		}
	}
}
