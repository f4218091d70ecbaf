using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.PurchaseScene.Shouhin
{
	/// <summary>
	/// 商品一覧のグループ見出し（枠）。タイトルと説明だけを出し、値段・ボタン・残り時間は持たない。
	/// </summary>
	public class WakuComponent : MonoBehaviour, IShouhinCell
	{
		public Text Title = null;
		public Text Descrption = null;

		public void SetTitle(String title, Int32 no)
		{
			Title.text = title;
		}

		public void SetDescription(String title, Int32 no)
		{
			Descrption.text = title;
		}

		public void SetPrice(String title, Int32 no)
		{
		}

		public void SetExtraLong(ShouhinExtraData category, Int64 val, Int32 no)
		{
		}

		public void RegisterCallback(String id, Int32 no, Action<String> callback)
		{
		}
	}
}
