// Stand-in for what the Unity player shows: the record of every GUI element drawn in the last Repaint (the screen).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public static class ScreenRecord
	{
		public sealed class Entry
		{
			/// <summary>Label, Button, RepeatButton, Box, DrawTexture or TextField.</summary>
			public string Kind;
			public string Text;
			/// <summary>The texture's name, or null.</summary>
			public string Texture;
			/// <summary>Screen rect in GUI points (top-left origin), after GUI.matrix and scroll views, clipped to them.</summary>
			public Rect Rect;
			public int Depth;
			/// <summary>GUI.color's alpha when drawn.</summary>
			public float Alpha;

			public override string ToString()
			{
				var s = new StringBuilder(Kind);
				if (Text != null) s.Append(" \"").Append(Text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n")).Append('"');
				s.AppendFormat(CultureInfo.InvariantCulture, " [{0:0},{1:0},{2:0},{3:0}] d={4}", Rect.x, Rect.y, Rect.width, Rect.height, Depth);
				if (Texture != null) s.Append(" tex=").Append(Texture);
				if (Alpha < 1f) s.AppendFormat(CultureInfo.InvariantCulture, " a={0:0.##}", Alpha);
				return s.ToString();
			}
		}

		static List<Entry> building = new List<Entry>();
		static volatile List<Entry> last = new List<Entry>();

		/// <summary>The entries of the last complete Repaint, in drawing order (back to front).</summary>
		public static IReadOnlyList<Entry> Entries { get { return last; } }

		/// <summary>One line per entry, e.g. <c>Button "Buy" [10,20,100,40] d=0 tex=btn</c>.</summary>
		public static string Dump()
		{
			var s = new StringBuilder();
			foreach (Entry e in last) s.Append(e.ToString()).Append('\n');
			return s.ToString();
		}

		internal static void Begin() { building = new List<Entry>(); }
		internal static void Add(Entry e) { building.Add(e); }
		internal static void Commit() { last = building; }
	}
}
