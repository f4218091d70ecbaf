/*
 * Controls one slot in a result list, which shows either a known icon or an unknown placeholder
 * depending on IsUnknown. TriggerOpen and TriggerGold store a callback for the exit of a named
 * animator state in the mediator and then set a trigger. TriggerForceOpen, TriggerSkip and
 * TriggerReset move the animator with a trigger alone. Awake creates the mediator and registers
 * with the animator's StateMachineWatcher behaviours, OnDestroy unregisters, and OnStateExit
 * forwards exits to the mediator.
 */
using Helper.Animator;
using System;
using UnityEngine.UI;
using UnityEngine;

namespace Game.Parts.NamekoListInResult
{
    public class ResultNamekoListPart : MonoBehaviour, IStateMachineEventReceiver
    {
        public Image NamekoIcon;
        public Image GoldIcon;

        public StateMachineCallbackMediator mediator;
        public Animator ThisAnime;

        public bool IsUnknown;

        public Sprite GoldIconSprite;
        public Sprite GoldKareIconSprite;
        public Sprite GoldRAREIconSprite;
        public Sprite GoldLowRAREIconSprite;
        public Sprite GoldSuperRAREIconSprite;
        
        public Image UnknownIcon;

        public void SetGoldCoinBag(int rareNamekoId)
        {
            // Ids 3, 13, 14 and 15 share the rare sprite, while 99, 1 and 4 each have their own.
            // Any other id, including 0 or a negative one, gets GoldLowRAREIconSprite.
            switch(rareNamekoId)
            {
                case 99:GoldIcon.sprite = GoldKareIconSprite; break;
                case 1: GoldIcon.sprite = GoldIconSprite; break;
                case 4: GoldIcon.sprite = GoldSuperRAREIconSprite; break;
                case 3:case 13: case 14: case 15: GoldIcon.sprite = GoldRAREIconSprite; break;
                default: GoldIcon.sprite = GoldLowRAREIconSprite; break;
            }
        }


        private void Awake()
        {
            // Replaces any serialized mediator, so exit callbacks only work once Awake has run.
            mediator = new StateMachineCallbackMediator();

            var callbacks = ThisAnime.GetBehaviours<StateMachineWatcher>();
            foreach (var c in callbacks)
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

        public void OnStateEnter(Animator a, AnimatorStateInfo asi, int layerIndex)
        {
        }

        public void OnStateExit(Animator a, AnimatorStateInfo asi, int layerIndex)
        {
            mediator.InvokeOnExit(a, asi, layerIndex);
        }

        public void SetFaceSprite(Sprite sprite)
        {
            NamekoIcon.sprite = sprite;
            // Resizes the image to the sprite's pixel size, so icons of different sizes keep their
            // own proportions.
            NamekoIcon.SetNativeSize();
        }

        public void ReleaseSprite() => NamekoIcon.sprite = null;
        

        public void TriggerOpen(Action<string> callback)
        {
            // IsUnknown picks both the trigger to set and the state whose exit runs the callback.
            if (IsUnknown)
            {
                mediator.SetExitCallback("UnknownOpening", callback);
                ThisAnime.SetTrigger("openUnknown");
            }
            else
            {
                mediator.SetExitCallback("Opening", callback);
                ThisAnime.SetTrigger("open");
            }

        }

        public void TriggerForceOpen(Action<string> callback)
        {
            if(IsUnknown)
            {
                ThisAnime.SetTrigger("forceUnkwownOpened");
                // The callback runs at once with "Opened", in the same call as the trigger rather
                // than after any state exits. No mediator callback is stored.
                callback?.Invoke("Opened");
            }
            else
            {
                ThisAnime.SetTrigger("forceOpened");
                callback?.Invoke("Opened");
            }

        }

        public void TriggerGold(Action<string> callback)
        {
            mediator.SetExitCallback("GoldHead", callback);
            ThisAnime.SetTrigger("gold");
        }

        public void TriggerSkip()
        {
            // Unknown slots reuse the force-open trigger, while known slots jump to a finished
            // state instead.
            if (IsUnknown)
            {
                ThisAnime.SetTrigger("forceUnkwownOpened");
            }
            else
            {
                ThisAnime.SetTrigger("forceFinished");
            }
        }
        public void TriggerReset()
        {
            ThisAnime.SetTrigger("reset");
        }
    }
}
