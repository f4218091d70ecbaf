/*
 * Fills each puzzle panel image with its open or hidden sprite and reports taps on a piece by its
 * index through OnPieceCellTapped. openedFlags, both sprite arrays and Pieces are indexed in step
 * with PuzzlePanelImages and must be at least as long.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.ZukanScene
{
	public class ZukanShokugyouPuzzlePanelsComponent : MonoBehaviour
	{
		public UnityEngine.Sprite[] ImageSprite;
		public UnityEngine.Sprite[] ImageSpriteHidden;
		public UnityEngine.UI.Image[] PuzzlePanelImages;
		public ShokugyouPieceComponent[] Pieces;

		public System.Action<int> OnPieceCellTapped = e => { };

		public void SetupImage(bool[] openedFlags)
		{
			for (var i = 0; i < PuzzlePanelImages.Length; i++)
			{
				// A copy is taken per iteration so each handler reports its own index.
				var for_fix = i;

				PuzzlePanelImages[i].sprite = openedFlags[i] ? ImageSprite[i] : ImageSpriteHidden[i];

				//職業詳細でポチるとポチった説明がくるように
				Pieces[i].bbp.OnButtonTapped = () =>
				{
					OnPieceCellTapped(for_fix);
				};
			}
		}

		public void RemoveAllSprites()
		{
			for (var i = 0; i < this.PuzzlePanelImages.Length; i++)
			{
				this.PuzzlePanelImages[i].sprite = null;
				this.ImageSprite[i] = null;
				this.ImageSpriteHidden[i] = null;
			}
		}
		
		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}
	}
}
