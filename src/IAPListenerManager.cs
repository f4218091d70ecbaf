//キャラ字で課金フローを紐づける画面のあるシーンに置く

using UnityEngine;
using UnityEngine.Purchasing;


public class IAPListenerManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
    }

    // Update is called once per frame
    void Update () {
	
	}
    public void OnRestoreItem(UnityEngine.Purchasing.Product p ) {
        string productId = p.definition.id;//ストアで登録したもの
        Debug.Log("190322_OnRestoreItem");
        KakinItemSettingList kaikinItemSetting = Resources.Load<KakinItemSettingList>("PreLoadData/KakinItemSetting");
        KakinItem kakinItem = kaikinItemSetting.GetData(productId);
        UserData userData = AppHelper.GetUserData();

        for (int i = 0; i < kakinItem.SetIds.Length; i++) {
            // SetIds count from 1, while ShikakuId counts from 0.
            int shikakuId = kakinItem.SetIds[i]-1;
            AppHelper.GetUserData().AddShikakuLevel((UserData.ShikakuId)shikakuId);
        }
        // Saves straight away so restored levels persist even if the app is closed right after.
        GameDataInstance.TryLoad().SaveInstanceData();
    }
}
