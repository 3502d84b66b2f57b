using UnityEngine;


/// <summary>
/// Share target picker. The Facebook button carries a banner while a share reward is available.
/// </summary>
public class SharePopup : PopupView {

    // Rects
    LTRect backgroundRect;
    LTRect titleRect;
    LTRect fbButton;
    LTRect twButton;

    // Strings
    string title;
    string fbString;
    string twString;

    // For custom drawing
    GUIStyle titleStyle;
    GUIStyle buttonStyle;
    Texture2D buttonTexture;
    Texture2D buttonTextureBanner;

    bool dailyBonus; // to munipulate buttons for daily bonus

    public SharePopup () {

        // Be wary of multiple Social share prompts if this window isn't hard-coded!!!

        // var init
        title = "Share Platform";
        fbString = "Facebook";
        twString = "Twitter";
        // Read once at construction. If the reward state changes while the popup is open, the
        // banner does not update.
        dailyBonus = SocialEvent.shareRewardAvailable();
        
        // Still using hard coded GUI; GUItest button can change this to Relative
        backgroundRect = GUIextensions.IsLandscape ? new LTRect(Screen.width * 0.3f, Screen.height * 0.25f, Screen.width * 0.4f, Screen.height * 0.30f, 0f) :
                                                     new LTRect(Screen.width * 0.1f, Screen.height * 0.25f, Screen.width * 0.8f, Screen.height * 0.30f, 0f);
        titleRect = new LTRect(backgroundRect.x, backgroundRect.y + (backgroundRect.height * 0.05f), backgroundRect.width, backgroundRect.height * 0.25f, 0f);
        fbButton = new LTRect(backgroundRect.x + (backgroundRect.width * 0.25f), titleRect.rect.yMax + (backgroundRect.height * 0.10f), backgroundRect.width * 0.5f, backgroundRect.height * 0.2f, 0f);
        twButton = new LTRect(fbButton.x, fbButton.rect.yMax + (backgroundRect.height * 0.05f), fbButton.width, fbButton.height, 0f);

		// Registers the window area so ButtonOutsideRects only reacts to taps outside it.
		CalcOutsideRects(backgroundRect.rect);

        // Just Preset Content styling so nothing will be hard coded/custom Art

        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width * 0.7f, titleRect.height * 0.6f));

        buttonStyle = new GUIStyle(titleStyle);
        // Button font size is fitted to the Facebook label and reused for Twitter. A longer
        // Twitter label could overflow.
        buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, fbString, new Vector2(fbButton.width * 0.6f, fbButton.height * 0.6f));
        buttonTexture = ResourceManager.buttonTexture;
		// need forbg 400x70, banner 32x32. Cut bottom of 400x70
		
		buttonTextureBanner = Resources.Load("Textures/GUI/bannerWrap") as Texture2D;


        // popUp Variables
        popupJingle = ResourceManager.AudioLabel.CheerfulPopup;
        animationRects = new LTRect[] { backgroundRect, titleRect, fbButton, twButton };
        animationSpeed = 0.40f; // 0.5f by default
		animationTween = LeanTweenType.easeOutBounce; // animation type
    }

    public override void DrawView () {
        if (ButtonOutsideRects() && backgroundRect.alpha > 0.7f) {
            popUpComplete = true;
        }

        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(titleRect.rect, title, titleStyle);

        GUI.DrawTexture(fbButton.rect, buttonTexture);
        GUI.DrawTexture(twButton.rect, buttonTexture);
        GUI.Label(fbButton.rect, fbString, buttonStyle);
        GUI.Label(twButton.rect, twString, buttonStyle);
		
		// Drawn after the label, so the banner sits on top of the Facebook text.
		if (dailyBonus) GUI.DrawTexture(fbButton.rect, buttonTextureBanner);

		// make it so info can be read before initiating any opening
		if (titleRect.alpha == 1) {
			if (GUI.Button(fbButton.rect, GUIContent.none, GUIStyle.none)) {
				SocialEvent.FacebookSDKShare();
				popUpComplete = true;
			}
			
			if (GUI.Button(twButton.rect, GUIContent.none, GUIStyle.none)) {
				SocialEvent.TwitterShare(); // offline Twitter
				popUpComplete = true;
			}
		}
    }
}
