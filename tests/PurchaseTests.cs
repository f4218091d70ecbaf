/*
 * Tests that open the shop from the night pause menu and drive it through the store's purchase and
 * restore callbacks. They check user data both in memory and as read back from the save file.
 * OpenShop boots the system, builds the shop prefab with its list and detail prefabs, opens it
 * through the pause menu and keeps the pause manager in the pause field for later checks. A
 * payment is simulated by giving a store product a receipt and then calling actPurchaseCompleted
 * or OnRestoreItem, so each test decides whether payment happened. Saved decodes the file afresh,
 * which shows what reached disk rather than what the live UserData holds.
 */
using System;
using System.IO;
using System.Linq;
using Game.HanyouScene;
using Game.PurchaseScene;
using Game.PurchaseScene.Shouhin;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using VALVIDORUnityNativeBridge.Scripts.Util;
using Xunit;

public class PurchaseTests : EngineTest
{
	/// <summary>
	/// The three catalogue ids that the tests buy, restore or look up by name.
	/// </summary>
	const string Trial = "jp.co.talroto.nmkpzl.boost_a001", Boost = "jp.co.talroto.nmkpzl.boost_a002", Bundle = "jp.co.talroto.nmkpzl.quick_c001";

	static UserData Ud => AppHelper.GetUserData();

	/// <summary>
	/// Looks the product up in the codeless IAP listener's store controller, the same kind of
	/// object the purchase callbacks receive.
	/// </summary>
	static Product StoreProduct(string id) => CodelessIAPStoreListener.Instance.StoreController.products.WithID(id);

	static string SaveFile => Path.Combine(FileIO.GamePersistentDataPath, "savedata");

	/// <summary>The user data as last saved.</summary>
	static UserData Saved()
	{
		// The save file is read through ByteStorage and loaded into a new UserData, so nothing
		// from the live instance leaks into the result.
		var bs = new ByteStorage();
		using (var fs = File.OpenRead(SaveFile)) bs.Read(fs);
		var ud = new UserData();
		ud.LoadData(bs, true);
		return ud;
	}

	PauseMenuManager pause;

	/// <summary>The shop as its prefab holds it (list cells, detail rows and buttons, the buy button), opened from the pause menu.</summary>
	PurchaseSceneRoot OpenShop(Action beforeOpen = null)
	{
		var sys = Boot();
		// The Jp locale makes the list and detail texts match the Japanese literals asserted
		// below.
		Ud.SetLocaliseId(UserData.LocalizeId.Jp);
		foreach (var t in new[] { typeof(ShouhinListComponent), typeof(ShousaiListComponent), typeof(KakinItemManager), typeof(ItemEntryComponent) }) Proto.Parts.Add(t);
		// 84 sprites are registered as prefabs under Images/resource_003_3/ plus their own names,
		// before the shop looks up any item art.
		foreach (var s in Proto.Many<Sprite>(sys, "resource_003_3_", 84)) Host.RegisterPrefab("Images/resource_003_3/" + s.name, s);
		var scene = Proto.Prefab<PurchaseScene>("GameScene/PurchaseScene_jp");
		var root = scene.Target = Proto.Child<PurchaseSceneRoot>(scene, "Root");
		root.ShouhinList.PrefabGroupWaku = Proto.Prefab<WakuComponent>("Shop/Waku").gameObject;
		root.ShouhinList.PrefabItem1 = Proto.Prefab<Item1Component>("Shop/Item1").gameObject;
		root.ShouhinList.PrefabItem2 = Proto.Prefab<Item2Component>("Shop/Item2").gameObject;
		root.ShousaiList.PrefabShousaiListEntry = Proto.Prefab<Game.PurchaseScene.Shousai.ShousaiListItemComponent>("Shop/ShousaiEntry").gameObject;
		// The detail manager starts from an empty id list rather than null.
		root.ShousaiList.KIManager.CurrentItemShikakuIdList = new System.Collections.Generic.List<int>();
		// The buy button gets a Button so the tests can click it and read interactable.
		root.KounyuuIAPButton.gameObject.AddComponent<Button>();
		// The three header titles, in the order the list is expected to show them.
		root.WakuTitleConsume = "おすすめ";
		root.WakuTitleDaily = "本日限定";
		root.WakuTitleJousetsu = "常設";
		pause = Night(sys).PMManager;
		// beforeOpen runs once the night menu is up and before the shop opens. Handlers it sets
		// are therefore the ones the shop must hand back when it closes.
		beforeOpen?.Invoke();
		pause.OnTouchedKounyuuButton();
		// root is replaced by the instance the pause menu actually opened. The earlier value
		// belonged to the prefab.
		root = Opened<PurchaseSceneRoot>();
		Host.RunFrames(3);
		return root;
	}

