/*
 * Drives the record panel: its animator opens and closes it, and SetupList rebuilds the scroll
 * list with one row per entry. Each rebuild first clears the old rows, and rows alternate between
 * two background sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Game.ZukanScene
{
    public class RirekishoRootComponent : MonoBehaviour
    {
        // ---- Editor Ref ----
        public Animator ThisAnimation;
        public Sprite EntryBGGu;
        public Sprite EntryBGKi;
        public GameObject RirekishoKoumokuEntryPrefab;
        public Transform ScrollListViewContentRoot;

        // ---- Action ----

        public void StartOpening()
        {
            ThisAnimation.SetTrigger ("open");
        }

        public void StartClosing()
        {
            // Guarded, so closing when the animator is missing or destroyed does nothing instead
            // of throwing.
            if (ThisAnimation != null) {
                ThisAnimation.SetTrigger ("close");
            }
        }

        public void CleanupList()
        {
            var nextDeleteTargets = new List<GameObject> ();
            for (int i = 0; i < ScrollListViewContentRoot.childCount; ++i) {
                nextDeleteTargets.Add (ScrollListViewContentRoot.GetChild (i).gameObject);
            }
            // Rows are detached first so they leave the layout now; Destroy only takes effect at
            // the end of the frame.
            ScrollListViewContentRoot.DetachChildren ();
            nextDeleteTargets.ForEach (Destroy);
            nextDeleteTargets.Clear ();
        }

        public void SetupList(RirekishoEntry[] entries)
        {
            CleanupList ();
            // Null input leaves the list empty.
            if (entries == null) {
                return;
            }
            int i = 0;
            foreach (var ep in entries) {
                // Row 0 gets EntryBGGu, row 1 gets EntryBGKi, and row 2 gets EntryBGGu again.
                var sprite = (i % 2 == 0) ? EntryBGGu : EntryBGKi;
                var newEntry = Instantiate (RirekishoKoumokuEntryPrefab);
                var comp = newEntry.GetComponent<RirekishoKoumokuEntryComponent> ();
                comp.EntryName.text = ep.RirekiKoumokuName;
                comp.EntryValue.text = ep.RirekiKoumokuValue;
                comp.EntryBackground.sprite = sprite;
                // Keeps the prefab's local layout values under the content root.
                comp.transform.SetParent (ScrollListViewContentRoot, false);
                ++i;
            }
        }

        // Use this for initialization
        void Start ()
        {
        }

        // Update is called once per frame
        void Update ()
        {
        }
    }
}
