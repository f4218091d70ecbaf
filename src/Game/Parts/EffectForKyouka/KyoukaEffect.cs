/*
 * Drives an effect animation in stages. Initilize writes the two bonus percentages and rearms the
 * one-shot guards. StartAnimation sets the "open" trigger and waits for the "Kyouka_Opened" state.
 * At that point it either hands the finish callback to a SaidaiUIPartsComponent or calls it at
 * once. Animation events call the On...Entered methods, and each one forwards to a replaceable
 * callback at most once per Initilize. KyoukaEffectHelper fills those callbacks with sound effect
 * calls.
 */
using UnityAnimations.Zukan;
using UnityEngine.UI;
using UnityEngine;

namespace Game.Parts.EffectForKyouka
{
    public class KyoukaEffect : MonoBehaviour
    {
        /// <summary>
        /// One-shot guards for the three On...Entered methods. Only Initilize clears them, so a
        /// clip that replays without a new Initilize doesn't call its callback a second time.
        /// </summary>
        bool isRankTextFired;
        bool isHousyuuEffectFired;
        bool isSeisanEffectFired;

        public Text HousyuuBonusText;

        public Text SeisanBonusText;

        public Animator ThisAnime;

        /// <summary>
        /// Set only by InitilizeSaidaiOmise and cleared by Initilize. InitilizeSaidaiOmise
        /// therefore has to come after Initilize for the extra panel chain to run.
        /// </summary>
        bool followSaidaiBonus;

        public SaidaiUIPartsComponent SaidaiOmiseRankParts;

        /// <summary>
        /// These default to empty actions, so an event that fires before any setter runs does
        /// nothing. The setters may still store null, which the ?. calls then skip.
        /// </summary>
        public System.Action OnOmiseRankTextEnteredCallback = ()=> { };
        public System.Action OnSaidaiOmiseEnteredCallback = () => { };
        public System.Action OnHousyuuBonusTextEnteredCallback = () => { };
        public System.Action OnSeisanBonusTextEnteredCallback = () => { };

        /// <summary>
        /// 表示させるスコア等ボーナスの初期化
        /// </summary>
        /// <param name="housyuBonus"></param>
        /// <param name="seisanBonus"></param>
        public void Initilize(int housyuBonus, int seisanBonus)
        {

           // For example, housyuBonus 15 shows "+15%". A negative value such as -5 shows as
           // "+-5%", because the plus sign is fixed in the format.
           HousyuuBonusText.text = string.Format("+{0}%", housyuBonus);
           SeisanBonusText.text = string.Format("+{0}%", seisanBonus);
           followSaidaiBonus = false;
           isHousyuuEffectFired = false;
           isSeisanEffectFired = false;
           isRankTextFired = false;
        }

        
        public void InitilizeSaidaiOmise(int starPosition,string displayString)
        {
            followSaidaiBonus = true;
            SaidaiOmiseRankParts.Initialize(starPosition, displayString);
        }

        public void SetOnTextEnteredCallback(System.Action onTextEntered)
        {
            OnOmiseRankTextEnteredCallback = onTextEntered;
        }

        public void SetOnSaidaiOmiseEnteredCallback(System.Action action)
        {
            OnSaidaiOmiseEnteredCallback = action;
        }

        public void SetOnHousyuuBonusTextEnteredCallback( System.Action onTextEntered)
        {
            OnHousyuuBonusTextEnteredCallback = onTextEntered;
        }

        public void SetOnSeisanBonusTextEnteredCallback(System.Action onTextEntered)
        {
            OnSeisanBonusTextEnteredCallback = onTextEntered;
        }

        // Animation Clip(Kyouka_Entered) の最後で呼ばれる
        public void OnOmiseRankTextEntered()
        {
            if (isRankTextFired) return;

            // The flag is set only after the callback returns, so if the callback throws, the next
            // event calls it again.
            OnOmiseRankTextEnteredCallback?.Invoke();
            isRankTextFired = true;
        }

        public void OnHousyuuBonusTextEntered()
        {
            if (isHousyuuEffectFired) return;

            OnHousyuuBonusTextEnteredCallback?.Invoke();
            isHousyuuEffectFired = true;
        }

        // Animation Clip(Kyouka_Hozon_EnteredH) の最後で呼ばれる
        public void OnSeisanBonusTextEntered()
        {
            if (isSeisanEffectFired) return;

            OnSeisanBonusTextEnteredCallback?.Invoke();
            isSeisanEffectFired = true;
        }

        /// <summary>
        /// Reached once the animator enters Kyouka_Opened. When the extra panel is enabled, the
        /// caller's callback is passed on and runs only when that panel's closing state exits;
        /// otherwise it runs at once.
        /// </summary>
        private void OnKyoukaEffectAnimeFinished(System.Action userCallback)
        {
            if (followSaidaiBonus)
            {
                SaidaiOmiseRankParts.SetSaidaiPartsEnteredCallback(OnSaidaiOmiseEnteredCallback);
                SaidaiOmiseRankParts.StartAnime(userCallback);
            }
            else
            {
                userCallback?.Invoke();
            }


            // Clears the enter callback that StartAnimation registered, so entering Kyouka_Opened
            // again doesn't rerun this chain until StartAnimation is called again.
            ThisAnime.GetBehaviour<CellStateCallback>().EraseOnStateEnterCallback();

        }

        public void StartAnimation(System.Action onFinished)
        {
            var stateCallback = ThisAnime.GetBehaviour<CellStateCallback>();
            stateCallback.ignoreForFirst = false;
            stateCallback.RegisterOnStateEnterCallback((Animator a, AnimatorStateInfo b, int c) =>
            {
                this.OnKyoukaEffectAnimeFinished(onFinished);

            }, "Kyouka_Opened");

            // The callback is registered before the trigger is set, so the state it waits for
            // can't be reached before anything is listening.
            ThisAnime.SetTrigger("open");
        }

        public void SetTriggerSkip()
        {
            ThisAnime.SetTrigger("skip");
        }
    }

    public static class KyoukaEffectHelper
    {
        /// <summary>
        /// Falls back to a log line when SystemScene.Aamc is null, so the effect still runs without
        /// that object.
        /// </summary>
        private static void playSEWrapped(int seNo)
        {
            if(SystemScene.Aamc != null)
            {
                SystemScene.Aamc.PlaySE(seNo);
            }
            else
            {
                Debug.Log(string.Format("PlaySE: {0}",seNo));
            }
        }

        // 汎用的なSE処理コールバックを管理する
        public static void RegisterSECallback(KyoukaEffect Target)
        {
            // The two bonus texts share sound 51, while the rank text and the extra panel each get
            // their own number.
            Target.SetOnTextEnteredCallback(() => { playSEWrapped(53); });
            Target.SetOnHousyuuBonusTextEnteredCallback(() => { playSEWrapped(51); });
            Target.SetOnSeisanBonusTextEnteredCallback(() => { playSEWrapped(51); });
            Target.SetOnSaidaiOmiseEnteredCallback(() => { playSEWrapped(48); });
        }
    }
}
