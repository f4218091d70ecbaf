/*
 * Drives the product detail window: it shows a product's title and price, builds one row per
 * granted qualification, wires the store purchase button and plays the open and close animations.
 * Initialize stores the entry and calls SetUp, which refills KIManager's current-item state, sets
 * the purchase button's pre-click, success and failure delegates, and hands the rows to
 * ApplyDocument. StartOpen attaches the Yameru and Kounyuu handlers, and StartClose removes the
 * purchase hooks. A shared buttonGuard lets only the first accepted press through until it is
 * reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;
using Game.ZukanScene;
using Game.HanyouScene;
using Game.MainScene;

namespace Game.PurchaseScene
{
	public class ShousaiListComponent : MonoBehaviour
	{
		public GameObject PrefabShousaiListEntry;
		public Text WindowTitle;
		public Text WindowPrice;
		public ZukanBlinkButtonComponent YameruButton;
		public ZukanBlinkButtonComponent KounyuuButton;
		public Transform ListViewContainer;
		public Helper.Unity.ResourcePackedSprites cache;
		public Animator ThisAnime;
		public ScrollRect ThisScrollView;
		public ShouhinListEntry ThisEntry;
		private SystemScene sysScene;
		public KakinItemManager KIManager;
		public PurchaseSceneRoot PurchaseScnRoot;

		public System.Action<string> OnKounyuuButtonClicked = (string e) => {
			
		};
		public System.Action OnYameruButtonClicked = () => {
			
		};
		public System.Action WillYameruButtonClicked = () => {
			
		};
		/// <summary>
		/// Set by the first accepted press and by ForceLockButtonInput; cleared in Initialize and
		/// when the close animation enters InitializeAndWaitOpening.
		/// </summary>
		bool buttonGuard = false;

		IAPButton iapButton;
		public void Initialize(ShouhinListEntry entry, KakinItem setting, IAPButton iapBtn)
		{
			if(sysScene == null){
				sysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
			}

            ThisEntry = entry;
			WindowTitle.text = entry.TitleText;
			WindowPrice.text = entry.PriceText;
			buttonGuard = false;
			iapButton = iapBtn;
            SetUp(setting, iapBtn);
		}

		public void StartOpen(System.Action action)
		{
			// A value of 1 is the top of a vertical ScrollRect, so each opening starts at the
			// first row.
			ThisScrollView.verticalNormalizedPosition = 1f;
			var cb = ThisAnime.GetBehaviour<UnityAnimations.Zukan.CellStateCallback>();
			cb.ignoreForFirst = false;
			// The action runs on entry to the WaitClosing state, which the animator reaches after
			// the open trigger.
			cb.RegisterOnStateEnterCallback((Animator a, AnimatorStateInfo b, int c) => {
				if (action != null) {
					action();
				}
			}, "WaitClosing");
			ThisAnime.SetTrigger("open");
			YameruButton.ForceInitialize ();
			KounyuuButton.ForceInitialize ();
			YameruButton.OnClicked = procYameruClicked;
			YameruButton.WillClicked = procWillYameruClicked;
			KounyuuButton.OnClicked = procKounyuuClicked;
		}

		public void StartClose(System.Action action) 
		{
			iapButton.CleanCompleteHooks(); //Actionの登録解除 
			var cb = ThisAnime.GetBehaviour<UnityAnimations.Zukan.CellStateCallback>();
			cb.ignoreForFirst = false;
			cb.RegisterOnStateEnterCallback((Animator a, AnimatorStateInfo b, int c) => {
				if (action != null) {
					action();
				}
                
				// The guard is released only once closing completes, so presses during the close
				// animation stay blocked.
				buttonGuard = false;
			}, "InitializeAndWaitOpening");
			ThisAnime.SetTrigger("close");
		}

		public void ForceLockButtonInput() 
		{
			buttonGuard = true;
		}

		void procKounyuuClicked()
		{
			if (buttonGuard) {
				return;
			}

			buttonGuard = true;
			// Passes the ItemId of the entry given to Initialize; any further presses are ignored
			// until the guard is cleared.
			OnKounyuuButtonClicked(ThisEntry.ItemId);
		}

		void procYameruClicked()
		{
			if (buttonGuard) {
				return;
			}

			buttonGuard = true;
			OnYameruButtonClicked();
		}

		/// <summary>
		/// Checks the guard but does not set it, so a following OnClicked press is still accepted.
		/// </summary>
		void procWillYameruClicked()
		{
			if (buttonGuard) {
				return;
			}

			if (WillYameruButtonClicked != null) {
				WillYameruButtonClicked();
			}
		}

        public void SetUp(KakinItem setting, IAPButton iapBtn)
        {
			// KIManager's current-item state is reset first so nothing from the previous product
			// remains; the loop below then sums DorayakiNum.
			KIManager.DorayakiNum = 0;
			KIManager.CurrentItemShikakuIdList.Clear();
			KIManager.CurrentItemId = string.Empty;
			List<ShousaiListEntry> shousaiEntry = new List<ShousaiListEntry>();
			UserData user = AppHelper.GetUserData();

			KIManager.CurrentItemId = setting.Id;
			// One specific product id shows a single row built from its own name and description
			// and buys without the confirmation window. It returns before the qualification loop,
			// which leaves CurrentItemShikakuIdList empty and DorayakiNum at 0.
			if(setting.Id.CompareTo("jp.co.talroto.nmkpzl.boost_a002") == 0){

				ShousaiListEntry sleHatuKidou = new ShousaiListEntry();
				sleHatuKidou.IconId = 0;
				sleHatuKidou.Text = setting.Description;
				sleHatuKidou.Title = setting.Name;

				// The buttons are disabled before the store purchase starts and re-enabled by the
				// completed or failed delegate.
				iapBtn.onPreClicked = delegate(IAPButton iapButton)
				{
					setShousaiButtonsState(false);
					iapButton.PurchaseProductCore();
				};

				iapBtn.SetupCompleteHooks(); //ここでOnPurchaseCompleteActionにCallbackを差し込む
				//購入完了処理イベントを設定
				iapBtn.actPurchaseCompleted = delegate(Product product, IAPButton btn) //ここに本来の購入完了を受けての後処理が入る
				{
					Debug.Log("購入成功で完了！");
					setShousaiButtonsState(true);
					PurchaseScnRoot.OnKounyuuButtonClicked(product.definition.id);
				};

				//購入失敗イベントを設定
				iapBtn.actPurchaseFailed = delegate(Product product, PurchaseFailureReason reason, IAPButton btn)//ここに本来の購入失敗を受けての後処理が入る
				{
					Debug.Log("購入失敗で完了！（OSの購入ボタン押さなかったとか）");
					setShousaiButtonsState(true);
				};
				shousaiEntry.Add(sleHatuKidou);
				ApplyDocument(shousaiEntry);
				return;
			}
			//詳細にアイテムを機能順に追加してリストを作る→ユーザーデータに合わせて作る
			List<int> ItemCheckId = new List<int>();
			for (int i = 0; i < setting.SetIds.Length; i++)
			{
				// SetIds are 1-based; for example, 3 becomes index 2 for both the setting lookup
				// and the user's level.
				int itemId = setting.SetIds[i] - 1;
				ShikakuSetting allElements = sysScene.ShikakuSettingListProp.GetData(itemId);
				if (allElements == null) continue;
				int level;
				// For this product, a qualification that appears again in SetIds previews two
				// levels above the current one, while every other row previews the next level. For
				// example, current level 4 listed twice shows 5, then 6.
				if (setting.Id.CompareTo("jp.co.talroto.nmkpzl.quick_c001") == 0) {

                    if(!ItemCheckId.Contains(itemId))
                    {
						level = user.GetShikakuLevel(itemId) + 1;
					}
                    else
					{
						level = user.GetShikakuLevel(itemId) + 2;
					}

                }
                else
				{
					level = user.GetShikakuLevel(itemId) + 1;
				}
				bool isTextRed = false;
				string text = string.Empty;
				ItemCheckId.Add(itemId);
				// Past the maximum level, the row shows a red max-level label instead of stats,
				// and the user's dorayaki cost is added to DorayakiNum once per such row.
				if(level > DefineValues.Status.ShikakuLevelMax)
				{
					if (user.GetLocalizeId() == UserData.LocalizeId.Jp) {
						text = "最大LV";
					} else {
						text = "Max LV";
					}

					isTextRed = true;
					int cost = user.GetDorayakiCost();
					KIManager.DorayakiNum += cost;
				} else {
					text = user.GetShikakuTextAtLevel ((UserData.ShikakuId)itemId, level);
				}
				ShousaiListEntry addElement = new ShousaiListEntry();
				addElement.IconId = itemId;
				addElement.Text = text;
				addElement.Title = allElements.Name;
				addElement.IsRed = isTextRed;
                shousaiEntry.Add(addElement);
				KIManager.CurrentItemShikakuIdList.Add(itemId);

			}

			// When any row is maxed, the pre-click opens a Yes/No window whose text has (1)
			// replaced by DorayakiNum; Yes starts the purchase and No re-enables the buttons.
			if (KIManager.DorayakiNum > 0)
			{
				iapBtn.onPreClicked = delegate(IAPButton iapButton)
				{
					setShousaiButtonsState(false);
					string desc = sysScene.SystemMessageSettingListProp.GetData(44).Text;
					desc = desc.Replace("(1)", KIManager.DorayakiNum.ToString());
					SystemTextWindowComponent compo = sysScene.CreateTextWindowYesNo(desc, delegate
					{
						iapButton.PurchaseProductCore();
					}, delegate
						{
							setShousaiButtonsState(true);
						});
					compo.ThisCanvas.worldCamera = Camera.main;
					compo.ThisCanvas.sortingOrder = 1;
				};
			}
			else
			{
				iapBtn.onPreClicked = delegate(IAPButton iapButton)
				{
					setShousaiButtonsState(false);
					iapButton.PurchaseProductCore();
				};
			}

			iapBtn.SetupCompleteHooks(); //ここでOnPurchaseCompleteActionにCallbackを差し込む
										 //購入完了処理イベントを設定
			iapBtn.actPurchaseCompleted = delegate(Product product, IAPButton btn) //ここに本来の購入完了を受けての後処理が入る
			{
				Debug.Log("購入成功で完了！");
				// After a purchase with maxed rows, an OK window reports DorayakiNum, and the
				// purchase is forwarded only when OK is pressed; otherwise it is forwarded at
				// once.
				if (KIManager.DorayakiNum > 0)
				{
					string desc = sysScene.SystemMessageSettingListProp.GetData(45).Text;
					desc = desc.Replace("(1)", KIManager.DorayakiNum.ToString());

					SystemTextWindowComponent compo = sysScene.CreateTextWindowOkOnly(desc, delegate 
					{
						setShousaiButtonsState(true);
						PurchaseScnRoot.OnKounyuuButtonClicked(product.definition.id);
					});
					compo.ThisCanvas.worldCamera = Camera.main;
					compo.ThisCanvas.sortingOrder = 1;
				}
				else
				{
					setShousaiButtonsState(true);
					PurchaseScnRoot.OnKounyuuButtonClicked(product.definition.id);
				}
			};
			//購入失敗イベントを設定
			iapBtn.actPurchaseFailed = delegate(Product product, PurchaseFailureReason reason, IAPButton btn)//ここに本来の購入失敗を受けての後処理が入る
			{
				Debug.Log("購入失敗で完了！（OSの購入ボタン押さなかったとか）");
				setShousaiButtonsState(true);
			};

			//詳細画面右側のリストを表示するために、作ったリストから表示
			ApplyDocument(shousaiEntry);
        }

    /// <summary>
    /// Switches the purchase button, through PurchaseSceneRoot, and the Yameru button together.
    /// </summary>
    void setShousaiButtonsState(bool enable) {
      Debug.Log(string.Format("setShousaiButtonsState: {0}", enable));
      PurchaseScnRoot.SetKounyuuButtonEnabled(enable);
      YameruButton.DisableButton = !enable;
    }

		public void SetupDummy()
		{
			List<ShousaiListEntry> l = new List<ShousaiListEntry>();
			l.Add(new ShousaiListEntry () {
				IconId = 1,
				Text = "収入 +10%\r\n商品強化費用 -15%",
				Title = "強化士の資格"
			});
			l.Add(new ShousaiListEntry () {
				IconId = 2,
				Title = "強化士の資格2",
				Text = "収入 +15%\r\n商品強化費用 -20%"
			});
			l.Add(new ShousaiListEntry () {
				IconId = 4,
				Title = "強化士の資格Ex",
				Text = "収入 +99%\r\n商品強化費用 -99%"
			});
			ApplyDocument (l);
		}

		/// <summary>
		/// The sprite pack is reloaded into cache on every call, and the icon list is indexed by
		/// IconId, so IconId must be a valid index into it.
		/// </summary>
		public void ApplyDocument(List<ShousaiListEntry> document)
		{
			#region Document
			cache = new Helper.Unity.ResourcePackedSprites();
			cache.Load("Images/resource_003_3");
			var allSprites = cache.AllShokugyouIconSprites();
			MokuhyouSceneRoot.CleanUpList(ListViewContainer);
			foreach (var entry in document) {
				var newEntry = Instantiate<GameObject> (PrefabShousaiListEntry);
				var compo = newEntry.GetComponent<Shousai.ShousaiListItemComponent>();
				compo.EntryIcon.sprite = allSprites[entry.IconId];
				compo.EntryText.text = entry.Text;
				// Both branches set the color, so a row's color depends only on IsRed.
				if(entry.IsRed)
				{
					compo.EntryText.color = Color.red;
				} else {
					compo.EntryText.color = Color.black;
				}
				compo.EntryTitle.text = entry.Title;
                // SetParent keeps the world scale by default, so localScale is reset to one
                // afterwards.
                newEntry.transform.SetParent(ListViewContainer);
                newEntry.transform.localScale = Vector3.one;
			}
			#endregion
		}

		/// <summary>
		/// Clears the rows before unloading the sprite pack that ApplyDocument last loaded into
		/// cache.
		/// </summary>
		public void ReleaseResourceCache()
		{
			MokuhyouSceneRoot.CleanUpList (ListViewContainer);
			cache.Unload();
		}
	}

	public class ShousaiListEntry
	{
		public int IconId;
		public string Title;
		public string Text;
		public bool IsRed;
	}
}
