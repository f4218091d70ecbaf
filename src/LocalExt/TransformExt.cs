/*
 * Searches a transform's descendants by exact name, and sets local positions scaled to the screen
 * height.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LocalExt
{
	public static class TransformExt
	{
		public static T GetComponentFromChildren<T>(this Transform t, string name) where T : Component
		{
			var obj = GetGameObjectFromChildren(t, name);
			return obj == null ? null : obj.GetComponent<T>();
		}

		/// <summary>
		/// Searches depth-first: each child is tested, then its whole subtree, before the next
		/// sibling, so the first match in that order wins. The transform itself is never compared.
		/// </summary>
		public static GameObject GetGameObjectFromChildren(this Transform t, string name)
		{
			for (int i = 0; t.childCount != 0 && i < t.childCount; i++)
			{
				Transform child = t.GetChild(i);
				if (name.Equals(child.name))
				{
					return child.gameObject;
				}
				else
				{
					//子を再帰的に探索
					GameObject found = GetGameObjectFromChildren(child, name);

					//見つかったら、そのGameObjectを返す
					if (found != null)
					{
						return found;
					}
				}
			}

			return null;
		}

		public static List<GameObject> GetGameObjectsFromChildren(this Transform t, string name)
		{
			var ret = new List<GameObject>();

			procGetGameObjectsFromChildren(t, name, ret);

			return ret;
		}

		/// <summary>
		/// Collects every match in the same depth-first order. Subtrees under a match are still
		/// searched, so nested objects with the same name are all added.
		/// </summary>
		public static void procGetGameObjectsFromChildren(Transform t, string name, List<GameObject> ret)
		{
			for(int i = 0; t.childCount != 0 && i < t.childCount; i++)
			{
				Transform child = t.GetChild(i);
				if (name.Equals(child.name))
				{
					ret.Add(child.gameObject);
				}

				procGetGameObjectsFromChildren(child, name, ret);
			}
		}

		public static Transform SetLocalPosX(this Transform t, float x)
		{
			var vec = t.localPosition;
			// Scales the value by 960 over the screen height: at a height of 480, x = 10 becomes
			// 20.
			x *= 960F / UnityEngine.Screen.height;
			vec.x = x;
			t.localPosition = vec;
			return t;
		}
		public static Transform SetLocalPosY(this Transform t, float y)
		{
			var vec = t.localPosition;
			y *= 960F / UnityEngine.Screen.height;
			vec.y = y;
			t.localPosition = vec;
			return t;
		}
		public static Transform SetLocalPosZ(this Transform t, float z)
		{
			var vec = t.localPosition;
			z *= 960F / UnityEngine.Screen.height;
			vec.z = z;
			t.localPosition = vec;
			return t;
		}
	}
}
