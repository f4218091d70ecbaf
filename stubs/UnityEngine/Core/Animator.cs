// Stand-in for Unity's Animator and StateMachineBehaviour (engine not present): no animator
// controllers exist. The Animator records the triggers it is given and its current state; the host
// enters a state by name (EnterState), which runs the registered behaviours' callbacks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		List<StateMachineBehaviour> templates = new List<StateMachineBehaviour>();
		[NonSerialized] List<StateMachineBehaviour> instances;
		[NonSerialized] public readonly List<string> Triggers = new List<string>();
		[NonSerialized] string state;

		public string CurrentState => state;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}

		/// <summary>Host: gives the animator a state machine behaviour, as its controller would.</summary>
		public void AddBehaviour(StateMachineBehaviour behaviour)
		{
			templates.Add(behaviour);
			instances = null;
		}

		List<StateMachineBehaviour> Behaviours()
		{
			if (instances == null)
				instances = templates.ConvertAll(t => Object.Instantiate(t));
			return instances;
		}

		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			foreach (var b in Behaviours()) if (b is T t) return t;
			return null;
		}
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour
		{
			var list = new List<T>();
			foreach (var b in Behaviours()) if (b is T t) list.Add(t);
			return list.ToArray();
		}

		public void SetTrigger(string name)
		{
			Triggers.Add(name);
			if (Host.AnimatorRules.TryGetValue(name, out var next)) Host.QueueState(this, next);
		}
		public void ResetTrigger(string name) { }

		public void Update(float deltaTime) { }
		public int GetLayerIndex(string layerName) => 0;

		/// <summary>Host: the state machine enters that state (exit callbacks of the old one first).</summary>
		public void EnterState(string name)
		{
			var old = GetCurrentAnimatorStateInfo(0);
			if (state != null)
				foreach (var b in Behaviours().ToArray()) Host.Guard(() => b.OnStateExit(this, old, 0));
			state = name;
			var info = GetCurrentAnimatorStateInfo(0);
			foreach (var b in Behaviours().ToArray()) Host.Guard(() => b.OnStateEnter(this, info, 0));
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
			new AnimatorStateInfo(state ?? "");
	}

	public struct AnimatorStateInfo
	{
		readonly string stateName;
		internal AnimatorStateInfo(string name) { stateName = name; }
		public int shortNameHash => Animator.StringToHash(stateName);
		public int tagHash => Animator.StringToHash(stateName);
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
