/*
 * Opens the customer-voice window when its object is touched. It disables the puzzle buttons,
 * loads a localized ad canvas and fills it with a random message. It also decides whether a
 * present button appears. Closing brings the buttons back, hides the voice object, destroys the
 * canvas and restores the earlier back-key handler.
 */
using System;
using UnityEngine;
using Generic.Display;
using Game.CustomerVoice;

public class OkyakusamanoKoe : MonoBehaviour
{
	private SystemScene sysScene;
	
	// Use this for initialization
	void Start ()
    {
		sysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
	}
	
	// Update is called once per frame
	void Update () {

	}

    public PuzzleScene PzlScene;

    public void OnTouched()
    {
        Debug.Log("お客様の声がタッチされた");
        SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
		PzlScene.MWManager.SetButtonsEnable(false);

		// UI構築
		//--------
		GameObject go = sysScene.CommonLoadLocalize("Prefabs/RectangleAd/RectangleAdCanvas", false);
		RectangleAdsCanvas adsCanvas = go.GetComponent<RectangleAdsCanvas>();
		Canvas canvas = go.GetComponent<Canvas>();
		FlexibleWindow window = adsCanvas.TargetUIRoot;
		canvas.worldCamera = Camera.main;
		// Sorting order 200 draws the window above canvases with lower orders.
		canvas.sortingOrder = 200;
		window.BottomBannerAdHeight = (int)SpecialDisplayHelper.GetAdHeight();


		//以下テキストデータ読み込み
		int messageIndex = RandomUtil.GetMTRandomInt(sysScene.NamekoMessageSettingListProp.Data.Count);
		// The index is drawn with the list's count as its bound, so the pick follows however many
		// messages are loaded.
		NamekoMessageItem message = sysScene.NamekoMessageSettingListProp.GetData(messageIndex);


        // 60%でプレゼントボタン解放
        bool presentFlag = false;
        int rand = RandomUtil.GetMTRandomInt(100);
        if (rand < 60)
        {
            presentFlag = true;
        }


        //初回だけプレゼントボタン出現
        if(AppHelper.GetUserData().FirstOkyakusamanoKoeFlag == true)
        {
            // The first touch shows the button regardless of the draw and clears the flag, so
            // later touches depend on the draw alone.
            presentFlag = true;
            AppHelper.GetUserData().FirstOkyakusamanoKoeFlag = false;
        }

		sysScene.PresentFlag = presentFlag;
		window.Initialize(message.MessageLine1, message.MessageLine2, presentFlag);
		window.Open(
    		() => {
				Debug.Log("レクタングルウィンドウが出たよ");
				PzlScene.OkyakusamaNoKoeRectangleAdsConsumed = true;
    		},
    		() => {
				Debug.Log("レクタングルウィンドウが消えたよ");
                // The close callback re-enables the buttons disabled at the start and destroys the
                // whole canvas, so each touch builds a fresh one.
                PzlScene.MWManager.SetButtonsEnable(true);
                PzlScene.OkyakusamanoKoeObj.gameObject.SetActive(false);
                Destroy(go);
    		});
			
		// The previous back-key handler is saved, and the override restores it after closing the
		// window once, by the back key or by the OK button.
		Action prevOnPressedBackKey = SystemScene.OnPressedBackKey;
        SystemScene.OnPressedBackKey = () => 
        {
			window.OnClose();
            SystemScene.OnPressedBackKey = prevOnPressedBackKey;
        };
		window.OKButton.OnClicked = () => { window.OnClose(); SystemScene.OnPressedBackKey = prevOnPressedBackKey; };
	}
}
