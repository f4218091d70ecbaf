/*
 * Fades a SpriteRenderer's alpha along an AnimationNumber inside a coroutine. The number's start
 * and previous-frame times are reset to now. After that, Frame advances the number every frame and
 * Current is copied into color.a. Once the finish callback clears the flag, that frame's value is
 * not written and the coroutine ends.
 */
using System;
using System.Collections;
using UnityEngine;

namespace LocalExt
{
	public static class SpriteRendererHelper
	{
		public static void StartAlphaFading(this SpriteRenderer sp, MonoBehaviour mono, AnimationNumber alpha)
		{
			sp.StartAlphaFading(mono, alpha, null);
		}

		public static void StartAlphaFading(this SpriteRenderer sp, MonoBehaviour mono, AnimationNumber alpha, Action onFinish)
		{
			mono.StartCoroutine(alphaFadingProc(sp, alpha, onFinish));
		}

		private static IEnumerator alphaFadingProc(SpriteRenderer sp, AnimationNumber an, Action onFinish)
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
					var color = sp.color;
					color.a = an.Current;
					sp.color = color;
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
