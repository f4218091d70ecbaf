/*
 * Shows a remaining time as HH:MM:SS with six digit images, each set to the SpriteList sprite
 * whose index equals the digit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeDigit : MonoBehaviour
{
    public Image H10;
    public Image H1;
    public Image M10;
    public Image M1;
    public Image S10;
    public Image S1;

    public List<Sprite> SpriteList = new List<Sprite>();

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// TimeSpan.Hours is 0–23 and whole days are not included. E.g. 3725 seconds gives 1 h 2 m 5 s,
    /// shown as 01:02:05.
    /// </summary>
    public void SetNokorijikan(double seconds)
    {
        TimeSpan ts = TimeSpan.FromSeconds(seconds);

        setHour(ts.Hours);
        setMinute(ts.Minutes);
        setSecond(ts.Seconds);
    }

    private void setNumber(Image img, int num)
    {
        // Values above 9 are ignored and leave the previous sprite, so SpriteList must hold the
        // digits 0–9 in order.
        if (num > 9) return;

        img.sprite = this.SpriteList[num];
    }

    private void setHour(int h)
    {
        int n10 = h / 10;
        int n1 = h % 10;

        setNumber(this.H10, n10);
        setNumber(this.H1, n1);
    }

    private void setMinute(int m)
    {
        int n10 = m / 10;
        int n1 = m % 10;

        setNumber(this.M10, n10);
        setNumber(this.M1, n1);
    }

    private void setSecond(int s)
    {
        int n10 = s / 10;
        int n1 = s % 10;

        setNumber(this.S10, n10);
        setNumber(this.S1, n1);
    }
}
