/*
 * Shows a result window. Initialize sets the message text and the button's tap handler. StartOpen
 * sets "open" and calls back on entering Result_WindowIn_Finished, and StartClose sets "close" and
 * calls back on entering Result_Init. The two Debug_ methods run this sequence with placeholder
 * text and log output.
 */
using System;
using UnityEngine;
using UnityAnimations.Zukan;
using UnityEngine.UI;

namespace Game.Parts.EffectForResult
{
    public class ResultEffect : MonoBehaviour
    {

        // 結果を伝えるワンクッション
        public Game.ZukanScene.ZukanBlinkButtonComponent Button;

        // EventSystemを動かす場合は子オブジェクトにTextをもたせて、GraphicRayCasterの
        // 判定に使う
        public UnityEngine.UI.Text MessageText;

        public Animator ThisAnime;

        public void Debug_OpenAnimation()
        {
            // 最初はお店リストのボタンは押せない
            Initialize("表示させたい文言", () => { Debug.Log("ボタンがタップされました"); });

            // 「結果ウィンドウ」出現アニメーションスタート!!
            StartOpen(() => { Debug.Log("開き演出が終わったよ");  });
        }

        public void Debug_CloseAnimation()
        {
            StartClose(() => { Debug.Log("閉じ演出が終わったよ");  });
        }





        // ウィンドウを開く前に初期情報をセットする
        public void Initialize(string mongon,Action onButtonTapped)
        {
            MessageText.text = mongon;
            // Replaces any earlier handler, so the button holds only one tap handler at a time.
            Button.OnClicked = onButtonTapped;
        }


        public void StartOpen(Action onWindowOpened)
        {
            var stateCallback = ThisAnime.GetBehaviour<CellStateCallback>();
            stateCallback.ignoreForFirst = false;
            // Registered before the trigger is set, so the window reaching its finished state is
            // not missed.
            stateCallback.RegisterOnStateEnterCallback((Animator a, AnimatorStateInfo b, int c) =>
            {
                onWindowOpened?.Invoke();
            },"Result_WindowIn_Finished");
            ThisAnime.SetTrigger("open");
        }

        public void StartClose(Action onWindowClosed)
        {
            var stateCallback = ThisAnime.GetBehaviour<CellStateCallback>();
            stateCallback.ignoreForFirst = false;
            // The close callback waits for Result_Init, the state the window returns to, rather
            // than for a separate closed state.
            stateCallback.RegisterOnStateEnterCallback((Animator a, AnimatorStateInfo b, int c) =>
            {
                onWindowClosed?.Invoke();
            }, "Result_Init");
            ThisAnime.SetTrigger("close");
        }
    }
}
