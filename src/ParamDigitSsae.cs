/*
 * Displays a BigInteger with SpriteStudio animations instead of Images; the animation index is the
 * digit, and index 10 draws a comma. SetNumber activates each slot, sets each digit, then
 * deactivates leading-zero digits and their commas from the top down. Only the visible digit count
 * is kept, not the number itself.
 */
using UnityEngine;
using System;
using System.Numerics;
using LocalExt;

public class ParamDigitSsae : LocalMono
{
    protected static readonly int digitMax = 10;

    public Script_SpriteStudio_Root[] DigitImgArray = new Script_SpriteStudio_Root[digitMax];       // 画像化したssaeの配列
    public Script_SpriteStudio_Root[] CommaArray = new Script_SpriteStudio_Root[4];
    protected int digitNum = 0;			// 桁数
    /// <summary>
    /// Holds the digits of the last SetNumber call, with index 0 as the ones digit.
    /// </summary>
    protected int[] digitArray = new int[digitMax];

	void Start () {
		// The loop bound skips the last comma slot, so only the other slots get the comma
		// animation here.
		for (int i = 0; i < CommaArray.Length - 1; i++) {
			setComma (CommaArray [i]);
		}
	}

	protected void setDigit(Script_SpriteStudio_Root ssae, int num)
	{
		if (num > 9) {
			return;
		}
		this.SetSsaeAnime(ssae, num,1, SystemScene.PauseFlgId.Game, ()=>{}, -1, 0);
	}
	protected void setComma(Script_SpriteStudio_Root ssae)
	{
		if (ssae == null) {
			return;
		}
		this.SetSsaeAnime(ssae, 10,1, SystemScene.PauseFlgId.Game, ()=>{}, -1, 0);
	}

	// 数値を代入して数桁分表示、SetNumberで数値を代入するとSetDigitが呼ばれて、数字が更次される
	public void SetNumber(BigInteger n)
	{
		for (int i = 0; i < CommaArray.Length; i++) {
			if (CommaArray [i] == null) {
				break;
			}
			CommaArray[i].gameObject.SetActive(true);
		}
		
		// 数値を数桁分表示
		for (int i = 0; i < DigitImgArray.Length; i++) 
		{
			if (DigitImgArray [i] == null) {
				break;
			}
			DigitImgArray[i].gameObject.SetActive(true);

			// Math.Pow returns a double, and powers of ten up to the ninth, the highest place with
			// ten slots, are exact, so the cast to BigInteger keeps the place value.
			BigInteger placeValue = (BigInteger)Math.Pow(10, i);
			BigInteger shifted = n / placeValue;
			int ketaNum = (int)(shifted % 10);
			setDigit (DigitImgArray[i], ketaNum);
			digitArray [i] = ketaNum;
		}

		// 0の桁は消す
		int notDispCount = 0;
		// Index 0 is never deactivated. For 5000, indexes 3 to 0 stay active, comma 0 stays
		// visible and digitNum is 4.
		for (int i = DigitImgArray.Length - 1; i > 0; i--) 
		{
			if (DigitImgArray [i] == null) {
				notDispCount++;
				continue;
			}
			if (digitArray [i] == 0) 
			{
				DigitImgArray[i].gameObject.SetActive(false);

				//カンマも消す
				switch (i)
				{
					case 12:
						if (CommaArray [3] != null) {
							CommaArray [3].gameObject.SetActive(false);
						}
						break;
					case 9:
						if (CommaArray [2] != null) {
							CommaArray [2].gameObject.SetActive(false);
						}
						break;
					case 6:
						if (CommaArray [1] != null) {
							CommaArray [1].gameObject.SetActive(false);
						}
						break;
					case 3:
						if (CommaArray [0] != null) {
							CommaArray [0].gameObject.SetActive(false);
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
    }
    public int GetDigitNum()
    {
		return digitNum;
	}
}
