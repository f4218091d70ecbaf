// Stand-in for the SpriteStudio player's library (not available): the asset helper that puts a
// prefab's instance under a parent object.
using UnityEngine;

namespace Library_SpriteStudio.Miscellaneousness
{
	public static class Asset
	{
		/// <summary>Instantiates Prefab as a child of Parent, keeping the prefab's name and local transform.</summary>
		public static GameObject PrefabInstantiateChild(GameObject Parent, GameObject Prefab)
		{
			GameObject instance = Object.Instantiate(Prefab, Parent.transform, false);
			instance.name = Prefab.name;
			return instance;
		}
	}
}
