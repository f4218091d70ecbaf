/*
 * Toggles indexed black overlay objects and sets the plane distance of indexed canvases from a
 * fixed set of depths.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShitajiBlackManager : MonoBehaviour
{

    public List<GameObject> Black = new List<GameObject>(); //黒
    public List<Canvas> CanvasObj = new List<Canvas>();
    public enum CanvasZ
    {
        Tenshoku = 350,
        Pause = 500,
        Setting = 400,
    }

    void Start()
    {
    }


    public void SetBlackVisible(bool b, int id = 0)
    {
        Black[id].SetActive(b);
    }

    /// <summary>
    /// The enum value becomes the distance, so Pause gives 500.
    /// </summary>
    public void SetBlackZ(CanvasZ z, int id = 0)
    {
        CanvasObj[id].planeDistance = (int)z;
    }
}
