// Stand-in for Unity's Android Java bridge (no device here): AndroidJavaClass/AndroidJavaObject
// answer only the Java calls the game makes — the activity's files and cache folders (folders
// under Application.persistentDataPath), its toString, and the toast (printed).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string kind;
		internal AndroidJavaObject(string kind, bool _) { this.kind = kind; }

		public T Call<T>(string methodName, params object[] args)
		{
			object result;
			switch (methodName)
			{
				case "getFilesDir": result = new AndroidJavaObject(Dir("files"), true); break;
				case "getCacheDir": result = new AndroidJavaObject(Dir("cache"), true); break;
				case "getExternalFilesDir": result = new AndroidJavaObject(Dir("external/files"), true); break;
				case "getExternalCacheDir": result = new AndroidJavaObject(Dir("external/cache"), true); break;
				case "getCanonicalPath": case "getAbsolutePath": result = kind; break;
				case "toString": result = kind; break;
				default: throw new InvalidOperationException("No Java method " + methodName + " on " + kind);
			}
			return (T)result;
		}

		static string Dir(string sub)
		{
			var path = System.IO.Path.Combine(Application.persistentDataPath, sub);
			System.IO.Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// Dispose does nothing in this stub, unlike Unity, which releases the reference to the
		/// Java object here.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string className;
		public AndroidJavaClass(string className) : base(className, true) { this.className = className; }

		public T GetStatic<T>(string fieldName)
		{
			if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("activity", true);
			throw new InvalidOperationException("No Java field " + fieldName + " on " + className);
		}
		public void CallStatic(string methodName, params object[] args)
		{
			if (methodName == "ShowToastShort") Console.WriteLine("Toast: " + args[0]);
			else throw new InvalidOperationException("No Java method " + methodName + " on " + className);
		}
	}
}
