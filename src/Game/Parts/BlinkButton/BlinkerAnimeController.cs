/*
 * Sets an image's sprite and resizes the image to that sprite's native size, and fires an
 * animator's start and stop triggers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Parts.BlinkButton
{
	public class BlinkerAnimeController : MonoBehaviour
	{
		public Animator ThisAnime;

		public Image ThisImage;

		public void SetSprite(Sprite s)
		{
			this.ThisImage.sprite = s;
			this.ThisImage.SetNativeSize();
		}

		public void SetStart()
		{
			this.ThisAnime.SetTrigger("start");
		}

		public void SetStop()
		{
			this.ThisAnime.SetTrigger("stop");
		}
	}
}
