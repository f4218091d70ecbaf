/*
 * Builds the goal list: each MokuhyouCellEntry becomes an instance of ListCellPrefab under
 * ListViewContent. A cell's reward button click comes back through ProcOnKakutokuButtonClicked to
 * OnKakutokuButtonClicked with the entry's id. StartOpen and StartClose trigger the window
 * animation and run their callback when the animator enters WaitClosing or
 * InitializeAndWaitOpening. InitializeListContent replaces the whole list.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Game.ZukanScene;
using UnityEngine;
using UnityAnimations.Zukan;
using BigInteger = System.Numerics.BigInteger;
using Debug = UnityEngine.Debug;

namespace Game.MainScene
{
	public class MokuhyouSceneRoot : MonoBehaviour
	{
		public GameObject ListCellPrefab;

		public Transform ListViewContent;

		public Animator ThisAnine;

		public Action<int> OnKakutokuButtonClicked = delegate{};

		public void StartOpen(Action openedCallback)
		{
			CellStateCallback cb = ThisAnine.GetBehaviour<CellStateCallback>();
			cb.ignoreForFirst = false;
			// Registered before the trigger so that entering WaitClosing after the open animation
			// is caught.
			cb.RegisterOnStateEnterCallback((a, b, c) =>
			{
				openedCallback?.Invoke();
				Debug.Log("ウィンドウが開ききった");
			}, "WaitClosing");

			ThisAnine.SetTrigger("open");
		}

		public void StartClose(Action closedCallback)
		{
			CellStateCallback cb = ThisAnine.GetBehaviour<CellStateCallback>();
			cb.ignoreForFirst = false;
			cb.RegisterOnStateEnterCallback((a, b, c) =>
			{
				closedCallback?.Invoke();
				Debug.Log("ウィンドウが閉じきった");
			}, "InitializeAndWaitOpening");

			ThisAnine.SetTrigger("close");
		}

		public void InitializeListContent(List<MokuhyouCellEntry> doc)
		{
			this.CleanupListView();
			this.ApplyEntries(doc);
		}

		public void ProcOnKakutokuButtonClicked(int id)
		{
			OnKakutokuButtonClicked(id);
			Debug.Log($"{id} がタップされました");
		}

		public void CleanupListView()
		{
			CleanUpList(this.ListViewContent);
		}

		public void ApplyEntries(List<MokuhyouCellEntry> entries)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				var ent = entries[i];

				// SetParent with false keeps the prefab's local position, rotation and scale under
				// the content. The two texts are set after InitializeEntry, which does not touch
				// them.
				var newLine = GameObject.Instantiate(this.ListCellPrefab);
				newLine.transform.SetParent(this.ListViewContent, false);

				var comp = newLine.GetComponent<MokuhyouTasseiCellComponent>();
				comp.InitializeEntry(ent);
				comp.Houshuu.text = ent.HousyuuString;

				comp.Description.text = ent.MokuhyouDescription;

				comp.OnKakutokuButtonClicked = this.ProcOnKakutokuButtonClicked;
			}
		}

		public static void CleanUpList(Transform Target)
		{
			if (Target == null)
			{
				return;
			}

			// Children are collected first because DetachChildren empties the transform. Detaching
			// leaves the content empty at once, while Unity's Destroy removes the objects only at
			// the end of the frame, so new cells can be added right away.
			int childCount = Target.transform.childCount;
			List<GameObject> cached = new List<GameObject>();

			for (int i = 0; i < childCount; ++i)
			{
				Transform childAt = Target.transform.GetChild(i);
				cached.Add(childAt.gameObject);
			}

			Target.transform.DetachChildren();
			cached.ForEach(UnityEngine.Object.Destroy);
		}

		/// <summary>
		/// Fills the list with three sample entries. 9998 of 9999 and 999999999 of 1000000000 stay
		/// incomplete, while 555 of 555 shows as complete.
		/// </summary>
		public void SetupDummy()
		{
			List<MokuhyouCellEntry> ent = new List<MokuhyouCellEntry>
			{
				new MokuhyouCellEntry
				{
					EntryId = 1, HousyuuString = "1 NP", MokuhyouNum = new BigInteger(9998), MokuhyouDen = new BigInteger(9999),
					MokuhyouDescription = "頑張れ頑張れ"
				},
				new MokuhyouCellEntry
				{
					EntryId = 2, HousyuuString = "999 NP", MokuhyouNum = new BigInteger(555), MokuhyouDen = new BigInteger(555),
					MokuhyouDescription = "アプリを1日に99999回起動"
				},
				new MokuhyouCellEntry
				{
					EntryId = 3, HousyuuString = "1,000,000,000 NP", MokuhyouNum = new BigInteger(999999999),
					MokuhyouDen = new BigInteger(1000000000), MokuhyouDescription = "一旦仮置最大桁数" + "\r\n" + "旧版も保存してはある…"
				}
			};

			this.InitializeListContent(ent);
		}

		// Use this for initialization
		private void Start()
		{
		}

		// Update is called once per frame
		private void Update()
		{
		}
	}

	/// <summary>
	/// MokuhyouNum is the progress and MokuhyouDen the target; a cell treats the goal as complete
	/// when the first is at least the second.
	/// </summary>
	public class MokuhyouCellEntry
	{
		public int EntryId;
		public BigInteger MokuhyouNum;
		public BigInteger MokuhyouDen;
		public string HousyuuString;
		public string MokuhyouDescription;
	}
}
