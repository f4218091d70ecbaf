/*
 * Implements FileIO for the Windows editor and player by appending file names to
 * Application.persistentDataPath after a slash.
 */
using System.IO;
using UnityEngine;

namespace Platforms.Windows
{
    public class WindowsFileIO : FileIO
    {
        public override FileStream Open(string filename, FileAccess fa, FileShare fs)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    FileInfo file = new FileInfo(Application.persistentDataPath + "/" + filename);
                    // OpenOrCreate keeps the existing contents, or creates an empty file if there
                    // is none. The caller's FileAccess and FileShare are passed straight through.
                    return file.Open(FileMode.OpenOrCreate, fa, fs);

                default:
                    // Non-Windows platforms get null instead of a stream.
                    return null;
            }
        }

        public override void Copy(string sourceFilename, string dstFilename)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    {
                        FileInfo srcFile = new FileInfo(Application.persistentDataPath + "/" + sourceFilename);
                        FileInfo dstFile = new FileInfo(Application.persistentDataPath + "/" + dstFilename);
                        // Overwrite is enabled, so the destination is replaced if present. On
                        // other platforms Copy does nothing.
                        srcFile.CopyTo(dstFile.FullName, true);
                        break;
                    }
            }
        }
	}
}
