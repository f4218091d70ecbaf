/*
 * Owns the app's UserData. Awake loads it from "savedata", falls back to "savedata_prev" and then
 * to fresh data, and saves run when the app pauses or quits. Every load and save locks
 * instanceForLock, which Awake and ReloadAtFukugen set to this instance, so one of them must run
 * before the other methods. A save copies savedata to tmp_savedata, rewrites savedata, then copies
 * tmp_savedata to savedata_prev, which leaves savedata_prev one save behind. TryLoad returns the
 * existing object found by name, or instantiates the prefab from Resources.
 */
using UnityEngine;
using System.Diagnostics;
using System.IO;
using System;

/// <summary>
/// バックグラウンドに入った時のセーブ処理等を行う。とりあえず、ユーザーデータはここでしか持たないことにする。
/// </summary>
public class GameDataInstance : MonoBehaviour
{
	public static System.Object instanceForLock;

	/// <summary>
	/// This is the name Instantiate gives a clone, and Awake also assigns it; GameObject.Find looks
	/// it up.
	/// </summary>
	private const string GameDataInstanceName = "GameDataInstance(Clone)";

	private UserData userData;

	/// <summary>
	/// デバッグ用の時間計測
	/// </summary>
	private Stopwatch sw = new Stopwatch();

	public UserData CurrentData
	{
		get
		{
			return userData;
		}
	}

	/// <summary>
	/// GameDataInstanceのインスタンスが見つかっていなければ
	/// リソースから読み込んでインスタンスを生成して返す、
	/// 読み込んでいればそのインスタンスを返す。
	/// </summary>
	public static GameDataInstance TryLoad()
	{
		GameObject g;

		// GameDataInstanceのインスタンスが見つかったかを調べる
		g = GameObject.Find(GameDataInstanceName);
		if (g == null)
		{
			// どこにも見つからなかったら、リソースから読み込んで新規作成。
			var loaded = Resources.Load("GameDataInstance", typeof(GameDataInstance));
			// Instantiate runs Awake, so the data is already loaded when this returns.
			var gdi = Instantiate(loaded) as GameDataInstance;
			gdi.name = GameDataInstanceName;
			return gdi;
		}
		// 見つかったら
		return g.GetComponent<GameDataInstance>();
	}

	/// <summary>
	/// Repeats the setup and fallback chain of Awake, but reads the given stream, which it closes.
	/// </summary>
	public void ReloadAtFukugen(FileStream fs)
	{
		DontDestroyOnLoad(this);
		instanceForLock = this;
		name = GameDataInstanceName;

		userData = new UserData();
		var readBs = new ByteStorage();

		lock (instanceForLock)
		{
			using (fs)
			{
				try
				{
					readBs.Read(fs);
					userData.LoadData(readBs, true);
					print("Load savedata.");
				}
				catch (Exception e1)
				{
					// The fallback reuses readBs. If the second read also fails, InitData creates
					// new data, and the first exception is logged either way.
					print("exp =" + e1);

					// ロード失敗時。１個前の状態を読み込んで、ロード成功時はそのデータもオーバーライトする
					try
					{
						using (var fsl = FileIO.CreateInstance("savedata_prev"))
						{
							// -- 前のデータに成功 --
							readBs.Read(fsl);
							userData.LoadData(readBs, true);
							fsl.Close();
							print("Load prev savedata.");
						}
					}
					catch (Exception e2)
					{
						print("exp_prev =" + e2);

						// データ作成
						userData.InitData();
						print("Init savedata.");

					}

					UnityEngine.Debug.Log("!!exp: " + e1);

				}//catch
				fs.Close();
			}//using
		}

		Resources.UnloadUnusedAssets();
		GC.Collect();
		Resources.UnloadUnusedAssets();

	}//ReloadAtFukugen

