/*
 * Shows a customer count as up to three SpriteStudio digit animations under a label animation
 * spawned from the puzzle scene's prefab. DispKyakuCount sets each digit and hides leading zeros,
 * and the callback it gives the label animation hides everything again. DispLastKyakuCount plays
 * the label's other animation with no digits.
 */
using System;
using Generic;
using Generic.Display;
using LocalExt;
using UnityEngine;

// クラスの定義
public class KyakuCountAnimeManager : MonoBehaviour
{
	// 桁数
	public Script_SpriteStudio_Root[] KyakuNum = new Script_SpriteStudio_Root[kyakuKetaMax];

	public Script_SpriteStudio_Root KyakuCountSsae;	// 数字

	public PuzzleScene PzlScene;

	private static int kyakuKetaMax = 3;

	// 開始時に呼ばれるメソッド
	void Start ()
	{
		// SetParent with false keeps the prefab's local position, rotation and scale under this
		// object.
		GameObject inst = Instantiate(PzlScene.KyakuCountPrefab);
		inst.transform.SetParent(transform, false);
		KyakuCountSsae = inst.GetComponent<Script_SpriteStudio_Root>();

		KyakuCountSsae.gameObject.SetActive(false);
		for(int i=0; i<kyakuKetaMax; ++i)
		{
			KyakuNum[i].gameObject.SetActive(false);
		}
	}
	
	// 毎フレーム呼ばれるメソッド
	void Update () { }

	/// <summary>
	/// The digit value is used directly as the animation index, so values above 9 are ignored.
	/// </summary>
	private void setDigit(Script_SpriteStudio_Root ssae, int num)
	{
		if (num > 9) {
			return;
		}
		this.SetSsaeAnime(ssae, num,1, SystemScene.PauseFlgId.Game, delegate{}, -1, 0);
	}

	public void DispKyakuCount(int n)
	{
		KyakuCountSsae.gameObject.SetActive(true);

		int[] digitArray = new int[kyakuKetaMax];

		for (int i = 0; i < kyakuKetaMax; i++) 
		{
			if (KyakuNum[i] == null) {
				break;
			}
			KyakuNum[i].gameObject.SetActive(true);
            

            // Only the lowest three digits are shown: 1234 displays as 234.
            int placeValue = (int)Math.Pow(10, i);
            int shifted = n / placeValue;
            int ketaNum = shifted % 10;
            setDigit(KyakuNum[i], ketaNum);
			digitArray[i] = ketaNum;
		}
		// Stopping at index 1 keeps the ones digit visible, so 7 shows one digit, 0 shows "0", and
		// 105 keeps all three.
		for (int i = kyakuKetaMax - 1; i > 0; i--) 
		{
			if (KyakuNum[i] == null) {
				break;
			}
			if (digitArray [i] == 0) 
			{
				KyakuNum[i].gameObject.SetActive(false);
			} 
			else {
				break;
			}
		}

		this.SetSsaeAnime(KyakuCountSsae,0,1, SystemScene.PauseFlgId.Game,
			() => 
			{
				KyakuCountSsae.gameObject.SetActive(false);
				for(int i=0; i<kyakuKetaMax; ++i)
				{
					KyakuNum[i].gameObject.SetActive(false);
				}
			}, -1, 0);
	}

    public void DispLastKyakuCount()
    {
        Debug.Log("本日最後のお客様表示");

        KyakuCountSsae.gameObject.SetActive(true);
        
        this.SetSsaeAnime(KyakuCountSsae, 1, 1, SystemScene.PauseFlgId.Game,
            () =>
            {
                KyakuCountSsae.gameObject.SetActive(false);
            }, -1, 0);
    }
}
