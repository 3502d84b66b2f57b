// Stand-in for Unity's on-screen keyboard: the open keyboard receives the host's typed text; Return finishes it, Escape cancels it.
using System;

namespace UnityEngine
{
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public class TouchScreenKeyboard
	{
		/// <summary>The keyboard opened last; it takes the typed text while active.</summary>
		static TouchScreenKeyboard open;

		public static bool hideInput { get; set; }
		public static bool isSupported { get { return true; } }
		public static bool visible { get { return open != null && open.active; } }

		bool isActive;
		public string text { get; set; }
		public bool done { get; private set; }
		public bool wasCanceled { get; private set; }
		public bool active
		{
			get { return isActive; }
			set { isActive = value; if (value) { done = wasCanceled = false; open = this; } }
		}

		public TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			this.text = text ?? "";
			active = true;
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			return new TouchScreenKeyboard(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder);
		}

		internal static void Reset() { open = null; hideInput = false; }

		internal static void ReceiveText(string typed)
		{
			if (visible) open.text += typed;
		}

		internal static void ReceiveKey(KeyCode k, bool press)
		{
			if (!press || !visible) return;
			if (k == KeyCode.Backspace && open.text.Length > 0) open.text = open.text.Substring(0, open.text.Length - 1);
			else if (k == KeyCode.Return || k == KeyCode.Escape) { open.wasCanceled = k == KeyCode.Escape; open.done = true; open.isActive = false; }
		}
	}
}
