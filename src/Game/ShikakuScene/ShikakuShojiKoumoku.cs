/*
 * Shows one row in the owned-qualification list with its stars and an on/off switch. It flips the
 * qualification's active flag in user data and reports both the toggle and taps on the row through
 * two callbacks that start as no-ops.
 */
namespace Game.ShikakuScene
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using UnityEngine.Assertions;

    public class ShikakuShojiKoumoku : MonoBehaviour, IPointerClickHandler
    {
        public Image[] Stars;
        public Text Description;
        public Image[] OnAndOff;
        public Animator OnOffSwitch;
        public UserData.ShikakuId Id;

        public Image BG;

        public System.Action<PointerEventData,UserData.ShikakuId> OnCellInfoTapped = (p,e) => { };
        public System.Action<UserData.ShikakuId,bool> OnStateChanged = (id,state) => { };

        // Use this for initialization
        private void Awake()
        {
            this.BG = this.GetComponent<Image>();
        }

        public void SetOnOffState(bool SwitchState)
        { 
            // forceOn and forceOff set the switch display directly, without the "switch"
            // transition that SwitchOnOff plays.
            this.OnOffSwitch.SetTrigger(SwitchState ? "forceOn" : "forceOff");
        }

        public void SetStars(int stars)
        {
            for(var i = 0; i < this.Stars.Length; i++)
            {
                var star = this.Stars [i];
                // Shows only the first stars images. With five images, stars = 3 shows indices 0
                // to 2, and any value above the array length shows them all.
                star.gameObject.SetActive (i < stars);
            }
        }

        /// <summary>
        /// On/Offスイッチ
        /// （ボタンはインスタンスごとの独自コールバック必須なのでここに記載）
        /// </summary>
        public void SwitchOnOff()
        {
            Debug.Log ("資格ID : " + this.Id.ToString() + "のON/OFF切り替え");

            SystemScene.Aamc.PlaySE(30);

            // Reads and flips the stored flag, then reports the new state to listeners before
            // triggering the switch animation.
            var currentState = AppHelper.GetUserData().GetIsShikakuActive(this.Id);
            AppHelper.GetUserData().SetShikakuActive (this.Id, !currentState);

            if(this.OnStateChanged != null)
            {
                this.OnStateChanged.Invoke (this.Id, !currentState);
            }

            this.OnOffSwitch.SetTrigger ("switch");
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (this.OnCellInfoTapped == null)
            {
                return;
            }

            this.OnCellInfoTapped.Invoke (eventData, this.Id);
        }
    }
}
