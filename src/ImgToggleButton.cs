/*
 * Switches between an on and an off image on each pointer press, fading in whichever image becomes
 * visible. Start gives White and the off image the on image's size and local position so all three
 * overlap. IsOn starts true, so the first press shows the off image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LocalExt;

[RequireComponent(typeof(Button))]
public class ImgToggleButton : MonoBehaviour, IPointerDownHandler {
	public UnityEngine.UI.Image BtnImgOn;
	public UnityEngine.UI.Image BtnImgOff;
	public UnityEngine.UI.Image White;
	public bool IsOn = true;

	void Start () {
		White.rectTransform.sizeDelta = BtnImgOn.rectTransform.sizeDelta;
		BtnImgOff.rectTransform.sizeDelta = BtnImgOn.rectTransform.sizeDelta;

		White.rectTransform.localPosition = BtnImgOn.rectTransform.localPosition;
		BtnImgOff.rectTransform.localPosition = BtnImgOn.rectTransform.localPosition;
	}
	void Update () {
		
	}
	public void OnPointerDown(PointerEventData eventData) {
		// Toggled on press, not on release. Both branches use the same fade arguments and a
		// callback that only logs.
		IsOn = !IsOn;
		if (IsOn) {
			BtnImgOn.enabled = true;
			BtnImgOff.enabled = false;
			BtnImgOn.startFadeAnimation (this, new AnimationNumber(0.5f, 1, DefineValues.UI.CommonFadeDuration), () =>{
				Debug.Log("owari");
			});
		}else{
			BtnImgOn.enabled = false;
			BtnImgOff.enabled = true;
			BtnImgOff.startFadeAnimation (this, new AnimationNumber(0.5f, 1, DefineValues.UI.CommonFadeDuration), () =>{
				Debug.Log("owari");
			});
		}
	}
	public void OnClick() {
		Debug.Log("ToggleButtonClicked");
	}
}
