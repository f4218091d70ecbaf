/*
 * Controls one slot of a list. Each Trigger method stores a callback for the exit of a named
 * animator state in the mediator and then sets the matching trigger. OnStateExit forwards every
 * exit reported by the animator's StateMachineWatcher behaviours to that mediator. Awake creates
 * the mediator and registers with the watchers, and OnDestroy unregisters, so Trigger calls must
 * come after Awake.
 */
using System;
using Helper.Animator;
using UnityAnimations.Zukan;
using UnityEngine;

namespace Game.Parts.NamekoList
{
    public class GekihaNamekoListPart : MonoBehaviour, IStateMachineEventReceiver
    {
        public SpriteRenderer NamekoIcon;
        public SpriteRenderer KareIcon;
        public SpriteRenderer PartBase;
        public SpriteRenderer PartSuccess;
        public SpriteRenderer PartFailuer;

        public Animator ThisAnime;

        // アニメーション終了時判定
        public StateMachineCallbackMediator mediator;

        private void Awake()
        {
            // Replaces any serialized value of this public field, so callbacks stored before Awake
            // are lost.
            mediator = new StateMachineCallbackMediator();

            var callbacks =  ThisAnime.GetBehaviours<StateMachineWatcher>();
            foreach( var c in callbacks)
            {
                c.RegisterCallback(this);
            }
        }

        private void OnDestroy()
        {
            var callbacks = ThisAnime.GetBehaviours<StateMachineWatcher>();
            foreach (var c in callbacks)
            {
                c.UnregisterCallback(this);
            }
        }


        // ステートマシン通知先
        public void OnStateEnter(Animator a, AnimatorStateInfo asi, int layerIndex)
        {

        }

        // 遷移先一覧
        // open:入ったばかりの遷移
        // enter:テーブルへの移動遷移
        // success:成功の○チェック遷移
        // failure:失敗の×チェック遷移
        // kare:枯れる遷移
        public void OnStateExit(Animator a, AnimatorStateInfo asi, int layerIndex)
        {
            // Every reported exit goes to the mediator; the state names stored by this class are
            // Opening, Entering, Succeeding, Failing and Kareing.
            mediator.InvokeOnExit(a, asi, layerIndex);
        }

        public void TriggerOpen(Action<string> callback)
        {
            mediator.SetExitCallback("Opening", callback);
            ThisAnime.SetTrigger("open");
        }

        public void TriggerEnter(Action<string> callback)
        {
            mediator.SetExitCallback("Entering", callback);
            ThisAnime.SetTrigger("enter");
        }

        public void TriggerSuccess(Action<string> onFinished)
        {
            mediator.SetExitCallback("Succeeding", onFinished);
            ThisAnime.SetTrigger("success");
        }

        public void TriggerFailure(Action<string> onFinished)
        {
            mediator.SetExitCallback("Failing", onFinished);
            ThisAnime.SetTrigger("failure");
        }



        public void TriggerKare(Action<string> callback)
        {
            mediator.SetExitCallback("Kareing", callback);
            ThisAnime.SetTrigger("kare");
        }

        public void SetFaceSprite( Sprite sprite) => NamekoIcon.sprite = sprite;
        /// <summary>
        /// Drops only this renderer's reference; the sprite stays in whatever cache supplied it.
        /// </summary>
        public void ReleaseSprite()=> NamekoIcon.sprite = null;
    }
}
