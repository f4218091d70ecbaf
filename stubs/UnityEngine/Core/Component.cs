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

		public Component GetComponent(Type type) => gameObjectRef.GetComponent(type);
		public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
		public bool TryGetComponent<T>(out T component) => gameObjectRef.TryGetComponent(out component);
		public T[] GetComponents<T>() => gameObjectRef.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObjectRef.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => gameObjectRef.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInParent<T>(includeInactive);
		public void SendMessage(string methodName) => gameObjectRef.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => gameObjectRef.SendMessage(methodName, value);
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

		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return Host.StartCoroutine(this, routine);
		}
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Host.FindMethod(GetType(), methodName);
			var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return StartCoroutine(e);
		}
		public void StopCoroutine(Coroutine routine) => Host.StopCoroutine(this, routine, null);
		public void StopCoroutine(IEnumerator routine) => Host.StopCoroutine(this, null, routine);
		public void StopCoroutine(string methodName) => Host.StopCoroutine(this, null, null, methodName);
		public void StopAllCoroutines() => Host.StopAllCoroutines(this);

		public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Host.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Host.CancelInvoke(this, methodName);
		public bool IsInvoking() => Host.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => Host.IsInvoking(this, methodName);

		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal IEnumerator routine;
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

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < until;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone => true;
		public float progress => 1f;
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed { add => value(this); remove { } }
	}
}
