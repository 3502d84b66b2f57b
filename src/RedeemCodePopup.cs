using UnityEngine;
using System.Collections;

/// <summary>
/// Code entry dialog. It shows a fake "Enter Code" button until the field is first touched, then
/// expands to show Submit. While the code is checked it shows animated dots, and then the result.
/// </summary>
public class RedeemCodePopup : PopupView {

    // Constants
    const int inputTextLength = 12;
    const float aniSpeed = 0.35f;

    // Variables/Flags
    bool processingCode = false;
    bool keyboardShowHack = false; // a fix to get keyboard to display on Android builds when text fields exists anywhere on screen
    bool checkKeyboardDismiss = false; // for after redemption on Android
    int dot_counter = 0;

    // Rects
    LTRect backgroundRect;
    LTRect titleRect;
    LTRect textField;
    LTRect redeemButton;
    LTRect cancelButton;

    // Strings
    string title; // show dots/result after submit
    string redeemText;
    string cancelText;
    string inputString = string.Empty;
    string dots = ".";

    // For custom drawing
    GUIStyle titleStyle;
    GUIStyle midStyle;
    GUIStyle smallStyle;
    Texture2D black40;
    Texture2D buttonTex;


    // Use this for initialization
    public RedeemCodePopup () {
        // Layout math uses this full expanded height, while the background starts at 0.24 of the
        // screen and only grows to it when the CodeEntry tween runs. For example, a
        // 1000-pixel-tall screen gives 300 here against a 240 start.
        float height = Screen.height * 0.3f; // expanded window height
        backgroundRect = GUIextensions.IsLandscape ? new LTRect(Screen.width * 0.3f, Screen.height * 0.18f, Screen.width * 0.4f, Screen.height * 0.24f, 0f) :
                                                     new LTRect(Screen.width * 0.1f, Screen.height * 0.18f, Screen.width * 0.8f, Screen.height * 0.24f, 0f);
        float vSpace = height * 0.05f; // vertical space padding
        float hSpace = backgroundRect.width * 0.05f; // horizonal space padding
        titleRect =  new LTRect(backgroundRect.x, backgroundRect.y + (vSpace/2), backgroundRect.width, height * 0.2f, 0f);
        textField = new LTRect(backgroundRect.x + hSpace, titleRect.rect.yMax + vSpace, backgroundRect.width - (hSpace * 2f), height * 0.2f, 0f);
        redeemButton = new LTRect(backgroundRect.x + (hSpace * 4f), textField.rect.yMax + vSpace, backgroundRect.width - (hSpace * 8f), height * 0.2f, 0f);
        // The cancel button starts directly under the text field, where the hidden redeem button
        // also sits. The CodeEntry tween later moves it below the redeem button.
        cancelButton = new LTRect(backgroundRect.x + (backgroundRect.width * 0.3f), textField.rect.yMax + vSpace, backgroundRect.width * 0.4f, height * 0.16f, 0f);

        title = Application.platform == RuntimePlatform.IPhonePlayer ? "Enter Support Code" : "Enter AMP Code";
        redeemText = "Submit";
        cancelText = "Cancel";
        
        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        titleStyle.fontSize = (int)((mainGUI.MainGUIArea.width/640)*32); // hard coded, yeah!
        midStyle = new GUIStyle(titleStyle);
        midStyle.fontSize = (int)((mainGUI.MainGUIArea.width/640)*30); // hard coded, yeah!
        smallStyle = new GUIStyle(titleStyle);
        smallStyle.fontSize = (int)((mainGUI.MainGUIArea.width/640)*22); // hard coded, yeah!

        buttonTex = (Texture2D)Resources.Load("Textures/GUI/empty_button");
        black40 = GUIUtil.colorPixel(new Color(0,0,0,0.4f));

        // to immediately display keyboard on Android while being quiet on iOS (and allows for "Cancel")
        InputController.InitKeyboard();


        // popUp Variables
        popupJingle = ResourceManager.AudioLabel.CheerfulPopup;
        // redeemButton is left out so the popup's intro animation doesn't reveal it. Its alpha
        // stays 0 until the CodeEntry tween, and several branches key off that.
        animationRects = new LTRect[] { backgroundRect, titleRect, textField, cancelButton };
        animationSpeed = 0.4f;
    }

    enum windowState {
        CodeEntry,
        Submitted
    }

    // Cleanup is when any variables or objects from our popUp need to be disposed/unloaded
    public override void Cleanup () {
        InputController.DisableKeyboard();
    }

