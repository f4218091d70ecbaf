using UnityEngine;
using System.IO;

namespace Platforms.Android
{
	//Android用
	public class AndroidFileIO : FileIO
	{
		public AndroidFileIO()
		{ }

		/// <summary>
		/// OpenOrCreate gives an empty file instead of throwing when it is missing. On other
		/// platforms this returns null.
		/// </summary>
		public override FileStream Open(string filename, FileAccess fa, FileShare fs)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				FileInfo info = new FileInfo(GamePersistentDataPath + "/" + filename);
				return info.Open(FileMode.OpenOrCreate, fa, fs);
			}
			return null;
		}

		public override void Copy(string sourceFilename, string dstFilename)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				FileInfo info = new FileInfo(GamePersistentDataPath + "/" + sourceFilename);
				FileInfo info2 = new FileInfo(GamePersistentDataPath + "/" + dstFilename);
				// An existing destination is overwritten; on other platforms nothing is copied.
				info.CopyTo(info2.FullName, true);
			}
		}
	}
}
