/*
 * Runs the paid shop screen. InitializeScene wires the list and detail callbacks, then
 * applyShouhinList builds a flat list of rows, each section header followed by its items, records
 * each row by item id in entryDic, and hands the rows to ShouhinList. Tapping a row puts its id on
 * KounyuuIAPButton and opens ShousaiList. A purchase marks the cached entry as bought, closes the
 * detail and rebuilds the list. StartOpen and StartClose register a callback on the animator's
 * CellStateCallback and only then fire the trigger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityAnimations.Zukan;

namespace Game.PurchaseScene
{
	/// <summary>
	/// 課金ショップ画面のルート。
	/// 商品一覧（ShouhinListComponent）をおすすめ・本日限定・常設の枠で作り、
	/// タップされた商品の詳細（ShousaiListComponent）を開く。購入ボタンは詳細の IAPButton。
	/// </summary>
	public class PurchaseSceneRoot : MonoBehaviour
	{
		#region Public Field

		// PurchaseScene が使う/入れるもの
		public Canvas Cv;
		public RectTransform ForScrollViewSize;
		public Transform PositionForUpDownBar;
		public KakinItemSettingList KISettingList;

		public Animator ThisAnime;
		public ShouhinListComponent ShouhinList;
		public ShousaiListComponent ShousaiList;
		/// <summary>
		/// 詳細の購入ボタン（開いた商品のIDを入れてから詳細に渡す）
		/// </summary>
		public IAPButton KounyuuIAPButton;

		// 枠の見出し（言語ごとのプレハブで設定）
		public string WakuTitleConsume;
		public string WakuTitleDaily;
		public string WakuDescriptionDaily;
		public string WakuTitleJousetsu;

		#endregion

		private KakinItemSettingCache cache;
		private Dictionary<string, ShouhinListEntry> entryDic = new Dictionary<string, ShouhinListEntry>();
		private bool closing = false;

		/// <summary>
		/// Must run before any tap or rebuild, because applyShouhinList reads cache. An expired
		/// limited item ignores its id and rebuilds the whole list.
		/// </summary>
		public void InitializeScene(KakinItemSettingCache source)
		{
			this.cache = source;
			this.ShousaiList.PurchaseScnRoot = this;
			this.ShousaiList.OnYameruButtonClicked = this.closeShousai;
			this.ShouhinList.OnShouhinCellClicked = this.openShousai;
			this.ShouhinList.OnLimitedItemExpired = id => this.applyShouhinList();
			this.applyShouhinList();
		}

		/// <summary>
		/// 商品一覧を作り直す。買えない（購入済みの）本日限定・常設の商品は出さない
		/// </summary>
		private void applyShouhinList()
		{
			// Rows are shown in the order they are added, so each header must go in before its
			// items.
			var doc = new List<ShouhinListEntry>();

			// おすすめ（消耗品2つを1行に）
			if (this.cache.HasConsumableEntries)
			{
				doc.Add(new WakuEntry() { TitleText = this.WakuTitleConsume });
				// Entry 0 is read without a null check, so HasConsumableEntries must mean it
				// exists. Entry 1 may be null, which leaves the second half of the row with null
				// id, title and price.
				var e1 = this.cache.GetConsumableEntry(0);
				var e2 = this.cache.GetConsumableEntry(1);
				doc.Add(new Item2Entry()
				{
					ItemId = e1.MasterEntry.Id, TitleText = e1.MasterEntry.Name, PriceText = priceOf(e1),
					ItemId2 = e2?.MasterEntry.Id, Title2Text = e2?.MasterEntry.Name, Price2Text = (e2 == null) ? null : priceOf(e2)
				});
			}

			// 本日限定（曜日ごと、日付が変わるまで）
			var dow = (int)DateTime.Now.DayOfWeek;
			// DayOfWeek runs from Sunday = 0 to Saturday = 6, and that value indexes DailyEntries.
			if (this.cache.HasDailyEntry(dow))
			{
				// NextTime is the tick count of the next local midnight; at 15:00 that is 9 hours
				// ahead.
				doc.Add(new WakuTimeEntry() { TitleText = this.WakuTitleDaily, DescriptionText = this.WakuDescriptionDaily, NextTime = DateTime.Today.AddDays(1).Ticks });
				this.cache.DailyEntries[dow].ForEach(e => addItem1(doc, e));
			}

			// 常設
			if (this.cache.HasJousetsuEntry)
			{
				doc.Add(new WakuEntry() { TitleText = this.WakuTitleJousetsu });
				this.cache.JousetsuEntries.ForEach(e => addItem1(doc, e));
			}

			// Cleared and refilled on every rebuild, so openShousai only finds ids from the latest
			// list; any other id throws KeyNotFoundException.
			this.entryDic.Clear();
			doc.ForEach(e => e.AddToDictionary(this.entryDic));
			this.ShouhinList.ApplyDocuments(doc);
		}

		private static void addItem1(List<ShouhinListEntry> doc, KakinItemUserState e)
		{
			// A non-purchasable entry is left out, so a header can end up with no items under it.
			if (!e.IsPurchasableEntry)
			{
				return;
			}
			doc.Add(new Item1Entry() { ItemId = e.MasterEntry.Id, TitleText = e.MasterEntry.Name, DescriptionText = e.MasterEntry.Description, PriceText = priceOf(e) });
		}

		/// <summary>
		/// ストアの値段。ストアにつながっていないか値段がなければマスターの値段
		/// </summary>
		private static string priceOf(KakinItemUserState e)
		{
			// Example: with PriceString null, the master Price string is shown.
			return e.PriceString ?? e.MasterEntry.Price;
		}

		private void openShousai(string id)
		{
			// The list stays locked while the detail is open; closeShousai or the purchase close
			// callback unlocks it.
			this.ShouhinList.SetButtonsEnable(false);
			// Set before Initialize, so the button handed to the detail already carries the tapped
			// item's id.
			this.KounyuuIAPButton.productId = id;
			this.ShousaiList.Initialize(this.entryDic[id], this.KISettingList.GetData(id), this.KounyuuIAPButton);
			this.ShousaiList.StartOpen(() =>
			{
				Debug.Log("詳細が開きました");
			});
		}

		private void closeShousai()
		{
			SystemScene.Aamc.PlaySE(32);
			this.ShousaiList.StartClose(() =>
			{
				this.ShousaiList.ReleaseResourceCache();
				this.ShouhinList.SetButtonsEnable(true);
			});
		}

		/// <summary>
		/// 購入が完了した商品を適用して詳細を閉じ、一覧を作り直す
		/// </summary>
		public void OnKounyuuButtonClicked(string id)
		{
			Debug.Log(string.Format("{0}を購入しました", id));
			this.ShousaiList.KIManager.OnPurchasedItem();

			// Marks the matching cache entry as bought before the close callback rebuilds the
			// list; an id with no matching entry is skipped.
			var state = this.cache.AllEntries.Find(e => e.MasterEntry.Id == id);
			if (state != null)
			{
				state.Purchased = true;
			}

			this.ShousaiList.StartClose(() =>
			{
				this.ShousaiList.ReleaseResourceCache();
				// Order inside the callback: free the detail's resources, rebuild the list, and
				// only then re-enable its buttons.
				this.applyShouhinList();
				this.ShouhinList.SetButtonsEnable(true);
			});
		}

		/// <summary>
		/// 購入処理中は購入ボタンを押せなくする
		/// </summary>
		public void SetKounyuuButtonEnabled(bool enable)
		{
			this.KounyuuIAPButton.GetComponent<Button>().interactable = enable;
		}

		/// <summary>
		/// 閉じるボタン（戻るボタンも）。閉じきったら画面ごと消す
		/// </summary>
		public void OnTojiruClicked()
		{
			// Repeated close or back taps run this only once; the flag is never cleared, because
			// the object is destroyed at the end.
			if (this.closing)
			{
				return;
			}
			this.closing = true;

			SystemScene.Aamc.PlaySE(32);
			var sysScene = GameObject.Find("SystemScene")?.GetComponent<SystemScene>();
			// If no SystemScene object is found, the common bar is left as it is and only this
			// screen closes.
			if (sysScene != null)
			{
				// バーが下がりきったら開いた側（ポーズメニュー）の閉じる処理で戻す
				sysScene.CommonBar.OutAnime(sysScene.CommonBar.OnTojiru);
			}

			// Looked up before closing; the whole PurchaseScene parent is destroyed when there is
			// one, otherwise only this object.
			var scene = this.GetComponentInParent<global::PurchaseScene>();
			this.StartClose(() =>
			{
				Destroy((scene != null) ? scene.gameObject : this.gameObject);
			});
		}

		public void StartOpen(Action openedCallback)
		{
			// The callback is registered before the trigger fires, so entering WaitClosing, the
			// end of the open animation, is not missed.
			var cb = this.ThisAnime.GetBehaviour<CellStateCallback>();
			cb.ignoreForFirst = false;
			cb.RegisterOnStateEnterCallback((a, b, c) =>
			{
				openedCallback?.Invoke();
			}, "WaitClosing");
			this.ThisAnime.SetTrigger("open");
		}

		public void StartClose(Action closedCallback)
		{
			// Same pattern as StartOpen, but it waits for InitializeAndWaitOpening, the state the
			// close animation ends in.
			var cb = this.ThisAnime.GetBehaviour<CellStateCallback>();
			cb.ignoreForFirst = false;
			cb.RegisterOnStateEnterCallback((a, b, c) =>
			{
				closedCallback?.Invoke();
			}, "InitializeAndWaitOpening");
			this.ThisAnime.SetTrigger("close");
		}

		#region 利用規約・プライバシーポリシー

		public static void OpenKiyakuBrowser()
		{
			Application.OpenURL(getUrl("kiyaku"));
		}

		public static void OpenPPBrowswer()
		{
			Application.OpenURL(getUrl("privacy"));
		}

		/// <summary>
		/// 設定画面のお知らせ・遊び方と同じく言語ごとのアドレス
		/// </summary>
		private static string getUrl(string page)
		{
			// Zh and Cn each get their own path prefix; any other localize id gets the default
			// one.
			switch (AppHelper.GetUserData().GetLocalizeId())
			{
				case UserData.LocalizeId.Zh:
					return "https://apps-portal.example/zhtw/" + page + "/";
				case UserData.LocalizeId.Cn:
					return "https://apps-portal.example/zhcn/" + page + "/";
				default:
					return "https://apps-portal.example/" + page + "/";
			}
		}

		#endregion
	}
}
