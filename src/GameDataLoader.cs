/*
 * Queues loading of the game's setting tables from Resources into a SystemScene. StartLoading
 * finds the SystemScene object and returns at once if IsAssetLoaded is set. Otherwise it calls
 * InvokeLoadingInner and sets the flag right after the loaders are queued, not from their
 * callbacks. InvokeLoadingInner adds two loaders per job and one for each of 15 shared tables.
 * Each loader has a callback that hands the result to the matching SystemScene property.
 * ClearLoadedInner empties those same 17 lists. The two static helpers cut a path down to its file
 * name, with or without the extension.
 */
using System;
using UnityEngine;


/// <summary>
/// 基本的なリソースのロードを実行するコンポーネント。
/// 
///   ちなみに、ResourceEventの通常必要なもの（演出などで使用せずに最初に読み込みを行っておくもの）は
/// ここ でロードしておく。じゃないとnewしてる暇ない。
/// </summary>
public class GameDataLoader
{
	private const int resourceEventFileNum = 14;    // ロードするResourceEventファイルの数     

	private SystemScene systemScene;
	private ResourceLoaders allLoaders = new ResourceLoaders();

	public GameDataLoader()
	{
	}

	public void StartLoading(MonoBehaviour mb)
	{
		// A GameObject named "SystemScene" must exist; otherwise Find returns null and
		// GetComponent throws.
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		// ロード済みならリターン
		if (systemScene.IsAssetLoaded) return;

		// ロード処理
		InvokeLoadingInner(mb, allLoaders, systemScene);

		// ロード完了
		systemScene.IsAssetLoaded = true;
	}

	/// <summary>
	/// LoadAssetsInner()内でロードした情報を解除する。
	/// </summary>
	public void ClearLoadedInner(SystemScene setTarget)
	{
		// 毎ページ毎ではなく全ページ
		setTarget.ClearShouhinUpgradeSettingsList();
		setTarget.ClearRankSettingList();
		setTarget.ClearNamekoSettingList();
		setTarget.ClearCommentSettingList();
		setTarget.ClearShikakuSettingList();
		setTarget.ClearJobSettingList();
		setTarget.ClearSkillSettingList();
		setTarget.ClearSystemMessageSettingList();
		setTarget.ClearRirekishoSettingList();
		setTarget.ClearDorayakiSettingList();
		setTarget.ClearShikakuCostSettingList();

		setTarget.ClearProductSettingList();
		setTarget.ClearNamekoDieSettingList();
		setTarget.ClearMokuhyoSettingList();
		setTarget.ClearMaxRankBonusSettingList();
		setTarget.ClearKakinItemSettingList();
		setTarget.ClearNamekoMessageSettingList();
	}

