/*
 * Asks the player whether to be notified when they can afford a small chest. It offers Dismiss and
 * Notify me buttons, with a grey hint about the Settings Menu. The constructor trims the message
 * on shorter aspect ratios, stacks the rects down the background and fits the fonts. DrawView
 * draws everything and, once messageRect's alpha reaches 1, records the choice in GameData, logs
 * it through AppEventsLogger and marks the popup complete.
 */
using System;
using UnityEngine;

public class NotifPermPopup : PopupView
{
	LTRect backgroundRect;
	LTRect titleRect;
	LTRect messageRect;
	LTRect noteRect;
	LTRect yesButton;
	LTRect dismissButton;
	
	string title;
	string message;
	string note;
	
	string yesBtnText;
	string noBtnText;

	GUIStyle titleStyle;
	GUIStyle buttonStyle;
	GUIStyle messageStyle;
	GUIStyle noteStyle;

	Texture2D btnTex;
	Texture2D blueBtnTex;


	public NotifPermPopup() : base()
	{
		title = "More Chests!";
		message = "Send notification when\n\nyou have enough picks\n\nfor a small chest?";
		// Screens whose height is at most 1.55 times their width get single line breaks so the
		// message fits. That includes 4:3 portrait (1.33) and every landscape screen, while 16:9
		// portrait (1.78) keeps the double spacing.
		if (((float)Screen.height / (float)Screen.width) <= 1.55f)
		{
			message = message.Replace ("\n\n", "\n");
		}
		note = "Disable small chest notifs in the Settings Menu.";

		yesBtnText = "Notify me";
		noBtnText  = "Dismiss";
		
		backgroundRect = (GUIextensions.IsLandscape) ? 
			new LTRect(Screen.width * 0.3f, Screen.height * 0.25f, Screen.width * 0.4f, Screen.height * 0.5f, 0f) :
				new LTRect(Screen.width * 0.1f, Screen.height * 0.25f, Screen.width * 0.8f, Screen.height * 0.45f, 0f);
		
		// As fractions of the background height, the layout is: title 6–14%, message 20–60%,
		// buttons 66–80%, note 92–100%. The note therefore ends exactly on the bottom edge.
		float yJump = backgroundRect.height * 0.06f;
		float xJump = backgroundRect.width * 0.05f;

		titleRect = new LTRect(backgroundRect.x,
		                       backgroundRect.y + yJump,
		                       backgroundRect.width,
		                       backgroundRect.height * 0.08f, 0);

		
		messageRect = new LTRect(backgroundRect.x + xJump,
		                         titleRect.rect.yMax + yJump,
		                         backgroundRect.width - (xJump*2), backgroundRect.height * 0.4f, 0);

		// Horizontally: a 5% margin, 42.5% Dismiss, a 5% gap and 42.5% Notify me, leaving 5% on
		// the right.
		dismissButton = new LTRect(backgroundRect.x + xJump, 
		                            messageRect.rect.yMax + yJump, 
		                            backgroundRect.width * 0.425f, 
		                            backgroundRect.height * 0.14f, 0);
		
		yesButton = new LTRect(dismissButton.rect.xMax + xJump, 
		                       dismissButton.y,
		                       dismissButton.width, dismissButton.height, 0);

		noteRect = new LTRect(backgroundRect.x + xJump,
							yesButton.rect.yMax + yJump*2,
		                      backgroundRect.width - (xJump*2), backgroundRect.height *0.08f, 0);
		
		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width * 0.8f, titleRect.height));
		titleStyle.clipping = TextClipping.Overflow;
		
		// Copies of titleStyle inherit its centred alignment and Overflow clipping. The button
		// font is fitted to "Notify me" and reused for "Dismiss".
		buttonStyle = new GUIStyle(titleStyle);
		buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, yesBtnText, new Vector2(yesButton.width * 0.8f, yesButton.height * 0.8f));
		
		messageStyle = new GUIStyle(titleStyle);
		messageStyle.alignment = TextAnchor.MiddleCenter;
		messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width * 0.9f, messageRect.height));

		noteStyle = new GUIStyle(messageStyle);
		// The note is grey and top-aligned within its short strip below the buttons.
		noteStyle.normal.textColor = new Color(0.55f, 0.55f, 0.55f);
		noteStyle.alignment = TextAnchor.UpperCenter;
		noteStyle.fontSize = GUIUtil.FontSizeCalc(noteStyle, note, new Vector2(noteRect.width, noteRect.height));

		btnTex = ResourceManager.buttonTexture;
		blueBtnTex = Resources.Load ("Textures/GUI/blue_button") as Texture2D;
		
		popupJingle = ResourceManager.AudioLabel.CheerfulPopup;
		
		animationRects = new LTRect[] { backgroundRect, titleRect, messageRect, noteRect, yesButton, dismissButton };
		animationSpeed = 0.4f;
	}
	
	public override void DrawView ()
	{
		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
		GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
		
		GUI.Label(titleRect.rect, title, titleStyle);
		GUI.Label(messageRect.rect, message, messageStyle);
		GUI.Label(noteRect.rect, note, noteStyle);

		
		GUI.DrawTexture(dismissButton.rect, btnTex);
		// Notify me gets the blue texture, and Dismiss the standard ResourceManager button
		// texture.
		GUI.DrawTexture(yesButton.rect, blueBtnTex);
		
		GUI.Label(dismissButton.rect, noBtnText, buttonStyle);
		GUI.Label(yesButton.rect, yesBtnText, buttonStyle);
		
		// Both buttons stay inert until messageRect's alpha, which starts at 0, has been raised to
		// exactly 1.
		if (messageRect.alpha == 1)
		{
			if (GUI.Button(dismissButton.rect, GUIContent.none, GUIStyle.none))
			{
				// Either button marks the request as done; Dismiss leaves chest notifications off.
				GameData.pushNotifPermRequested = true;
				GameData.chestNotifEnabled = false;
				popUpComplete = true;
				AppEventsLogger.LogNotifPopupComplete(false);
			}
			
			if (GUI.Button(yesButton.rect, GUIContent.none, GUIStyle.none))
			{
				// Notify me mirrors the Dismiss branch but turns chest notifications on and logs
				// true.
				GameData.pushNotifPermRequested = true;
				GameData.chestNotifEnabled = true;
				popUpComplete = true;
				AppEventsLogger.LogNotifPopupComplete(true);
			}
		}
	}
}
