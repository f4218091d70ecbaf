/*
 * Lets an object receive animator state enter and exit notifications with StateMachineBehaviour's
 * arguments.
 */
using UnityEngine;


namespace Helper.Animator
{
	public interface IStateMachineEventReceiver
	{
		void OnStateEnter(UnityEngine.Animator a, AnimatorStateInfo asi, int layerIndex);
		void OnStateExit(UnityEngine.Animator a, AnimatorStateInfo asi, int layerIndex);
	}
}
