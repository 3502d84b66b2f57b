/*
 * Asks the player to confirm spending Runic. The constructor compares the current balance with the
 * cost once and picks one of two layouts: a Yes/No purchase prompt, or a "Not Enough Runic"
 * message with a store button. It then sizes every rect and font from the screen. DrawView runs
 * each GUI pass, draws only the branch chosen at construction, and ignores clicks until the popup
 * has finished animating in. The purchase itself happens in the supplied callback; nothing here
 * deducts Runic.
 */
using UnityEngine;


public class SpendRunicPopup : PopupView {

    // Callback for YES button
    System.Action callback;
    bool enoughCurrency;


    // Rects
    LTRect backgroundRect;
    LTRect titleRect;
    LTRect messageRect;
    LTRect yesButton;
    LTRect dismissButton;
    LTRect storeButton;
    //offsetted shadow rects
    LTRect yesButton_s;
    LTRect dismissButton_s;
    LTRect storeButton_s;


    // Strings
    string title;
    string message;
    string yesBtnText;
    string noBtnText;
    string storeBtnText;


    // For custom drawing
    GUIStyle titleStyle;
    GUIStyle descrStyle;
    GUIStyle buttonStyle;
    GUIStyle buttonStyle_s;
    Texture2D btnTex;
    Texture2D blueBtnTex;




