/*
 * Holds the icon, title and text that ShousaiListComponent fills per row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.PurchaseScene.Shousai
{
	public class ShousaiListItemComponent : MonoBehaviour
	{
		public Image EntryIcon;
		public Text EntryTitle;
		public Text EntryText;
	}
}
