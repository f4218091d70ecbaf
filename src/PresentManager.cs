/*
 * Handles a tap on the present button. The next guest appears at once and the button's press
 * animation plays; its callback hides the button and opens a text window whose own callback only
 * logs.
 */
using LocalExt;
using UnityEngine;
using UnityEngine.EventSystems;

public class PresentManager : LocalMono, IPointerDownHandler {

	public PuzzleScene PzlScene;

	private Script_SpriteStudio_Root ssae;

    #region 初期化処理

    protected override void onAwake()
    {
		// Cached in onAwake so the tap handler reuses it.
		ssae = GetComponent<Script_SpriteStudio_Root>();
    }
    #endregion 初期化処理

    #region タッチ
    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("プレゼント押された");

		PzlScene.AppearNextGuest(true);		// お客様を出す

		// プレゼントボタン押したSSAE再生
		this.SetSsaeAnime(ssae, 1, 1, SystemScene.PauseFlgId.Game,
			() =>
			{
                ssae.gameObject.SetActive(false);
                PzlScene.SysScene.OldCreateTextWindow("プレゼントをもらった", () => 
				{
                    Debug.Log("プレゼント受け取り処理");
                });
			}, 
			-1, 0);
    }
    #endregion タッチ
}
