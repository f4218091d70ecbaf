/*
 * Shows a pop-up detail view for one qualification. StartOpen saves and overrides the back key,
 * sets the icon from a shared sprite pack and the visible stars, and plays the open animation.
 * Closing by back key or by tapping the translucent background restores the back key. The view
 * then destroys itself when the panel animator re-enters InitializeAndWaitOpening. The sprite pack
 * is static: Awake loads it when it is missing, and it stays loaded until ReleaseSprites.
 */
namespace Game.ShikakuScene.ShikakuView
{
    using UnityEngine;
    using UnityEngine.UI;
    using Helper.Unity;
    using UnityAnimations.Zukan;

    public class ShikakuViewRoot : MonoBehaviour
    {
        /// <summary>
        /// 展開アニメその他をまとめたレイヤーオブジェクト
        /// </summary>
        public Animator PanelAnim;

        /// <summary>
        /// 星画像5個入り配列
        /// </summary>
        public Image[] Stars;

        /// <summary>
        /// 消灯/クローズ時SortingOrderを強制的に変更するためにcanvasを保持する
        /// </summary>
        public Canvas ThisCanvas;

        public Text Title;
        public Text Setsumei;
        public Image Icon;

        /// <summary>
        /// 星数
        /// </summary>
        public int StarNum = 0;

        /// <summary>
        /// on終了時戻るボタン（CommonBR）の動きを上書きしたことを記憶するためのインスタンス変数
        /// </summary>
        private System.Action prevOnBackkey;

        /// <summary>
        /// ターゲットになっている資格
        /// </summary>
        public UserData.ShikakuId TargetShikaku = 0;

        /// <summary>
        /// Shared by all instances. PrepareSprites loads it only when it is null, and
        /// ReleaseSprites unloads and clears it so the next Awake reloads it.
        /// </summary>
        private static ResourcePackedSprites rps = null;
        private static void PrepareSprites() {
            if (rps != null) return;
            rps = new ResourcePackedSprites();
            rps.Load("Images/resource_003_3");
        }
        public static void ReleaseSprites() {
            if(rps == null)return;
            rps.Unload();
            rps = null;
        }
        void Awake() {
            PrepareSprites();
        }

        /// <summary>
        /// 開く
        /// </summary>
        public void StartOpen(System.Action action)
        {
            // TargetShikaku and StarNum must be set before this call, because prepareComponents
            // reads them here.
            this.prevOnBackkey = SystemScene.OnPressedBackKey; // on終了時元に戻るために記憶しておく

            SystemScene.OnPressedBackKey = () => this.startClose(); // 戻るボタン

            // Picks the icon named by the pack prefix plus the numeric id, so id 4 looks up
            // resource_003_3_4, then shows the first StarNum stars.
            prepareComponents();

            var cscb = this.PanelAnim.GetBehaviour<CellStateCallback>();
            cscb.ignoreForFirst = false;
            // action runs when the panel enters WaitClosing. ignoreForFirst is false here, so the
            // first entry already counts.
            cscb.RegisterOnStateEnterCallback((a, state, n) => {
                if(action != null)action();
            }, "WaitClosing"); // ステート名。遷移時に呼ばれる
            PanelAnim.SetTrigger("open");
        }

        /// <summary>
        /// とじる
        /// </summary>
        private void startClose()
        {
            // Puts back the back-key handler saved in StartOpen before the close animation starts.
            SystemScene.OnPressedBackKey = this.prevOnBackkey;

            var cscb = this.PanelAnim.GetBehaviour<CellStateCallback>();
            cscb.ignoreForFirst = false;
            cscb.RegisterOnStateEnterCallback((a, state, n) => {
                GameObject.Destroy(this.gameObject);
            }, "InitializeAndWaitOpening"); // ステート名。遷移時に呼ばれる
            PanelAnim.SetTrigger("close");
        }

        /// <summary>
        /// A tap on the translucent background closes the view the same way as the back key.
        /// </summary>
        public void OnHantoumeiTapped(UnityEngine.EventSystems.AbstractEventData aed)
        {
            this.startClose();
        }

        /// <summary>
        /// 画像OnOffの解決
        /// </summary>
        private void prepareComponents()
        {
            // 資格アイコン切り替え
            this.Icon.sprite = rps.GetSprite(string.Format("resource_003_3_{0}", (int)TargetShikaku));


            // 星切り替え
            for (var i = 0; i < Stars.Length; i++)
            {
                // StarNum 2 shows stars 0 and 1. Values at or above the array length show every
                // star.
                this.Stars[i].gameObject.SetActive(i < StarNum);
            }

        }

    }
}
