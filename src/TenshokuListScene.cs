/*
 * Runs the job-change list screen. Start resolves SystemScene and the localized PuzzleScene, hides
 * the congratulation effect and the common close button, and starts the list. StartShokugyouList
 * loads the job sprite pack and has TenshokuListRoot build the candidate cells. It wires each cell
 * tap to load the TenshokuListShousai detail under ShousaiRoot with the tapped job id. While
 * BlockerForList is active, a detail counts as open and further taps are turned away.
 */
using System;
using UnityEngine;
using static UserData;
using Game.ZukanScene;

    public class TenshokuListScene : MonoBehaviour
    {
        public TenshokuListRoot ShokugyouListRoot;

        public TenshokuListRootComponent ShokugyouRoot;

        public SystemScene SysScene;

        public TenshokuListShousaiScene TenshokuListShousaiScn;

        public PuzzleScene pzlScene;

        private Action prevOnTojiru;

        public GameObject ShousaiRoot;

        /// <summary>
        /// v1.14.1130: 転職おめでとう
        /// </summary>
        public Script_SpriteStudio_Root TenshokuEffectSsae;

        /// <summary>
        /// TenshokuEffectSsae のアニメ番号 (SetSsaeAnime takes the number as int)
        /// </summary>
        public static class TenshokuAnimation
        {
            public const int Default = 0;
        }

        public GameObject UIParent;

        public Animator HeaderAnime;

        public Canvas ThisCanvas;

        public Transform UeAndShitaBarPosition;

        public GameObject BlockerForList;

        public Helper.Unity.ResourcePackedSprites jobs;

        public void StartShokugyouList()
        {
            ShokugyouListRoot.gameObject.SetActive(true);
            ShokugyouListRoot.OnShokugyouCellClicked = delegate (ShokugyouCellComponent clicked)
            {
                UnityEngine.Debug.Log("職業セルがタップされた");

                // Serves as the open-detail flag. It is set below once a detail loads, so taps
                // while a detail is shown are dropped.
                if (BlockerForList.gameObject.activeSelf)
                {
                    return; //だめだよ。
                }
                SystemScene.Aamc.PlaySE(34);

                // Without SysScene nothing loads and the blocker stays off.
                if (this.SysScene != null)
                {
                    GameObject shousaiObj = this.SysScene.CommonLoadLocalize("GameScene/TenshokuListShousai", false);
                    shousaiObj.transform.SetParent(this.ShousaiRoot.transform, false);
                    TenshokuListShousaiScene shousaiScene = shousaiObj.GetComponent<TenshokuListShousaiScene>();
                    shousaiScene.ListScene = this;
                    this.TenshokuListShousaiScn = shousaiScene;
                    this.TenshokuListShousaiScn.gameObject.SetActive(true);
                    this.TenshokuListShousaiScn.SelectedJobId = (JobId)clicked.ThisId;
                    UnityEngine.Debug.Log("職業セルタップ");
                    BlockerForList.gameObject.SetActive(true);
                }
            };
            ShokugyouListRoot.CleanupList();
            // The pack must be loaded before SetupShokugyouCells, which indexes these sprites by
            // job id.
            PrepareRelatedSprites();
            ShokugyouListRoot.SetupShokugyouCells(jobs.AllShokugyouSprites());
            HeaderAnime.SetTrigger("open");
        }
        public void PrepareRelatedSprites()
        {
            jobs = new Helper.Unity.ResourcePackedSprites();
            jobs.Load("Images/resource_003_2");
        }

        private void Start()
        {
            SysScene = AppHelper.GetUserData().SysScene;
            String loc = AppHelper.GetUserData().GetLocalizeString();

            // The object name is built from the localize string; ?. leaves pzlScene null when no
            // such object exists.
            pzlScene = GameObject.Find("PuzzleScene" + loc + "(Clone)")?.GetComponent<PuzzleScene>();

            this.TenshokuEffectSsae.gameObject.SetActive(false);

            //v1.13.4225: 閉じる系ボタンを消す。
            if (this.SysScene != null)
            {
                this.SysScene.CommonBar.TojiruButton.gameObject.SetActive(false);

                // The back key gets an empty handler on this screen.
                SystemScene.OnPressedBackKey = delegate ()
                {
                };
            }
            this.StartShokugyouList();
        }
    }
