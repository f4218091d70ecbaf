/*
 * Test hooks for a purchase scene. OnTestInit loads the item settings from Resources and builds a
 * cache from them. It merges in store product data only when a store controller is assigned, sets
 * the consumable entry states and hands the cache to Target. The other two methods open and close
 * Target with callbacks that log.
 */
using UnityEngine;

namespace Scenes.TestScripts
{
	public class Purchase_Test : MonoBehaviour
	{

		public Game.PurchaseScene.PurchaseSceneRoot Target;
		public KakinItemSettingList kakinSetting;
		public KakinItemSettingCache cache;
		public UnityEngine.Purchasing.IStoreController Store;

		public void OnTestInit()
		{
			this.kakinSetting = Resources.Load<KakinItemSettingList>("PreLoadData/KakinItemSetting");
			this.cache = KakinItemSettingCache.CreateInstance(this.kakinSetting.Data);
			if (this.Store != null)
			{
				this.cache.ApplyStoreData(Store.products);
			}
			cache.SetConsumableEntryStates(true, true);//消耗しているか
			this.Target.InitializeScene(this.cache);
		}

		public void OnTestOpen()
		{
			Target.StartOpen(() => { Debug.Log("ウィンドウが開ききりました"); ; });
		}

		public void OnTestClose()
		{
			Target.StartClose(() => { Debug.Log("ウィンドウが閉じきりました"); ; });
		}
	}
}