	static T[] Cells<T>(PurchaseSceneRoot root) where T : Component =>
		root.ShouhinList.ScrollViewContentsRoot.GetComponentsInChildren<T>();

	/// <summary>Taps an item in the list and waits for the detail to open.</summary>
	static void OpenDetail(PurchaseSceneRoot root, string id)
	{
		var name = Ud.SysScene.KakinItemSettingListProp.GetData(id).Name;
		// Cells are matched by title against the catalogue name, and First throws if the item
		// isn't listed.
		Cells<ItemEntryComponent>(root).First(e => e.Title.text == name).OnPointerClick(null);
		Host.RunFrames(2);
	}

	[Fact]
	public void RewardedAdClosingAfterItsRewardWithNoRewardHandlerStillCloses()
	{
		var ads = new GameObject("RewardedAdManager").AddComponent<RewardedAdManager>();
		int closed = 0;
		// With OnRewarded cleared, the onRewarded message meets no handler. The close message must
		// still call OnClosed exactly once and leave IsRewarded false.
		RewardedAdManager.OnRewarded = null;
		RewardedAdManager.OnClosed = () => closed++;
		ads.RewardedVideoAdCallback("onRewarded");
		ads.RewardedVideoAdCallback("onRewardedVideoAdClosed");
		Assert.Equal(1, closed);
		Assert.False(RewardedAdManager.IsRewarded);
	}

