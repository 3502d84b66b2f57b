// Stand-in for the device's input as the Unity player receives it: the host's taps, holds, shakes and typing, queued and played out over the next frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>Each step runs at the start of a frame and returns true when it is finished.</summary>
		static readonly Queue<Func<bool>> inputSteps = new Queue<Func<bool>>();

		/// <summary>True when every queued input has been played.</summary>
		public static bool InputIdle { get { lock (inputSteps) return inputSteps.Count == 0; } }

		/// <summary>The screen record of the last frame's Repaint.</summary>
		public static string Screen() { return ScreenRecord.Dump(); }

		/// <summary>A tap at a GUI point (top-left origin) with that many fingers: pressed in one frame, released in the next.</summary>
		public static void Tap(float x, float y, int fingers = 1)
		{
			Enqueue(() => { Input.Press(new Vector2(x, y), Math.Max(1, fingers)); return true; }, () => { Input.Release(); return true; });
		}

		/// <summary>Presses at a GUI point and keeps it held for that many seconds of game time, then releases.</summary>
		public static void Hold(float x, float y, float seconds)
		{
			float end = -1;
			Enqueue(() => { Input.Press(new Vector2(x, y), 1); end = Time.unscaledTime + seconds; return true; },
				() => { if (Time.unscaledTime < end) return false; Input.Release(); return true; });
		}

		/// <summary>Presses at one GUI point, moves to another over that many frames, then releases.</summary>
		public static void Drag(float x1, float y1, float x2, float y2, int frames = 10)
		{
			int n = 0;
			frames = Math.Max(1, frames);
			Enqueue(() => { Input.Press(new Vector2(x1, y1), 1); return true; },
				() => { n++; Input.Move(new Vector2(x1 + (x2 - x1) * n / frames, y1 + (y2 - y1) * n / frames)); return n >= frames; },
				() => { Input.Release(); return true; });
		}

		/// <summary>One shake of the device: a sideways jolt for a frame, then back to rest.</summary>
		public static void Swing()
		{
			Enqueue(() => { Input.acceleration = new Vector3(-3f, -1f, 0); return true; }, () => { Input.acceleration = Input.Rest; return true; });
		}

		/// <summary>Text typed on the keyboard: to the focused TextField and an open TouchScreenKeyboard (no Return is added).</summary>
		public static void Type(string text)
		{
			Enqueue(() => { Input.TypeText(text); return true; });
		}

		/// <summary>A key pressed for one frame, by KeyCode or Unity key name (Escape, Space, Return, ...).</summary>
		public static void Key(string name)
		{
			KeyCode k;
			try { k = Input.ParseKey(name); }
			catch (ArgumentException e) { Debug.LogWarning(e.Message); return; }
			Enqueue(() => { Input.KeyPress(k, true); return true; }, () => { Input.KeyPress(k, false); return true; });
		}

		/// <summary>Clears the queued input and the input, focus and screen state (EngineHost.Reset).</summary>
		internal static void ResetInput()
		{
			lock (inputSteps) inputSteps.Clear();
			Input.Reset();
			GUIUtility.hotControl = GUIUtility.keyboardControl = 0;
			TouchScreenKeyboard.Reset();
			GUIFrame.Reset();
			ScreenRecord.Begin(); ScreenRecord.Commit();
		}

		static void Enqueue(params Func<bool>[] steps)
		{
			Input.Hook();
			lock (inputSteps) foreach (var s in steps) inputSteps.Enqueue(s);
		}

		internal static void PlayInputStep()
		{
			Func<bool> step;
			lock (inputSteps) { if (inputSteps.Count == 0) return; step = inputSteps.Peek(); }
			if (step()) lock (inputSteps) inputSteps.Dequeue();
		}
	}
}
