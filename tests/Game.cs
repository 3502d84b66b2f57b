using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through its own start on the engine stand-in and plays it as a player would.</summary>
static class Game
{
	public static string DataDir;

	/// <summary>A fresh start (or a restart on the same data folder), then a few seconds of frames.</summary>
	public static void Start(string dataDir = null)
	{
		EngineHost.Reset();
		UnbiasedTime.Offset = TimeSpan.Zero;
		// Static events (and the ad SDK's callbacks) outlive the engine too: drop the subscriptions of
		// the previous run's objects, as a new process would (not before the first run: it would set
		// up the game's classes before their scene).
		if (DataDir != null)
		foreach (Type t in typeof(GameData).Assembly.GetTypes().Append(typeof(SupersonicEvents)).Where(t => !t.ContainsGenericParameters))
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (typeof(Delegate).IsAssignableFrom(f.FieldType) && (t == typeof(SupersonicEvents) || t.GetEvent(f.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) != null))
					f.SetValue(null, null);
		bool restart = DataDir != null;
		DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "minegame-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		EngineHost.Start(DataDir, 640, 1136);
		// As a new process: the power meter's state, timer and block listener (set up once, by GameData, on
		// the first scene), and no screen freeze left from an animation the last run cut short.
		if (restart)
		{
			PickaxePowerController.CurrentPowerState = PickaxePowerController.PowerState.Ready;
			PickaxePowerController.Init();
			mainGUI.ClearGUIState();
			PickaxeGO_Controller.isSwitchingPickaxe = false;
		}
		// The game's statics outlive the engine: start from a new game's data as a new process does,
		// and let the load (on a worker thread) finish.
		GameData.loadSucceeded = false;
		GameData.resetData();
		for (int i = 0; i < GameData.tutorialStates.Length; i++) GameData.tutorialStates[i] = true;   // resetData leaves these
		GameData.AchievementPopUpReply = false; Achievements.AState = Achievements.AchievementState.NotLoaded;
		// A notice the last run earned but did not show yet went with its process.
		((System.Collections.IList)typeof(Achievements).GetField("unshown", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		Run(3);
		Until(() => GameData.loadSucceeded);
	}

	public static void Run(float seconds) { EngineHost.Run(seconds); }

	/// <summary>Frames until the condition holds (work on the game's worker threads takes real time).</summary>
	public static void Until(Func<bool> done, int tries = 500)
	{
		for (int i = 0; i < tries && !done(); i++) { Thread.Sleep(20); Run(0.1f); }
	}

	/// <summary>The app goes to the background for that many seconds (the game's clock jumps ahead), comes back, then 2 s of frames;
	/// returns the real seconds that took, which the game's clock counts as time away too.</summary>
	public static double Away(double seconds)
	{
		var real = System.Diagnostics.Stopwatch.StartNew();
		EngineHost.Pause(true);
		UnbiasedTime.Offset += TimeSpan.FromSeconds(seconds);
		EngineHost.Pause(false);
		Run(2);
		return real.Elapsed.TotalSeconds;
	}

	public static string Screen() { return EngineHost.Screen(); }

	public static string[] Saves() { return Directory.GetFiles(DataDir, "pc*.xml"); }

	/// <summary>Saves are written on a worker thread: waits until the number of save files changes and every save is whole.</summary>
	public static void WaitForSave(int before)
	{
		for (int i = 0; i < 1000 && (Saves().Length == before || !Saves().All(Whole)); i++) Thread.Sleep(20);
	}

	static bool Whole(string save)
	{
		try { System.Xml.Linq.XDocument.Load(save); return true; }
		catch (Exception) { return false; }
	}

	/// <summary>The topmost entry of that kind whose text contains the given text, or null.</summary>
	public static ScreenRecord.Entry Find(string text, string kind = "Button")
	{
		return ScreenRecord.Entries.LastOrDefault(e => e.Kind == kind && e.Text != null && e.Text.Contains(text));
	}

	/// <summary>Taps the centre of a button (or of a label drawn on a blank button) on the screen; fails with the screen if it is not there.</summary>
	public static void Tap(string text)
	{
		var e = Find(text) ?? Find(text, "Label");
		Assert.True(e != null, "no button \"" + text + "\" on screen:\n" + Screen());
		TapAt(e.Rect.center.x, e.Rect.center.y);
	}

	public static void TapAt(float x, float y, int fingers = 1)
	{
		Thread.Sleep(60); // the game ignores taps closer than 50 ms of real time
		EngineHost.Tap(x, y, fingers);
		while (!EngineHost.InputIdle) EngineHost.Frame(1f / 30f);
		Run(1);
	}
}
