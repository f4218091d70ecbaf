/*
 * Sets up the shop screen. At start it brings in the shared title bar when the system scene
 * exists, hooks the back key, loads the localized paid-item settings and builds a cache from them.
 * When the store controller is available, its product data is merged into the cache before the
 * cache goes to the root view, and the window opens.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalExt;
using System;
using UnityEngine.Purchasing;
using Game.PurchaseScene;
using Generic.Display;

public class PurchaseScene : LocalMono
{
    public PurchaseSceneRoot Target;

    public KakinItemSettingList kakinSetting;

    public KakinItemSettingCache cache;

    public IStoreController Store;

    private SystemScene sysScene;

    protected override void onStart()
    {
        this.sysScene = GameObject.Find("SystemScene")?.GetComponent<SystemScene>();

        if (this.sysScene != null)
        {
            // The scroll bar height and title bar setup need the system scene, so both are skipped
            // when it is not found.
            SpecialDisplayHelper.SetScrollBarHeight(this.Target.Cv, this.Target.ForScrollViewSize);

            this.sysScene.CommonBar.InAnime(CommonBarManager.TitleId.Kounyuu, () => 
            {
                this.sysScene.CommonBar.DuplicateUpAndDown(this.Target.PositionForUpDownBar);
            }, false);
        }
        Action prevOnPressedBackKey = SystemScene.OnPressedBackKey;
        // The back key closes the shop and then restores the handler that was in place before, so
        // it acts once.
        SystemScene.OnPressedBackKey = () =>
        {
            this.Target.OnTojiruClicked();
            SystemScene.OnPressedBackKey = prevOnPressedBackKey;
        };

        this.kakinSetting = Resources.Load<KakinItemSettingList>(string.Format("PreLoadData/KakinItemSetting{0}", AppHelper.GetUserData().GetLocalizeStringForResource()));

        this.cache = KakinItemSettingCache.CreateInstance(this.kakinSetting.Data);

        // Store can be null; the cache then keeps only the data from the settings asset.
        this.Store = CodelessIAPStoreListener.Instance.StoreController;

        if(this.Store != null)
        {
            this.cache.ApplyStoreData(this.Store.products);
        }

        this.cache.SetConsumableEntryStates(true, true);

        this.Target.KISettingList = this.kakinSetting;

        this.Target.InitializeScene(this.cache);

        Open();
    }

    /// <summary>ウィンドウを開く</summary>
    public void Open()
    {
        this.Target.StartOpen(() =>
        {
            Debug.Log("ウィンドウが開ききりました");
        });
    }

    /// <summary>ウィンドウを閉じる</summary>
    public void Close()
    {
        this.Target.StartClose(() =>
        {
            Debug.Log("ウィンドウが閉じきりました");
        });
    }
}
