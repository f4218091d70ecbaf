// Stand-in for Unity's UnityEngine.Object (engine not present): the object model with Unity's
// null semantics (a destroyed object compares equal to null), Instantiate, Destroy and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		readonly int instanceId = nextId++;
		internal bool destroyed;
		string objName = "";

		public virtual string name { get => objName; set => objName = value; }
		public override string ToString() => name + " (" + GetType().Name + ")";
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override int GetHashCode() => instanceId;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);
		/// <summary>
		/// worldPositionStays is ignored here: the copy always keeps its local values, whereas
		/// Unity keeps the world position when it is true.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);
		public static Object Instantiate(Object original) => Clone(original, null, false);

		static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go)
				return CloneTree(go, parent);
			if (original is Component c)
			{
				CloneTree(c.gameObject, parent, out var map);
				return map[c];
			}
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static GameObject CloneTree(GameObject go, Transform parent) => CloneTree(go, parent, out _);

		static GameObject CloneTree(GameObject go, Transform parent, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>();
			var rootCopy = CopyObjects(go, map);
			rootCopy.name = go.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component src && !(src is Transform))
					CopyFields(src, pair.Value, map);
			foreach (var pair in map)
				if (pair.Key is Transform t) ((Transform)pair.Value).CopyLocal(t);
			if (parent != null) rootCopy.transform.SetParent(parent, false);
			else Host.AddRoot(rootCopy);
			rootCopy.Activated();
			return rootCopy;
		}

		static GameObject CopyObjects(GameObject src, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(src.name, true);
			copy.tag = src.tag;
			copy.SetActiveQuiet(src.activeSelf);
			map[src] = copy;
			map[src.transform] = copy.transform;
			foreach (var comp in src.components)
			{
				if (comp is Transform) continue;
				var cc = copy.AddComponentQuiet(comp.GetType());
				map[comp] = cc;
			}
			foreach (Transform child in src.transform)
			{
				var childCopy = CopyObjects(child.gameObject, map);
				childCopy.transform.SetParentQuiet(copy.transform);
			}
			return copy;
		}

		static bool Serialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsDefined(typeof(SerializeReference), true) ||
			(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializedType(f.FieldType));

		// The types the engine's serializer writes: primitives, strings, enums, engine objects and
		// structs, [Serializable] classes and structs, and one-dimensional arrays and lists of these;
		// not delegates or other library types.
		static bool SerializedType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializedType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializedType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly) return true;
			return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			bool engineType(Type t) => t.Assembly == typeof(Object).Assembly;
			for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f) && !(engineType(t) && !f.IsInitOnly && !f.IsNotSerialized)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
				}
			}
			if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
		}

		// What the engine's serializer gives a scene or prefab object: no null strings, arrays, lists
		// or serializable class fields.
		internal static void InitSerialized(object o)
		{
			for (var t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f) || f.GetValue(o) != null) continue;
					var ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
						f.SetValue(o, Activator.CreateInstance(ft));
				}
		}

		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var type = v.GetType();
			if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType && !type.IsGenericType) return v;
			if (v is Array arr)
			{
				var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), type.GetElementType(), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)v) list.Add(CopyValue(e, type.GetGenericArguments()[0], map));
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				var copy = Activator.CreateInstance(type);
				CopyFields(v, copy, map);
				return copy;
			}
			return v;
		}

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Host.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Host.DestroyNow(obj); }
		/// <summary>
		/// Empty here, so nothing is kept; in Unity the object survives scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type)
		{
			foreach (var o in FindObjectsOfType(type)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Host.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go.components)
					if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
