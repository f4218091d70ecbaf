/*
 * Implements FileIO on iPhone by resolving file names against Application.persistentDataPath.
 */
using System.IO;
using UnityEngine;

namespace Platforms.IOS
{
    public class IOSFileIO : FileIO
    {
        public override FileStream Open(string filename, FileAccess fa, FileShare fs)
        {
            // On any other platform Open returns null rather than a stream.
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                return null;
            }

            FileInfo file = new FileInfo(Application.persistentDataPath + "/" + filename);
            // OpenOrCreate creates an empty file when the name is missing instead of failing.
            return file.Open(FileMode.OpenOrCreate, fa, fs);
        }

        public override void Copy(string sourceFilename, string dstFilename)
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                return;
            }

            FileInfo srcFile = new FileInfo(Application.persistentDataPath + "/" + sourceFilename);
            FileInfo dstFile = new FileInfo(Application.persistentDataPath + "/" + dstFilename);
            // Overwrite is true, so an existing destination file is replaced.
            srcFile.CopyTo(dstFile.FullName, true);
        }
	}
}
