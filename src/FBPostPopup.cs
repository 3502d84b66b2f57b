/*
 * Shows a centred yes/no box. On Yes it calls SocialEvent.FacebookSDKShare and then marks the
 * popup complete; on No it only marks it complete. The constructor builds five LTRects from the
 * screen size, fits fonts to them and stores them in the inherited animationRects array. DrawView
 * paints them every frame and accepts clicks only once messageRect's alpha has reached 1.
 */
using UnityEngine;

public class FBPostPopup : PopupView
{
	LTRect backgroundRect;
	LTRect titleRect;
	LTRect messageRect;
	LTRect noButton;
	LTRect yesButton;

	string title = "Facebook Share";
	string message = "Post to Facebook?";
	string noString = "No";
	string yesString = "Yes";

	GUIStyle titleStyle;
	GUIStyle messageStyle;
	GUIStyle buttonStyle;
	
	Texture2D buttonTexture;
	
	public FBPostPopup() : base()
	{
		// Landscape uses a narrower, taller box; on a 1920x1080 landscape screen this gives x 576,
		// y 270, width 768, height 378. Every rect is created with alpha 0.
		backgroundRect = (GUIextensions.IsLandscape) ? 
			new LTRect(Screen.width * 0.3f, Screen.height * 0.25f, Screen.width * 0.4f, Screen.height * 0.35f, 0) :
				new LTRect(Screen.width * 0.1f, Screen.height * 0.25f, Screen.width * 0.8f, Screen.height * 0.28f, 0);
		
		titleRect = new LTRect(backgroundRect.x,
		                       backgroundRect.y + backgroundRect.height * 0.05f,
		                       backgroundRect.width,
		                       backgroundRect.height * 0.12f, 0);

		
		// Each element starts below the previous one's yMax, giving the stack title, message,
		// button row, separated by 5% of the background height.
		messageRect = new LTRect(backgroundRect.x + backgroundRect.width * 0.15f,
		                         titleRect.rect.yMax + backgroundRect.height * 0.05f,
		                         backgroundRect.width * 0.7f, backgroundRect.height * 0.5f, 0);

		noButton = new LTRect(backgroundRect.x + backgroundRect.width * 0.07f, messageRect.rect.yMax + backgroundRect.height * 0.05f, 
		                      backgroundRect.width * 0.395f, backgroundRect.height * 0.15f, 0);
		
		// The button row is a 7% gap, 39.5% No, a 7% gap and 39.5% Yes, filling 93% of the
		// background width.
		yesButton = new LTRect(noButton.rect.xMax + backgroundRect.width * 0.07f, noButton.y,
		                       noButton.width, noButton.height, 0);
		
		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width, titleRect.height));
		
		messageStyle = new GUIStyle(titleStyle);
		messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width, messageRect.height));
		
		buttonStyle = new GUIStyle(titleStyle);
		// Both button labels share this style, fitted to "Yes" within 60% of the button size.
		buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, yesString, new Vector2(yesButton.width * 0.6f, yesButton.height * 0.6f));
		
		buttonTexture = Resources.Load("Textures/GUI/empty_button") as Texture2D;
		
		popupJingle = ResourceManager.AudioLabel.CheerfulPopup;
		
		animationRects = new LTRect[] { backgroundRect, titleRect, messageRect, yesButton, noButton };
	}
	
	public override void DrawView()
	{
		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
		GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
		
		GUI.Label(titleRect.rect, title, titleStyle);
		GUI.Label(messageRect.rect, message, messageStyle);
		
		
		GUI.DrawTexture(yesButton.rect, buttonTexture);
		GUI.DrawTexture(noButton.rect, buttonTexture);
		
		GUI.Label(yesButton.rect, yesString, buttonStyle);
		GUI.Label(noButton.rect, noString, buttonStyle);
		
		// The invisible buttons over the drawn textures stay inert until messageRect's alpha,
		// which starts at 0, has been raised to exactly 1.
		if (messageRect.alpha == 1)
		{
			if (GUI.Button(noButton.rect, GUIContent.none, GUIStyle.none))
			{
				popUpComplete = true;
			}
			
			if (GUI.Button(yesButton.rect, GUIContent.none, GUIStyle.none))
			{
				SocialEvent.FacebookSDKShare();
				popUpComplete = true;
			}
		}
	}
}
