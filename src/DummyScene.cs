using UnityEngine;

/// <summary>
///  Testシーン.
/// </summary>
public class DummyScene : MonoBehaviour {
    /// <summary>
    /// システムシーン.
    /// </summary>
    private SystemScene sysScene;

    /// <summary>
    /// SpriteStudioプレハブ.
    /// </summary>
    public Script_SpriteStudio_Root Bomb;

    /// <summary>
    /// ボタンを押しているか.
    /// </summary>
    bool isButtonPressed = false;

/// <summary>
/// 指定された順序で実行されるメソッド.
/// </summary>
    private void Start() {

    }

/// <summary>
/// 毎フレーム呼び出されるメソッド.
/// </summary>
    private void Update() {
    }
}
