// Plumbing shared by the SDK stand-ins (no SDK of its own): SDK callbacks run on the main thread on a later frame, from EngineHost.FrameStarted.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class StandInQueue
{
	sealed class Item { public Action action; public int frames, epoch; }

	static readonly List<Item> items = new List<Item>();
	static bool hooked;
	static int lastFrame;

	/// <summary>Counts engine restarts (the frame counter going back): callbacks of an earlier run are dropped.</summary>
	internal static int Epoch { get { lock (items) { CheckEpoch(); return epoch; } } }
	static int epoch;

	static void CheckEpoch()
	{
		if (Time.frameCount < lastFrame) epoch++;
		lastFrame = Time.frameCount;
	}

	/// <summary>Runs the action on the main thread at the start of a later frame (1 = the next one). Any thread may post.</summary>
	internal static void Post(Action action, int frames = 1)
	{
		lock (items)
		{
			if (!hooked) { hooked = true; EngineHost.FrameStarted += Run; }
			CheckEpoch();
			items.Add(new Item { action = action, frames = Math.Max(1, frames), epoch = epoch });
		}
	}

	static void Run()
	{
		var due = new List<Item>();
		lock (items)
		{
			CheckEpoch();
			foreach (Item i in items.ToArray())
			{
				if (i.epoch != epoch) items.Remove(i);
				else if (--i.frames <= 0) { items.Remove(i); due.Add(i); }
			}
		}
		foreach (Item i in due)
		{
			try { i.action(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}

	internal static void Clear() { lock (items) items.Clear(); }
}
