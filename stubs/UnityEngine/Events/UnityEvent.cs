// Stand-in for Unity's UnityEngine.Events (engine not present): holds values, draws nothing.
// UnityEvent keeps the listeners added at run time and calls them, in order, on Invoke. As in the
// engine, run-time listeners are not copied when the object holding the event is instantiated.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
	}
}
