/*
 * Forwards child lookups on a MonoBehaviour to its transform's depth-first name search. It also
 * applies a material to each named descendant through GameObjectHelper.ChangeAllMaterials.
 */
using UnityEngine;

namespace LocalExt
{
	public static class MonoBehavirotExt
	{
		public static T GetComponentFromChildren<T>(this MonoBehaviour mb, string name) where T : Component
		{
			return mb.transform.GetComponentFromChildren<T>(name);
		}

		public static GameObject GetGameObjectFromChildren(this MonoBehaviour mb, string name)
		{
			return mb.transform.GetGameObjectFromChildren(name);
		}

		public static void FindAndSetMaterial(this MonoBehaviour mb, Material mat, params string [] objectNames)
		{
			foreach (var n in objectNames)
			{
				var obj = mb.transform.GetGameObjectFromChildren(n);
				// A name with no matching descendant is skipped silently.
				if (obj != null)
				{
					GameObjectHelper.ChangeAllMaterials(obj, mat);
				}
			}
		}
	}
}
