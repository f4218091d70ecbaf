using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Events;

public class DebugScene : MonoBehaviour
{
    /// <summary>
    /// Replaced in Start by the object named SystemScene found in the scene.
    /// </summary>
    public SystemScene SysScene;

    /// <summary>
    /// インプットフィールドのテキスト
    /// </summary>
    public InputField stageKaihouInput;


    /// <summary>
    /// Text label kept for the test-ad id toggle.
    /// </summary>
    public Text UseAdTestId;

    // Use this for initialization
    void Start()
    {
        // Requires an object named SystemScene to exist, otherwise GetComponent is called on null.
        this.SysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void UnlockStage()
    {
    }

    public void ReturnToTitle()
    {
    }

    public void AllReset()
    {
    }

    public void SetIsUseRewardAdTestId()
    {
    }
}
