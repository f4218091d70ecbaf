/*
 * Adds press feedback to a UI Button. Pointer down drops BtnImg alpha to 0.5, exit restores it to
 * 1, and a click fades it from 0.5 back to 1. Start sizes and places the White overlay to match
 * BtnImg. SetEnabled switches the Button and an input flag that the pointer handlers check, so a
 * disabled button gives no feedback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LocalExt;

[RequireComponent(typeof(Button))]
public class ImgButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerExitHandler {
    public Image BtnImg;
    public Image White;

    private Button btn;
    /// <summary>
    /// A separate flag from MonoBehaviour.enabled; it does not turn the component off.
    /// </summary>
    private bool isInputEnabled = true;
    // Use this for initialization
    void Start () {
        RectTransform whiteRect = White.rectTransform;
        RectTransform btnImgRect = BtnImg.rectTransform;
        whiteRect.sizeDelta = btnImgRect.sizeDelta;
        whiteRect.localPosition = btnImgRect.localPosition;
        this.btn = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update () {
	}
    /// <summary>
    /// The Button is fetched here if needed, since this may run before Start. A white disabled
    /// color leaves the graphic untinted when it is not interactable.
    /// </summary>
    public void SetEnabled(bool b) {
        if (this.btn == null) {
            this.btn = GetComponent<Button>();
        }
        var colors = btn.colors;
        colors.disabledColor = Color.white;
        btn.colors = colors;

        btn.interactable = b;
        btn.enabled = b;
        isInputEnabled = b;
    }
    //特定の名前の画像だけ、Raycastの有無を切り替えたいときは、
    //とりあえず名前を指定してOn/Offできるようにしておく。
    public void SetEnabledAndRaycast( bool b, string targetName) {
        SetEnabled(b);
        // Only Images whose GameObject name equals targetName are changed. GetComponentsInChildren
        // includes the button itself but, by default, skips inactive children.
        Image[] imgs = btn.GetComponentsInChildren<Image>();
        foreach (Image img in imgs) {
            if (img.gameObject.name != targetName) {
                continue;
            }
            img.raycastTarget = b;
        }
    }
    /// <summary>
    /// Restores BtnImg to opaque and White to transparent.
    /// </summary>
    private void resetBlinkState() {
        Color col = BtnImg.color;
        col.a = 1.0f;
        BtnImg.color = col;

        col = White.color;
        col.a = 0.0f;
        White.color = col;
    }
    public void OnPointerClick(PointerEventData eventData) {
        // A click on a hidden image or with input off resets the alpha instead of fading.
        if (!this.BtnImg.gameObject.activeInHierarchy) {
            resetBlinkState();
            return;
        }
        if (!isInputEnabled) {
            resetBlinkState();
            return;
        }
        BtnImg.startFadeAnimation(this, new AnimationNumber(0.5f,1.0f,DefineValues.UI.CommonFadeDuration), () => { });
    }
    public void OnPointerDown(PointerEventData eventData) {
        if (!isInputEnabled) {
            return;
        }
        Color col = BtnImg.color;
        col.a = 0.5f;
        BtnImg.color = col;
    }
    public void OnPointerExit(PointerEventData eventData) {
        if (!isInputEnabled) {
            return;
        }
        Color col = BtnImg.color;
        col.a = 1.0f;
        BtnImg.color = col;
    }
    /// <summary>
    /// 自身にEventTriggerでイベントを追加するときに使う。
    /// </summary>
    public void OnClick() {
        if (!isInputEnabled) {
            return;
        }
        Debug.Log("ButtonClicked");
    }
}