    // Usage: SpendRunicPopup spendRunicPopup = new SpendRunicPopup(STRING FOR ITEM, INT FOR COST, SYSTEM.ACTION CALLBACK TO DO ACTUAL PURCHASE);
    public SpendRunicPopup (string itemName, int cost, System.Action YesCallback, bool isRepeat = false) {
        // Invoked only from the Yes button in DrawView, just before the popup is flagged complete.
        callback = YesCallback;

        // Check if user has enough Runic first. Display appropriate message as needed
        if (RunicDust.GetRunic() >= cost) {
            // The balance is never checked again after this point, so a popup built as affordable
            // still offers Yes even if Runic changes while it is open. Because the test is >=, a
            // balance of exactly 50 against a cost of 50 counts as enough.
            enoughCurrency = true;

            if (isRepeat) {
                title = "Another " + itemName + "?";
                // The cost sits inside a color tag, so a cost of 120 reads "for 120 Runic?" with
                // "120 Runic" in purple.
                message = "Would you like to purchase" + "\n\n"
                    + "another " + itemName + "\n\n"
                    + "for <color=#D732E3>" + cost + " Runic</color>?";
            }

            else {
                title = itemName;
                message = "Are you sure you would like" + "\n\n"
                    + "to purchase " + itemName + "\n\n"
                    + "for <color=#D732E3>" + cost + " Runic</color>?";
            }
        }

        else {
            enoughCurrency = false;

            title = "Not Enough Runic";
            message = "Uh oh!" + "\n\n"
                + "You do not have enough Runic." + "\n\n"
                + "Check out the Runic Store.";
        }

        yesBtnText = "Yes"; // for yes/no button to dismiss dialog
        noBtnText = "No";
        storeBtnText = "Open Store";


        // Still using hard coded GUI; GUItest button can change this to Relative
        backgroundRect = GUIextensions.IsLandscape ? new LTRect(Screen.width * 0.3f, Screen.height * 0.35f, Screen.width * 0.4f, Screen.height * 0.35f, 0f) :
                                                     new LTRect(Screen.width * 0.1f, Screen.height * 0.35f, Screen.width * 0.8f, Screen.height * 0.35f, 0f);
        // Vertically, the parts take 0.06 + 0.08 (title) + 0.06 + 0.50 (message) + 0.06 + 0.18
        // (buttons) = 0.94 of the height, leaving 0.06 below the buttons.
        float vSpace = backgroundRect.height * 0.06f; // vertical space padding
        float hSpace = backgroundRect.width * 0.05f; // horizonal space padding
        titleRect =  new LTRect(backgroundRect.x, backgroundRect.y + vSpace, backgroundRect.width, backgroundRect.height * 0.08f, 0f);
        messageRect = new LTRect(backgroundRect.x + hSpace, titleRect.rect.yMax + vSpace, backgroundRect.width - (hSpace * 2), backgroundRect.height * 0.50f, 0f);

        // If enough Runic, then ask for YES (destructive action) or NO
        yesButton = new LTRect(backgroundRect.x + hSpace, messageRect.rect.yMax + vSpace, backgroundRect.width * 0.425f, backgroundRect.height * 0.18f, 0f);
        dismissButton = new LTRect(yesButton.rect.xMax + hSpace, yesButton.y, yesButton.width, yesButton.height, 0f);

        // Is not enough Runic, ask for dismiss or redirect to store
        storeButton = new LTRect(backgroundRect.x + (hSpace * 2), messageRect.rect.yMax + vSpace, backgroundRect.width - (hSpace * 4), backgroundRect.height * 0.18f, 0f);

        // Shadow buttons
        yesButton_s = new LTRect(yesButton.x + (yesButton.height * 0.01f), yesButton.y + (yesButton.height * 0.01f), yesButton.width, yesButton.height, 0f);
        dismissButton_s = new LTRect(dismissButton.x + (dismissButton.height * 0.01f), dismissButton.y + (dismissButton.height * 0.01f), dismissButton.width, dismissButton.height, 0f);
        storeButton_s = new LTRect(storeButton.x + (storeButton.height * 0.01f), storeButton.y + (storeButton.height * 0.01f), storeButton.width, storeButton.height, 0f);


        // Runs after the layout is final. DrawView closes the popup when ButtonOutsideRects()
        // reports a click.
        CalcOutsideRects(backgroundRect.rect);
        
        // Just Preset Content styling so nothing will be hard coded/custom Art
        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width, titleRect.height));
        // Lets the title run past its rect instead of being cut. The descr and button styles are
        // copied from this one, so they inherit this setting.
        titleStyle.clipping = TextClipping.Overflow;

        descrStyle = new GUIStyle(titleStyle);
        descrStyle.fontSize = GUIUtil.FontSizeCalc(descrStyle, message, new Vector2(messageRect.width * 0.9f, messageRect.height * 0.9f));
        
        buttonStyle = new GUIStyle(titleStyle);
        // The size is fitted to "Yes" and then shared by the "No" and "Open Store" labels, even
        // though the store button is wider.
        buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, yesBtnText, new Vector2(dismissButton.width * 0.6f, dismissButton.height * 0.6f));
        buttonStyle_s = new GUIStyle(buttonStyle);
        buttonStyle_s.normal.textColor = Color.black;

        btnTex = (Texture2D)Resources.Load("Textures/GUI/empty_button");
        blueBtnTex = (Texture2D)Resources.Load("Textures/GUI/blue_button");



        // popUp Variables
        popupJingle = enoughCurrency ? ResourceManager.AudioLabel.DailyReward : ResourceManager.AudioLabel.InsufficientFunds;
        // Both button sets and their shadows animate whichever set is shown, so the shadows move
        // with their buttons.
        animationRects = new LTRect[] { backgroundRect, titleRect, messageRect, yesButton, dismissButton, storeButton, yesButton_s, dismissButton_s, storeButton_s };
        animationSpeed = 0.25f; // 0.35f by default
    }

    public override void DrawView () {
        // backgroundRect.rect - Visible Popup Area
        // LTRect.alpha = 0 - 1. Use to check where the state of the current animation is
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(titleRect.rect, title, titleStyle);
        GUI.Label(messageRect.rect, message, descrStyle);

        // Labels are drawn shadow first, then the main text, so the white text lands on top of the
        // offset black copy.
        if (enoughCurrency) {
            GUI.DrawTexture(dismissButton.rect, btnTex);
            GUI.DrawTexture(yesButton.rect, blueBtnTex);
            GUI.Label(dismissButton_s.rect, noBtnText, buttonStyle_s);
            GUI.Label(dismissButton.rect, noBtnText, buttonStyle);
            GUI.Label(yesButton_s.rect, yesBtnText, buttonStyle_s);
            GUI.Label(yesButton.rect, yesBtnText, buttonStyle);
        }

        else {
            GUI.DrawTexture(storeButton.rect, btnTex);
            GUI.Label(storeButton_s.rect, storeBtnText, buttonStyle_s);
            GUI.Label(storeButton.rect, storeBtnText, buttonStyle);
        }

        // for outside of buttons (ie, a dismiss)
        if (messageRect.alpha == 1) {
			// This check sits inside the messageRect alpha == 1 gate, so neither outside clicks
			// nor buttons act while the popup is still animating in.
			if (ButtonOutsideRects()) {
                popUpComplete = true;
            }
        
            if (enoughCurrency) {
                if (GUI.Button(dismissButton.rect, GUIContent.none, GUIStyle.none)) {
                    popUpComplete = true;
                }

                // The callback runs before the popup is flagged complete.
                if (GUI.Button(yesButton.rect, GUIContent.none, GUIStyle.none)) {
                    callback(); // action defined when constructed
                    popUpComplete = true;
                }
            }

            else {
                if (GUI.Button(storeButton.rect, GUIContent.none, GUIStyle.none)) {
                    
                    // When offline, the store is never opened; an error SimplePopup with the error
                    // sound is shown instead.
                    if (Application.internetReachability == NetworkReachability.NotReachable) {
                        // show a pop-up telling you can't open Runic Store without an internet connection
                        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Network Error", "Cannot open Runic Store" + "\n" + "without an internet connection." + "\n\n"
                                                                                            + "Please try again when" + "\n" + "network connection is restored.", true), true);
                    }

                    else {
                        ResourceManager.mainGUI.switchToRunicMenu();
                    }
                    
                    // Reached on both the online and offline paths, so this popup closes either
                    // way.
                    popUpComplete = true;
                }
            }
        }
    }
}
