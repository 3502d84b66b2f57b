// Stand-in for Unity's immediate-mode GUI: GUI, GUIStyle, GUIContent, GUISkin, GUIUtility; controls react to Event.current and Repaint records what is drawn.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextClipping { Overflow, Clip }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum FocusType { Passive = 2, Keyboard = 1 }

	public class GUIContent
	{
		static readonly GUIContent s_none = new GUIContent("");
		public static GUIContent none { get { return s_none; } }

		string m_text = "";
		public string text { get { return m_text; } set { m_text = value ?? ""; } }
		public Texture image { get; set; }
		public string tooltip { get; set; } = "";

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
		internal GUIStyleState Copy() { return (GUIStyleState)MemberwiseClone(); }
	}

	public class GUIStyle
	{
		static readonly GUIStyle s_none = new GUIStyle { name = "none" };
		public static GUIStyle none { get { return s_none; } }
		static readonly Regex s_tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

		public string name = "";
		public Font font;
		/// <summary>0 means the default size (14).</summary>
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText;
		public TextClipping clipping;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public float fixedWidth, fixedHeight;
		public bool stretchWidth = true, stretchHeight;
		public Vector2 contentOffset;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; richText = other.richText; clipping = other.clipping;
			normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy(); focused = other.focused.Copy();
			fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
			contentOffset = other.contentOffset;
		}

		int Size { get { return fontSize > 0 ? fontSize : 14; } }
		float CharWidth { get { return 0.6f * Size; } }
		public float lineHeight { get { return 1.2f * Size; } }

		string[] Lines(GUIContent c)
		{
			string t = c == null ? "" : c.text;
			if (richText) t = s_tags.Replace(t, "");
			return t.Replace("\r", "").Split('\n');
		}

		/// <summary>The size of the content on one line per text line: 0.6 x fontSize per character of the longest line, 1.2 x fontSize per line.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = Lines(content);
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			float w = longest * CharWidth, h = lines.Length * lineHeight;
			if (content != null && content.image != null) { w += content.image.width; h = Math.Max(h, content.image.height); }
			return new Vector2(fixedWidth > 0 ? fixedWidth : w, fixedHeight > 0 ? fixedHeight : h);
		}
	}

	public class GUISkin : ScriptableObject
	{
		public Font font;
		public GUIStyle label = new GUIStyle { name = "label", wordWrap = true, normal = { textColor = Color.white } };
		public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter, normal = { textColor = Color.white } };
		public GUIStyle box = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter, normal = { textColor = Color.white } };
		public GUIStyle textField = new GUIStyle { name = "textfield", clipping = TextClipping.Clip, normal = { textColor = Color.white } };
		public GUIStyle verticalScrollbar = new GUIStyle { name = "verticalscrollbar" };
		public GUIStyle GetStyle(string styleName) { return FindStyle(styleName) ?? GUIStyle.none; }
		public GUIStyle FindStyle(string styleName)
		{
			// Only these five styles can be found, so any other name gives null here, and
			// GUIStyle.none from GetStyle.
			foreach (GUIStyle s in new[] { label, button, box, textField, verticalScrollbar })
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}
	}

	public static class GUIUtility
	{
		/// <summary>The control holding the mouse (pressed on it and not yet released); 0 for none.</summary>
		public static int hotControl { get; set; }
		/// <summary>The control that gets typed characters (a TextField clicked last); 0 for none.</summary>
		public static int keyboardControl { get; set; }
		public static string systemCopyBuffer { get; set; } = "";

		/// <summary>
		/// The hint, focus type and position are ignored in every overload, so IDs depend only on
		/// the calls to GUIFrame.NextId.
		/// </summary>
		public static int GetControlID(FocusType focus) { return GUIFrame.NextId(5); }
		public static int GetControlID(int hint, FocusType focus) { return GUIFrame.NextId(5); }
		public static int GetControlID(FocusType focus, Rect position) { return GUIFrame.NextId(5); }
		public static int GetControlID(int hint, FocusType focus, Rect position) { return GUIFrame.NextId(5); }

		public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return GUIClip.ToScreen(guiPoint); }
		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) { return GUIClip.ToLocal(screenPoint); }

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { AroundPivot(Quaternion.identity, new Vector3(scale.x, scale.y, 1), pivotPoint); }

		static void AroundPivot(Quaternion q, Vector3 s, Vector2 pivot)
		{
			Vector3 p = pivot + GUIClip.Offset;
			GUI.matrix = Matrix4x4.TRS(p, q, s) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public static class GUI
	{
		static GUISkin s_defaultSkin, s_skin;

		/// <summary>Null sets the default skin back.</summary>
		public static GUISkin skin
		{
			get { return s_skin ?? (s_skin = s_defaultSkin ?? (s_defaultSkin = ScriptableObject.CreateInstance<GUISkin>())); }
			set { s_skin = value; }
		}
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		/// <summary>Controls drawn while false do not react to input.</summary>
		public static bool enabled { get; set; } = true;
		/// <summary>Set when a control changed its value (a click, typed text).</summary>
		public static bool changed { get; set; }
		/// <summary>This behaviour's drawing order: the lowest depth is on top and gets input first (from the next frame).</summary>
		public static int depth { get { return GUIFrame.depth; } set { GUIFrame.depth = value; } }
		public static Matrix4x4 matrix { get { return GUIClip.matrix; } set { GUIClip.matrix = value; } }

		/// <summary>The state each OnGUI starts with.</summary>
		internal static void ResetState()
		{
			s_skin = null; color = backgroundColor = contentColor = Color.white; enabled = true; changed = false;
			GUIClip.Reset();
		}

		static Event Current
		{
			get { Event e = Event.current; if (e == null) throw new ArgumentException("You can only call GUI functions from inside OnGUI."); return e; }
		}

		static bool Hit(Rect r) { return GUIClip.Hit(r, Current.screenPosition); }

		static void Record(string kind, Rect position, string text, Texture tex)
		{
			Rect r = GUIClip.VisibleOnScreen(position);
			if (r.width <= 0 || r.height <= 0) return;
			ScreenRecord.Add(new ScreenRecord.Entry { Kind = kind, Text = text, Texture = tex != null ? tex.name : null, Rect = r, Depth = depth, Alpha = color.a });
		}

		static void Record(string kind, Rect position, GUIContent content, GUIStyle style)
		{
			if (Current.type == EventType.Repaint) Record(kind, position, content.text, content.image != null ? content.image : style.normal.background);
		}

		static GUIContent C(string text) { return new GUIContent(text); }
		static GUIContent C(Texture image) { return new GUIContent(image); }

		public static void Label(Rect position, string text) { Label(position, C(text), skin.label); }
		public static void Label(Rect position, Texture image) { Label(position, C(image), skin.label); }
		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, C(text), style); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, C(image), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record("Label", position, content, style); }

		public static void Box(Rect position, string text) { Box(position, C(text), skin.box); }
		public static void Box(Rect position, Texture image) { Box(position, C(image), skin.box); }
		public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, C(text), style); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Box(position, C(image), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Record("Box", position, content, style); }

		public static bool Button(Rect position, string text) { return Button(position, C(text), skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, C(image), skin.button); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, C(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, C(image), style); }
		/// <summary>True on the mouse-up inside the rect after a mouse-down inside it (the down is used).</summary>
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return DoButton(position, content, style, false); }

		public static bool RepeatButton(Rect position, string text) { return RepeatButton(position, C(text), skin.button); }
		public static bool RepeatButton(Rect position, Texture image) { return RepeatButton(position, C(image), skin.button); }
		public static bool RepeatButton(Rect position, GUIContent content) { return RepeatButton(position, content, skin.button); }
		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return RepeatButton(position, C(text), style); }
		public static bool RepeatButton(Rect position, Texture image, GUIStyle style) { return RepeatButton(position, C(image), style); }
		/// <summary>True while the press that started on it is held inside it (and on its release inside).</summary>
		public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style) { return DoButton(position, content, style, true); }

		static bool DoButton(Rect position, GUIContent content, GUIStyle style, bool repeat)
		{
			int id = GUIFrame.NextId(repeat ? 1 : 0);
			Event e = Current;
			switch (e.type)
			{
				case EventType.MouseDown:
					if (enabled && Hit(position)) { GUIUtility.hotControl = id; e.Use(); }
					break;
				case EventType.MouseDrag:
					if (GUIUtility.hotControl == id) e.Use();
					break;
				case EventType.MouseUp:
					if (GUIUtility.hotControl != id) break;
					GUIUtility.hotControl = 0;
					e.Use();
					if (!Hit(position)) break;
					changed = true;
					return true;
				case EventType.Repaint:
					Record(repeat ? "RepeatButton" : "Button", position, content, style);
					return repeat && GUIUtility.hotControl == id && Hit(position);
			}
			return false;
		}

		public static string TextField(Rect position, string text) { return TextField(position, text, -1, skin.textField); }
		public static string TextField(Rect position, string text, int maxLength) { return TextField(position, text, maxLength, skin.textField); }
		public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text, -1, style); }
		/// <summary>A click gives it the keyboard; then typed characters are added (Backspace removes one), up to maxLength.</summary>
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return DoText(position, text, maxLength, style); }

		static string DoText(Rect position, string text, int maxLength, GUIStyle style)
		{
			int id = GUIFrame.NextId(2);
			text = text ?? "";
			Event e = Current;
			switch (e.type)
			{
				case EventType.MouseDown:
					if (enabled && Hit(position)) { GUIUtility.keyboardControl = id; e.Use(); }
					break;
				case EventType.KeyDown:
					if (!enabled || GUIUtility.keyboardControl != id) break;
					char c = e.character;
					// Edits always act on the end of the text: there is no cursor, selection or
					// clipboard as in Unity's text field, and Backspace on empty text still sets
					// changed.
					if (e.keyCode == KeyCode.Backspace) { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
					else if (c < ' ' && c != '\t') break;
					else if (maxLength < 0 || text.Length < maxLength) text += c;
					changed = true;
					e.Use();
					break;
				case EventType.Repaint:
					Record("TextField", position, text, style.normal.background);
					break;
			}
			return text;
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode, alphaBlend, 0); }
		/// <summary>ScaleToFit keeps the image's aspect (imageAspect, or the texture's own when 0) inside the rect, centred.</summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			if (Current.type != EventType.Repaint) return;
			if (image == null) { Debug.LogWarning("null texture passed to GUI.DrawTexture"); return; }
			float aspect = imageAspect != 0 ? imageAspect : image.height > 0 ? (float)image.width / image.height : 0;
			// Only ScaleToFit changes the rect; ScaleAndCrop is recorded like StretchToFill, and
			// alphaBlend is ignored.
			if (scaleMode == ScaleMode.ScaleToFit && aspect > 0 && position.height > 0)
			{
				if (position.width / position.height > aspect) position = new Rect(position.center.x - position.height * aspect / 2, position.y, position.height * aspect, position.height);
				else position = new Rect(position.x, position.center.y - position.width / aspect / 2, position.width, position.width / aspect);
			}
			Record("DrawTexture", position, null, image);
		}

		/// <summary>A scrollbar that follows a press and drag on it; returns the value kept within topValue..bottomValue - size.</summary>
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) { return VerticalScrollbar(position, value, size, topValue, bottomValue, skin.verticalScrollbar); }
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue, GUIStyle style)
		{
			int id = GUIFrame.NextId(4);
			Event e = Current;
			float lo = Math.Min(topValue, bottomValue), hi = Math.Max(lo, Math.Max(topValue, bottomValue) - size);
			bool follow = false;
			switch (e.type)
			{
				case EventType.MouseDown:
					if (enabled && Hit(position)) { GUIUtility.hotControl = id; follow = true; e.Use(); }
					break;
				case EventType.MouseDrag:
				case EventType.MouseUp:
					if (GUIUtility.hotControl != id) break;
					follow = true;
					if (e.type == EventType.MouseUp) GUIUtility.hotControl = 0;
					e.Use();
					break;
			}
			if (follow && position.height > 0)
			{
				// The value jumps to the mouse's place on the bar instead of dragging the thumb;
				// with y 100, height 200, mouse y 150, top 0 and bottom 100, t is 0.25 and the
				// value 25, then clamped to 100 minus size.
				float t = (e.mousePosition.y - position.y) / position.height;
				value = topValue + t * (bottomValue - topValue);
				changed = true;
			}
			return Math.Max(lo, Math.Min(hi, value));
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return BeginScrollView(position, scrollPosition, viewRect, false, false); }
		/// <summary>
		/// Both flags are ignored and no scrollbars are drawn, unlike Unity, which shows them when
		/// the view is larger or a flag is set.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return BeginScrollView(position, scrollPosition, viewRect, GUIStyle.none, GUIStyle.none); }
		/// <summary>Clips to position and shifts viewRect's contents by scrollPosition, which is kept within the scrollable range.</summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
		{
			scrollPosition.x = Math.Max(0, Math.Min(scrollPosition.x, viewRect.width - position.width));
			scrollPosition.y = Math.Max(0, Math.Min(scrollPosition.y, viewRect.height - position.height));
			GUIClip.Push(position, scrollPosition + viewRect.position);
			return scrollPosition;
		}
		public static void EndScrollView() { GUIClip.Pop(); }
		/// <summary>
		/// The scroll wheel is never handled here, whatever handleScrollWheel says, while Unity
		/// scrolls the view with it when the flag is true.
		/// </summary>
		public static void EndScrollView(bool handleScrollWheel) { GUIClip.Pop(); }
	}
}
