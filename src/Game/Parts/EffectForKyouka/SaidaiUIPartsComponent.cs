/*
 * Plays an extra panel as a chain of animator states. StartAnime opens the left part, and the exit
 * of SaidaiOmiseLeftIn starts the star. The exit of StarIn opens the right part, the exit of
 * SaidaiOmiseRightIn closes the panel, and the exit of SaidaiOmiseClosing calls the finish
 * callback. Each step stores the next step in the shared mediator before setting its trigger, and
 * OnStateExit forwards every exit from the watched animators to that mediator. Initialize must run
 * first to set the text and the star index.
 */
using Helper.Animator;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Parts.EffectForKyouka
{
    public class SaidaiUIPartsComponent : MonoBehaviour, IStateMachineEventReceiver
    {
        public Text BonusString;
        public Animator ThisAnime;

        public Animator[] StarAnimes;

        int InStarPos;

        Action onSaidaiPartsEnteredCallback;
        Action onFinshCallback;

        StateMachineCallbackMediator mediator = new StateMachineCallbackMediator();

        public void Initialize(int starPosition,string displayString)
        {
            BonusString.text = displayString;
            InStarPos = -1;
            // Valid positions are 0 to 4. For example, 3 puts stars 0 to 2 straight into starStay
            // and leaves star 3 for starIn, while 5 or -1 leaves InStarPos at -1 so no star moves.
            // StarAnimes needs more than starPosition entries.
            if (starPosition < 0 || starPosition > 4) return;

            InStarPos = starPosition;
            for(var i = 0; i < starPosition; i++)
            {
                StarAnimes[i].SetTrigger("starStay");
            }
        }


        public void StartStarIn()
        {
            
            // Runs as soon as the left part's state exits, before the star or the right part
            // appear.
            onSaidaiPartsEnteredCallback?.Invoke();
            
            // With no valid star the chain goes straight on to the right panel.
            if (InStarPos < 0) { procOnStarAnimeFinished(); return; }

            var star = StarAnimes[InStarPos];

            var watcher = star.GetBehaviour<StateMachineWatcher>();
            // The star's own watcher is registered too, so its StarIn exit reaches OnStateExit.
            // Unregistering first keeps a repeated run from adding this receiver twice.
            watcher.UnregisterCallback(this);
            watcher.RegisterCallback(this);



            mediator.SetExitCallback(
                "StarIn",
                strmes =>
                {
                    procOnStarAnimeFinished();
                });
            Debug.Log("左終わり/これから星が来る");
            star.SetTrigger("starIn");
        }

        public void SetSaidaiPartsEnteredCallback(Action callback)
        {
            onSaidaiPartsEnteredCallback = callback;
        }

        private void procOnStarAnimeFinished()
        {
            mediator.SetExitCallback(
                "SaidaiOmiseRightIn",
                strmes => {

                    procOnRightPartsFinished();
                });
            Debug.Log("星終わり/これから最大お店右が来る");
            ThisAnime.SetTrigger("openRight");
        }

        private void procOnRightPartsFinished()
        {
            mediator.SetExitCallback(
                "SaidaiOmiseClosing",
               strmes => {
                   onFinshCallback?.Invoke();
               });
            Debug.Log("右から来るの終わり/これから最大お店が閉じる");
            ThisAnime.SetTrigger("close");
        }

        public void StartAnime(Action userOnFinishCallback)
        {
            // Stored for procOnRightPartsFinished, which calls it only when SaidaiOmiseClosing
            // exits.
            onFinshCallback = userOnFinishCallback;
            var watcher = ThisAnime.GetBehaviour<StateMachineWatcher>();
            watcher.UnregisterCallback(this);
            watcher.RegisterCallback(this);

            mediator.SetExitCallback(
                "SaidaiOmiseLeftIn",
                str => {

                    StartStarIn();
                });

            Debug.Log("ランクアップ終わり/これから最大お店左が来る");
            ThisAnime.SetTrigger("openLeft");
        }


        public void OnStateEnter(Animator a, AnimatorStateInfo asi, int layerIndex)
        {
        }

        public void OnStateExit(Animator a, AnimatorStateInfo asi, int layerIndex)
        {
            mediator.InvokeOnExit(a, asi, layerIndex);
        }
    }
}
