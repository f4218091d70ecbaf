/*
 * Fades a UI Image's alpha along an AnimationNumber in a coroutine. The number's times are reset
 * to now and each frame's Current goes into color.a. The finish callback stops the loop and calls
 * the optional onFinish.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LocalExt
{
	public static class UIImageHelper
	{
		public static void startFadeAnimation(this Image img, MonoBehaviour mono, AnimationNumber an, Action onFinish)
		{
			mono.StartCoroutine(fadeProc(img, an, onFinish));
		}

		private static IEnumerator fadeProc(Image img, AnimationNumber an, Action onFinish)
		{
			bool isRunning = true;
			an.StartTime = DateTime.UtcNow;
			an.PrevFrameTime = DateTime.UtcNow;

			an.AddOnFinish(() =>
			{
				isRunning = false;

				if(onFinish != null)
				{
					onFinish();
				}
			});

			do
			{
				an.Frame();

				if(isRunning)
				{
					var color = img.color;
					color.a = an.Current;
					img.color = color;
				}
				else
				{
					yield break;
				}

				yield return null;
			} while(true);
		}
	}
}
