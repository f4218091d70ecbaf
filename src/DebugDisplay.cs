/*
 * Debug overlay that keeps three tag-keyed tables (scene strings, common strings, per-tag call
 * counters) plus a static text log, and draws them with IMGUI. OnGUI shows one toolbar page: the
 * three tables, or the log text. Update writes a frames-per-second figure into the common table
 * about every half second. When a different animation asset is assigned to DebugCheckAnimation,
 * Update logs each of its non-empty user data texts once. PrintMessage puts new lines first and
 * caps the log at 2048 characters. ResetSaveData reinitialises user data, deletes the save files
 * and quits.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;


public class DebugDisplay : MonoBehaviour
{

	/// <summary>
	/// Insert-or-replace by tag, so each tag shows as one line no matter how often it is set.
	/// </summary>
	private Dictionary<string, string>  displaySceneStringList = new Dictionary<string, string>();
	private Dictionary<string, string>  displayCommonStringList = new Dictionary<string, string>();
	private Dictionary<string, int>  displaySceneCounterList = new Dictionary<string, int>();



	// 表示クリア
	public void ClearDisplaySceneStringList()
	{
		if (this.displaySceneStringList == null)
		{
			return;
		}
		this.displaySceneStringList.Clear();
	}

	// 表示クリア
	public void ClearDisplaySceneCounterList()
	{
		if (this.displaySceneCounterList == null)
		{
			return;
		}
		this.displaySceneCounterList.Clear();
	}

	public void ResetSaveData()
	{
		// In-memory data is reset first, then the three files are deleted, then the instance data
		// is saved, then the app quits.
		UserData userData = AppHelper.GetUserData();
		userData.InitData();

        //自前の管理ファイル削除
        System.IO.File.Delete(FileIO.GamePersistentDataPath + "/savedata");
        System.IO.File.Delete(FileIO.GamePersistentDataPath + "/savedata_prev");
        System.IO.File.Delete(FileIO.GamePersistentDataPath + "/tmp_savedata");
        Debug.Log(FileIO.GamePersistentDataPath + "/savedata");

        //DataStore.SavedataManagerの保存データ削除
        GameDataInstance.TryLoad().SaveInstanceData();

        // Application.Quit is ignored in the Unity Editor, so there the reset data stays loaded.
        Application.Quit();
	}

	// 表示
	public void AddDisplayString(string tag, string str)
	{
		// Replaces an existing tag's text instead of adding a duplicate key, which Add would
		// reject with an exception.
		if (this.displaySceneStringList.ContainsKey(tag) == true)
		{
			this.displaySceneStringList [tag] = str;
		}
		else
		{
			this.displaySceneStringList.Add(tag, str);
		}
	}

	// 表示
	public void AddDisplayCounter(string tag)
	{
		// タグごとに呼ばれた回数を数える
		this.displaySceneCounterList.TryGetValue(tag, out int count);
		// TryGetValue leaves count at 0 for an unknown tag, so the first call stores 1 and the
		// third stores 3.
		this.displaySceneCounterList[tag] = count + 1;
	}

	// 表示
	public void AddDisplayCommonString(string tag, string str)
	{
		if (this.displayCommonStringList.ContainsKey(tag) == true)
		{
			this.displayCommonStringList [tag] = str;
		}
		else
		{
			this.displayCommonStringList.Add(tag, str);
		}
	}

	#region 表示FPS定義

	/// <summary>
	/// Frames counted and real start time of the current FPS sampling window, both reset when a
	/// figure is published.
	/// </summary>
	private int m_FrameCount	= 0;
	private float m_PrevTime	= 0f;
	#endregion

	// ====================================
	// ログビュー.
	// ====================================

	const int logMax = 2048;
	/// <summary>
	/// Full-screen GUI area, sized once in Awake, so a later change in resolution is not picked up.
	/// </summary>
	Rect client;
	int page;

	public bool	isDebugDisplay = false;
	/// <summary>
	/// Static, so it is shared by every instance; while true, PrintMessage drops messages. Only
	/// Awake assigns it, and it sets it to false.
	/// </summary>
	static bool isFreezing;

	public GUISkin skin;

	#region 衝突判定を、SpriteStudioのコードで確認するためのメンバ
	/// <summary>
	/// 衝突判定を、SpriteStudioのコードで確認するためのメンバ
	/// </summary>
	public Script_SpriteStudio_Root DebugCheckCollision;
	#endregion
	#region シーンを通して変化が無いか確認する方法の開始のメンバ
	/// <summary>
	/// シーンを通して変化が無いか確認する方法の開始のメンバ
	/// </summary>
	public Script_SpriteStudio_DataAnimation DebugCheckAnimation;
	/// <summary>
	/// Animation seen on the previous frame; comparing against it makes the dump run only when the
	/// reference changes.
	/// </summary>
	private Script_SpriteStudio_DataAnimation debugCheckAnimationTemp;

	#endregion

	void Awake()
	{
		this.client = new Rect(0, 0, Screen.width, Screen.height);
		// Caps the whole app at 30 frames per second, not just this overlay.
		Application.targetFrameRate = 30;
		// デバック表示 ON
		this.isDebugDisplay = true;
		// Update停止中かどうか
		isFreezing = false;
	}

	void Start()
	{
		// Reads the current Android activity through the Unity player class and prints its
		// toString into the log view.
		AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activityObject = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
		PrintMessage(activityObject.Call<string>("toString"));


		// With m_PrevTime at 0, the first window is measured from app startup.
		this.m_FrameCount	= 0;
		this.m_PrevTime		= 0.0f;
	}

	void OnApplicationQuit()
	{
	}

	void OnApplicationFocus(bool focus)
	{
	}

	void Update()
	{
		this.m_FrameCount++;
		// Real time ignores Time.timeScale, so the figure stays correct while the game is paused.
		float time = Time.realtimeSinceStartup - this.m_PrevTime;

		if (time >= 0.5f)
		{
			// Average over the window; for example, 16 frames in 0.52 seconds gives about 30.8fps.
			string fps = string.Format("{0}fps", this.m_FrameCount / time);
			this.AddDisplayCommonString("fps", fps);
			this.m_FrameCount	= 0;
			this.m_PrevTime		= Time.realtimeSinceStartup;
		}


        // Walks every animation, every part and every user data entry; null or an unchanged
        // reference skips the whole walk.
        if (this.DebugCheckAnimation != null && this.DebugCheckAnimation != this.debugCheckAnimationTemp)
        {
	        for (int i = 0; i < this.DebugCheckAnimation.CountGetAnimation(); i++)
	        {
		        for (int j = 0; j < this.DebugCheckAnimation.DataGetAnimation(i).ListAnimationParts.Length; j++)
		        {
			        for (int k = 0; k < this.DebugCheckAnimation.DataGetAnimation(i).DataGetAnimationParts(j).UserData.ListValue.Length; k++)
			        {
				        string userDataTxt = this.DebugCheckAnimation.DataGetAnimation(i).DataGetAnimationParts(j).UserData.ListValue[k].Text;
				        if (userDataTxt.Length == 0)
				        {
					        continue;
				        }

				        // Indices are shown 1-based in the message, so part 0 is reported as part
				        // 1.
				        int partsIdx = (j + 1);
				        int userDataIdx = (k + 1);
				        Debug.Log(this.DebugCheckAnimation.name + "の" + partsIdx + "番目のパーツの" + userDataIdx + "個目のユーザーデータ" + Environment.NewLine + userDataTxt);
			        }
		        }
	        }
        }
        // Stored every frame, so setting the field to null and back to the same asset triggers the
        // dump again.
        this.debugCheckAnimationTemp = this.DebugCheckAnimation;
	}

	void OnGUI()
	{
		if (!this.isDebugDisplay)
		{
			return;
		}
		GUI.skin = this.skin;
		// The page toolbar keeps its index in page between frames: 0 draws the tables, 1 the log.
		GUILayout.BeginArea(this.client);
		// 0ページは表示リスト、1ページはログ
		this.page = GUILayout.Toolbar(this.page, new string[] { "Display", "Log" });
		if (this.page == 0)
		{
			// Common strings first (such as fps), then scene strings, then counters.
			drawList(this.displayCommonStringList);
			drawList(this.displaySceneStringList);
			drawList(this.displaySceneCounterList);
		}
		else if (log != null)
		{
			// The log is null until PrintMessage has run once; before that the Log page is empty.
			GUILayout.Label(log.ToString());
		}
		GUILayout.EndArea();
	}

	/// <summary>
	/// Generic, so the string tables and the int counter table share one "key : value" label per
	/// entry.
	/// </summary>
	private void drawList<T>(Dictionary<string, T> list)
	{
		foreach (KeyValuePair<string, T> pair in list)
		{
			GUILayout.Label(pair.Key + " : " + pair.Value);
		}
	}

	private long monoMax;
	private long totalMax;
	private static StringBuilder log;

	public static void PrintMessage(object str)
	{
		if (isFreezing)
		{
			return;
		}

		if (log == null)
		{
			log	= new StringBuilder();
		}

		// New messages go in front, so the newest line is always at the top of the Log page.
		log.Insert(0, string.Format("{0}\n", str));

		// Keeps the first 2048 characters and drops the oldest text at the end; for example, a
		// length of 2100 removes 52 characters from index 2048, which can cut a line in half.
		if (log.Length > logMax)
		{
			int length = log.Length - logMax;
			log.Remove(logMax, length);
		}
	}
}
