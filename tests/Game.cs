using System;
using System.IO;
using System.Linq;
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
		DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "minegame-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		EngineHost.Start(DataDir, 640, 1136);
		Run(3);
	}

	public static void Run(float seconds) { EngineHost.Run(seconds); }

	public static string Screen() { return EngineHost.Screen(); }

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
