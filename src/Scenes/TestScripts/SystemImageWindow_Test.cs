/*
 * Test component whose three handlers drive the assigned SystemImageWindowComponent through
 * Initialize, StartOpen and StartClose. Each handler makes exactly one call on Target.
 */
using System;
using Game.HanyouScene;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.TestScripts
{
    /// <summary>
    /// システムウィンドウテスト
    /// </summary>
    public class SystemImageWindow_Test : MonoBehaviour
    {
        #region フィールド
        /// <summary>
        /// Must be assigned in the Inspector, or every handler throws a NullReferenceException.
        /// </summary>
        public SystemImageWindowComponent Target;

        /// <summary>
        /// ok
        /// </summary>
        private static Action ok;
        #endregion

        #region 独自メソッド
        /// <summary>
        /// 初期化テスト用
        /// </summary>
        public void OnTestInit()
        {
            // Sets YesNo mode, the argument 1 and a fixed message; call before opening.
            this.Target.Initialize(WindowsMode.YesNo, 1, "すっごく跳ねるよ！");
        }

        /// <summary>
        /// 開くテスト用
        /// </summary>
        public void OnTestOpen()
        {
            this.Target.StartOpen();
        }

        /// <summary>
        /// 閉じるテスト用
        /// </summary>
        public void OnTestClose()
        {
            // Passes an empty callback, so nothing extra runs after the window closes.
            this.Target.StartClose(
                () => {});
        }
        #endregion
    }
}
