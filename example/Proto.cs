// The engine's part that the missing scene and prefab files played: builds the objects a script
// holds in its serialized fields. Fields of engine component types, GameObjects and art are filled
// with new child objects (named after the field); fields of the game's own part types listed in
// Parts are filled the same way, and their fields in turn. Scene roots and what a script finds by
// itself are left for the caller to wire.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityAnimations.Zukan;

public static class Proto
{
	/// <summary>The game's own part types that a prefab holds as children.</summary>
	public static readonly HashSet<Type> Parts = new HashSet<Type>();
	static readonly Type[] commonParts = { typeof(Game.ZukanScene.ZukanBlinkButtonComponent), typeof(ImgButton), typeof(ParamDigit) };
	static Proto() { Host.Resetting += () => { Parts.Clear(); Parts.UnionWith(commonParts); }; Parts.UnionWith(commonParts); }

	/// <summary>A new prefab asset at that path (and at each extra path) with T on its root.</summary>
	public static T Prefab<T>(string path, params string[] morePaths) where T : Component
	{
		var root = Host.NewPrefab(path);
		foreach (var p in morePaths) Host.RegisterPrefab(p, root);
		var c = root.AddComponent<T>();
		Fill(c, 0);
		return c;
	}

	/// <summary>A scene object (inactive until Activate) with T on it, its fields filled.</summary>
	public static T Scene<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		var c = go.AddComponent<T>();
		Fill(c, 0);
		return c;
	}

	public static GameObject Child(Component parent, string name) => Child(parent.gameObject, name);
	public static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static T Child<T>(Component parent, string name) where T : Component
	{
		var go = Child(parent, name);
		var c = go.GetComponent<T>() ?? go.AddComponent<T>();
		Fill(c, 1);
		return c;
	}

	static bool IsArt(Type t) => typeof(Sprite).IsAssignableFrom(t) || typeof(Texture).IsAssignableFrom(t) || typeof(AudioClip).IsAssignableFrom(t) || typeof(Material).IsAssignableFrom(t);

	static bool IsPart(Type t)
	{
		for (var b = t; b != null; b = b.BaseType) if (Parts.Contains(b)) return true;
		return false;
	}

	/// <summary>Fills the null serialized fields of c as its prefab would have them.</summary>
	public static void Fill(Component c, int depth)
	{
		if (c is Animator a) { Controller(a); return; }
		if (depth > 4) return;
		for (var t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsStatic || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true))) continue;
				if (f.GetValue(c) is UnityEngine.Object o && o) continue;
				var ft = f.FieldType;
				if (ft == typeof(GameObject)) f.SetValue(c, Child(c, f.Name));
				else if (IsArt(ft)) { var art = (UnityEngine.Object)Activator.CreateInstance(ft, true); art.name = f.Name; f.SetValue(c, art); }
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && (ft.Assembly == typeof(GameObject).Assembly || IsPart(ft)))
				{
					var go = Child(c, f.Name);
					var comp = ft == typeof(Transform) || ft == typeof(RectTransform) ? go.transform : go.AddComponent(ft);
					f.SetValue(c, comp);
					Fill(comp, depth + 1);
				}
			}
	}

	/// <summary>The state machine behaviours the missing animator controllers held.</summary>
	public static void Controller(Animator a)
	{
		if (a.GetBehaviour<CellStateCallback>() == null) a.AddBehaviour(ScriptableObject.CreateInstance<CellStateCallback>());
		if (a.GetBehaviour<Helper.Animator.StateMachineWatcher>() == null) a.AddBehaviour(ScriptableObject.CreateInstance<Helper.Animator.StateMachineWatcher>());
	}

	/// <summary>An array field of n new children with T (n blank pieces of art for art types).</summary>
	public static T[] Many<T>(Component parent, string name, int n) where T : UnityEngine.Object
	{
		var list = new List<T>();
		for (int i = 0; i < n; i++)
		{
			if (IsArt(typeof(T))) { var art = (T)Activator.CreateInstance(typeof(T), true); art.name = name + i; list.Add(art); }
			else if (typeof(T) == typeof(GameObject)) list.Add((T)(UnityEngine.Object)Child(parent, name + i));
			else list.Add((T)(UnityEngine.Object)Child(parent, name + i).AddComponent(typeof(T)));
		}
		return list.ToArray();
	}
}
