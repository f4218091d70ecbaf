/*
 * Records GameObjects that are active in themselves, so that SetActive can later switch exactly
 * that set off or on together.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZukanActiveCrawler
{
    /// <summary>
    /// Entries build up across scans until Clear, and scanning the same object twice records it
    /// twice.
    /// </summary>
    private List<GameObject> activeList;

    public ZukanActiveCrawler()
    {
        activeList = new List<GameObject>();
    }

    /// <summary>
    /// Descends only through active objects, so nothing under an inactive object is recorded.
    /// </summary>
    public void Scan(GameObject go)
    {
        if (go.activeSelf)
        {
            activeList.Add(go);

            for (int i = 0; i < go.transform.childCount; i++)
            {
                Scan(go.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Visits the whole hierarchy and records active objects even beneath inactive parents.
    /// </summary>
    public void ScanFull(GameObject go)
    {
        if (go.activeSelf)
        {
            activeList.Add(go);
        }

        for (int i = 0; i < go.transform.childCount; i++)
        {
            ScanFull(go.transform.GetChild(i).gameObject);
        }
    }

    public void Clear()
    {
        activeList.Clear();
    }

    public void SetActive(bool b)
    {
        foreach (var go in activeList)
        {
            go.SetActive(b);
        }
    }
}
