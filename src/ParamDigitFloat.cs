/*
 * Displays a float with one decimal: integer digits in DigitImgArray with leading zeros hidden,
 * and the tenths digit in FloatNumImg.
 */
using UnityEngine;
using System.Numerics;
using UnityEngine.UI;

public class ParamDigitFloat : MonoBehaviour
{
	public Image FloatNumImg;
	public Sprite[] SpriteArray = new Sprite[10];	// 数字に対応したスプライト
	public Image[] DigitImgArray = new Image[4];		// 画像化したssaeの配列

	void Start () {

	}

	private void setDigit(Image img, int num)
	{
		if (num > 9) {
			return;
		}
		img.sprite = SpriteArray[num];
	}

	// 数値を代入して数桁分表示、SetNumberで数値を代入するとSetDigitが呼ばれて、数字が更次される
	public void SetNumber(float f)
	{
		int intPart = (int)f;
		// The fraction is truncated, not rounded: 12.37 gives intPart 12 and tenths 3.
		int tenths = (int)((f - intPart) * 10);
		setDigit(FloatNumImg, tenths);

		int[] digitArray = new int[DigitImgArray.Length];

		// 数値を数桁分表示
		for (int j = 0; j < DigitImgArray.Length; j++) 
		{
			if (DigitImgArray [j] == null) {
				break;
			}
			DigitImgArray[j].enabled = true;

			BigInteger placeValue = (BigInteger)System.Math.Pow(10, j);
			// Only as many low digits as there are images appear; with four images, 12345 shows as
			// 2345.
			BigInteger shifted = intPart / placeValue;
			int ketaNum = (int)(shifted % 10);
			setDigit (DigitImgArray[j], ketaNum);
			digitArray [j] = ketaNum;
		}

		// Index 0 is never hidden, so an integer part of 0 still shows "0".
		for( int j = DigitImgArray.Length - 1; j > 0; j--)
		{
			if (DigitImgArray [j] == null) {
				continue;
			}
			if (digitArray [j] == 0) 
			{
				DigitImgArray[j].enabled = false;
			} 
			else {
				break;
			}
		}
	}
}
