using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Parts.OnOffSliderButton
{
	/// <summary>
	/// ON/OFFのスライダースイッチ。
	/// A tap flips the state, slides the knob and reports the new state through OnChanged;
	/// SetOnOffState only shows a state and reports nothing.
	/// </summary>
	public class OnOffSliderButton : MonoBehaviour, IPointerClickHandler
	{
		public Animator ThisAnime;

		public System.Action<bool> OnChanged = delegate { };

		private bool state;

		/// <summary>
		/// 保存されている状態をアニメーションなしで表示する
		/// </summary>
		public void SetOnOffState(bool b)
		{
			this.state = b;
			this.ThisAnime.SetTrigger(b ? "forceOn" : "forceOff");
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			this.state = !this.state;
			this.ThisAnime.SetTrigger(this.state ? "on" : "off");
			this.OnChanged(this.state);
		}
	}
}
