/*
 * Holds one product's text labels and turns a pointer click on it into the assigned action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using AOT;

namespace Game.PurchaseScene.Shouhin
{
	public class ItemEntryComponent : MonoBehaviour, IPointerClickHandler
	{
		public Text Title = null;
		public Text Descrption = null;
		public Text Price = null;

		public void OnPointerClick(PointerEventData eventData)
		{
			OnButtonClicked();
		}

		/// <summary>
		/// Starts as an empty action, so a click before any registration does nothing.
		/// </summary>
		public Action OnButtonClicked = () =>
			{
			};
	}
}