	[Fact]
	public void ShopListsTheCatalogueAndBuyingFailsWithoutChange()
	{
		var root = OpenShop();
		Assert.True(Host.RunUntil(() => root.PositionForUpDownBar.childCount == 2, 30));	// the common bars, copied over the shop
		Assert.Equal(new[] { "おすすめ", "本日限定", "常設" }, Cells<WakuComponent>(root).Select(w => w.Title.text));
		// The daily header's remaining-time text must parse as a TimeSpan between zero and one
		// day.
		Assert.InRange(TimeSpan.Parse(Cells<WakuComponent>(root)[1].Nokorijikan.text), TimeSpan.Zero, TimeSpan.FromDays(1));
		var pair = Cells<Item2Component>(root).Single();
		Assert.Equal(new[] { "おためしセット", "120", "収入アップ", "240" }, new[] { pair.LeftItem.Title.text, pair.LeftItem.Price.text, pair.RightItem.Title.text, pair.RightItem.Price.text });
		// Today's offer (one a weekday, Sunday first), then the always-on item; the store has no prices, so the table's show.
		var today = new[] { "日", "月", "火", "水", "木", "金", "土" }[(int)DateTime.Now.DayOfWeek] + "曜セット 200";
		Assert.Equal(new[] { today, "まとめセット 360" }, Cells<Item1Component>(root).Select(c => c.Content.Title.text + " " + c.Content.Price.text));

		// The bundle raises qualification 2 twice; at its maximum both rows show "最大LV" and pay dorayaki.
		Ud.SetShikakuLevel(1, DefineValues.Status.ShikakuLevelMax);
		// The coin count and the save file's bytes are captured before the attempt, so the test
		// can show afterwards that neither changed.
		int dora = Ud.GetDorayakiNum();
		var saved = File.ReadAllBytes(SaveFile);
		OpenDetail(root, Bundle);
		var rows = root.ShousaiList.ListViewContainer.GetComponentsInChildren<Game.PurchaseScene.Shousai.ShousaiListItemComponent>();
		Assert.Equal(new[] { "最大LV", "最大LV" }, rows.Select(r => r.EntryText.text));
		// Both rows are at maximum and each pays one GetDorayakiCost, so the total is twice that
		// cost. With a cost of 100, the detail shows 200.
		int bonus = 2 * Ud.GetDorayakiCost();
		Assert.Equal(bonus, root.ShousaiList.KIManager.DorayakiNum);

		root.KounyuuIAPButton.GetComponent<Button>().OnPointerClick(null);
		// The buy button is disabled while the confirmation dialog is up.
		Assert.False(root.KounyuuIAPButton.GetComponent<Button>().interactable);
		var ask = UnityEngine.Object.FindObjectOfType<SystemTextWindowComponent>();
		Assert.Contains(bonus.ToString(), ask.Description.text);
		ask.HaiButton.bbp.OnButtonTapped();
		// Three frames for the failed purchase to come back from the store.
		Host.RunFrames(3);

		// The store takes no payment: the purchase fails, the buttons come back, nothing is granted or saved.
		Assert.True(root.KounyuuIAPButton.GetComponent<Button>().interactable);
		Assert.False(root.ShousaiList.YameruButton.DisableButton);
		Assert.Equal(dora, Ud.GetDorayakiNum());
		Assert.Equal(DefineValues.Status.ShikakuLevelMax, Ud.GetShikakuLevel(1));
		Assert.False(Ud.GetIsKakinItemUsedFlag(Bundle));
		// An unchanged file means nothing was saved on failure.
		Assert.Equal(saved, File.ReadAllBytes(SaveFile));
		Assert.Empty(AnalyticsLog.Events);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PaidBoostStartsTheIncomeBonusOnce()
	{
		var root = OpenShop();
		OpenDetail(root, Boost);
		var paid = StoreProduct(Boost);
		// The receipt makes the store product count as paid before the completion callback
		// receives it.
		paid.SetReceiptForTest("paid");
		// What the store sends the button once a purchase is paid for.
		root.KounyuuIAPButton.actPurchaseCompleted(paid, root.KounyuuIAPButton);
		Host.RunFrames(3);

		// The bonus end is a private field, so it is read by reflection as ticks and compared with
		// UtcNow.
		var ends = typeof(UserData).GetField("moukeBonusEndTicks", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		long end = (long)ends.GetValue(Ud);
		// The bonus must end more than 59 minutes from now.
		Assert.True(end > DateTime.UtcNow.AddMinutes(59).Ticks);
		Assert.True(Saved().GetIsKakinItemUsedFlag(Boost));
		Assert.Equal(new[] { "AdBrixRm purchase " + Boost }, AnalyticsLog.Events);

		// Once used, the same item is not applied again.
		OpenDetail(root, Boost);
		// The same paid product a second time: the used flag blocks a second application, so
		// neither the end time nor the event count moves.
		root.KounyuuIAPButton.actPurchaseCompleted(paid, root.KounyuuIAPButton);
		Host.RunFrames(3);
		Assert.Equal(end, (long)ends.GetValue(Ud));
		Assert.Single(AnalyticsLog.Events);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void PaidBundleRaisesItsQualificationsAndPaysDorayakiForTheMaxedOne()
	{
		var root = OpenShop();
		// Qualification index 1 starts one below the maximum. The bundle's first raise reaches the
		// maximum, and its second raise pays one GetDorayakiCost instead, which gives dora + cost.
		Ud.SetShikakuLevel(1, DefineValues.Status.ShikakuLevelMax - 1);
		int dora = Ud.GetDorayakiNum();
		OpenDetail(root, Bundle);
		// The cost is read once the detail is open. The OK dialog must report this single payout.
		int cost = Ud.GetDorayakiCost();
		var paid = StoreProduct(Bundle);
		paid.SetReceiptForTest("paid");
		root.KounyuuIAPButton.actPurchaseCompleted(paid, root.KounyuuIAPButton);
		var ok = UnityEngine.Object.FindObjectOfType<SystemTextWindowComponent>();
		Assert.Contains(cost.ToString(), ok.Description.text);
		ok.OKButton.bbp.OnButtonTapped();
		Host.RunFrames(3);

		var saved = Saved();
		Assert.Equal(DefineValues.Status.ShikakuLevelMax, saved.GetShikakuLevel(1));
		Assert.Equal(dora + cost, saved.GetDorayakiNum());
		Assert.True(saved.GetIsKakinItemUsedFlag(Bundle));
		// A bought always-on item leaves the list.
		Assert.DoesNotContain(Cells<Item1Component>(root), c => c.Content.Title.text == "まとめセット");
		Assert.Empty(Host.Exceptions);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RestoreAppliesAPaidProductOnce(bool paid)
	{
		Boot();
		var p = StoreProduct(Trial);
		// Only the paid run gets a receipt. Restoring twice must grant level 1 and the used flag
		// at most once, and must never add coins.
		if (paid) p.SetReceiptForTest("paid");
		int dora = Ud.GetDorayakiNum();
		var listener = new GameObject("IAPListener").AddComponent<IAPListenerManager>();
		listener.OnRestoreItem(p);
		listener.OnRestoreItem(p);

		var saved = Saved();
		Assert.Equal(paid ? 1 : 0, saved.GetShikakuLevel(0));
		Assert.Equal(paid, saved.GetIsKakinItemUsedFlag(Trial));
		Assert.Equal(paid ? 1 : 0, Ud.GetShikakuLevel(0));
		Assert.Equal(dora, Ud.GetDorayakiNum());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void BackKeyClosesTheShopAndGivesThePauseMenuBackItsBarButtonsAndKey()
	{
		int closed = 0;
		var root = OpenShop(() => SystemScene.OnPressedBackKey = Ud.SysScene.CommonBar.OnTojiru = () => closed++);	// the pause menu's close
		var scene = root.GetComponentInParent<PurchaseScene>();
		// While the shop is open, the pause menu's lower bar is hidden.
		Assert.False(pause.Down.gameObject.activeSelf);
		Host.PressKey(KeyCode.Escape);
		// scene == null uses Unity's destroyed-object equality, so it turns true once the shop is
		// destroyed.
		Assert.True(Host.RunUntil(() => scene == null && pause.Down.gameObject.activeSelf, 30));
		Assert.True(pause.ButtonList.All(b => b.GetComponent<Button>().interactable));
		var bar = Ud.SysScene.CommonBar;
		// The common bar's title must be back on the Menu sprite.
		Assert.Same(bar.TitleSpriteList[(int)CommonBarManager.TitleId.Menu], bar.Title.sprite);
		Assert.True(bar.TojiruButton.gameObject.activeSelf);
		// Both handlers set before opening must be back in place. Calling each one increments
		// closed, which gives 2.
		SystemScene.OnPressedBackKey();
		bar.OnTojiru();
		Assert.Equal(2, closed);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void TheDailyHeaderRunningOutRebuildsTheList()
	{
		var root = OpenShop();
		var header = Cells<WakuComponent>(root)[1];
		var offer = Cells<Item1Component>(root)[0];
		header.SetExtraLong(ShouhinExtraData.TimeLimitTick, DateTime.Now.Ticks, 0);	// the clock reaches the limit
		Host.RunFrames(2);
		// The old header and offer cell are destroyed rather than reused, and a new list with the
		// same three headers is built.
		Assert.True(header == null && offer == null);
		Assert.Equal(new[] { "おすすめ", "本日限定", "常設" }, Cells<WakuComponent>(root).Select(w => w.Title.text));
		Assert.Empty(Host.Exceptions);
	}
}
