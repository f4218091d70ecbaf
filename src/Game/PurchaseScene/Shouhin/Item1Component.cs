/*
 * Fills a single-entry product cell by writing title, description and price into one
 * ItemEntryComponent and forwarding its click to a callback with the product id; the slot number
 * passed in is ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using AOT;

namespace Game.PurchaseScene.Shouhin
{
	public class Item1Component : MonoBehaviour, IShouhinCell
	{
		public ItemEntryComponent Content = null;

		public void SetTitle(String title, Int32 no)
		{
			Content.Title.text = title;
		}

		public void SetDescription(String description, Int32 no)
		{
			Content.Descrption.text = description;
		}

		public void SetPrice(String price, Int32 no)
		{
			Content.Price.text = price;
		}

		public void SetExtraLong(ShouhinExtraData category, Int64 val, Int32 no)
		{

		}

		public void RegisterCallback(String id, Int32 no, Action<String> callback)
		{
			// Assigning rather than adding means each call replaces the previous handler, so only
			// the most recently registered id is reported on click.
			Content.OnButtonClicked = () =>
				{
					callback(id);
				};
		}
	}
}
