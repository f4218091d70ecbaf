using System;
using System.IO;
using UnityEngine;
using VALVIDORUnityNativeBridge.Scripts.FA;

namespace Game.Analytics
{
	/// <summary>
	/// アナリティクス用に端末に残しておく状態。
	/// </summary>
	public static class TenshokuLocalState
	{
		private const string FirstOpenDateFileName = "first_open_date";

		/// <summary>
		/// 最初に開いた日付・時刻を端末に記録し、ユーザプロパティ first_open_date として送る。
		/// Once the date is recorded, later calls do nothing.
		/// </summary>
		public static void ExecuteToSendFirstOpenDate()
		{
			string path = Path.Combine(Application.persistentDataPath, FirstOpenDateFileName);
			if (File.Exists(path))
			{
				return;
			}

			string date = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			File.WriteAllText(path, date);
			BWGFA.SetUserProperty("first_open_date", date);
		}
	}
}
