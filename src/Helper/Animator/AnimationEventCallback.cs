/*
 * Passes each animation event's string to EventCallbackAction, which defaults to doing nothing.
 */
using System;
using UnityEngine;

namespace Helper.Animator
{
	public class AnimationEventCallback : MonoBehaviour
	{
		public Action<string> EventCallbackAction = (string str) => {};

		public void EventCallback(string eventName)
		{
			EventCallbackAction(eventName);
		}
	}
}
