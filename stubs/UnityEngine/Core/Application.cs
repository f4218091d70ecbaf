// Stand-in for Unity's Application, Time, Debug and Input (engine not present). The platform is
// Android, the game's target; the genuine check is available and answers not genuine; OpenURL
// records the address; Quit ends the host's frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		static string dataPath;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isPlaying => true;
		public static bool genuineCheckAvailable => true;
		public static bool genuine => false;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>The host may take the device off the network.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Set by the host (the device's data folder); defaults to a folder under the temp folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
					System.IO.Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
			set { dataPath = value; System.IO.Directory.CreateDirectory(value); }
		}
		/// <summary>
		/// Both folders lie under persistentDataPath in this stub, and neither is created. In Unity
		/// the cache path is a separate folder, and the streaming assets path points into the app's
		/// own packaged data.
		/// </summary>
		public static string temporaryCachePath => System.IO.Path.Combine(persistentDataPath, "cache");
		public static string streamingAssetsPath => System.IO.Path.Combine(persistentDataPath, "StreamingAssets");

		public static void Quit()
		{
			Host.Quit = true;
			Debug.Log("Application.Quit");
			Host.SendQuit();
		}
		public static void OpenURL(string url) => Host.OpenedUrls.Add(url);

		internal static void Reset() { internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; targetFrameRate = -1; }
	}

	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = unscaledTime = 0f; frameCount = 0; timeScale = 1f; }
	}

	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	public static class Debug
	{
		sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; }
		public static ILogger unityLogger { get; } = new Logger();
		public static bool isDebugBuild => true;
		/// <summary>Everything logged, for the host to read.</summary>
		public static readonly List<string> Lines = new List<string>();

		static void Write(string prefix, object message)
		{
			if (!unityLogger.logEnabled) return;
			var line = prefix + (message?.ToString() ?? "Null");
			if (Lines.Count > 5000) Lines.RemoveRange(0, 1000);
			Lines.Add(line);
		}
		public static void Log(object message) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		/// <summary>
		/// This line is written even when unityLogger.logEnabled is false, unlike Unity, where a
		/// disabled logger drops exceptions too.
		/// </summary>
		public static void LogException(Exception e) => Lines.Add("Exception: " + e);
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public sealed class Gyroscope
	{
		public bool enabled { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static bool multiTouchEnabled { get; set; } = true;
		public static Gyroscope gyro { get; } = new Gyroscope();
		/// <summary>
		/// No touch ever arrives in this stub, unlike Unity, which reports the screen's current
		/// touches.
		/// </summary>
		public static Touch[] touches => new Touch[0];
		public static int touchCount => 0;

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		/// <summary>Host: the key is down during the next frame.</summary>
		internal static void Press(KeyCode key) => down.Add(key);

		internal static void EndFrame() => down.Clear();
		internal static void Reset() => down.Clear();
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323
	}
}
