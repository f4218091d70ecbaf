/*
 * Shows one goal cell: a gauge of progress over target, a text or digit readout, and a reward
 * button. The button is enabled only when the goal is complete, and it reports the entry's id
 * through OnKakutokuButtonClicked.
 */
using System;
using Game.ZukanScene;
using UnityEngine;
using UnityEngine.UI;
using Helper.Unity;
using Numerics = System.Numerics;

namespace Game.MainScene
{
	public class MokuhyouTasseiCellComponent : MonoBehaviour
	{
		public GameObject GaugeText;

		public GameObject MokuhyouTaaseiMark;

		public ParamDigit MokuhyouNum;

		public ParamDigit MokuhyouDen;

		public Image Gauge;

		public Text Description;

		public Text Houshuu;

		public GameObject LockButton;

		public Text GaugeTextUI;

		public bool UseUIText;

		public ZukanBlinkButtonComponent HousyuuButton;

		public Action<int> OnKakutokuButtonClicked = delegate{};

		public void ProcKakutokuButtonCallback(int id)
		{
			OnKakutokuButtonClicked(id);
		}

		public void InitializeEntry(MokuhyouCellEntry ent)
		{
			Numerics.BigInteger vNum = ent.MokuhyouNum;
			Numerics.BigInteger vDen = ent.MokuhyouDen;

			bool IsComplete = (vNum >= vDen);

			if (IsComplete)
			{
				this.Gauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300);
			}
			else
			{
				if (this.UseUIText)
				{
					this.GaugeTextUI.text = vNum.ToString("#,0") + "/" + vDen.ToString("#,0");
				}
				else
				{
					this.MokuhyouDen.SetNumber(vDen);
					this.MokuhyouNum.SetNumber(vNum);
				}

				// Full width is 300. BigInteger division truncates and the result passes to float
				// through a string, so 9998 of 9999 gives 2999400 / 9999 = 299, with the readout
				// 9,998/9,999.
				Numerics.BigInteger TemporaryWidth = 300 * vNum / vDen;
				this.Gauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, float.Parse(TemporaryWidth.ToString()));
			}

			if (UseUIText)
			{
				this.GaugeTextUI.gameObject.SetActive(!IsComplete);
			}
			else
			{
				this.GaugeText.SetActive(!IsComplete);
			}

			this.MokuhyouTaaseiMark.SetActive(IsComplete);
			this.LockButton.SetActive(!IsComplete);

			// The button stays disabled, with the lock shown, until progress reaches the target.
			this.HousyuuButton.DisableButton = !IsComplete;
			this.HousyuuButton.OnClicked = () =>
			{
				ProcKakutokuButtonCallback(ent.EntryId);
			};
		}
	}
}
