using UnityEngine;

/// <summary>
/// コルーチンを行うためだけのクラス 必要なものだけを作成する
/// </summary>
public class ForCoroutine : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
