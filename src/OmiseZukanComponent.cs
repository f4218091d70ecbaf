/*
 * Shows a shop gallery with one interior animation per job, stepped through grades 0 to 10 by
 * previous and next buttons. Start places the canvases and bottom bar, loads the interior for
 * jobId once, and shows grade 0. Each step uses the user's highest rank to pick the unlocked or
 * locked animation for the new grade, and updates the rank-range label. Closing destroys the
 * object and invokes OnFinish.
 */
using System;
using LocalExt;
using UnityEngine;
using UnityEngine.UI;

public class OmiseZukanComponent : MonoBehaviour
{
    public Canvas UICanvas;
    public Canvas BGCanvas;
    public SystemScene SysScene;
    public RectTransform DownBar;
    public GameObject InteriorParent;
    public TextMesh RankText;
    public TextMesh RankNumText;
    public GameObject View;


    #region 職業
    /// <summary>
    /// Read once in Start to pick the interior, so SetJobId changes the loaded shop only when
    /// called before Start; later calls change only the unlock check.
    /// </summary>
    private int jobId = 1;

    #region-- external call methods --
    public void SetJobId(int i)
    {
        jobId = i;
    }
    #endregion /-- external call methods --
    #endregion /職業

    #region ランク
    /// <summary>
    /// The grade now on view; the buttons keep it within 0 to 10.
    /// </summary>
    private int grade = 0;
    #endregion /ランク

    #region インテリア
    Script_SpriteStudio_Root interiorSsae = null;
    GameObject interiorGo = null;
    #endregion /インテリア

    #region 図鑑閉じるコールバック
    public Action OnFinish = null;
    #endregion 図鑑閉じるコールバック

    void Start()
    {
        SysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
        UICanvas.worldCamera = SysScene.OnUGUICamera;
        // The UI canvas sits at -2 and the background at 2 from the same camera, giving the two
        // canvases separate depths.
        UICanvas.planeDistance = -2;
        BGCanvas.worldCamera = SysScene.OnUGUICamera;
        BGCanvas.planeDistance = 2;

        Vector2 vect = DownBar.anchoredPosition;
        // Aligns the bottom bar with the common bar's down position.
        vect.y = SysScene.CommonBar.GetDownGoal();
        DownBar.anchoredPosition = vect;

        loadInteriorAnime();
        playInteriorAnime(0);
        setRankText(0);



        // バナー分下の要素も上げる
        var bannerHeight = (Generic.Display.SpecialDisplayHelper.GetSpecialOffsetForHeight(UICanvas).y + Generic.Display.SpecialDisplayHelper.GetAdHeight());
        Vector3 pos = View.transform.localPosition;
        // View moves up by half of the banner height, which is the special display offset plus the
        // ad height.
        pos.y = pos.y + (bannerHeight / 2);
        View.transform.localPosition = pos;


        // 中国語対応
        switch (AppHelper.GetUserData().GetLocalizeId())
        {
            case UserData.LocalizeId.Cn:
                RankText.text = "店铺RANK";
                break;
            case UserData.LocalizeId.Zh:
                RankText.text = "店舖RANK";
                break;
        }


    }

    #region public    ----------------------------

    #region-- external call methods --
    #endregion /-- external call methods --

    #region-- inner call methods --
    #endregion /-- inner call methods --

    #endregion public    ----------------------------

    #region private   ----------------------------

    #region-- external call methods --
    #endregion /-- external call methods --

    #region-- inner call methods --

    #region インテリアロード
    private void loadInteriorAnime()
    {
        // The null check makes the load run only once, so a second call keeps the first interior.
        if (interiorGo == null)
        {
            // The file number is jobId plus one, padded to two digits: jobId 1 loads
            // "Shop/shop_02".
            string path = string.Format("Shop/shop_{0:00}", jobId + 1);
            interiorGo = SysScene.CommonLoad(path);
            interiorGo.transform.SetParent(InteriorParent.transform, false);
            interiorSsae = interiorGo.GetComponent<Script_SpriteStudio_Root>();
        }
    }
    #endregion インテリアロード