    public override void DrawView () {
        // backgroundRect.rect - Visible Popup Area

        // LTRect.alpha = 0 - 1. Use to check where the state of the current animation is
		
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(titleRect.rect, title, titleStyle);

        if (processingCode) { // after submit, waiting for response
            AnimateDots();
            GUI.Label(textField.rect, dots, titleStyle);
        }

        else {

            GUI.DrawTexture(textField.rect, ResourceManager.white65Pixel);

            // Draw Cancel Button
            GUI.DrawTexture(cancelButton.rect, buttonTex);
            GUI.Label(cancelButton.rect, cancelText, smallStyle);
            if (GUI.Button(cancelButton.rect, GUIContent.none, GUIStyle.none)) {
                popUpComplete = true;
                return;
            }



            // two Android buttons for enter code; one to make keyboard appear, one to submit
            if (keyboardShowHack == false && redeemButton.alpha != 1.0f) {  // before textfield is touched, show "Enter Code" to make that first touch
                GUI.DrawTexture(textField.rect, buttonTex); // fake text entry button
                GUI.Label(textField.rect, "Enter Code", midStyle);

                // Safety check. Also redeemButton alpha check so that this is the first keyboard open
                if (InputController.IsKeyboardShowing()) InputController.DisableKeyboard(); // if keyboard coming out, cancel it
                                
            }
            else { // after keyboard pops up out once, show the submit
                GUI.DrawTexture(redeemButton.rect, buttonTex);
                GUI.Label(redeemButton.rect, redeemText, midStyle);
                // This overlay only dims Submit. Presses on it still register, and the empty-input
                // check below plays the error sound.
                if (string.IsNullOrEmpty(inputString)) GUI.DrawTexture(redeemButton.rect, black40); // hide it if no text entered!

                // dismiss keyboard once keyboard hidden
                if (checkKeyboardDismiss && !InputController.IsKeyboardShowing()) {
                    InputController.DisableKeyboard();
                    checkKeyboardDismiss = false;
                    keyboardShowHack = false;
                }
            }




            // TextField; input visible by the time "Submit" appears
            if (textField.alpha == 1.0f) {
                inputString = GUI.TextField(textField.rect, inputString, inputTextLength, titleStyle);

                if (keyboardShowHack == false) { // to free up keyboard (reset keyboard)
                    // mobile or editor behavior
                    if ( (Input.touchCount > 0 && textField.rect.Contains(new Vector2(Input.touches[0].position.x, Screen.height - Input.touches[0].position.y))) || 
                            (Input.GetMouseButtonDown(0) && textField.rect.Contains(Event.current.mousePosition)) ) {

                        keyboardShowHack = true;
                        // The window is expanded only the first time. Later touches after a
                        // keyboard reset skip the tween.
                        if (redeemButton.alpha != 1.0f) AnimateWindowToState(windowState.CodeEntry); // so "Submit" does not animate twice
                    }
                }






                // "Submit" button and action
                if (GUI.Button(redeemButton.rect, GUIContent.none, GUIStyle.none) && redeemButton.alpha == 1.0f) {

                    if (!string.IsNullOrEmpty(inputString)) { // do nothing until someone enters a code

                        // close the keyboard immediately after submit is pressed
                        InputController.DisableKeyboard();

                        if (AMPCodes.SpecialCodeCheck(inputString)) {
                            // Special codes close the popup without a network request, so
                            // RedemptionCallback is never invoked for them.
                            popUpComplete = true; // close the window; special code sequence will take care of the rest

                        }
                        else {
                            processingCode = true;
                            title = "Contacting AMP...";

                            AMPCodes.RedeemCode(inputString, RedemptionCallback);
                            AnimateWindowToState(windowState.Submitted);
                        }

                    }

                    else { // bad sound if typed nothing
                        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the result display on a long-lived object's coroutine runner, because a popup is not a
    /// MonoBehaviour and can't start coroutines itself.
    /// </summary>
    public void RedemptionCallback (bool success) {
        ResourceManager.gameLogic.StartCoroutine(ShowResult(success));
    }

    public IEnumerator ShowResult(bool success) {
        // A negative counter makes AnimateDots return early, so the result text in dots isn't
        // overwritten by the next frame's dot cycling.
        dot_counter = -1; // won't increment dots anymore

        if (success) {
            dots = "Success!";
            yield return new WaitForSeconds(1.25f); // pause so users can see the message
        }
        
        else {
            dots = "X_X";
            yield return new WaitForSeconds(0.2f); // pause so users can see the new message
            
        }
        
        // The popup closes after the pause whether or not redemption succeeded.
        popUpComplete = true;
    }

    void AnimateWindowToState (windowState state) { // don't know animationRect index values, and window/input fit needs to make it hard to align rects (what ppl usually do in UnitySupport)
        switch (state) {
            case windowState.CodeEntry:
                float height = Screen.height * 0.3f; // expanded window height
                LeanTween.scale(backgroundRect, new Vector2(backgroundRect.width, height), aniSpeed).setEase(LeanTweenType.easeOutCubic);
                LeanTween.move(cancelButton, new Vector2(cancelButton.x, redeemButton.rect.yMax + (height*0.05f)), aniSpeed).setEase(LeanTweenType.easeOutCubic);
                LeanTween.alpha(redeemButton, 1, aniSpeed).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => {
                    checkKeyboardDismiss = true; // dismiss keyboard once it hides
                    });

                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabSmallClick);

                break;
            case windowState.Submitted:
                // Shrinks to 60% of the current height. If the window is fully expanded at 0.3 of
                // the screen, this gives 0.18. If it is still mid-tween, the result is smaller.
                float smallerHeight = backgroundRect.height * 0.60f; // window must be smaller in the message display version
                LeanTween.scale(backgroundRect, new Vector2(backgroundRect.width, smallerHeight), aniSpeed).setEase(LeanTweenType.easeOutCubic);
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabClick);
                break;
        }
    }


    void AnimateDots() {
        if (dot_counter < 0) return; // done

        // The counter advances once per DrawView call, so the speed depends on how often OnGUI
        // runs. One dot is added every 26 calls.
        dot_counter++; // slower dot counter cause cross-platform problems/inconsistencies
        if (dot_counter > 25) {
            dot_counter = 0;
            // Cycles between one and four dots. Once the length exceeds 3, it wraps back to a
            // single dot.
            if (dots.Length > 3) dots = ".";
            else dots += ".";
        }
    }
}
