/*
 * Plays a SpriteStudio animation. When playTimes is positive, it also starts a coroutine that
 * calls onEndAnime once playback ends. A negative animeNo or a null ssae does nothing.
 */
using System;
using System.Collections;
using UnityEngine;

namespace LocalExt
{
	public static class SsaeExt
	{
		public static void SetSsaeAnime(this MonoBehaviour mb, Script_SpriteStudio_Root ssae, int animeNo, int playTimes,
			SystemScene.PauseFlgId pauseId, Action onEndAnime, int endFrame = -1, float speed = 0)
		{
			if (animeNo < 0)
			{
				return;
			}
			if (ssae == null)
			{
				return;
			}

			ssae.AnimationPlay(animeNo, playTimes, -1, speed, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, 0, string.Empty, int.MaxValue);
			if (playTimes <= 0)
			{
				return;
			}

			// Without endFrame, the watcher follows the pause flag and ends when playback stops.
			// With endFrame, it ends once the current frame reaches endFrame.
			if (endFrame < 0)
			{
				mb.StartCoroutine(ssaeAnimeProc(ssae, onEndAnime, pauseId));
			}
			else
			{
				mb.StartCoroutine(ssaeAnimeProc(ssae, endFrame, onEndAnime));
			}
		}

		private static IEnumerator ssaeAnimeProc(Script_SpriteStudio_Root ssae, Action onFinish, SystemScene.PauseFlgId pauseId)
		{
			// If TimesPlay is already zero, or drops to zero while waiting, the coroutine exits
			// without calling onFinish.
			if(ssae.TimesPlay <= 0) { yield break;}
			bool isEnd = false;
			do
			{
				if(ssae.TimesPlay <= 0)
				{
					yield break;
				}
				else if(SystemScene.GetIsPause(pauseId))
				{
					ssae.AnimationPause(true);
					yield return null;
				}
				else
				{
					if(ssae.StatusIsPausing)
					{
						ssae.AnimationPause(false);
					}

					if(ssae.StatusIsPlaying)
					{
						yield return null;
					}
					else
					{
						isEnd = true;
					}
				}
			} while(!isEnd);

			onFinish();
		}

		private static IEnumerator ssaeAnimeProc(Script_SpriteStudio_Root ssae, int endFrame, Action onFinish)
		{
			// Caps endFrame, so 500 with FrameNoEnd 120 ends at frame 120.
			if(endFrame > ssae.FrameNoEnd)
			{
				endFrame = ssae.FrameNoEnd;
			}

			bool isEnd = false;
			do
			{
				if(ssae.FrameNoNow < endFrame)
				{
					yield return null;
				}
				else
				{
					isEnd = true;
				}
			} while(!isEnd);

			onFinish();
		}
	}
}
