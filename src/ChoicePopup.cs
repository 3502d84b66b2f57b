/*
 * Lays out a centred panel with a title, a message and one or two buttons in screen proportions,
 * sizes each font to its box, and hands button presses to overridable handlers. Setup must run
 * before the first DrawView, because it creates every rect and style that DrawView reads. It also
 * sets the jingle, animation rects and speed used by PopupView. DrawView then runs on each GUI
 * pass.
 */
using UnityEngine;

/// <summary>
/// Message window with one or two buttons: the base of the prompts that ask for a choice.
/// Subclasses call Setup and override FirstPressed/SecondPressed (both close by default). With no
/// second label the first button is centred. A tap outside closes it while dismissable.
/// </summary>
public abstract class ChoicePopup : PopupView
{
	LTRect backgroundRect;
	LTRect titleRect;
	LTRect messageRect;
	LTRect firstButton;
	LTRect secondButton;

	string title;
	string message;
	string firstText;
	string secondText;

	GUIStyle titleStyle;
	GUIStyle messageStyle;
	GUIStyle buttonStyle;
	Texture2D firstTex;
	Texture2D secondTex;

	/// <summary>
	/// False keeps the popup open on outside taps; the buttons still close it through the default
	/// handlers.
	/// </summary>
	protected bool dismissable = true;

	protected void Setup(string pTitle, string pMessage, string firstLabel, string secondLabel = null)
	{
		title = pTitle;
		message = pMessage;
		firstText = firstLabel;
		secondText = secondLabel;

		// Landscape uses the middle half of the width and 40% of the height; on a 1920x1080 screen
		// that is x 480, y 324, 960 by 432.
		backgroundRect = GUIextensions.IsLandscape ? new LTRect(Screen.width * 0.25f, Screen.height * 0.3f, Screen.width * 0.5f, Screen.height * 0.4f, 0f) :
		                                             new LTRect(Screen.width * 0.1f, Screen.height * 0.33f, Screen.width * 0.8f, Screen.height * 0.36f, 0f);
		// Heights stack as gap 6%, title 10%, gap 6%, message 48%, gap 6%, buttons 18%, leaving 6%
		// below the buttons.
		float vSpace = backgroundRect.height * 0.06f;
		float hSpace = backgroundRect.width * 0.05f;
		titleRect = new LTRect(backgroundRect.x, backgroundRect.y + vSpace, backgroundRect.width, backgroundRect.height * 0.1f, 0f);
		messageRect = new LTRect(backgroundRect.x + hSpace, titleRect.rect.yMax + vSpace, backgroundRect.width - hSpace * 2f, backgroundRect.height * 0.48f, 0f);
		float buttonY = messageRect.rect.yMax + vSpace;
		float buttonHeight = backgroundRect.height * 0.18f;
		if (secondText == null)
		{
			// A lone button is 60% wide and starts 20% in, so it sits centred.
			firstButton = new LTRect(backgroundRect.x + backgroundRect.width * 0.2f, buttonY, backgroundRect.width * 0.6f, buttonHeight, 0f);
		}
		else
		{
			// Two buttons of 42.5% and three 5% gaps fill the width.
			firstButton = new LTRect(backgroundRect.x + hSpace, buttonY, backgroundRect.width * 0.425f, buttonHeight, 0f);
			secondButton = new LTRect(firstButton.rect.xMax + hSpace, buttonY, firstButton.width, buttonHeight, 0f);
		}
		CalcOutsideRects(backgroundRect.rect);

		titleStyle = FittedStyle(title, new Vector2(titleRect.width * 0.9f, titleRect.height));
		titleStyle.clipping = TextClipping.Overflow;
		messageStyle = FittedStyle(message, new Vector2(messageRect.width * 0.9f, messageRect.height * 0.9f));
		// Fitted to the longer label so both buttons share one size.
		string longer = (secondText != null && secondText.Length > firstText.Length) ? secondText : firstText;
		buttonStyle = FittedStyle(longer, new Vector2(firstButton.width * 0.75f, firstButton.height * 0.6f));

		firstTex = (Texture2D)Resources.Load("Textures/GUI/blue_button");
		secondTex = (Texture2D)Resources.Load("Textures/GUI/empty_button");

		popupJingle = ResourceManager.AudioLabel.CheerfulPopup;
		animationRects = secondButton == null ? new LTRect[] { backgroundRect, titleRect, messageRect, firstButton } :
		                                        new LTRect[] { backgroundRect, titleRect, messageRect, firstButton, secondButton };
		animationSpeed = 0.25f;
	}

	protected virtual void FirstPressed()
	{
		popUpComplete = true;
	}

	protected virtual void SecondPressed()
	{
		popUpComplete = true;
	}

	public override void DrawView()
	{
		// Outside taps count only once the message rect's alpha is exactly 1; until then nothing
		// outside closes the popup.
		if (dismissable && messageRect.alpha == 1f && ButtonOutsideRects())
		{
			popUpComplete = true;
		}

		DrawBackground(backgroundRect);
		GUI.Label(titleRect.rect, title, titleStyle);
		GUI.Label(messageRect.rect, message, messageStyle);

		// Both buttons are drawn and checked on every pass; a press calls its handler, and the
		// rest of the pass still runs.
		if (DrawButton(firstButton, firstText, buttonStyle, firstTex))
		{
			FirstPressed();
		}
		if (secondButton != null && DrawButton(secondButton, secondText, buttonStyle, secondTex))
		{
			SecondPressed();
		}
	}
}
