// Stand-in for Unity's Component, Behaviour and MonoBehaviour (engine not present): the life
// cycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines and Invoke,
// all run by Host.Frame.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectRef;
		public GameObject gameObject => gameObjectRef;
		public Transform transform => gameObjectRef?.transform;
		public override string name { get => gameObjectRef?.name; set { if (gameObjectRef != null) gameObjectRef.name = value; } }
		public string tag { get => gameObjectRef.tag; set => gameObjectRef.tag = value; }
		public bool CompareTag(string t) => gameObjectRef.tag == t;

		public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => gameObjectRef.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObjectRef.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;
		public bool enabled
		{
			get => enabledFlag;
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour mb && gameObjectRef != null && gameObjectRef.InScene && gameObjectRef.activeInHierarchy)
					Host.EnabledChanged(mb, value);
			}
		}
		public bool isActiveAndEnabled => enabledFlag && gameObjectRef != null && gameObjectRef.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return Host.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1f);

		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int lastStep = -1;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction { }
}
