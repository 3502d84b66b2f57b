// The host example: sets the data folder and screen, starts the engine stand-in (which loads the
// game's scene), runs frames in real time and reads one command a line from standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
	const float FrameTime = 1 / 30f;

	static int Main(string[] args)
	{
		string dataDir = Path.Combine(Path.GetTempPath(), "gamedata");
		for (int i = 0; i < args.Length - 1; i++)
			if (args[i] == "--data") dataDir = args[i + 1];

		// Commands are read on their own thread and run between frames on the main thread.
		var commands = new BlockingCollection<string>();
		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
			commands.CompleteAdding();
		}) { IsBackground = true };

		EngineHost.Start(dataDir, 640, 1136);
		reader.Start();

		// Time runs in ticks of a frame; while the app is paused (in the background) no frame runs,
		// but the clock and the waits go on.
		var clock = Stopwatch.StartNew();
		long frame = 0, waitUntilFrame = 0;
		bool paused = false;
		while (!EngineHost.QuitRequested)
		{
			// The next command runs once the last one's input has played out and its wait is over.
			if (frame >= waitUntilFrame && (paused || EngineHost.InputIdle))
			{
				string cmd;
				if (commands.TryTake(out cmd))
				{
					if (!Run(cmd.Trim(), frame, ref waitUntilFrame, ref paused)) break;
					continue;
				}
				if (commands.IsCompleted) break;
			}
			if (!paused) EngineHost.Frame(FrameTime);
			frame++;
			int ahead = (int)(frame * FrameTime * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0) Thread.Sleep(ahead);
		}
		EngineHost.Quit();
		return 0;
	}

	/// <summary>Runs one command; false means quit.</summary>
	static bool Run(string line, long frame, ref long waitUntilFrame, ref bool paused)
	{
		string[] a = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		string rest = a.Length > 1 ? a[1] : "";
		string[] p = rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (a[0].ToLowerInvariant())
			{
				case "screen": Console.WriteLine(EngineHost.Screen()); break;
				case "tap": EngineHost.Tap(F(p[0]), F(p[1]), p.Length > 2 ? int.Parse(p[2]) : 1); break;
				case "hold": EngineHost.Hold(F(p[0]), F(p[1]), F(p[2])); break;
				case "drag": EngineHost.Drag(F(p[0]), F(p[1]), F(p[2]), F(p[3])); break;
				case "swing": EngineHost.Swing(); break;
				case "type": EngineHost.Type(rest); break;
				case "key": EngineHost.Key(p[0]); break;
				case "wait": waitUntilFrame = frame + (long)Math.Round(F(p[0]) / FrameTime); break;
				case "pause": if (!paused) EngineHost.Pause(paused = true); break;
				case "resume": if (paused) EngineHost.Pause(paused = false); break;
				case "quit": return false;
				default: Console.Error.WriteLine("unknown command: " + line); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			Console.Error.WriteLine("bad command: " + line);
		}
		Console.Out.Flush();
		return true;
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
