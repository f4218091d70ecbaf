/*
 * Builds the picture book's job list. SetupShokugyouCells clears the parent transform, makes one
 * cell per sprite in job id order, and then starts a coroutine that fires each cell's open
 * animation in turn. Unlocked jobs get their own sprite and pass clicks to OnShokugyouCellClicked;
 * locked jobs get SecretSprite and only play a sound. Titles come from the job settings, or read
 * "null" when no SystemScene is available.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static UserData;
using Game.ZukanScene;
using System;
using System.Collections;

namespace Game.ZukanScene
{
    /// <summary>
    /// 図鑑で職業一覧画面のリストを処理するルート要素。
    /// </summary>
    public class ShokugyouSentakuRoot : MonoBehaviour
    {
        /// <summary>
        /// 職業要素Prefab。これ複製するよ。
        /// </summary>
        public GameObject ShokugyouCellPrefab;

        /// <summary>
        /// 職業セルの親要素のGameObject
        /// </summary>
        public Transform TargetForShokugyouList;

        /// <summary>
        /// Taken from the user data during setup; when it is null, cell titles fall back to "null".
        /// </summary>
        private SystemScene sysScene;

        public Sprite SecretSprite;

        /// <summary>
        /// 職業Cellが押された時に呼び出される。引数はCellのコンポーネント。
        /// </summary>
        public Action<ShokugyouCellComponent> OnShokugyouCellClicked = (x) => { };

        public void OnCellClicked(ShokugyouCellComponent clicked)
        {
            OnShokugyouCellClicked(clicked);
        }

        public void OnCellClickedSecret(ShokugyouCellComponent clicked)
        {
            SystemScene.Aamc.PlaySE(33);
        }

        public void CleanupList()
        {
            // Children are copied to a list and detached before Destroy. Destroy takes effect
            // later, while DetachChildren drops the child count to zero at once.
            List<GameObject> children = new List<GameObject>();
            for (int i = 0; i < TargetForShokugyouList.childCount; i++)
            {
                children.Add(TargetForShokugyouList.GetChild(i).gameObject);
            }
            TargetForShokugyouList.DetachChildren();
            children.ForEach(go => Destroy(go));
            children.Clear();
        }

        /// <summary>
        /// 職業セルを選べるようにする。
        /// </summary>
        /// <param name="sprites">職業IDの順に並んだ職業のSprite</param>
        public void SetupShokugyouCells(Sprite[] sprites)
        {
            // Old cells are removed first, so calling this again rebuilds the list instead of
            // adding to it.
            this.CleanupList();

            UserData userData = AppHelper.GetUserData();
            sysScene = AppHelper.GetUserData().SysScene;
            List<ShokugyouCellComponent> cells = new List<ShokugyouCellComponent>();
            for (int i = 0; i < sprites.Length; i++)
            {
                GameObject cellObj = UnityEngine.Object.Instantiate<GameObject>(ShokugyouCellPrefab);
                cellObj.transform.parent = TargetForShokugyouList;
                ShokugyouCellComponent scuComponent = cellObj.GetComponent<ShokugyouCellComponent>();
                scuComponent.ThisAnime.Update(0f);
                // ThisId is the job id, the same index used for the sprites, flags and settings.
                scuComponent.ThisId = i;

                {
                    if (AppHelper.GetUserData().GetZukanJobFlag(i))
                    {
                        scuComponent.SetSprite(sprites[i]);
                        scuComponent.OnCellClickedAnimeFinishedCallback = this.OnCellClicked;
                    }
                    else
                    {
                        scuComponent.SetSprite(SecretSprite);
                        scuComponent.OnCellClickedAnimeFinishedCallback = this.OnCellClickedSecret;
                    }
                    scuComponent.SetHoshiDisp(0); //開くと星ゼロ（見た目は星１個）で出現する。
                }

                JobSetting setting = (this.sysScene == null) ? null : this.sysScene.JobSettingListProp.GetData((JobId)i);
                if (setting != null)
                {
                    scuComponent.JobTitle.text = setting.Name;
                }
                else
                {
                    scuComponent.JobTitle.text = "null";
                }
                cells.Add(scuComponent);
            }
            StartCoroutine(OpeningShokugyouProcess(cells));
        }

        private IEnumerator OpeningShokugyouProcess(List<ShokugyouCellComponent> jobs)
        {
            foreach (var cellComponent in jobs)
            {
                // Cells start opening about 0.067 seconds apart, so the tenth of ten cells starts
                // roughly 0.6 seconds after the first.
                cellComponent.ThisAnime.SetTrigger("openOnSelect");

                yield return new WaitForSeconds(0.066666666f);
            }
        }

        /// <summary>
        /// Use this for initialization
        /// </summary>
        private void Start()
        {
        }

        /// <summary>
        /// Update is called once per frame
        /// </summary>
        private void Update()
        {
        }
    }
}
