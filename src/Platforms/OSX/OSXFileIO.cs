/*
 * Implements FileIO for the macOS editor and player, resolving both file names under
 * Application.persistentDataPath.
 */
using System.IO;
using UnityEngine;

namespace Platforms.OSX
{
    public class OSXFileIO : FileIO
    {
        public override FileStream Open(string filename, FileAccess fa, FileShare fs)
        {
            switch (Application.platform)
			{
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:
					{
						FileInfo file = new FileInfo(Application.persistentDataPath + "/" + filename);
						// OpenOrCreate creates an empty file when none exists; access and share
						// modes come from the caller.
						return file.Open(FileMode.OpenOrCreate, fa, fs);
					}
			}

            // Other platforms get null here, and Copy does nothing on them.
            return null;
        }

        public override void Copy(string sourceFilename, string dstFilename)
        {
            switch (Application.platform)
			{
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:
					{
						FileInfo srcFile = new FileInfo(Application.persistentDataPath + "/" + sourceFilename);
						FileInfo dstFile = new FileInfo(Application.persistentDataPath + "/" + dstFilename);
						// Copying onto an existing file replaces it because overwrite is true.
						srcFile.CopyTo(dstFile.FullName, true);
						break;
					}
            }
        }
	}
}
