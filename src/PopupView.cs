using UnityEngine;

/// <summary>
/// Base of every popup. A popup is a plain object made with new and handed to
/// ResourceManager.PopupViewController, which plays the intro, calls DrawView from its OnGUI while
/// the popup is on top, and closes it (calling Cleanup) once popUpComplete is set.
/// </summary>
public abstract class PopupView
{
	/// <summary>
	/// Set to ask the controller to close this popup. It is never cleared again.
	/// </summary>
	public bool popUpComplete = false;

	/// <summary>
	/// True makes the controller call CustomAnimations instead of IntroAnimations when shown.
	/// </summary>
	public bool customAnimations = false;

	/// <summary>
	/// True for a notice that only flies by: the screens under it keep taking taps.
	/// </summary>
	public bool passesInput = false;

	/// <summary>
	/// Played by IntroAnimations; null is silent.
	/// </summary>
	public ResourceManager.AudioLabel? popupJingle;

	// Rects faded in from alpha 0 to exactly 1 and slid into place by the intro. Taps in the
	// popups are gated on alpha == 1, so a rect left out of this list stays at the alpha it was
	// made with.
	protected LTRect[] animationRects;
	protected float animationSpeed = 0.35f;
	protected float animationDistance = Screen.height * 0.02f;
	protected LeanTweenType animationTween = LeanTweenType.easeOutCubic;
	// Slides up into place (starting below) unless false.
	protected bool animationDirectionUP = true;

	private bool introPlayed = false;
	private Rect[] outsideRects;

	public abstract void DrawView();

	/// <summary>
	/// Releases what the popup holds (events, keyboard) when the controller closes it.
	/// </summary>
	public virtual void Cleanup() { }

	/// <summary>
	/// Runs instead of the intro when customAnimations is set.
	/// </summary>
	public virtual void CustomAnimations() { }

	/// <summary>
	/// Plays the jingle and tweens the animation rects to alpha 1. The first call also sets them
	/// to alpha 0 and slides them by animationDistance into their resting place; a later call (a
	/// popup swapping its text) only fades up from the current alpha.
	/// </summary>
	public void IntroAnimations()
	{
		if (popupJingle.HasValue)
		{
			ResourceManager.AudioManager.Play(popupJingle.Value);
		}
		if (animationRects == null)
		{
			return;
		}

		foreach (LTRect rect in animationRects)
		{
			if (!introPlayed)
			{
				Vector2 restPos = new Vector2(rect.x, rect.y);
				rect.alpha = 0f;
				rect.y += animationDirectionUP ? animationDistance : -animationDistance;
				LeanTween.move(rect, restPos, animationSpeed).setEase(animationTween);
			}
			// Snapped to exactly 1 at the end, since taps wait for alpha == 1.
			LeanTween.alpha(rect, 1f, animationSpeed).setEase(animationTween).setOnComplete(() => { rect.alpha = 1f; });
		}
		introPlayed = true;
	}

	/// <summary>
	/// Records the four screen areas around the window for ButtonOutsideRects.
	/// </summary>
	protected void CalcOutsideRects(Rect window)
	{
		outsideRects = new Rect[]
		{
			new Rect(0f, 0f, Screen.width, window.y),
			new Rect(0f, window.yMax, Screen.width, Screen.height - window.yMax),
			new Rect(0f, window.y, window.x, window.height),
			new Rect(window.xMax, window.y, Screen.width - window.xMax, window.height)
		};
	}

	/// <summary>
	/// True on a tap outside the window given to CalcOutsideRects (false if it was never called).
	/// </summary>
	protected bool ButtonOutsideRects()
	{
		if (outsideRects == null)
		{
			return false;
		}
		bool tapped = false;
		for (int i = 0; i < outsideRects.Length; i++)
		{
			if (GUI.Button(outsideRects[i], GUIContent.none, GUIStyle.none))
			{
				tapped = true;
			}
		}
		return tapped;
	}

	#region Helpers for the plain popups

	/// <summary>
	/// A centred base text style whose font fits the text into size.
	/// </summary>
	protected static GUIStyle FittedStyle(string text, Vector2 size)
	{
		GUIStyle style = new GUIStyle(GUIUtil.baseTextStyle);
		style.alignment = TextAnchor.MiddleCenter;
		style.fontSize = GUIUtil.FontSizeCalc(style, text, size);
		return style;
	}

	/// <summary>
	/// The usual dark window with its white border.
	/// </summary>
	protected static void DrawBackground(LTRect backgroundRect)
	{
		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
		GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
	}

	/// <summary>
	/// Draws a textured button with a black shadow under its label; true when tapped once the
	/// button is fully faded in.
	/// </summary>
	protected static bool DrawButton(LTRect button, string text, GUIStyle style, Texture2D texture)
	{
		GUI.DrawTexture(button.rect, texture);
		Rect shadow = button.rect;
		float offset = shadow.height * 0.03f;
		shadow.x += offset;
		shadow.y += offset;
		Color textColor = style.normal.textColor;
		style.normal.textColor = Color.black;
		GUI.Label(shadow, text, style);
		style.normal.textColor = textColor;
		GUI.Label(button.rect, text, style);
		return GUI.Button(button.rect, GUIContent.none, GUIStyle.none) && button.alpha == 1f;
	}

	#endregion
}
