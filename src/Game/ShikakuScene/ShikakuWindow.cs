/*
 * Builds a vertical list from two document lists: one label row per entry, a single divider, then
 * one toggle row per ability, all parented under Target's transform. ApplyDocuments wipes the
 * previous rows and rebuilds everything. It caches the label rows by index, so
 * UpdateDocumentsSeisanPart can later rewrite their texts without a rebuild. Toggle rows report
 * switches through OnShikakuStateSwitched and info taps through OnShikakuInfoTapped, and
 * GetCurrentOnOffStates reads their switches back in ability order. UpdateDocumentsSeisanPart does
 * nothing until ApplyDocuments has run once.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.ShikakuScene
{
    public class ShikakuWindow : MonoBehaviour
    {
        public ShikakuWindowLabel LabelBasePrefab;
        public ShikakuShojiKoumoku ShojiKoumokuPrefab;
        public VerticalLayoutGroup Target;
        public Sprite LabelSprite1;
        public Sprite LabelSprite2;
        public GameObject HasenObject;

        /// <summary>
        /// Toggle rows in the order of the abilities list given to ApplyDocuments;
        /// GetCurrentOnOffStates and SetCurrentKoumokusRaycastTarget walk it in that order.
        /// </summary>
        public List<ShikakuShojiKoumoku> currentKoumokus;
        /// <summary>
        /// Label rows keyed by their entry index, from 0 to entry count minus one, and rebuilt on
        /// each ApplyDocuments.
        /// </summary>
        public Dictionary<int, ShikakuWindowLabel> cacheSeisanKoumoku;
        /// <summary>
        /// Hash of the animator state tag that marks a switch as on, compared in
        /// GetCurrentOnOffStates.
        /// </summary>
        int valueOnTagHash = Animator.StringToHash ("valueOn");

        public System.Action<UserData.ShikakuId, bool> OnShikakuStateSwitched = (UserData.ShikakuId id, bool state) => {
            // empty
        };

        public System.Action<UserData.ShikakuId> OnShikakuInfoTapped = (UserData.ShikakuId id) => {
            // empty
        };

        public void RemoveAllContents()
        {
            // 子要素の一括削除
            var childCount = Target.transform.childCount;
            // Children are gathered before detaching because DetachChildren drops childCount to
            // zero. Detaching takes them out of the layout at once, since Destroy only removes
            // objects at the end of the frame.
            var removeTargets = new List<GameObject> ();
            for (var i = 0; i < childCount; i++) {
                var child = Target.transform.GetChild (i);
                removeTargets.Add (child.gameObject);
            }
            Target.transform.DetachChildren ();
            removeTargets.ForEach (Destroy);
            currentKoumokus.Clear ();
        }

        GameObject CreateLabel(int index)
        {
            var newLabelBase = Instantiate (LabelBasePrefab);
            // Even indices get LabelSprite1 and odd ones get LabelSprite2, so rows alternate: 0
            // and 2 use sprite 1, while 1 and 3 use sprite 2.
            newLabelBase.BaseLabel.sprite = (index % 2 == 0) ? LabelSprite1 : LabelSprite2;
            return newLabelBase.gameObject;
        }

        public void OnShikakuStateChanged(UserData.ShikakuId id, bool state)
        {
            OnShikakuStateSwitched?.Invoke (id, state);
        }

        public void ApplyDocuments(List<ShikakuSceneDocument.ShikakuEntry> sourceShikakuEntries, List<ShikakuSceneDocument.Ability> sourceAbilities)
        {
            RemoveAllContents ();

            // ラベルを詰め込む
            cacheSeisanKoumoku = new Dictionary<int, ShikakuWindowLabel>();
            var vscrollRoot = Target.transform;
            for (var i = 0; i < sourceShikakuEntries.Count; i++) {
                var entry = sourceShikakuEntries [i];
                var newLabel = CreateLabel (i);
                newLabel.transform.SetParent (vscrollRoot, false);
                var comp = newLabel.GetComponent<ShikakuWindowLabel> ();
                comp.LeftText.text = entry.LeftText;
                comp.RightText.text = entry.RightText;
                // The cache key is the entry's position, which is the same index
                // UpdateDocumentsSeisanPart looks up.
                cacheSeisanKoumoku [i] = comp;
            }

            // 区切り線を詰め込む
            var newHasenObject = Instantiate (HasenObject);
            // Like the other rows it keeps its local layout values, so a scaled canvas does not
            // change its size in the list.
            newHasenObject.transform.SetParent (vscrollRoot, false);

            // コモンを詰め込む
            currentKoumokus = new List<ShikakuShojiKoumoku>();
            for (var i = 0; i < sourceAbilities.Count; i++) {
                var shikakuKoumoku = sourceAbilities [i];
                // Parenting at instantiation with world-space positioning off keeps the prefab's
                // local layout values, the same as the label rows.
                var newShojiKoumoku = Instantiate (ShojiKoumokuPrefab, vscrollRoot, false);
                var comp = newShojiKoumoku.GetComponent<ShikakuShojiKoumoku> ();
                comp.Description.text = shikakuKoumoku.Text;
                comp.SetOnOffState (shikakuKoumoku.OnOffState);
                comp.SetStars (shikakuKoumoku.Stars);
                comp.Id = shikakuKoumoku.ShikakuId;
                // Row switches go through OnShikakuStateChanged, which reads
                // OnShikakuStateSwitched at call time, so a handler assigned later still reaches
                // existing rows.
                comp.OnStateChanged = OnShikakuStateChanged;
                comp.OnCellInfoTapped = (PointerEventData data, UserData.ShikakuId id) => {
                    // Marks the pointer event as used before the window's info handler runs.
                    data.Use();
                    OnShikakuInfoTapped?.Invoke(id);
                };
                currentKoumokus.Add (comp);
            }
        }

        public void UpdateDocumentsSeisanPart(List<ShikakuSceneDocument.ShikakuEntry> sourceShikakuEntries)
        {
            // Null until ApplyDocuments first runs, so calls made earlier change nothing.
            if(cacheSeisanKoumoku == null) {
                return;
            }
            for (var i = 0; i < sourceShikakuEntries.Count; i++) {
                // Entries beyond the rows built last time are skipped: with 3 cached labels, a
                // 5-entry list updates indices 0 to 2 only.
                if(!cacheSeisanKoumoku.ContainsKey(i)) {
                    continue;
                }
                var entry = sourceShikakuEntries [i];
                var comp = cacheSeisanKoumoku [i];
                comp.LeftText.text = entry.LeftText;
                comp.RightText.text = entry.RightText;
            }
        }

        public bool[] GetCurrentOnOffStates()
        {
            // A row counts as on when the current state of animator layer 0 carries the "valueOn"
            // tag; the array holds one bool per toggle row, in ability order.
            return currentKoumokus.Select (e => e.OnOffSwitch.GetCurrentAnimatorStateInfo (0).tagHash == valueOnTagHash).ToArray ();
        }

        public void SetCurrentKoumokusRaycastTarget(bool b)
        {
            // Setting false stops each row's background from catching pointer hits.
            for (int i = 0; i < currentKoumokus.Count; ++i) {
                currentKoumokus [i].BG.raycastTarget = b;
            }
        }
    }
}
