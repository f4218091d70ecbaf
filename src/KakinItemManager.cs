/*
 * Applies the rewards of in-app purchases to the user data and saves them. A caller first sets
 * CurrentItemId, and for ordinary items also CurrentItemShikakuIdList and DorayakiNum, then calls
 * OnPurchasedItem. That method checks a per-item used flag, sends the product as an event, grants
 * the reward, sets the flag and saves. A debug path starts purchasing again with test products and
 * clears the used flags.
 */
using System;
using System.Collections.Generic;
using VALVIDORUnityNativeBridge.Scripts.AdBrixRm;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class KakinItemManager : LocalMono
{
    //-- Public --------------------------------
    public SystemScene SysScene = null;
    public Text DbgMsg = null;
    public List<int> CurrentItemShikakuIdList = null;
    public string CurrentItemId;
    public int DorayakiNum = 0;

    #region デバッグ用
    public void Debug_ConsumeAllProducts()
    {
        // CodelessIAPStoreListenerが無いと、TestStoreが作成されないので、
        // ここでTestStore作成を呼び出す
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("jp.co.talroto.nmkpzl.test.item_a001", ProductType.Consumable);
        builder.AddProduct("jp.co.talroto.nmkpzl.test.item_a002", ProductType.Consumable);
        builder.AddProduct("jp.co.talroto.nmkpzl.test.item_a003", ProductType.Consumable);
        // The listener's ProcessPurchase returns Complete, so any purchase the store hands back
        // during this initialization is finished without granting a reward.
        UnityPurchasing.Initialize(new DebugStoreListener(), builder);

        // 消費したフラグを０に初期化
        AppHelper.GetUserData().DebugSetFlagKakinItemFalse();
    }

    private class DebugStoreListener : IStoreListener
    {
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            return PurchaseProcessingResult.Complete;
        }
    }
    #endregion /デバッグ用

    // Use this for initialization
	void Start ()
    {
        // The null-conditional leaves SysScene null when no object named SystemScene exists,
        // instead of throwing.
        SysScene = GameObject.Find("SystemScene")?.GetComponent<SystemScene>();
    }
    
	// Update is called once per frame
	void Update ()
    {

	}
    
    //ボーナスアイテム
    public void OnPurchasedBonusItem()
    {

        Debug.Log("180814_ボーナスタイムボタンが押された");

    
        AppHelper.GetUserData().StartBonusTime();

    }
    //-- public   --------------------------------
    public void OnPurchasedItem()
    {
        // A true flag means this ID was already granted, so a repeated purchase callback for the
        // same ID returns here and grants nothing twice.
        if (AppHelper.GetUserData().GetIsKakinItemUsedFlag(CurrentItemId) == true)
        {
            Debug.Log("OnPurchasedItem:「" + CurrentItemId + "」は既に適用されているか、IDが登録されていません");

            return;
        }



        // Any exception from the store lookup or the event send is swallowed, so the reward below
        // is still granted when reporting fails.
        try
        {
            Product product = CodelessIAPStoreListener.Instance.StoreController.products.WithID(CurrentItemId);

            VALVIDORAdBrixRm.SendEvent(product);
        }
        catch
        {

        }

        switch (CurrentItemId)
        {
            case "jp.co.talroto.nmkpzl.boost_a002":
                    Debug.Log("１時間収入３倍");
                    AppHelper.GetUserData().StartMoukeBonusKakin();
                break;
            // Every item other than the income boost calls AddKakinShikakuLevel once per listed ID
            // and then adds DorayakiNum; an empty list adds only dorayaki.
            default:
                    for (int i = 0; i < CurrentItemShikakuIdList.Count; i++)
                    {
                        Debug.Log((UserData.ShikakuId)CurrentItemShikakuIdList[i]);
                        AppHelper.GetUserData().AddKakinShikakuLevel((UserData.ShikakuId)CurrentItemShikakuIdList[i]);
                    }
                    AppHelper.GetUserData().AddDorayaki(DorayakiNum);
                break;
        }


        Debug.Log("190322_OnPurchasedItem");

        // The flag is set after the grant and before saving, so the single save stores both the
        // reward and the flag.
        AppHelper.GetUserData().SetKakinItemUsedFlag(CurrentItemId);

        GameDataInstance.TryLoad().SaveInstanceData();
    }
    //-- public   --------------------------------
    public void OnPurchaseFailedItem(Product p, PurchaseFailureReason reason)
    {
        string message = string.Format("購入失敗：" + reason);

        Debug.Log("OnPurchaseFailedItem reason= " + reason);
    }
}