	/// <summary>
	/// 実際のロードを行う処理
	/// </summary>
	public static void InvokeLoadingInner(MonoBehaviour mb, ResourceLoaders loaders, SystemScene setTarget)
	{
		Debug.Log("InvokeLoadingInner()");

		// ☆ 毎ページ毎ではなく全ページ
		// ☆ ジョブ別
		for (var i = 0; i < DefineValues.Status.JobNum; ++i)
		{
			// The loop variable of a for statement is shared by every lambda, so it is copied on
			// each pass. Without the copy, each callback would see the final value JobNum.
			var index = i;
			var fileNo = i + 1;
			// Job files are numbered from 1 and padded to three digits: index 0 loads
			// "PreLoadData/ShouhinUpgradeSetting_job001".
			var suShouhinUpgradeSetting = string.Format("PreLoadData/ShouhinUpgradeSetting_job{0:000}", fileNo);
			loaders.AddLoader<ShouhinUpgradeSettingList>(mb, suShouhinUpgradeSetting, true,
				res => { setTarget.ShouhinUpgradeSettingsListProp[index] = res; });

			var suRankSetting = string.Format("PreLoadData/RankSetting_job{0:000}", fileNo);
			// These per-job paths never get a locale suffix.
			loaders.AddLoader<RankSettingList>(mb, suRankSetting, true, res => { setTarget.RankSettingListProp[index] = res; });

		}

		// ☆ なめこデータ
		var suNamekoSetting = "PreLoadData/NamekoSetting";
		var suCommentSetting = "PreLoadData/CommentSetting";
		var suShikakuSetting = "PreLoadData/ShikakuSetting";
		var suJobSetting = "PreLoadData/JobSetting";
		var suSkillSetting = "PreLoadData/SkillSetting";
		var suSystemMessageSetting = "PreLoadData/SystemMessageSetting";
		var suMokuhyoSetting = "PreLoadData/MokuhyoSetting";
		var suMaxRankBonusSetting = "PreLoadData/MaxRankBonusSetting";
		var suKakinItemSetting = "PreLoadData/KakinItemSetting";
		var suNamekoMessageSetting = "PreLoadData/NamekoMessageSetting";

		var suRirekishoSetting = "PreLoadData/RirekishoSetting";
		var suDorayakiSetting = "PreLoadData/DorayakiSetting";
		var suShikakuCostSetting = "PreLoadData/ShikakuCostSetting";
		var suProductSetting = "PreLoadData/ProductSetting";
		var suNamekoDieSetting = "PreLoadData/NamekoDieSetting";

		var userdata = AppHelper.GetUserData();
		var localizeStr = userdata.GetLocalizeString();
		var localizeId = userdata.GetLocalizeId();

		// Jp and Default keep the bare file names. Any other locale appends its string to all 15
		// shared paths, so "PreLoadData/NamekoSetting" becomes that path followed by the suffix.
		if (localizeId == UserData.LocalizeId.Jp || localizeId == UserData.LocalizeId.Default)
		{
			//日本語なら対応しない
			localizeStr = string.Empty;
		}
		suNamekoSetting += localizeStr;
		suCommentSetting += localizeStr;
		suShikakuSetting += localizeStr;
		suJobSetting += localizeStr;
		suSkillSetting += localizeStr;
		suSystemMessageSetting += localizeStr;
		suRirekishoSetting += localizeStr;
		suDorayakiSetting += localizeStr;
		suShikakuCostSetting += localizeStr;
		suProductSetting += localizeStr;
		suNamekoDieSetting += localizeStr;

		suMokuhyoSetting += localizeStr;
		suMaxRankBonusSetting += localizeStr;
		suKakinItemSetting += localizeStr;
		suNamekoMessageSetting += localizeStr;

		// Each callback passes res to its property unchanged, including null.
		loaders.AddLoader<NamekoSettingList>(mb, suNamekoSetting, true, res => { setTarget.NamekoSettingListProp = res; });
		loaders.AddLoader<CommentSettingList>(mb, suCommentSetting, true, res => { setTarget.CommentSettingListProp = res; });
		loaders.AddLoader<ShikakuSettingList>(mb, suShikakuSetting, true, res => { setTarget.ShikakuSettingListProp = res; });
		// Job entries also call SetupTokuseiString once loaded; the null check skips this when res
		// is null.
		loaders.AddLoader<JobSettingList>(mb, suJobSetting, true, res => { setTarget.JobSettingListProp = res; if (res != null) res.Data.ForEach(j => j.SetupTokuseiString()); });
		loaders.AddLoader<SkillSettingList>(mb, suSkillSetting, true, res => { setTarget.SkillSettingListProp = res; });
		loaders.AddLoader<SystemMessageSettingList>(mb, suSystemMessageSetting, true,
			res => { setTarget.SystemMessageSettingListProp = res; });
		loaders.AddLoader<RirekishoSettingList>(mb, suRirekishoSetting, true, res => { setTarget.RirekishoSettingListProp = res; });
		loaders.AddLoader<DorayakiSettingList>(mb, suDorayakiSetting, true, res => { setTarget.DorayakiSettingListProp = res; });
		loaders.AddLoader<ShikakuCostSettingList>(mb, suShikakuCostSetting, true,
			res => { setTarget.ShikakuCostSettingListProp = res; });
		loaders.AddLoader<ProductSettingList>(mb, suProductSetting, true, res => { setTarget.ProductSettingListProp = res; });
		loaders.AddLoader<NamekoDieSettingList>(mb, suNamekoDieSetting, true, res => { setTarget.NamekoDieSettingListProp = res; });
		loaders.AddLoader<MokuhyoSettingList>(mb, suMokuhyoSetting, true, res => { setTarget.MokuhyoSettingListProp = res; });
		loaders.AddLoader<MaxRankBonusSettingList>(mb, suMaxRankBonusSetting, true,
			res => { setTarget.MaxRankBonusSettingListProp = res; });
		loaders.AddLoader<KakinItemSettingList>(mb, suKakinItemSetting, true,
			res => { setTarget.KakinItemSettingListProp = res; });
		loaders.AddLoader<NamekoMessageSettingList>(mb, suNamekoMessageSetting, true,
			res => { setTarget.NamekoMessageSettingListProp = res; });
	}

	/// <summary>
	/// ファイル名(拡張子なしで)を返します
	/// </summary>
	/// <returns>ファイル名(拡張子なし)</returns>
	/// <param name="path">Path.</param>
	static string getFileName(string path)
	{

		//preFixの無いファイル名	
		var fileName = getFileNameExt(path);

		//拡張子
		int lastIndexOfExt = fileName.LastIndexOf(".");

		//preFixなしのファイル名を拡張子までで切る
		fileName = fileName.Substring(0, lastIndexOfExt);

		// "a/b/c.txt" becomes "c.txt" in getFileNameExt, and cutting at the last dot gives "c". A
		// name with no dot makes LastIndexOf return -1, and Substring then throws.
		return fileName;
	}//getFileName

	/// <summary>
	/// ファイル名(拡張子付きで)を返します
	/// </summary>
	/// <returns>ファイル名(拡張子付)</returns>
	/// <param name="path">Path.</param>
	static string getFileNameExt(string path)
	{

		//最後の"/"以降をSubStringで切り出す（"/"自体はよまなくてよいので+1する。）

		//preFixの無いファイル名
		var tmpLastIndexOf = path.LastIndexOf("/");
		// With no slash, LastIndexOf gives -1 and +1 returns the whole path;
		// "PreLoadData/RankSetting" gives "RankSetting".
		return path.Substring(tmpLastIndexOf + 1);
	}//getFileNameExt
}
