/*
 * Shows a modal window with an image loaded by number, a text, and either an OK button or Yes/No
 * buttons. Initialize sets it up and calls StartOpen. A button tap reports its result through
 * OnButtonClicked and then calls StartClose, which destroys the window once the animator enters
 * InitializeAndWaitOpening. The opened flag gates taps and StartClose, so only the first tap
 * closes the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityAnimations.Zukan;
using Game.ZukanScene;
using Helper.Unity;

namespace Game.HanyouScene
{
	public class SystemImageWindowComponent : MonoBehaviour
	{
		public Image MainImage;

		public Text Description;

		public Animator BaseAnime;

		public ZukanBlinkButtonComponent OKButton;

		public ZukanBlinkButtonComponent HaiButton;

		public ZukanBlinkButtonComponent IieButton;

		public Canvas ThisCanvas;

		public Action<ButtonResult> OnButtonClicked = delegate{};

		public ResourcePackedSprites cache;

		private SystemScene sysScene;

		/// <summary>
		/// Set when the open trigger fires rather than when the animation ends, and cleared at the
		/// start of StartClose.
		/// </summary>
		private bool opened;

		// Use this for initialization
		private void Awake()
		{
			// Registers a destroy on entering InitializeAndWaitOpening already from Awake, before
			// any StartClose.
			CellStateCallback stateCallback = BaseAnime.GetBehaviour<CellStateCallback>();
			stateCallback.ignoreForFirst = false;

			stateCallback.RegisterOnStateEnterCallback((a, b, c) =>
			{
				Debug.Log("閉じました");
				Destroy(gameObject);
			}, "InitializeAndWaitOpening");

			opened = false;

			this.sysScene = AppHelper.GetUserData().SysScene;
		}

		public void Initialize(WindowsMode mode, int imageNo, int msgNo)
		{
			var text = this.sysScene.SystemMessageSettingListProp.GetData(msgNo).Text;
			Initialize(mode, imageNo, text);
		}

		public void Initialize(WindowsMode mode, int imageNo, string text)
		{
			// Evaluates the animator once so its state is current before the buttons change and
			// the open trigger is set.
			BaseAnime.Update(0);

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

			// Each tap is ignored unless opened. The result is reported before StartClose, so
			// listeners hear it as the close begins.
			HaiButton.bbp.OnButtonTapped = () =>
			{
				if (!opened) return;
				this.OnButtonClicked(ButtonResult.Yes);
				SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
				Debug.Log("はいがタップされました");
				StartClose(() =>
				{
				});
			};

			IieButton.bbp.OnButtonTapped = () =>
			{
				if (!opened) return;
				this.OnButtonClicked(ButtonResult.No);
				SystemScene.Aamc.PlaySE(32);
				Debug.Log("いいえがタップされました");
				StartClose(() =>
				{
				});
			};
			OKButton.bbp.OnButtonTapped = () =>
			{
				if (!opened) return;
				this.OnButtonClicked(ButtonResult.OK);
				SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
				Debug.Log("OKがタップされました");
				StartClose(() =>
				{
				});
			};
			this.cache = new ResourcePackedSprites();

			var cur_localize_str = AppHelper.GetUserData().GetLocalizeString();

			// The image number is padded to two digits and the localize suffix is appended, so 3
			// loads tips_03 plus that suffix. The loaded pack must contain mainImage.
			this.cache.Load($"Images/WindowImages/tips_{imageNo:00}" + cur_localize_str);
			this.MainImage.sprite = this.cache.cache["mainImage"];

			this.Description.text = text;

			StartOpen();
		}

		public void StartOpen()
		{
			BaseAnime.SetTrigger("open");
			SystemScene.Aamc.PlaySE((int)AudioManager.SE.Saenai4);

			this.opened = true;
		}

		public void StartClose(Action callback)
		{
			if (!opened)
			{
				return;
			}


			// Cleared before the trigger so that further taps and StartClose calls return early.
			// The callback runs and the object is destroyed on entering InitializeAndWaitOpening.
			this.opened = false;
			BaseAnime.SetTrigger("close");

			CellStateCallback stateCallback = BaseAnime.GetBehaviour<CellStateCallback>();
			stateCallback.ignoreForFirst = false;

			stateCallback.RegisterOnStateEnterCallback((a, b, c) =>
			{
				Debug.Log("閉じました");
				callback?.Invoke();
				Destroy(gameObject);
			}, "InitializeAndWaitOpening");

			SystemScene.Aamc.PlaySE(36);
		}

		// Use this for initialization
		private void Start()
		{
		}

		// Update is called once per frame
		private void Update()
		{
		}
	}
}
