// Stand-in for Unity's Application, Screen, SystemInfo, QualitySettings and Handheld on an Android device.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public static class Application
	{
		/// <summary>Every OpenURL / ExternalEval the game made, in order ("OpenURL url", "ExternalEval script").</summary>
		public static readonly List<string> Calls = new List<string>();

		/// <summary>
		/// Fixed here to an Android player, unlike Unity, which reports the platform it actually
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Empty unless set from inside this assembly; Unity always gives the app's writable data
		/// folder.
		/// </summary>
		public static string persistentDataPath { get; internal set; } = "";
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string version { get; set; } = "2.20";
		public static string bundleIdentifier { get; set; } = "com.game.mining";
		public static string identifier { get { return bundleIdentifier; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		static void Record(string what)
		{
			lock (Calls) Calls.Add(what);
			Console.Error.WriteLine("[Application] " + what);
		}
		/// <summary>
		/// OpenURL and ExternalEval only record and log the call in this stub; Unity opens the link
		/// or runs the script.
		/// </summary>
		public static void OpenURL(string url) { Record("OpenURL " + url); }
		public static void ExternalEval(string script) { Record("ExternalEval " + script); }
		/// <summary>
		/// Only records the call and raises a flag; Unity quits the player.
		/// </summary>
		public static void Quit() { Record("Quit"); EngineHost.QuitRequested = true; }

		/// <summary>Writes the screen record (the last frame's drawn controls) to that file in the data folder.</summary>
		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
		/// <summary>
		/// Writes a text dump of the screen record rather than a PNG image as Unity does, and
		/// superSize is ignored.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize)
		{
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			File.WriteAllText(path, ScreenRecord.Dump());
			Record("CaptureScreenshot " + path);
		}

		internal static void Reset()
		{
			lock (Calls) Calls.Clear();
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			targetFrameRate = -1;
			persistentDataPath = "";
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 1136;
		public static float dpi { get; set; } = 326f;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool fullScreen { get; set; } = true;
		public static void SetResolution(int w, int h, bool fullscreen) { SetSize(w, h); fullScreen = fullscreen; }
		public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) { SetResolution(w, h, fullscreen); }
		internal static void SetSize(int w, int h) { width = w; height = h; }
		internal static void Reset() { width = 640; height = 1136; orientation = ScreenOrientation.Portrait; sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public static class SystemInfo
	{
		/// <summary>Stable per data folder: made once and kept there.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string dir = string.IsNullOrEmpty(Application.persistentDataPath) ? AppContext.BaseDirectory : Application.persistentDataPath;
				string file = Path.Combine(dir, "device-id");
				if (File.Exists(file)) return File.ReadAllText(file).Trim();
				string id = Guid.NewGuid().ToString("N");
				try { File.WriteAllText(file, id); } catch (IOException) { }
				return id;
			}
		}
		public static string deviceModel { get { return "Stand-in Phone"; } }
		public static string operatingSystem { get { return "Android OS 7.0 / API-24"; } }
		public static bool supportsGyroscope { get { return true; } }
	}

	public static class QualitySettings
	{
		public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	public static class Handheld
	{
		static void Log(string what) { Console.Error.WriteLine("[Handheld] " + what); }
		public static void Vibrate() { Log("Vibrate"); }
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { Log("SetActivityIndicatorStyle " + style); }
		public static void StartActivityIndicator() { Log("StartActivityIndicator"); }
		public static void StopActivityIndicator() { Log("StopActivityIndicator"); }
	}
}
