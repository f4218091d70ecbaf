// Stand-in for the native bridge plug-in (not available): cloud save. The "cloud" is a folder on this machine:
// CloudSaveProcess.Folder, or else the environment variable CLOUDSAVE_DIR. Signing in takes the
// user id from CLOUDSAVE_USER (default "local-user"); each user's file is kept as <folder>/<user id>.
// Answers come at once through the callbacks; with no folder set, or a failed copy, through OnError.
using System;
using System.IO;
using UnityEngine;

namespace VALVIDORUnityNativeBridge.Scripts.CloudSave
{
	public class CloudSaveProcess : MonoBehaviour
	{
		static string folder;
		static CloudSaveProcess() { Host.Resetting += () => folder = null; }

		/// <summary>The cloud folder; unset, CLOUDSAVE_DIR.</summary>
		public static string Folder
		{
			get { return folder ?? Environment.GetEnvironmentVariable("CLOUDSAVE_DIR"); }
			set { folder = value; }
		}

		public Action<string> OnError;
		/// <summary>Signed in, with the cloud user id.</summary>
		public Action<string> OnInitializeCloud;
		public Action OnUploadedCloud;
		public Action OnDownloadedCloud;

		string userId;

		/// <summary>Signs in.</summary>
		public void SetupCloudSaving()
		{
			if (string.IsNullOrEmpty(Folder))
			{
				OnError?.Invoke("No cloud folder is set (CLOUDSAVE_DIR).");
				return;
			}
			userId = Environment.GetEnvironmentVariable("CLOUDSAVE_USER");
			if (string.IsNullOrEmpty(userId))
			{
				userId = "local-user";
			}
			OnInitializeCloud?.Invoke(userId);
		}

		/// <summary>Uploads the file at path as the signed-in user's save.</summary>
		public void PutFileToCloud(string path)
		{
			try
			{
				Directory.CreateDirectory(Folder);
				File.Copy(path, CloudFilePath(), true);
			}
			catch (Exception e)
			{
				OnError?.Invoke(e.Message);
				return;
			}
			OnUploadedCloud?.Invoke();
		}

		/// <summary>Downloads the signed-in user's save to path.</summary>
		public void LoadFileFromCloud(string path)
		{
			try
			{
				File.Copy(CloudFilePath(), path, true);
			}
			catch (Exception e)
			{
				OnError?.Invoke(e.Message);
				return;
			}
			OnDownloadedCloud?.Invoke();
		}

		string CloudFilePath()
		{
			if (userId == null)
			{
				throw new InvalidOperationException("Not signed in to the cloud.");
			}
			return Path.Combine(Folder, userId);
		}
	}
}
