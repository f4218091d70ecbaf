/*
 * Piece detail popup opened from the job panel. StartOpening plays the open animation and takes
 * over the back key. StartClosing plays the close animation, hides the blocker, and points the
 * back key at Src.BackKey, so the next back press closes the job panel. Src must be set first,
 * which ShokugyouRootComponent.Setup does.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using static UserData;
using DateTime = System.DateTime;
using Regex = System.Text.RegularExpressions.Regex;
using Game.ZukanScene;

public class ShokugyouShousaiRoot : MonoBehaviour
{
    public Animator ThisAnime;

    public RawImage Blocker;

    public Text Title;

    public Text Setsumei;

    public Game.ZukanScene.ShokugyouRootComponent Src;

    private void Awake()
    {
    }

    public void StartClosing()
    {
        SystemScene.Aamc.PlaySE(38);

        Debug.Log("ピース説明閉じる");
        ThisAnime.SetTrigger("close");
        Blocker.gameObject.SetActive(false); //v1.15.0211: こうしとくと消し忘れないでしょ。
        SystemScene.OnPressedBackKey = Src.BackKey; // ボタンで閉じてもバックキーは職業詳細へ戻す
    }

    public void StartOpening()
    {
        Debug.Log("ピース説明開く");
        ThisAnime.SetTrigger("open");
        SystemScene.OnPressedBackKey = () =>
        {
            Debug.Log("図鑑でバックキー3");
            StartClosing();

            // Assigns the same target that StartClosing has just set, through a new delegate.
            SystemScene.OnPressedBackKey = delegate ()
            {
                Src.BackKey();
            };
        };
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
