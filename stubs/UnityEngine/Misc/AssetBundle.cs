// Stand-in for Unity's AssetBundle (engine not present): holds values, draws nothing.
// No bundle files are built for the stand-in: LoadFromFile answers null for a missing file, as the
// engine does, and a bundle read from an existing file holds no assets.
namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		AssetBundle() { }

		public static AssetBundle LoadFromFile(string path)
		{
			if (!System.IO.File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			return new AssetBundle { name = System.IO.Path.GetFileName(path) };
		}

		public T LoadAsset<T>(string name) where T : Object => null;

		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
