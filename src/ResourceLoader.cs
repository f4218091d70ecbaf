using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Resources から一つのアセットを読み込む。
/// With isAsync false the asset is loaded at once, so Resource is ready when StartLoading returns
/// (SystemScene instantiates the scene from it a frame later). With isAsync true the load runs in a
/// coroutine of mb on the next frame. onLoaded gets the asset, or null when the path has none.
/// </summary>
public class ResourceLoader<T> where T : UnityEngine.Object
{
	public T Resource { get; private set; }

	public void StartLoading(MonoBehaviour mb, string path, bool isAsync, Action<T> onLoaded = null)
	{
		Resource = null;
		if (isAsync)
		{
			mb.StartCoroutine(loadProc(path, onLoaded));
		}
		else
		{
			load(path, onLoaded);
		}
	}

	private IEnumerator loadProc(string path, Action<T> onLoaded)
	{
		yield return null;
		load(path, onLoaded);
	}

	private void load(string path, Action<T> onLoaded)
	{
		Resource = Resources.Load<T>(path);
		if (onLoaded != null)
		{
			onLoaded(Resource);
		}
	}

	/// <summary>
	/// 読み込んだアセットを手放す。A prefab cannot go through Resources.UnloadAsset, so the
	/// reference is dropped and the next Resources.UnloadUnusedAssets frees it.
	/// </summary>
	public void UnLoadAsset()
	{
		Resource = null;
	}
}
