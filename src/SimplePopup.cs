using UnityEngine;


/// <summary>
/// One-button message dialog. Text fonts are sized to fit the given title and message at
/// construction time.
/// </summary>
public class SimplePopup : PopupView {

    // Rects
    LTRect backgroundRect;
    LTRect titleRect;
    LTRect messageRect;
    LTRect okayButton;
    LTRect okayButton_s;

    // Strings
    string title;
    string message;
    string okayString;

    // For custom drawing
    GUIStyle titleStyle;
    GUIStyle messageStyle;
    GUIStyle buttonStyle;
    GUIStyle buttonStyle_s;
    Texture2D buttonTexture;

    // showCB adds a close button in the top right corner; isNonCancellable leaves no way to close it.
    bool showCB;
    bool isNonCancellable;
    LTRect closeButton;



    // Usage: simpleMessageSetup = new SimplePopup(STATIC STRING FOR TITLE, RUNTIME STRING FOR MESSAGE);
    public SimplePopup (string pTitle, string pMessage, bool ErrorSound = false, bool showCB = false, bool isNonCancellable = false) {

        // var init
        this.showCB = showCB && !isNonCancellable;
        this.isNonCancellable = isNonCancellable;
        title = pTitle;
        message = pMessage;
        okayString = "Okay";

        // Still using hard coded GUI; GUItest button can change this to Relative
        if (GUIextensions.IsLandscape)
        {
            backgroundRect = new LTRect(Screen.width * 0.25f, Screen.height * 0.30f, Screen.width * 0.5f, Screen.height * 0.40f, 0f);
        }
        else
        {
            backgroundRect = new LTRect(Screen.width * 0.1f, Screen.height * 0.35f, Screen.width * 0.8f, Screen.height * 0.35f, 0f);
        }
        
        titleRect = new LTRect(backgroundRect.x, backgroundRect.y + (backgroundRect.height * 0.06f), backgroundRect.width, backgroundRect.height * 0.10f, 0f);
        messageRect = new LTRect(backgroundRect.x + (backgroundRect.width * 0.05f), titleRect.rect.yMax + (backgroundRect.height * 0.05f), backgroundRect.width * 0.9f, backgroundRect.height * 0.53f, 0f);
        okayButton = new LTRect(backgroundRect.x + (backgroundRect.width * 0.2f), messageRect.rect.yMax + (backgroundRect.height * 0.05f), backgroundRect.width * 0.6f, backgroundRect.height * 0.15f, 0f);

        // Shadow copy offset by 1% of the button height. Its text is drawn in black underneath the
        // real label.
        okayButton_s = new LTRect(okayButton.x + (okayButton.height * 0.01f), okayButton.y + (okayButton.height * 0.01f), okayButton.width, okayButton.height, 0f);
        closeButton = new LTRect(backgroundRect.x + backgroundRect.width - titleRect.height * 1.2f, backgroundRect.y + titleRect.height * 0.2f, titleRect.height, titleRect.height, 0f);


        // Just Preset Content styling so nothing will be hard coded/custom Art
        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width * 0.8f, titleRect.height));

        messageStyle = new GUIStyle(titleStyle);
        // The message is fitted to its rect, so long runtime messages shrink the font rather than
        // overflow.
        messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width * 0.9f, messageRect.height));
        
        buttonStyle = new GUIStyle(titleStyle);
        buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, okayString, new Vector2(okayButton.width * 0.6f, okayButton.height * 0.6f));
        buttonStyle_s = new GUIStyle(buttonStyle);
        buttonStyle_s.normal.textColor = Color.black;

        buttonTexture = (Texture2D)Resources.Load("Textures/GUI/empty_button");




        // popUp Variables
        popupJingle = ErrorSound ? ResourceManager.AudioLabel.InsufficientFunds : ResourceManager.AudioLabel.CheerfulPopup;

        // okayButton_s is not animated. The shadow text stays at its final position while the
        // button animates in.
        animationRects = new LTRect[] { backgroundRect, titleRect, messageRect, okayButton, closeButton };
    }

    public override void DrawView () {
        // backgroundRect.rect - Visible Popup Area
        // LTRect.alpha = 0 - 1. Use to check where the state of the current animation is
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(titleRect.rect, title, titleStyle);
        GUI.Label(messageRect.rect, message, messageStyle);

        if (isNonCancellable) return;

        GUI.DrawTexture(okayButton.rect, buttonTexture);
        // The shadow label must be drawn before the main label so that it appears behind it.
        GUI.Label(okayButton_s.rect, okayString, buttonStyle_s);
        GUI.Label(okayButton.rect, okayString, buttonStyle);
        if (showCB) GUI.Label(closeButton.rect, "X", titleStyle);


        // make it so info can be read before initiating any closing
        if (backgroundRect.alpha == 1) {
            if (GUI.Button(okayButton.rect, GUIContent.none, GUIStyle.none) || (showCB && GUI.Button(closeButton.rect, GUIContent.none, GUIStyle.none))) {
                popUpComplete = true;
            }
        }
    }
}