	void Awake()
	{
		DontDestroyOnLoad(this);
		instanceForLock = this;
		name = GameDataInstanceName;

		userData = new UserData();
		var readBs = new ByteStorage();

		lock (instanceForLock)
		{
			using (var fs = FileIO.CreateInstance("savedata"))
			{
				try
				{
					readBs.Read(fs);
					userData.LoadData(readBs, true);
					print("Load savedata.");
				}
				catch (Exception e1)
				{
					print("exp =" + e1);

					// ロード失敗時。１個前の状態を読み込んで、ロード成功時はそのデータもオーバーライトする
					try
					{
						using (var fsl = FileIO.CreateInstance("savedata_prev"))
						{
							// -- 前のデータに成功 --
							readBs.Read(fsl);
							userData.LoadData(readBs, true);
							fsl.Close();
							print("Load prev savedata.");
						}
					}
					catch (Exception e2)
					{
						// データ作成
						print("exp_prev =" + e2);
						userData.InitData();
						print("Init savedata.");

					}

					UnityEngine.Debug.Log("!!exp: " + e1);

				}//catch
				fs.Close();
			}//using
		}//lock

		Resources.UnloadUnusedAssets();
		GC.Collect();
		Resources.UnloadUnusedAssets();
	}//Awake

	public void SaveInstanceData()
	{
		lock (instanceForLock)
		{
			// The old file is copied aside before the rewrite, then becomes savedata_prev once the
			// write completes.
			FileIO.CopyInstance("savedata", "tmp_savedata");

			ByteStorage wBs = new ByteStorage();

			//生成でおｋ

			using (var fs = FileIO.CreateInstance("savedata"))
			{
				userData.SaveData(wBs);
				wBs.Write(fs);

				//ファイル出力直前にFlushしてファイルを閉じる
				fs.Flush();
				fs.Close();
			}
			FileIO.CopyInstance("tmp_savedata", "savedata_prev");
		}

	}//SaveInstanceData

	/// <summary>
	/// Writes the given storage instead of userData, so the in-memory data stays as it was.
	/// </summary>
	public void SaveFukugenData(ByteStorage bs)
	{
		lock (instanceForLock)
		{
			FileIO.CopyInstance("savedata", "tmp_savedata");

			using (var fs = FileIO.CreateInstance("savedata"))
			{
				bs.Write(fs);

				//ファイル出力直前にFlushしてファイルを閉じる
				fs.Flush();
				fs.Close();
			}
			FileIO.CopyInstance("tmp_savedata", "savedata_prev");
		}
	}

	/// <summary>
	/// レビューギフトなどで、ダイレクトに送る際に使用する。
	/// </summary>
	/// <returns>The raw user data.</returns>
	public byte[] GetRawUserData()
	{
		lock (instanceForLock)
		{
			using (var ms = new MemoryStream())
			{
				var bs = new ByteStorage();
				userData.SaveData(bs);
				bs.Write(ms);
				ms.Flush();

				ms.Close();

				// MemoryStream.ToArray still returns the bytes after Close.
				return ms.ToArray();
			}
		}
	}

	public void SetRawUserData(byte[] rawData)
	{
		var readBs = new ByteStorage();

		lock (instanceForLock)
		{
			using (var ms = new MemoryStream(rawData))
			{
				readBs.Read(ms);
				userData.LoadData(readBs, false);
			}
		}
	}

	/// <summary>
	/// アプリケーションサスペンド時にセーブ処理を行う。
	/// </summary>
	/// <param name="pauseStatus"></param>
	void OnApplicationPause(bool pauseStatus)
	{
		// Pausing saves the data; resuming calls AdjustBonusTime on the user data from AppHelper.
		if (pauseStatus) SaveInstanceData();      // サスペンドに入る
		else AppHelper.GetUserData().AdjustBonusTime();       // サスペンド復帰
	}

	void OnApplicationQuit()
	{
		print("SaveInstanceData :: OnApplicationQuit");
		SaveInstanceData();
	}
}// クラス GameDataInstance
