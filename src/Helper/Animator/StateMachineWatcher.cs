/*
 * Relays animator state enter and exit notifications to registered receivers, and provides
 * mediator objects that run a callback for one named state only. StateMachineWatcher first calls
 * the base handler, then forwards each OnStateEnter and OnStateExit to every receiver in
 * callbacks. A mediator stores the hash of a state name. When its Invoke method is given a state
 * whose shortNameHash matches, it calls back with the stored name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Helper.Animator
{
    public class StateMachineWatcher : StateMachineBehaviour
    {
        public List<IStateMachineEventReceiver> callbacks = new List<IStateMachineEventReceiver>();

        public void RegisterCallback(IStateMachineEventReceiver cb)
        {
            // A receiver that is already registered is not added again, so it is notified once per
            // event.
            if (callbacks.Contains(cb))
                return;
            callbacks.Add(cb);
        }

        public void UnregisterCallback(IStateMachineEventReceiver cb)
        {
            callbacks.Remove(cb);
        }

        public override void OnStateEnter(UnityEngine.Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            callbacks.ForEach(e => e.OnStateEnter(animator, stateInfo, layerIndex));
        }

        public override void OnStateExit(UnityEngine.Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            callbacks.ForEach(e => e.OnStateExit(animator, stateInfo, layerIndex));
        }
    }

    public class StateMachineCallbackMediator
    {
        public System.Action<string> callback;
        public int Hash;
        public string OriginalName;

        public void SetExitCallback(string stateName, System.Action<string> cb)
        {
            // A null callback keeps any earlier state name and callback unchanged.
            if (cb == null)
            {
                return;
            }
            Hash = UnityEngine.Animator.StringToHash(stateName);
            OriginalName = stateName;
            callback = cb;
        }

        /// <summary>
        /// The mediator does not subscribe itself: the caller must pass it the state events.
        /// Nothing happens until a callback has been set.
        /// </summary>
        public void InvokeOnExit(UnityEngine.Animator animator, AnimatorStateInfo asi, int layerIndex)
        {
            if (callback == null)
            {
                return;
            }
            if (asi.shortNameHash == Hash)
            {
                callback.Invoke(OriginalName);
            }
        }
    }

    public class StateMachineEnterCallbackMediator : StateMachineCallbackMediator
    {
        public void SetEnterCallback(string stateName, System.Action<string> cb)
        {
            SetExitCallback(stateName, cb);
        }

        /// <summary>
        /// Uses the same hash and callback as the exit version, so whether it reacts to entering or
        /// exiting depends only on which event the caller routes here.
        /// </summary>
        public void InvokeOnEnter(UnityEngine.Animator animator, AnimatorStateInfo asi, int layerIndex)
        {
            base.InvokeOnExit(animator, asi, layerIndex);
        }
    }
}
