/*
 * Implements FileIO for Android, with file names resolved under GamePersistentDataPath. On any
 * other platform Open returns null and Copy does nothing.
 */
using UnityEngine;
using System.IO;

namespace Platforms.Android
{
	//Android用
	public class AndroidFileIO : FileIO
	{
		public AndroidFileIO()
		{ }

		public override FileStream Open(string filename, FileAccess fa, FileShare fs)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				FileInfo file = new FileInfo(GamePersistentDataPath + "/" + filename);
				// OpenOrCreate makes a missing file as an empty one instead of throwing.
				return file.Open(FileMode.OpenOrCreate, fa, fs);
			}
			return null;
		}

		public override void Copy(string sourceFilename, string dstFilename)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				FileInfo srcFile = new FileInfo(GamePersistentDataPath + "/" + sourceFilename);
				FileInfo dstFile = new FileInfo(GamePersistentDataPath + "/" + dstFilename);
				// Passing true overwrites an existing destination file.
				srcFile.CopyTo(dstFile.FullName, true);
			}
		}
	}
}
