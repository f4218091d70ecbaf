/*
 * Clears the "switch" trigger on every entry to the state, so a trigger set during the transition
 * cannot fire another one.
 */
using UnityEngine;


namespace UnityAnimations.Shikaku
{
	public class OnOffSwitchConsumeReservedTrigger : StateMachineBehaviour
	{
		public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
		{
			base.OnStateEnter(animator, animatorStateInfo, layerIndex);
			animator.ResetTrigger("switch");
		}

		
		
	}
}
