// Stand-in for Unity's GUI event: Event (Event.current per OnGUI pass), EventType and KeyCode.
using System;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12, Ignore = 11 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	public class Event
	{
		/// <summary>The event of the OnGUI pass running now (null outside OnGUI).</summary>
		public static Event current { get; set; }

		public EventType type;
		/// <summary>Where the pointer is in GUI points (top-left origin), before GUI.matrix and groups.</summary>
		internal Vector2 screenPosition;
		internal Vector2 rawDelta;
		public int button;
		public KeyCode keyCode;
		public char character;
		public int clickCount;

		public Event() { }
		public Event(Event other)
		{
			type = other.type; screenPosition = other.screenPosition; rawDelta = other.rawDelta; button = other.button;
			keyCode = other.keyCode; character = other.character; clickCount = other.clickCount;
		}

		public EventType rawType { get { return type; } }
		/// <summary>The pointer in the coordinates of the current group, scroll view and GUI.matrix.</summary>
		public Vector2 mousePosition { get { return GUIClip.ToLocal(screenPosition); } set { screenPosition = GUIClip.ToScreen(value); } }
		public Vector2 delta { get { return GUIClip.ToLocalVector(rawDelta); } set { rawDelta = value; } }
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag || type == EventType.MouseMove; } }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public EventType GetTypeForControl(int controlID) { return type; }

		public void Use() { if (type != EventType.Repaint && type != EventType.Layout) type = EventType.Used; }
	}
}
