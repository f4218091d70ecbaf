/*
 * Calls a registered callback whenever the animator enters one state, matched by short-name hash.
 * Once per instance, it skips the first match.
 */
using System;
using UnityEngine;


namespace UnityAnimations.Zukan
{
	public class CellStateCallback : StateMachineBehaviour
	{
		public System.Action<Animator, AnimatorStateInfo, int> callback = (_a, _b, _c) => { };
		public int hash = 0;
		/// <summary>
		/// Cleared on the first match and not reset by RegisterOnStateEnterCallback, so only one
		/// match over the object's life is skipped.
		/// </summary>
		public bool ignoreForFirst = true;

		/// <summary>
		/// Hashes the short name, which matches the state name without its layer path.
		/// </summary>
		public void RegisterOnStateEnterCallback(System.Action<Animator, AnimatorStateInfo, int> cb,
			string shortNameForHash)
		{
			callback = cb;
			hash = Animator.StringToHash(shortNameForHash);
		}

		/// <summary>
		/// After this, hash is 0 and callback is null until the next registration.
		/// </summary>
		public void EraseOnStateEnterCallback()
		{
			hash = 0;
			callback = null;
		}

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, stateInfo, layerIndex);
			if (stateInfo.shortNameHash == hash)
			{
				if (ignoreForFirst == true)
				{
					ignoreForFirst = false;
					return;
				}

				callback(animator, stateInfo, layerIndex);
			}
		}
	}
}
