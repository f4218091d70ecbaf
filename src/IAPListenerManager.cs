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
        UserData userData = AppHelper.GetUserData();

        // SystemScene's restore checks the receipt and the used flag, then applies and saves.
        userData.SysScene.OnRestoreItem(p);
    }
}
