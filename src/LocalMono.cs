using System;
using UnityEngine;

/// <summary>
/// ゲーム内の MonoBehaviour の基底クラス。
/// Awake/Start/Update/LateUpdate forward to the protected virtual on* methods, so a subclass
/// overrides only the ones it needs and calls base.
/// </summary>
public class LocalMono : MonoBehaviour
{
	void Awake()
	{
		onAwake();
	}

	void Start()
	{
		onStart();
	}

	void Update()
	{
		onUpdate();
	}

	void LateUpdate()
	{
		onLateUpdate();
	}

	protected virtual void onAwake()
	{
	}

	protected virtual void onStart()
	{
	}

	protected virtual void onUpdate()
	{
	}

	protected virtual void onLateUpdate()
	{
	}

	/// <summary>
	/// null（破棄済みを含む）なら何もしない Destroy。
	/// Outside play mode (ExecuteInEditMode components) Destroy is not allowed, so the object is
	/// destroyed at once there.
	/// </summary>
	public static void destroySafety(UnityEngine.Object obj)
	{
		if (obj == null)
		{
			return;
		}

		if (Application.isPlaying)
		{
			Destroy(obj);
		}
		else
		{
			DestroyImmediate(obj);
		}
	}

	/// <summary>
	/// sec 秒後に act を呼ぶ。Cancel できる LocalWaiter を返す。
	/// </summary>
	public Local.LocalWaiter Wait(float sec, Action act)
	{
		return Local.MonoBehaviourHelper.Wait(this, sec, act);
	}
}
