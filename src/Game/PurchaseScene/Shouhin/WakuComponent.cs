/*
 * Shows a shop list section header. The title and description are set through IShouhinCell, and
 * price calls do nothing. A TimeLimitTick value starts a countdown in Update, which invokes the
 * registered callback once when time runs out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.PurchaseScene.Shouhin
{
	/// <summary>
	/// 商品一覧のグループ見出し（枠）。タイトルと説明、期限のある枠（本日限定）は残り時間を出し、
	/// 期限が来たら登録されたコールバックを一度呼ぶ。値段・ボタンは持たない。
	/// </summary>
	public class WakuComponent : MonoBehaviour, IShouhinCell
	{
		public Text Title = null;
		public Text Descrption = null;
		public Text Nokorijikan = null;

		long limitTick;
		Action onExpired;

		public void SetTitle(String title, Int32 no)
		{
			Title.text = title;
		}

		public void SetDescription(String description, Int32 no)
		{
			Descrption.text = description;
		}

		public void SetPrice(String price, Int32 no)
		{
		}

		public void SetExtraLong(ShouhinExtraData category, Int64 val, Int32 no)
		{
			if (ShouhinExtraData.TimeLimitTick != category) return;
			limitTick = val;
		}

		public void RegisterCallback(String id, Int32 no, Action<String> callback)
		{
			onExpired = () =>
				{
					callback(id);
				};
		}

		void Update()
		{
			// Zero means no limit. It is reset after expiry, so the callback fires only once.
			if (limitTick == 0) return;
			TimeSpan rest = new TimeSpan(limitTick - DateTime.Now.Ticks);
			if (rest.Ticks > 0)
			{
				// Hours are not wrapped at 24: 90061 seconds left shows "25:01:01".
				Nokorijikan.text = string.Format("{0:00}:{1:00}:{2:00}", (int)rest.TotalHours, rest.Minutes, rest.Seconds);
				return;
			}
			limitTick = 0;
			onExpired?.Invoke();
		}
	}
}
