/*
 * Fills a two-slot product cell where slot 0 writes to the left entry and any other slot writes to
 * the right one. Null or empty text leaves the existing label unchanged. The entry-count extra
 * controls whether the right slot is visible, and each slot forwards its click with its own
 * product id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using AOT;

namespace Game.PurchaseScene.Shouhin
{
	public class Item2Component : MonoBehaviour, IShouhinCell
	{
		public ItemEntryComponent LeftItem = null;
		public ItemEntryComponent RightItem = null;

		private ItemEntryComponent TargetComponent(Int32 no)
		{
			// Any nonzero slot, for example 1 or 5, selects the right entry.
			return (0 == no) ? LeftItem : RightItem;
		}

		public void SetTitle(String title, Int32 no)
		{
			if (string.IsNullOrEmpty(title)) return;
			TargetComponent(no).Title.text = title;
		}

		public void SetDescription(String description, Int32 no)
		{
			if (string.IsNullOrEmpty(description)) return;
			TargetComponent(no).Descrption.text = description;
		}

		public void SetPrice(String price, Int32 no)
		{
			if (string.IsNullOrEmpty(price)) return;
			TargetComponent(no).Price.text = price;
		}

		public void SetExtraLong(ShouhinExtraData category, Int64 val, Int32 no)
		{
			if (ShouhinExtraData.EntryCount != category) return;
			LeftItem.gameObject.SetActive(true);
			// A count of 1 hides the right slot, while 2 or any other value shows it.
			RightItem.gameObject.SetActive(1 != val);
		}

		public void RegisterCallback(String id, Int32 no, Action<String> callback)
		{
			// Replaces any earlier handler for that slot instead of chaining to it.
			TargetComponent(no).OnButtonClicked = () =>
				{
					callback(id);
				};
		}
	}
}
