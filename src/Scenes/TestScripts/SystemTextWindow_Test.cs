/*
 * Test component whose three handlers initialize, open and close the assigned
 * SystemTextWindowComponent.
 */
using Game.HanyouScene;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.TestScripts
{
    /// <summary>
    /// システムウィンドウテスト
    /// </summary>
    public class SystemTextWindow_Test : MonoBehaviour
    {
        #region フィールド
        /// <summary>
        /// Must be assigned in the Inspector, or the handlers throw a NullReferenceException.
        /// </summary>
        public SystemTextWindowComponent Target;
        #endregion

        #region 独自メソッド
        /// <summary>
        /// 初期化テスト用
        /// </summary>
        public void OnTestInit()
        {
            // YesNo mode with a fixed message and no image argument.
            this.Target.Initialize(WindowsMode.YesNo, "すっごく跳ねるよ！");
        }

        /// <summary>
        /// 開くテスト用
        /// </summary>
        public void OnTestOpen()
        {
            // Passes null as the callback, unlike the image test, which passes an empty lambda.
            this.Target.StartOpen(null);
        }

        /// <summary>
        /// 閉じるテスト用
        /// </summary>
        public void OnTestClose()
        {
            // Null callback here as well, so nothing is called back after closing.
            this.Target.StartClose(null);
        }
        #endregion
    }
}
