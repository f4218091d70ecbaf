/*
 * Uses Unity's Java bridge to ask the current Android activity for its internal files and cache
 * directories and its external files and cache directories, and keeps their canonical paths in
 * static fields. GetFilesDir runs the query the first time it finds an empty value. DebugString
 * only formats what has been stored, so the other three fields stay null until CheckPathData has
 * run.
 */
using UnityEngine;

public static class SpecialPath
{
    /// <summary>
    /// Starts empty rather than null, and GetFilesDir treats both as not yet queried.
    /// </summary>
    private static string _FilesDir = string.Empty;
    private static string _CacheDir;
    private static string _ExternalFilesDir;
    private static string _ExternalCacheDir;

    public static string DebugString
    {
        get
        {
            return string.Format("{0}\n{1}\n{2}\n{3}", _FilesDir, _CacheDir, _ExternalFilesDir, _ExternalCacheDir);
        }
    }

    public static string GetFilesDir()
    {
        if (string.IsNullOrEmpty(_FilesDir))
        {
            CheckPathData();
        }
        return _FilesDir;
    }

    public static void CheckPathData()
    {
        // Each using block disposes its Java reference once the path has been copied into a C#
        // string.
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject context = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject FilesDir = context.Call<AndroidJavaObject>("getFilesDir"))
                {
                    _FilesDir = FilesDir.Call<string>("getCanonicalPath");
                }

                using (AndroidJavaObject CacheDir = context.Call<AndroidJavaObject>("getCacheDir"))
                {
                    _CacheDir = CacheDir.Call<string>("getCanonicalPath");
                }

                // Any exception here leaves placeholder text instead of a path, including the one
                // raised when the directory object comes back null.
                try
                {
                    using (AndroidJavaObject ExternalFilesDir = context.Call<AndroidJavaObject>("getExternalFilesDir", null))
                    {
                        _ExternalFilesDir = ExternalFilesDir.Call<string>("getCanonicalPath");
                    }
                }
                catch
                {
                    _ExternalFilesDir = "permission not allowed";
                }

                try
                {
                    using (AndroidJavaObject ExternalCacheDir = context.Call<AndroidJavaObject>("getExternalCacheDir"))
                    {
                        _ExternalCacheDir = ExternalCacheDir.Call<string>("getCanonicalPath");
                    }
                }
                catch
                {
                    _ExternalCacheDir = "permission not allowed";
                }
            }
        }
    }
}
