/*
 * Drives an AnimationNumber from a MonoBehaviour's coroutine. Frame is called once per frame until
 * the number's finish callback fires, and then the coroutine ends.
 */
using System.Collections;
using UnityEngine;

namespace LocalExt
{
	public static class AnimationNumberExt
	{
		public static void StartCoroutine(this AnimationNumber an, MonoBehaviour mb)
		{
			mb.StartCoroutine(procStartCoroutine(an));
		}

		private static IEnumerator procStartCoroutine(AnimationNumber an)
		{
			bool isRunning = true;

			an.AddOnFinish(() =>
			{
				isRunning = false;
			});

			do
			{
				an.Frame();

				if(!isRunning)
				{
					yield break;
				}
				else
				{
					yield return null;
				}
			} while (true);
		}
	}
}
