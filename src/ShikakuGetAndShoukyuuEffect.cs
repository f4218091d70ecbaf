/*
 * Plays one of two SpriteStudio effects, chosen by IsShoukyuu, next to an animated star panel.
 * Awake hooks the panel Animator's callback registered under "Opening" before Start fires the
 * "open" trigger and spawns the effect under AnimeParent. On the first entry, the stars briefly
 * show one fewer and the panel closes 3.8 seconds later. When the sprite animation ends,
 * OnEndAnime runs and this object is destroyed.
 */
using UnityAnimations.Zukan;
using UnityEngine;
using UnityEngine.UI;

public class ShikakuGetAndShoukyuuEffect : MonoBehaviour
{
    [SerializeField]
    public Animator PanelAnim;

    [SerializeField]
    public Image[] Stars;

    [SerializeField]
    public Text Title;
    [SerializeField]
    public Text Setsumei;
    [SerializeField]
    public Image Icon;

    [SerializeField]
    public GameObject AnimeParent;

    [SerializeField]
    public GameObject GetShikakuPrefab;

    [SerializeField]
    public GameObject ShoukyuuPrefab;

    public Script_SpriteStudio_Root GetShikaku;
    public Script_SpriteStudio_Root Shoukyuu;

    public bool IsShoukyuu;

    private bool openedFlg;

    public int StarNum;

    /// <summary>
    /// Defaults to an empty action, so it can be invoked at the end without a null check.
    /// </summary>
    public System.Action OnEndAnime = () => { };


    void Awake()
    {
        openedFlg = false;

        var cscb = PanelAnim.GetBehaviour<CellStateCallback>();
        cscb.ignoreForFirst = false;
        cscb.RegisterOnStateEnterCallback((a, b, c) =>
        {
            // The flag makes the star and close sequence run only once, even if the state is
            // entered again.
            if (openedFlg) return;
            Debug.Log("開きました");

            //星の数を一つ減らしておく。
            setStarNum(StarNum - 1);
            Local.MonoBehaviourHelper.Wait(this, 1.5f, () =>
            {
                //1.5秒後に増やす
                setStarNum(StarNum);
            });


            // Timed from the same moment as the 1.5-second wait, so closing comes 2.3 seconds
            // after the last star returns.
            Local.MonoBehaviourHelper.Wait(this, 2f + 1.8f, () =>
            {
                PanelAnim.SetTrigger("close");
            });

            openedFlg = true;
        }, "Opening");
    }

    /// <summary>
    /// Shows the first n stars and hides the rest: with five stars and n = 2, indices 0 and 1 show,
    /// and any n of zero or less hides all.
    /// </summary>
    void setStarNum(int n)
    {
        for (int i = 0; i < Stars.Length; i++)
        {
            if (i < n)
            {
                Stars[i].gameObject.SetActive(true);
            }
            else
            {
                Stars[i].gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {

        PanelAnim.SetTrigger("open");

        Script_SpriteStudio_Root effectSsae;
        //演出表示
        if (IsShoukyuu)
        {
            var o = Instantiate(ShoukyuuPrefab, AnimeParent.transform);
            Shoukyuu = o.GetComponent<Script_SpriteStudio_Root>();
            Shoukyuu.gameObject.SetActive(true);
            effectSsae = Shoukyuu;
        }
        else
        {
            var o = Instantiate(GetShikakuPrefab, AnimeParent.transform);
            GetShikaku = o.GetComponent<Script_SpriteStudio_Root>();
            GetShikaku.gameObject.SetActive(true);
            effectSsae = GetShikaku;
        }
        var pos = AnimeParent.transform.localPosition;
        pos.y = 200;                //少し上げとく
        AnimeParent.transform.localPosition = pos;
        LocalExt.SsaeExt.SetSsaeAnime(this, effectSsae, 0, 1, SystemScene.PauseFlgId.Shikaku, () =>
        {
            Debug.Log("アニメ演出終了");
            OnEndAnime();

            Destroy(gameObject);
        });


    }



    void Update()
    {

    }
}