    #region インテリア変更
    // インテリアアニメーション
    private void playInteriorAnime(int animeNo)
    {
        this.SetSsaeAnime(interiorSsae, animeNo, 1, SystemScene.PauseFlgId.Tenshoku,
            () => { }, -1, 0);
    }
    #endregion インテリア変更

    // インテリアアニメーションの最後のフレーム
    private void playInteriorAnimeLastFrame(int animeNo)
    {
        // Starting and at once stopping the animation shows it without letting it run, unlike
        // playInteriorAnime, which the next button uses.
        interiorSsae.AnimationPlay(animeNo, 1, -1, 0);
        interiorSsae.AnimationStop();
    }

    #endregion /-- inner call methods --

    #region 図鑑動作
    public void OnTojiruButtonTouched()
    {
        Debug.Log("お店図鑑の閉じるボタン");
        // Destroy takes effect at the end of the frame, so the sound and callback below still run.
        // OnFinish must be assigned beforehand, since it is invoked without a null check.
        Destroy(this.gameObject);

        SystemScene.Aamc.PlaySE(32);

        //コールバック
        OnFinish();
    }

    public void OnPrevButtonTouched()
    {
        Debug.Log("お店図鑑の前へボタン");
        grade--;
        // Below 0 the grade is clamped back and nothing else happens, so no sound or redraw occurs
        // at the first grade.
        if (grade < 0)
        {
            grade = 0;
        }
        else
        {
            int animeIdOffset = 0;
            if (getIsUnlocked(grade) == false)
            {
                // Locked grades use the animation 11 higher: grade 3 uses animation 3 when
                // unlocked and 14 when locked.
                animeIdOffset = 11;
            }
            playInteriorAnimeLastFrame(grade + animeIdOffset);
            setRankText(grade);
            Debug.Log("グレード" + grade);
            SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
        }
    }

    public void OnNextButtonTouched()
    {
        Debug.Log("お店図鑑の次へボタン");
        grade++;
        // At the last grade the increment is undone without replaying the animation.
        if (grade > 10)
        {
            grade = 10;
        }
        else
        {
            int animeIdOffset = 0;
            if (getIsUnlocked(grade) == false)
            {
                animeIdOffset = 11;
            }
            playInteriorAnime(grade + animeIdOffset);
            setRankText(grade);
            Debug.Log("グレード" + grade);
            SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
        }
    }
    #endregion /図鑑動作

    #region ランク表記

    // ランクがアンロックされているかを取得
    private bool getIsUnlocked(int grade)
    {
        UserData User = AppHelper.GetUserData();
        int maxRank = AppHelper.GetUserData().GetMaxRank((UserData.JobId)jobId);
        // Integer division makes grade g unlocked once the job's max rank reaches g times
        // BgChangeRank, so grade 0 is unlocked for any non-negative max rank.
        int currentGrade = maxRank / DefineValues.Status.BgChangeRank;
        Debug.Log("maxRank = " + maxRank + ", currentGrade = " + currentGrade + ", grade = " + grade);
        if (currentGrade >= grade)
        {
            return true;
        }
        return false;
    }

    // ランクの文言をセット
    private void setRankText(int grade)
    {
        RankNumText.text = getRankRangeString(grade);
    }

    // ランクの範囲を取得
    private string getRankRangeString(int grade)
    {
        string s = string.Empty;
        switch (grade)
        {
            case 0:
                s = "1~4";
                break;
            case 1:
                s = "5~9";
                break;
            case 2:
                s = "10~14";
                break;
            case 3:
                s = "15~19";
                break;
            case 4:
                s = "20~24";
                break;
            case 5:
                s = "25~29";
                break;
            case 6:
                s = "30~34";
                break;
            case 7:
                s = "35~39";
                break;
            case 8:
                s = "40~44";
                break;
            case 9:
                s = "45~49";
                break;
            case 10:
                s = "50~";
                break;
            // Grades outside 0 to 10 give an empty label.
            default:
                break;
        }
        return s;
    }
    #endregion /ランク表記
    #endregion private   ----------------------------
}
