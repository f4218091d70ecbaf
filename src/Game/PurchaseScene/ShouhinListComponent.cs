/*
 * Builds the purchase list from a list of entry objects and turns taps and timer expiries in its
 * cells into item-id events. ShouhinListComponent clears its scroll content and, for each entry,
 * instantiates the prefab the entry picks. The entry then fills the cell's IShouhinCell and is
 * offered both callback kinds, and each subclass keeps only the kinds it supports. Every Image of
 * the built cells is collected so input can be switched off for the whole list at once. Entries
 * can also add themselves to an id-keyed dictionary; headers stay out, and two-product rows add
 * one entry per product.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.MainScene;

namespace Game.PurchaseScene
{
	public class ShouhinListComponent : MonoBehaviour
	{
		public GameObject PrefabGroupWaku;
		public GameObject PrefabItem1;
		public GameObject PrefabItem2;
		public Transform ScrollViewContentsRoot;
		/// <summary>
		/// The defaults are no-op lambdas, so the handlers below invoke these without a null check
		/// while no listener is assigned.
		/// </summary>
		public System.Action<string> OnShouhinCellClicked = (string e) => {};
		public System.Action<string> OnLimitedItemExpired = (string e) => {};
		List<Image> buttonList = new List<Image> ();
		/// <summary>
		/// Registered as the click callback of every cell that accepts one; it plays the tap sound
		/// before forwarding the id.
		/// </summary>
		void procOnItemClicked(string id)
		{
			SystemScene.Aamc.PlaySE((int)AudioMasterClass.SeId.Tap);
			Debug.Log(string.Format("{0}がクリックされました", id));
			OnShouhinCellClicked(id);
		}

		/// <summary>
		/// Only WakuTimeEntry registers this, so the ids it receives come from timed header rows.
		/// </summary>
		void procOnItemExpired(string id)
		{
			Debug.Log("時間切れです");
			OnLimitedItemExpired(id);
		}

		public void ApplyDocuments(List<ShouhinListEntry> doc)
		{
			// Old cells are removed first, so a repeated call replaces the list instead of
			// appending to it; buttonList is cleared for the same reason.
			MokuhyouSceneRoot.CleanUpList(ScrollViewContentsRoot);
			buttonList.Clear ();
			foreach (ShouhinListEntry entry in doc) {
				// Passing false for worldPositionStays keeps the prefab's local layout under the
				// content root.
				GameObject newEntry = Instantiate<GameObject> (entry.GetTargetPrefab(this), ScrollViewContentsRoot, false);
				IShouhinCell target = newEntry.GetComponent<IShouhinCell> ();
				entry.SetupContents (target);
				// Both callback kinds are offered to every entry, and the subclass decides which
				// to keep; for example, Item1Entry ignores OnTimeExpired.
				entry.RegisterButtonCallback(target, ShouhinListEntry.CallbackType.OnButtonClicked, procOnItemClicked);
				entry.RegisterButtonCallback(target, ShouhinListEntry.CallbackType.OnTimeExpired, procOnItemExpired);

				var allbtn = newEntry.GetComponentsInChildren<Image> ();
				for (int i = 0; i < allbtn.Length; i++) {
					buttonList.Add (allbtn [i]);
				}
			}
		}

		/// <summary>
		/// With raycastTarget false the images are skipped by UI raycasts, so taps stop reaching
		/// the cells while they look unchanged.
		/// </summary>
		public void SetButtonsEnable(bool b)
		{
			for (int i = 0; i < buttonList.Count; i++) {
				buttonList [i].raycastTarget = b;
			}
		}
	}

	public abstract class ShouhinListEntry
	{
		public enum CallbackType
		{
			OnButtonClicked,
			OnTimeExpired
		}

		public string ItemId;
		public string TitleText;
		public string DescriptionText;
		public string PriceText;

		public abstract GameObject GetTargetPrefab (ShouhinListComponent master);

		public abstract void SetupContents (IShouhinCell target);

		public abstract void RegisterButtonCallback (IShouhinCell target, CallbackType ctype, System.Action<string> cb);

		/// <summary>
		/// Skips a null dictionary or an empty ItemId; a later entry with the same id overwrites
		/// the earlier one.
		/// </summary>
		public virtual void AddToDictionary (IDictionary<string, ShouhinListEntry> dic)
		{
			if (dic == null) {
				return;
			}
			if (string.IsNullOrEmpty (ItemId)) {
				return;
			}

			dic [ItemId] = this;
		}
	}

	/// <summary>
	/// Group header row: it shows the title only, clears the description, registers no callbacks
	/// and adds no dictionary entry.
	/// </summary>
	public class WakuEntry : ShouhinListEntry
	{
		public override GameObject GetTargetPrefab (ShouhinListComponent master)
		{
			return master.PrefabGroupWaku;
		}

		public override void SetupContents (IShouhinCell target)
		{
			target.SetTitle(TitleText);
			target.SetDescription(string.Empty);
		}

		public override void RegisterButtonCallback (IShouhinCell target, CallbackType ctype, Action<string> cb)
		{
			;
		}

		public override void AddToDictionary (IDictionary<string, ShouhinListEntry> dic)
		{
			;
		}
	}

	/// <summary>
	/// Timed header row: it hands NextTime to the cell as its time limit and registers only the
	/// expiry callback, in slot 0, and it stays out of the dictionary.
	/// </summary>
	public class WakuTimeEntry : ShouhinListEntry
	{
		public long NextTime;

		public override GameObject GetTargetPrefab (ShouhinListComponent master)
		{
			return master.PrefabGroupWaku;
		}

		public override void SetupContents (IShouhinCell target)
		{
			target.SetTitle(TitleText);
			target.SetDescription(DescriptionText);
			target.SetExtraLong(ShouhinExtraData.TimeLimitTick, NextTime);
		}

		public override void RegisterButtonCallback (IShouhinCell target, CallbackType ctype, Action<string> cb)
		{
			if (ctype != CallbackType.OnTimeExpired) {
				return;
			}

			target.RegisterCallback(ItemId, 0, cb);
		}

		public override void AddToDictionary (IDictionary<string, ShouhinListEntry> dic)
		{
			;
		}
	}

	public class Item1Entry : ShouhinListEntry
	{
		public override GameObject GetTargetPrefab (ShouhinListComponent master)
		{
			return master.PrefabItem1;
		}

		public override void SetupContents (IShouhinCell target)
		{
			target.SetTitle(TitleText);
			target.SetPrice(PriceText);
			target.SetDescription(DescriptionText);
		}

		public override void RegisterButtonCallback (IShouhinCell target, CallbackType ctype, Action<string> cb)
		{
			if (ctype != CallbackType.OnButtonClicked) {
				return;
			}

			target.RegisterCallback(ItemId, 0, cb);
		}
	}

	public class Item2Entry : ShouhinListEntry
	{
		public string Title2Text;
		public string Price2Text;
		public string ItemId2;
		public override GameObject GetTargetPrefab (ShouhinListComponent master)
		{
			return master.PrefabItem2;
		}

		public override void SetupContents (IShouhinCell target)
		{
			target.SetTitle(TitleText);
			target.SetTitle(Title2Text, 1);
			target.SetPrice(PriceText);
			target.SetPrice(Price2Text, 1);
			// Tells the cell how many products to show: 1 when ItemId2 is empty, otherwise 2.
			target.SetExtraLong(ShouhinExtraData.EntryCount, string.IsNullOrEmpty(ItemId2) ? 1 : 2);
		}

		public override void RegisterButtonCallback (IShouhinCell target, CallbackType ctype, Action<string> cb)
		{
			if (ctype != CallbackType.OnButtonClicked) {
				return;
			}

			target.RegisterCallback (ItemId, 0, cb);
			target.RegisterCallback (ItemId2, 1, cb);
		}

		/// <summary>
		/// Stores this row under ItemId without the base checks. When ItemId2 is set, it also
		/// stores a new Item1Entry under ItemId2 that holds the second title and price and an empty
		/// description, so a lookup by either id yields that product's own title and price.
		/// </summary>
		public override void AddToDictionary(IDictionary<string, ShouhinListEntry> dic) 
		{
			dic [ItemId] = this;
			if (string.IsNullOrEmpty (ItemId2)) {
				return;
			}

			Item1Entry e = new Item1Entry();
			e.DescriptionText = string.Empty;
			e.ItemId = ItemId2;
			e.PriceText = Price2Text;
			e.TitleText = Title2Text;

			dic [ItemId2] = e;
		}
	}
}
