/*
 * Job detail component for the job-change screen, with text fields, rank stars and a cell image.
 * SetSaidaiOmiseRankStars clamps a star count to 0..5 and shows that many of RankStars. BackKey
 * logs and hands over to StartClosing. Awake looks up the SystemScene object by name.
 */
using UnityEngine;
using UnityAnimations.Zukan;
using UnityEngine.UI;
using Helper.Unity;
using Game.ZukanScene;

/// <summary>
/// 図鑑シーン用コンポーネント。
/// </summary>
public class TenshokuListRootComponent : MonoBehaviour
{
    /// <summary>
    /// ルート要素のアニメーター。
    /// </summary>
    public Animator ThisAnime;

    public ShokugyouCellComponent ThisShokugyouCellImage;

    public Helper.Unity.ResourcePackedSprites cache;

    /// <summary>
    /// ルート要素のアニメーション同期用コールバッククラス。
    /// </summary>
    public CellStateCallback callbackForAnime;

    public RawImage Blocker;

    public ShokugyouShousaiRoot ShousaiRoot;

    public int CurrentPage;

    public Text Tokusei;

    public Text Setsumei;

    public Text Bonus;

    public Text Title;

    public SystemScene SysScene;

    public Image[] RankStars;

    public bool ClosingFlg;

    /// <summary>
    /// お店の最大ランク的な数の星をいくつ出すか。
    /// </summary>
    /// <param name="stars">星の数。（0～5個）</param>
    public void SetSaidaiOmiseRankStars(int stars)
    {
        // Clamps as in the picture book panel: 7 shows five stars, -2 hides them all, and entries
        // after the fifth stay hidden.
        int num = stars;
        if (stars < 0)
        {
            num = 0;
        }
        else if (stars > 5)
        {
            num = 5;
        }

        for (int i = 0; i < RankStars.Length; i++)
        {
            bool active = i < num;
            RankStars[i].gameObject.SetActive(active);
        }
    }

    public void MovePage(int movement)
    {
    }

    public void Setup(int no, Sprite[] shokugyouSprites)
    {
    }

    public void StartClosing()
    {
    }

    public void BackKey()
    {
        Debug.Log("図鑑でバックキー2");
        StartClosing();
    }

    private void Awake()
    {
        // Needs an active object named SystemScene with that component when this component wakes.
        SysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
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
