/*
 * Starts one typed ResourceLoader per AddLoader call; each asset reaches its caller only through
 * onLoaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 複数の ResourceLoader をまとめて持ち、読み込み結果をコールバックで渡す。
/// </summary>
public class ResourceLoaders
{
	/// <summary>
	/// Holds loaders of differing T, hence object.
	/// </summary>
	private List<object> loaders = new List<object>();

	public void AddLoader<T>(MonoBehaviour mb, string path, bool isAsync, Action<T> onLoaded) where T : UnityEngine.Object
	{
		var loader = new ResourceLoader<T>();
		loaders.Add(loader);
		loader.StartLoading(mb, path, isAsync, onLoaded);
	}
}
