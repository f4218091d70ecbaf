// Stand-in for Unity's GameObject (engine not present): name, active state, components and
// lookups by name among the active objects of the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool assetRoot;
		bool active = true;
		readonly Transform trans;

		/// <summary>
		/// A plain field here that takes any string; Unity throws when you assign a tag that is not
		/// defined in its tag manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { Host.AddRoot(this); }
		internal GameObject(string name, bool detached)
		{
			this.name = name;
			// Every object gets a RectTransform here; in Unity, objects created from code get a
			// plain Transform.
			trans = new RectTransform();
			trans.gameObjectRef = this;
			components.Add(trans);
		}

		public Transform transform => trans;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (trans.parent == null || trans.parent.gameObject.activeInHierarchy);
		internal bool IsAsset => trans.root.gameObject.assetRoot;
		internal bool InScene => !destroyed && !IsAsset && Host.Contains(trans.root.gameObject);

		internal void SetActiveQuiet(bool value) => active = value;

		public void SetActive(bool value)
		{
			if (active == value) return;
			var before = new List<(GameObject, bool)>();
			Collect(this, before);
			active = value;
			if (!InScene) return;
			foreach (var (go, was) in before)
			{
				if (go.destroyed) continue;
				bool now = go.activeInHierarchy;
				if (now && !was) go.Enabled();
				else if (!now && was) go.Disabled();
			}
		}

		static void Collect(GameObject go, List<(GameObject, bool)> list)
		{
			list.Add((go, go.activeInHierarchy));
			foreach (Transform c in go.trans) Collect(c.gameObject, list);
		}

		// The object tree just entered the scene (instantiated, or parented under the scene).
		internal void Activated()
		{
			Host.Register(this);
			if (!activeInHierarchy) return;
			var all = new List<(GameObject, bool)>();
			Collect(this, all);
			foreach (var (go, act) in all) if (act) go.Enabled();
		}

		void Enabled()
		{
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed) Host.Wake(mb);
		}

		void Disabled()
		{
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed) Host.Sleep(mb);
		}

		internal Component AddComponentQuiet(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return trans;
			var c = (Component)Activator.CreateInstance(type, true);
			InitSerialized(c);
			c.gameObjectRef = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = AddComponentQuiet(type);
			if (c is MonoBehaviour mb && InScene)
			{
				Host.Register(mb);
				if (activeInHierarchy) Host.Wake(mb);
			}
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<Component>();
			Gather(this, typeof(T), includeInactive, list);
			return list.ConvertAll(c => (T)(object)c).ToArray();
		}
		static void Gather(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform child in go.trans) Gather(child.gameObject, type, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (var t = trans; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default;
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed) found |= Host.CallMethod(mb, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.StartsWith("/")) name = name.Substring(1);
			int slash = name.IndexOf('/');
			string first = slash < 0 ? name : name.Substring(0, slash);
			foreach (var go in Host.AllObjects())
			{
				if (go.name != first || !go.activeInHierarchy) continue;
				if (slash < 0) return go;
				var t = go.transform.Find(name.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
