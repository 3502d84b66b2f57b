// Stand-in for Unity's OnGUI dispatch and GUI clipping: each frame a Layout pass, the frame's input events, then Repaint, ordered by GUI.depth.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal static class GUIFrame
	{
		/// <summary>Each behaviour's GUI.depth as set during its previous OnGUI (Unity sorts by it).</summary>
		static Dictionary<MonoBehaviour, int> depths = new Dictionary<MonoBehaviour, int>();
		static MonoBehaviour current;
		static int currentBase;
		static readonly int[] idCounters = new int[8];

		internal static int depth
		{
			get { return current != null && depths.TryGetValue(current, out int d) ? d : 0; }
			set { if (current != null) depths[current] = value; }
		}

		internal static void Reset() { depths = new Dictionary<MonoBehaviour, int>(); current = null; Event.current = null; }

		/// <summary>Called by the player loop once per frame after LateUpdate with the active, enabled behaviours that have OnGUI.</summary>
		internal static void Run(IList<MonoBehaviour> behaviours, Action<MonoBehaviour> callOnGUI)
		{
			var kept = new Dictionary<MonoBehaviour, int>();
			foreach (MonoBehaviour b in behaviours) kept[b] = depths.TryGetValue(b, out int d) ? d : 0;
			depths = kept;
			// Top first: the lowest depth gets the input first; stable for equal depths.
			List<MonoBehaviour> top = behaviours.OrderBy(b => kept[b]).ToList();
			List<MonoBehaviour> back = behaviours.OrderByDescending(b => kept[b]).ToList();

			Pass(new Event { type = EventType.Layout, screenPosition = Input.guiPointer }, back, callOnGUI);
			foreach (Event e in Input.guiEvents.ToList())
			{
				bool used = Pass(e, top, callOnGUI);
				if (e.rawType == EventType.MouseUp || (e.rawType == EventType.MouseDown && !used)) GUIUtility.hotControl = 0;
				if (e.rawType == EventType.MouseDown && !used) GUIUtility.keyboardControl = 0;
			}
			ScreenRecord.Begin();
			Pass(new Event { type = EventType.Repaint, screenPosition = Input.guiPointer }, back, callOnGUI);
			ScreenRecord.Commit();
			Event.current = null;
			current = null;
		}

		/// <summary>Runs one event through the behaviours; true when a control used it.</summary>
		static bool Pass(Event e, List<MonoBehaviour> order, Action<MonoBehaviour> callOnGUI)
		{
			EventType type = e.type;
			Event.current = e;
			foreach (MonoBehaviour b in order)
			{
				if (b == null) continue;
				current = b;
				currentBase = b.GetInstanceID();
				Array.Clear(idCounters, 0, idCounters.Length);
				GUI.ResetState();
				try { callOnGUI(b); }
				catch (Exception ex) { Debug.LogException(ex); }
			}
			current = null;
			return type != EventType.Used && e.type == EventType.Used;
		}

		/// <summary>A control id that stays the same across passes and frames while the behaviour draws the same controls.</summary>
		internal static int NextId(int kind)
		{
			kind = Math.Min(kind, idCounters.Length - 1);
			int id = unchecked((currentBase * 31 + kind) * 4099 + ++idCounters[kind]);
			return id == 0 ? 1 : id;
		}
	}

	/// <summary>GUI.matrix plus the stack of scroll views: offsets and clip rects (in points before the matrix).</summary>
	internal static class GUIClip
	{
		struct Frame { public Vector2 offset; public Rect clip; }
		static readonly List<Frame> stack = new List<Frame>();
		internal static Matrix4x4 matrix = Matrix4x4.identity;

		internal static Vector2 Offset { get { return stack.Count > 0 ? stack[stack.Count - 1].offset : Vector2.zero; } }

		internal static void Reset() { stack.Clear(); matrix = Matrix4x4.identity; }

		/// <summary>Starts a group at a rect of the current space whose contents are shifted by scroll.</summary>
		internal static void Push(Rect r, Vector2 scroll)
		{
			Vector2 o = Offset;
			var abs = new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
			Rect clip = stack.Count > 0 ? Intersect(stack[stack.Count - 1].clip, abs) : abs;
			stack.Add(new Frame { offset = abs.position - scroll, clip = clip });
		}

		internal static void Pop() { if (stack.Count > 0) stack.RemoveAt(stack.Count - 1); }

		internal static Vector2 ToLocal(Vector2 screen) { return (Vector2)matrix.inverse.MultiplyPoint(screen) - Offset; }
		internal static Vector2 ToScreen(Vector2 local) { return matrix.MultiplyPoint(local + Offset); }
		internal static Vector2 ToLocalVector(Vector2 v) { return matrix.inverse.MultiplyVector(v); }

		/// <summary>Whether a point on screen falls in a local rect and inside every enclosing group.</summary>
		internal static bool Hit(Rect local, Vector2 screen)
		{
			Vector2 p = matrix.inverse.MultiplyPoint(screen);
			if (stack.Count > 0 && !stack[stack.Count - 1].clip.Contains(p)) return false;
			return local.Contains(p - Offset);
		}

		/// <summary>The visible part of a local rect on screen (its bounding box after the matrix); empty when clipped out.</summary>
		internal static Rect VisibleOnScreen(Rect local)
		{
			Vector2 o = Offset;
			var r = new Rect(local.x + o.x, local.y + o.y, local.width, local.height);
			if (stack.Count > 0) r = Intersect(stack[stack.Count - 1].clip, r);
			if (r.width <= 0 || r.height <= 0) return new Rect(r.x, r.y, 0, 0);
			Vector2 a = matrix.MultiplyPoint(r.min), b = matrix.MultiplyPoint(r.max);
			Vector2 c = matrix.MultiplyPoint(new Vector2(r.xMin, r.yMax)), d = matrix.MultiplyPoint(new Vector2(r.xMax, r.yMin));
			return Rect.MinMaxRect(Math.Min(Math.Min(a.x, b.x), Math.Min(c.x, d.x)), Math.Min(Math.Min(a.y, b.y), Math.Min(c.y, d.y)),
				Math.Max(Math.Max(a.x, b.x), Math.Max(c.x, d.x)), Math.Max(Math.Max(a.y, b.y), Math.Max(c.y, d.y)));
		}

		static Rect Intersect(Rect a, Rect b)
		{
			float x = Math.Max(a.xMin, b.xMin), y = Math.Max(a.yMin, b.yMin);
			return new Rect(x, y, Math.Max(0, Math.Min(a.xMax, b.xMax) - x), Math.Max(0, Math.Min(a.yMax, b.yMax) - y));
		}
	}
}
