/*
 * Picks a FileIO subclass from Application.platform and uses it to open or copy files.
 * CreateInstance also records the resolved path of the opened file in SystemScene.SaveDataPath,
 * which other code can read.
 */
using System.IO;
using Platforms.Android;
using Platforms.Windows;
using UnityEngine;
using Platforms.OSX;
using Platforms.IOS;

public abstract class FileIO
{
	public static string GamePersistentDataPath
	{
		get
		{
			SpecialPath.CheckPathData();
			return SpecialPath.GetFilesDir();
		}
	}

	/// <summary>
	/// Opens the file read-write with no sharing. Only Android, Windows, iPhone and macOS targets
	/// assign fs; on any other platform it stays null.
	/// </summary>
	public static FileStream CreateInstance(string filename)
	{
		UnityEngine.Debug.Log(filename);

		FileStream fs = null;
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				fs = new AndroidFileIO().Open(filename, FileAccess.ReadWrite, FileShare.None);
				break;
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
				fs = new WindowsFileIO().Open(filename, FileAccess.ReadWrite, FileShare.None);
				break;
			case RuntimePlatform.IPhonePlayer:
				fs = new IOSFileIO().Open(filename, FileAccess.ReadWrite, FileShare.None);
				break;
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
				fs = new OSXFileIO().Open(filename, FileAccess.ReadWrite, FileShare.None);
				break;
		}

		Debug.Log("セーブデータの場所：" + fs.Name);

		// Stores the full resolved path rather than the bare filename.
		SystemScene.SaveDataPath = fs.Name;

		return fs;
	}
	/// <summary>
	/// Copies only on Android and macOS; on every other platform the call does nothing.
	/// </summary>
	public static void CopyInstance(string src, string dst) 
	{
		switch(Application.platform)
		{
			case RuntimePlatform.Android:
				new AndroidFileIO().Copy(src, dst);
				break;
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
				new OSXFileIO().Copy(src, dst);
				break;
		}
	}

	public abstract FileStream Open(string filename, FileAccess fa, FileShare fs);
	public abstract void Copy(string sourceFilename, string dstFilename);
}
