/*
 * Builds the job-change candidate list. SetupShokugyouCells first picks job ids into
 * SelectedJobIdList. It then makes one cell per picked id with its sprite, max-rank star count and
 * title, and finally opens the cells one by one. During the job-change tutorial PanYa is added.
 * Otherwise chooseJob draws up to SelectableNum distinct jobs at random from those that pass the
 * unlock level and total max-rank bonus checks, leaving out the current job. Clicks are passed on
 * through OnShokugyouCellClicked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static UserData;
using Game.ZukanScene;

/// <summary>
/// 図鑑で職業一覧画面のリストを処理するルート要素。
/// </summary>
public class TenshokuListRoot : MonoBehaviour
{
    /// <summary>
    /// 職業要素Prefab。これ複製するよ。
    /// </summary>
    public GameObject ShokugyouCellPrefab;

    /// <summary>
    /// 職業セルの親要素のGameObject
    /// </summary>
    public Transform TargetForShokugyouList;

    private SystemScene sysScene;

    public Sprite SecretSprite;

    /// <summary>
    /// 職業Cellが押された時に呼び出される。引数はCellのコンポーネント。
    /// </summary>
    public System.Action<ShokugyouCellComponent> OnShokugyouCellClicked = (x) => { };

    /// <summary>
    /// Each entry becomes one cell, in list order.
    /// </summary>
    public List<UserData.JobId> SelectedJobIdList = new List<UserData.JobId>();

    /// <summary>
    /// The cap on candidates: 6, or 10 with the SelectableJob3 passive skill. It is reset on each
    /// chooseJob call.
    /// </summary>
    public int SelectableNum;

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
        // Children are copied before detaching, because Destroy takes effect later and
        // DetachChildren resets the child count at once.
        List<GameObject> children = new List<GameObject>();
        for (int i = 0; i < TargetForShokugyouList.childCount; i++)
        {
            children.Add(TargetForShokugyouList.GetChild(i).gameObject);
        }
        TargetForShokugyouList.DetachChildren();
        children.ForEach(go => Destroy(go));
        children.Clear();
    }

    private void chooseJobTuto()
    {
        SelectedJobIdList.Add(JobId.PanYa);
    }

    private void chooseJob()
    {
        SystemScene.Aamc.StopSE((int)AudioManager.SE.Syoku_hua);
        SystemScene.Aamc.PlaySE(47);

        // Clearing first keeps candidates from an earlier draw from piling up.
        SelectedJobIdList.Clear();
        SelectableNum = 6;
        if(AppHelper.GetUserData().PassiveSkill.SelectableJob3)
        {
            SelectableNum = 10;
        }
        string log = "転職候補" + System.Environment.NewLine;

        List<JobId> candidate = new List<JobId>();

        int kaihouLv = AppHelper.GetUserData().GetTenshokuKaihouLv();
            log += "目標LV: " + AppHelper.GetUserData().GetMokuhyoLv() + ", 転職解放LV: " + kaihouLv + System.Environment.NewLine;
        JobId nowJob = AppHelper.GetUserData().GetJob();

        int totalMaxRankBonus = AppHelper.GetUserData().TotalMaxRankBonus;
        // A job is eligible when it is not the current job, its KaihouTiming is at most the unlock
        // level, and its HitsuyouTotalSaidaiRankBonus is at most TotalMaxRankBonus. For example,
        // at unlock level 3 a job with KaihouTiming 5 is skipped.
        for (int i = 0; i < sysScene.JobSettingListProp.Data.Count; i++)
        {
            if (nowJob == (JobId)i)
            {
                continue; //現在の職業は候補に上げない。
            }

            JobSetting setting = sysScene.JobSettingListProp.GetData((JobId)i);
            if (kaihouLv < setting.KaihouTiming)
            {
                continue;
            }
            //解放後に可能になる。

            if (totalMaxRankBonus < setting.HitsuyouTotalSaidaiRankBonus)
            {
                continue;
            }

            candidate.Add((JobId)i);
            log += i + System.Environment.NewLine;
        }
        Debug.Log(log);

        // Draws without replacement: each pick is removed from candidate, so no job appears twice.
        // The loop stops early when fewer jobs are eligible than SelectableNum; for example, 4
        // eligible jobs give 4 cells.
        for (int i = 0; i < SelectableNum; i++)
        {
            int candidateCount = candidate.Count;
            if (candidateCount == 0)
            {
                break;
            }
            int pos = 0;
            if (candidateCount > 1)
            {
                // One以上あるなら乱抽選可能。
                pos = RandomUtil.GetMTRandomInt(candidateCount);
            }
            JobId result = candidate[pos];
            SelectedJobIdList.Add(result); ////転職候補者
            Debug.Log("抽選結果：" + result);
            // Remove drops the first equal entry, and the ids here are unique, so exactly the
            // picked job goes.
            candidate.Remove(candidate[pos]); //候補者から決まった人を消す。
        }
    }

    /// <summary>
    /// 職業セルを選べるようにする。
    /// </summary>
    /// <param name="sprites">職業IDの順に並んだ職業のSprite</param>
    public void SetupShokugyouCells(Sprite[] sprites)
    {
        // sysScene is set before chooseJob, which reads the job settings through it.
        sysScene = AppHelper.GetUserData().SysScene;
        this.CleanupList();

        if (AppHelper.GetUserData().GetIsTutoState(TutoState.Tenshoku))
        {
            chooseJobTuto();
        }
        else
        {
            chooseJob(); ////転職候補者
        }
        
        UserData userData = AppHelper.GetUserData();
        List<ShokugyouCellComponent> cells = new List<ShokugyouCellComponent>();
        int setupNum = 0;
        for (int i = 0; i < SelectedJobIdList.Count; i++) ////転職候補者
        {
            int myjobid = (int)SelectedJobIdList[i];
            GameObject cellObj = UnityEngine.Object.Instantiate<GameObject>(ShokugyouCellPrefab);
            cellObj.transform.parent = TargetForShokugyouList;
            ShokugyouCellComponent scuComponent = cellObj.GetComponent<ShokugyouCellComponent>();
            scuComponent.ThisAnime.Update(0f);
            // ThisId holds the job id, not the list position, so the click handler receives the
            // job directly.
            scuComponent.ThisId = myjobid;

            {
                scuComponent.SetSprite(sprites[myjobid]);

                // Unlike the picture book list, candidate cells are never secret and show the
                // job's max-rank star count.
                scuComponent.SetHoshiDisp(AppHelper.GetUserData().GetMaxRankBonusStarNum(myjobid));
                scuComponent.OnCellClickedAnimeFinishedCallback = this.OnCellClicked;

                setupNum++;
            }

            JobSetting setting = (this.sysScene == null) ? null : this.sysScene.JobSettingListProp.GetData((JobId)myjobid);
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
            // Cells start about 0.067 seconds apart.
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
