/*
 * Shows a list of job cells and, on tap, a detail view for the tapped job, with sprites loaded
 * from one packed resource. Start looks up SystemScene from the user data, and a PuzzleScene clone
 * by a name built from the localize string. When SystemScene exists, Start plays the common bar's
 * in-animation and replaces its close and back-key handlers. Closing then re-enables the puzzle
 * buttons, destroys this object and animates the bar back. Without SystemScene no handlers are
 * replaced and the list is simply shown.
 */
using System;
using UnityEngine;
using Game;
using Game.ZukanScene;
using Helper.Unity;
using UnityEngine.UI;

namespace Game.ZukanScene
{
    public class ZukanScene : MonoBehaviour
    {
		public ShokugyouSentakuRoot ShokugyouListRoot;
		public ShokugyouRootComponent ShokugyouRoot;

        public SystemScene SysScene;
        public PuzzleScene pzlScene = null;

        /// <summary>
        /// Keeps the bar's close handler from before Start replaced it.
        /// </summary>
        System.Action prevOnTojiru;

        public UnityEngine.Canvas ThisCanvas;

        public UnityEngine.Transform UeAndShitaBarPosition;

		// 一覧の上にある透明 Button. 職業セルをタップすると有効になる
		public GameObject BlockerForList;

		public ResourcePackedSprites jobs;
		
		/// <summary>
		/// 職業の一覧を表示する
		/// </summary>
		public void StartShokugyouList()
		{
			ShokugyouListRoot.gameObject.SetActive(true);

			//職業セルをクリックで発生する処理
			ShokugyouListRoot.OnShokugyouCellClicked = clicked =>
			{
				Debug.Log("職業セルがタップされた");
				// The blocker is switched on only in the SystemScene branch, so only there are
				// taps ignored while a detail is open.
				if (BlockerForList.gameObject.activeSelf)
				{
					return;
				}

				SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);

				//図鑑をフィールドから呼び出した場合の表示処理
				if (SysScene != null)
				{
					UeAndShitaBarPosition.gameObject.SetActive(false); 
					BlockerForList.gameObject.SetActive(true); 

					ShokugyouRoot.gameObject.SetActive(true);
					ShokugyouRoot.Setup(clicked.ThisId, jobs.AllShokugyouSprites());
				}
				//SystemScene が無い場合の表示処理
				else
				{
					ShokugyouRoot.gameObject.SetActive(true);
					ShokugyouRoot.Setup(clicked.ThisId, jobs.AllShokugyouSprites());
				}
			};

            // Order matters: the old cells are cleared and the sprites loaded before
            // SetupShokugyouCells reads them.
            ShokugyouListRoot.CleanupList();
			PrepareRelatedSprites();
			ShokugyouListRoot.SetupShokugyouCells(jobs.AllShokugyouSprites());
		}

		public void PrepareRelatedSprites()
		{
			// Each call creates and loads a new sprite set, replacing any assigned one.
			jobs = new ResourcePackedSprites();
			jobs.Load("Images/resource_003_2");
		}

        // Use this for initialization
        void Start()
        {
            this.SysScene = AppHelper.GetUserData().SysScene;
            
            string localize = AppHelper.GetUserData().GetLocalizeString();
            // pzlScene stays null when no such object exists, and later uses go through ?.
            this.pzlScene = GameObject.Find("PuzzleScene" + localize + "(Clone)")?.GetComponent<PuzzleScene>();
            
            ShokugyouRoot.ZknScene = this;

            if (this.SysScene != null) // 図鑑をゲーム内で開いた場合
            {
                this.SysScene.CommonBar.InAnime(CommonBarManager.TitleId.Zukan, delegate ()
                {
                    this.SysScene.CommonBar.DuplicateUpAndDown(this.UeAndShitaBarPosition);
                }, true);

                this.prevOnTojiru = this.SysScene.CommonBar.OnTojiru;
                this.SysScene.CommonBar.OnTojiru = delegate()
                {
                    // Swapping the handler first means a second close or back press during the
                    // out-animation only shows the toast.
                    this.SysScene.CommonBar.OnTojiru = delegate()
                    {
                        string s = AppHelper.GetBackKeyMukouMessage();
                        Debug.Log(s);
                        AppHelper.Toast(s);
                    };

                    /* ここで元画面に戻る */
                    pzlScene?.MWManager.SetButtonsEnable(true);
                    // Destroy takes effect at the end of the frame, so the out-animation call
                    // below still runs.
                    Destroy(this.gameObject);
                    this.SysScene.CommonBar.OutAnime(delegate()
                    {
                        this.pzlScene?.MWManager.Down.gameObject.SetActive(true);
                        this.SysScene.CommonBar.InAnime(CommonBarManager.TitleId.ShouhinKairyou, delegate()
                        {
                        }, false);
                    });
                };
                SystemScene.OnPressedBackKey = delegate ()
                {
                    BackKey();
                };
			}

            StartShokugyouList();
        }

        /// <summary>
        /// Relies on SysScene; the back-key handler that calls this is set only when it exists.
        /// </summary>
        public void BackKey()
        {
            Debug.Log("図鑑でバックキー");
            this.SysScene.CommonBar.OnTojiru.Invoke();
        }
    }
}
