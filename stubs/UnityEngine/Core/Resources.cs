// Stand-in for Unity's Resources and ScriptableObject (engine not present). A ScriptableObject
// loads from the JSON file at that path under Host.DataPath (public fields); prefabs are the
// objects the host registered; missing art comes back as a blank placeholder; anything else
// missing is null, as in Unity. LoadAll gives the registered assets at or under that path (a
// sprite sheet's sprites are registered under the sheet's path).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
	}

	public static class Resources
	{
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void Reset() => loaded.Clear();

		static bool IsArt(Type t) => typeof(Sprite).IsAssignableFrom(t) || typeof(Texture).IsAssignableFrom(t) || typeof(AudioClip).IsAssignableFrom(t) || typeof(Material).IsAssignableFrom(t);

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			var registered = Host.Prefab(path);
			if (registered != null)
			{
				if (type.IsInstanceOfType(registered)) return registered;
				if (registered is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
				return null;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
			{
				var key = type.FullName + ":" + path;
				if (loaded.TryGetValue(key, out var cached) && cached) return cached;
				var file = Path.Combine(Host.DataPath, path + ".json");
				if (!File.Exists(file)) return null;
				var so = (ScriptableObject)JsonSerializer.Deserialize(File.ReadAllText(file), type, json);
				so.name = Path.GetFileName(path);
				loaded[key] = so;
				return so;
			}
			if (IsArt(type))
			{
				var art = (Object)Activator.CreateInstance(type, true);
				art.name = Path.GetFileName(path);
				return art;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var all = new List<T>();
			foreach (var kv in Host.Prefabs())
				if ((kv.Key == path || kv.Key.StartsWith(path + "/")) && kv.Value is T t) all.Add(t);
			return all.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var kv in new List<KeyValuePair<string, Object>>(loaded))
				if (kv.Value == assetToUnload) loaded.Remove(kv.Key);
		}
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}
}
