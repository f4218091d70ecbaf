/*
 * Displays a BigInteger as a row of digit Images, one sprite per decimal place with index 0 as the
 * ones digit, and hides leading zeros along with their commas. SetNumber stores the value and the
 * visible digit count for GetNumber and GetDigitNum. Centering shifts the row from the position
 * captured in Start.
 */
using UnityEngine;
using System;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;
using UnityEngine.UI;

public class ParamDigit : MonoBehaviour
{
	public Image Ex;			// エクストラ表記

	public Sprite[] SpriteArray = new Sprite[10];	// 数字に対応したスプライト
	public Sprite[] ExSpriteArray = new Sprite[8];	// エクストラに対応したスプライト
	public Image[] DigitImgArray = new Image[10];		// 画像化したssaeの配列
	public Image[] CommaArray = new Image[4];
	protected int digitNum = 0;			// 桁数
	private BigInteger num = 0;				// 数字を代入

	private Vector3 defaultPos = Vector3.zero;	// デフォルト位置 centering用

	void Start () {
		// Exは消しといてスタート
		if( Ex != null )
		{
			Ex.enabled = false;
		}

		// デフォルト位置を取得しとくよ
		defaultPos = this.transform.localPosition;
	}

	private void setDigit(Image img, int digit)
	{
		if (digit > 9) {
			return;
		}
		// A negative n gives negative remainders, and such digits leave the image's previous
		// sprite in place.
		if (digit < 0) {
			return;
		}
		img.sprite = SpriteArray[digit];
	}

	// エクストラな数字
	public void SetExNum(int n)
	{
	}

	// 数値を代入して数桁分表示、SetNumberで数値を代入するとSetDigitが呼ばれて、数字が更新される
	public void SetNumber(BigInteger n)
	{
		int[] digitArray = new int[DigitImgArray.Length];

		for (int i = 0; i < CommaArray.Length; i++) {
			if (CommaArray[i] == null) {
				break;
			}
			CommaArray[i].enabled = true;
		}

		// 数値を数桁分表示
		for (int i = 0; i < DigitImgArray.Length; i++) 
		{
            if (DigitImgArray[i] == null)
            {
                break;
			}
			DigitImgArray[i].enabled = true;

            BigInteger placeValue = (BigInteger)Math.Pow(10, i);
            BigInteger shifted = n / placeValue;
            int ketaNum = (int)(shifted % 10);
			setDigit (DigitImgArray[i], ketaNum);
			digitArray [i] = ketaNum;
		}

		// 0の桁は消す
		int notDispCount = 0;
		// The loop stops at index 1, so the ones digit always shows and 0 displays as "0"; null
		// slots count as hidden.
		for(int i = DigitImgArray.Length - 1; i > 0; i--)
		{
			if (DigitImgArray [i] == null) {
				notDispCount++;
				continue;
			}

			if (digitArray [i] == 0) 
			{
				DigitImgArray[i].enabled = false;

				//カンマも消す
				switch (i)
				{
					// Each comma belongs to the digit at index 3, 6, 9 or 12. For 1234 with ten
					// images, indexes 9 to 4 hide along with commas 2 and 1. The loop stops at the
					// 1 in index 3, so comma 0 stays and digitNum is 4.
					case 12:
						if (CommaArray [3] != null) {
							CommaArray [3].enabled = false;
						}
						break;
					case 9:
						if (CommaArray [2] != null) {
							CommaArray [2].enabled = false;
						}
						break;
					case 6:
						if (CommaArray [1] != null) {
							CommaArray [1].enabled = false;
						}
						break;
					case 3:
						if (CommaArray [0] != null) {
							CommaArray [0].enabled = false;
						}
						break;
					default:
						break;
				}
                notDispCount++;
			} 
			else {
				break;
			}
		}
		digitNum = DigitImgArray.Length - notDispCount;
		num = n;
	}

	public BigInteger GetNumber()
	{
		return num;
	}

	public int GetDigitNum()
	{
		return digitNum;
	}

	// 渡された移動量分だけ右寄せにする
	public void Centering(int w)
	{
		int addx = 0;
		// Half of w is truncated, so a w of 31 moves the row 15 units right of the Start position.
		addx = (int)(w*0.5f);
		
		Vector3 pos = defaultPos;
		pos.x = pos.x + addx;
		transform.localPosition = pos;
	}
}
