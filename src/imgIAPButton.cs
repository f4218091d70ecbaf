/*
 * Gives an IAPButton the same press feedback as ImgButton, but with no enable flag. Pointer down
 * halves BtnImg alpha, exit restores it, and a click fades it from 0.5 back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using LocalExt;

[RequireComponent(typeof(IAPButton))]
public class imgIAPButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerExitHandler {
    public Image BtnImg;
    public Image White;

	// Use this for initialization
	void Start () {
        // Matches the White overlay's size and local position to BtnImg.
        White.rectTransform.sizeDelta = BtnImg.rectTransform.sizeDelta;
        White.rectTransform.localPosition = BtnImg.rectTransform.localPosition;
    }

	// Update is called once per frame
	void Update () {
	}
    public void OnPointerClick(PointerEventData eventData) {
        BtnImg.startFadeAnimation(this, new AnimationNumber(0.5f,1.0f,DefineValues.UI.CommonFadeDuration), () => { });
    }
    public void OnPointerDown(PointerEventData eventData) {
        Color col = BtnImg.color;
        col.a = 0.5f;
        BtnImg.color = col;
    }
    public void OnPointerExit(PointerEventData eventData) {
        Color col = BtnImg.color;
        col.a = 1.0f;
        BtnImg.color = col;
    }
    /// <summary>
    /// 自身にEventTriggerでイベントを追加するときに使う。
    /// </summary>
    public void OnClick() {
        Debug.Log("ButtonClicked");
    }
}
