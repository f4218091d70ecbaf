using System;
using System.Collections;
using UnityEngine;

namespace Local
{
	public static class MonoBehaviourHelper
	{
		/// <summary>
		/// mb のコルーチンで sec 秒待ってから act を呼ぶ。
		/// The wait follows the engine's Time, and it ends with mb (a destroyed or inactive mb
		/// never calls act).
		/// </summary>
		public static LocalWaiter Wait(this MonoBehaviour mb, float sec, Action act)
		{
			var waiter = new LocalWaiter();
			mb.StartCoroutine(waitProc(waiter, sec, act));
			return waiter;
		}

		private static IEnumerator waitProc(LocalWaiter waiter, float sec, Action act)
		{
			yield return new WaitForSeconds(sec);

			if (waiter.IsCanceled)
			{
				yield break;
			}

			act();
		}
	}
}
