// Stand-in for Unity's Input (mouse, touches, keys, accelerometer, gyro), fed by the host through EngineHost.Tap/Hold/Swing/Type/Key.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps pointer, button, touch, key and acceleration state that the host sets through Press,
	/// Move, Release, KeyPress and TypeText, turning GUI points (top-left origin) into screen
	/// coordinates. BeginFrame, hooked to EngineHost.FrameStarted, ends last frame's presses and
	/// releases, plays the host's next queued step and then records one acceleration event for the
	/// frame.
	/// </summary>
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		/// <summary>Screen pixels, bottom-left origin.</summary>
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public struct AccelerationEvent
	{
		public Vector3 acceleration { get; internal set; }
		public float deltaTime { get; internal set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
	}

	public static class Input
	{
		/// <summary>The device at rest, upright in portrait: gravity only.</summary>
		internal static readonly Vector3 Rest = new Vector3(0, -1, 0);

		static Vector2 pointer;                 // GUI points, top-left origin
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly List<Touch> touchList = new List<Touch>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly List<AccelerationEvent> accelEvents = new List<AccelerationEvent>();
		/// <summary>The GUI events of this frame, played by GUIFrame between Layout and Repaint.</summary>
		internal static readonly List<Event> guiEvents = new List<Event>();

		static Input() { EngineHost.FrameStarted += BeginFrame; }
		/// <summary>Makes sure the frame hook is in place (the static constructor runs).</summary>
		internal static void Hook() { }

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 acceleration { get; internal set; } = Rest;
		public static Gyroscope gyro { get; } = new Gyroscope();
		/// <summary>
		/// Only TypeText adds to inputString; unlike Unity, pressing Backspace or Return through
		/// KeyPress adds no '\b' or '\n' here.
		/// </summary>
		public static string inputString { get; private set; } = "";

		public static Vector3 mousePosition { get { return new Vector3(pointer.x, Screen.height - pointer.y, 0); } }
		public static bool GetMouseButton(int b) { return b >= 0 && b < 3 && held[b]; }
		public static bool GetMouseButtonDown(int b) { return b >= 0 && b < 3 && down[b]; }
		public static bool GetMouseButtonUp(int b) { return b >= 0 && b < 3 && up[b]; }

		public static int touchCount { get { return multiTouchEnabled ? touchList.Count : Math.Min(1, touchList.Count); } }
		public static Touch GetTouch(int i) { if (i < 0 || i >= touchCount) throw new ArgumentException("Index out of bounds."); return touchList[i]; }
		public static Touch[] touches { get { return touchList.Take(touchCount).ToArray(); } }

		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		public static bool GetKeyDown(string name) { return GetKeyDown(ParseKey(name)); }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || down.Contains(true); } }

		public static int accelerationEventCount { get { return accelEvents.Count; } }
		public static AccelerationEvent[] accelerationEvents { get { return accelEvents.ToArray(); } }

		/// <summary>Unity's key names ("space", "escape", "a", "1", "up", "enter") or KeyCode names.</summary>
		internal static KeyCode ParseKey(string name)
		{
			KeyCode k;
			string n = name.Trim().ToLowerInvariant();
			if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
			switch (n)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.Return;
				case "backspace": return KeyCode.Backspace;
			}
			if (Enum.TryParse(n.Replace(" ", ""), true, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		/// <summary>Start of a frame: last frame's presses and releases end, then the host's next queued step plays.</summary>
		internal static void BeginFrame()
		{
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; t.deltaTime = Time.deltaTime;
				touchList[i] = t;
			}
			Array.Clear(down, 0, 3); Array.Clear(up, 0, 3);
			keysDown.Clear();
			inputString = "";
			accelEvents.Clear();
			guiEvents.Clear();
			EngineHost.PlayInputStep();
			accelEvents.Add(new AccelerationEvent { acceleration = acceleration, deltaTime = Time.deltaTime });
		}

		internal static void Reset()
		{
			pointer = Vector2.zero; touchList.Clear(); guiEvents.Clear(); accelEvents.Clear();
			Array.Clear(held, 0, 3); Array.Clear(down, 0, 3); Array.Clear(up, 0, 3);
			keysDown.Clear();
			inputString = ""; acceleration = Rest; gyro.enabled = false; multiTouchEnabled = true;
		}

		/// <summary>Fingers go down at a GUI point (top-left origin); the first one also presses the mouse.</summary>
		internal static void Press(Vector2 gui, int fingers)
		{
			pointer = gui;
			held[0] = down[0] = true;
			touchList.Clear();
			for (int i = 0; i < fingers; i++)
				touchList.Add(new Touch { fingerId = i, position = ToScreen(gui), tapCount = 1, phase = TouchPhase.Began, deltaTime = Time.deltaTime });
			guiEvents.Add(new Event { type = EventType.MouseDown, screenPosition = gui, button = 0, clickCount = 1 });
		}

		/// <summary>The pressed fingers move to a GUI point.</summary>
		internal static void Move(Vector2 gui)
		{
			Vector2 d = gui - pointer;
			pointer = gui;
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				t.position = ToScreen(gui); t.deltaPosition = new Vector2(d.x, -d.y); t.phase = TouchPhase.Moved;
				touchList[i] = t;
			}
			if (held[0]) guiEvents.Add(new Event { type = EventType.MouseDrag, screenPosition = gui, rawDelta = d, button = 0 });
		}

		internal static void Release()
		{
			held[0] = false; up[0] = true;
			for (int i = 0; i < touchList.Count; i++) { Touch t = touchList[i]; t.phase = TouchPhase.Ended; touchList[i] = t; }
			guiEvents.Add(new Event { type = EventType.MouseUp, screenPosition = pointer, button = 0, clickCount = 1 });
		}

		internal static void KeyPress(KeyCode k, bool press)
		{
			if (press) { keysDown.Add(k); guiEvents.Add(new Event { type = EventType.KeyDown, keyCode = k, screenPosition = pointer }); }
			else guiEvents.Add(new Event { type = EventType.KeyUp, keyCode = k, screenPosition = pointer });
			TouchScreenKeyboard.ReceiveKey(k, press);
		}

		internal static void TypeText(string text)
		{
			inputString += text;
			foreach (char c in text) guiEvents.Add(new Event { type = EventType.KeyDown, character = c, screenPosition = pointer });
			TouchScreenKeyboard.ReceiveText(text);
		}

		/// <summary>The current pointer position for the GUI's Layout and Repaint events.</summary>
		internal static Vector2 guiPointer { get { return pointer; } }

		static Vector2 ToScreen(Vector2 gui) { return new Vector2(gui.x, Screen.height - gui.y); }
	}
}
