// Stand-in for the Unity player: the host's handle on the engine stand-in (start, frames, pause, quit).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>Raised on the main thread at the start of every frame, before any Update.</summary>
		public static event Action FrameStarted;

		internal static void RaiseFrameStarted()
		{
			if (FrameStarted != null) FrameStarted();
		}

		/// <summary>Set when the game called Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Starts the player: data folder, screen size, saved prefs, then the [RuntimeInitializeOnLoadMethod] hooks (which build the scene).</summary>
		public static void Start(string dataPath, int width, int height)
		{
			System.IO.Directory.CreateDirectory(dataPath);
			Application.persistentDataPath = dataPath;
			UnityEngine.Screen.SetSize(width, height);
			PlayerPrefs.Load();
			if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "Assembly-CSharp"))
			{
				try { Assembly.Load("Assembly-CSharp"); }
				catch (Exception e) { Debug.LogException(e); }
			}
			var hooks = new List<KeyValuePair<MethodInfo, RuntimeInitializeLoadType>>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (!a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine")) continue; // only the game's assemblies hold the hooks
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var at = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
						if (at != null && m.GetParameters().Length == 0) hooks.Add(new KeyValuePair<MethodInfo, RuntimeInitializeLoadType>(m, at.loadType));
					}
			}
			foreach (var h in hooks.OrderBy(h => h.Value == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1))
			{
				try { h.Key.Invoke(null, null); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			}
		}

		/// <summary>Runs one frame of dt seconds.</summary>
		public static void Frame(float dt) { PlayerLoop.Frame(dt); }

		/// <summary>Runs frames of 1/30 s for that many seconds of game time.</summary>
		public static void Run(float seconds)
		{
			int n = Math.Max(1, (int)Math.Round(seconds * 30f));
			for (int i = 0; i < n; i++) Frame(1f / 30f);
		}

		/// <summary>The app goes to the background (true) or comes back (false).</summary>
		public static void Pause(bool paused)
		{
			PlayerLoop.SendAll("OnApplicationPause", paused);
			if (paused) PlayerPrefs.Save();
		}

		/// <summary>The app closes: OnApplicationQuit, then the prefs are saved.</summary>
		public static void Quit()
		{
			PlayerLoop.SendAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		/// <summary>Destroys every scene object and clears the engine's state so that Start can run again (with another data folder).</summary>
		public static void Reset()
		{
			foreach (GameObject go in Scene.Objects.ToArray())
				if (go.transform.parent == null) Object.DestroyNow(go);
			Scene.Objects.Clear();
			Scene.Behaviours.Clear();
			PlayerLoop.Reset();
			Resources.Reset();
			Time.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			UnityEngine.Screen.Reset();
			Social.Reset();
			ResetInput();
			QuitRequested = false;
		}
	}
}
