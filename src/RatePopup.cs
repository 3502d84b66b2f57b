using System;
using UnityEngine;
using static Struts;

public class RatePopup : PopupView
{
    private int? starRating;
    private bool shakeError = false;

    private bool starModeFading = false;
    private bool dismissEnabled;
    private bool starMode = true;

    private Action yesAction;

    //Star Mode
    private LTRect backgroundRect;
    private LTRect titleRect;
    private LTRect starPromptRect;
    private LTRect starTextRect;
    private LTRect submitButton;
    private LTRect neverButton;

    //second mode
    private LTRect[] starEmptys;
    private LTRect[] starRects;
    private float starTextRect_x;
    private float backgroundHeight2;
    private float stars_Ypos2;

    //Next Prompt
    private LTRect nextStepPrompt;
    private LTRect yesButton;
    private LTRect noButton;


    private string title;
    private string message; //next step prompt
    private string starPrompt;
    private string starRateText;
    private string submitString;
    private string yesString;
    private string noString;
    private string neverString;

    private GUIStyle titleStyle;
    private GUIStyle starPromptStyle;
    private GUIStyle starRateStyle;
    private GUIStyle nextStepPromptStyle;
    private GUIStyle buttonStyle;
    private GUIStyle buttonStyle_never;

    private Texture2D buttonTexture;
    private Texture2D starEmpty;
    private Texture2D starFull;

    public RatePopup()
    {
        this.starPrompt = "Rate your adventure!";
        this.starRateText = "^   Tap on a star   ^";

        switch (GameData.RateStatus)
        {
            case RatePopUp.PendingFiveStar:
            case RatePopUp.FiveStarYes:
                title = "Thanks for Playing!";
                break;
            default:
                title = "Enjoying PickCrafter?";                
                break;
        }
        message = "Review us?";
        submitString = "Submit";
        yesString = "Yes";
        noString = "No";
        neverString = "never";

        this.backgroundRect = GUIextensions.IsLandscape ? new LTRect(
            Screen.width * 0.25f,
            Screen.height * 0.18f,
            Screen.width * 0.5f,
            Screen.height * 0.55f
        ) : new LTRect(
            Screen.width * 0.1f,
            Screen.height * 0.18f,
            Screen.width * 0.8f,
            Screen.height * 0.44f
        );

        backgroundHeight2 = GUIextensions.IsLandscape ? Screen.height * 0.74f : Screen.height * 0.63f;

        float padding = backgroundRect.height * 0.06f;

        titleRect = new LTRect(
            backgroundRect.x,
            backgroundRect.y + padding/2,
            backgroundRect.width,
            backgroundRect.height * 0.14f
        );

        starPromptRect = new LTRect(
            backgroundRect.x,
            titleRect.rect.yMax,
            backgroundRect.width,
            backgroundRect.height * 0.18f
        );

        //stars
        float starWidth = backgroundRect.height * 0.14f;

        float starMargin = starWidth * 0.04f; //space between stars
        starEmptys = new LTRect[5];
        starRects = new LTRect[5];

        starEmptys[0] = new LTRect(
            backgroundRect.x + (backgroundRect.width - starWidth * 5 - starMargin * 4) / 2,
            starPromptRect.rect.yMax,
            starWidth,
            starWidth
        );

        starRects[0] = new LTRect(starEmptys[0].x,
                                    starEmptys[0].y,
                                    starEmptys[0].width,
                                    starEmptys[0].height);

        for (int i = 1; i < starEmptys.Length; i++)
        {
            starEmptys[i] = new LTRect(
                starEmptys[i - 1].rect.xMax + starMargin,
                starEmptys[i - 1].y,
                starWidth,
                starWidth
            );

            starRects[i] = new LTRect(starEmptys[i].x,
                            starEmptys[i].y,
                            starEmptys[i].width,
                            starEmptys[i].height);
        }
        stars_Ypos2 = titleRect.rect.yMax + padding / 3; //2nd star mode

        starTextRect = new LTRect(
            backgroundRect.x,
            starEmptys[0].rect.yMax + padding * 0.55f,
            backgroundRect.width,
            backgroundRect.height * 0.12f
        );
        starTextRect_x = starTextRect.x;

        submitButton = new LTRect(
            backgroundRect.x + (backgroundRect.width * 0.30f),
            starTextRect.rect.yMax + padding,
            backgroundRect.width * 0.4f,
            backgroundRect.height * 0.18f
        );

        // Second question
        nextStepPrompt = new LTRect(
            backgroundRect.x,
            stars_Ypos2 + starWidth,
            backgroundRect.width,
            backgroundHeight2 * 0.30f
        );

        float buttonHeight = backgroundRect.height * 0.18f;

        float buttonMargin = (backgroundRect.y + backgroundHeight2 -
            nextStepPrompt.rect.yMax -
            (buttonHeight * 2.5f)) / 4;

        yesButton = new LTRect(
            backgroundRect.x + (backgroundRect.width * 0.33f),
            nextStepPrompt.rect.yMax + buttonMargin / 2,
            backgroundRect.width * 0.33f,
            buttonHeight
        );

        noButton = new LTRect(
            yesButton.x,
            yesButton.rect.yMax + buttonMargin,
            yesButton.width,
            buttonHeight * 0.8f
        );

        neverButton = new LTRect(
            yesButton.x,
            noButton.rect.yMax + buttonMargin,
            yesButton.width,
            buttonHeight * 0.7f
        );

        CalcOutsideRects(backgroundRect.rect);

        this.titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        this.titleStyle.alignment = TextAnchor.MiddleCenter;
        this.titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width * 0.8f, titleRect.height * 0.6f));

        this.starPromptStyle = new GUIStyle(titleStyle);
        this.starPromptStyle.fontSize = GUIUtil.FontSizeCalc(starPromptStyle, starPrompt, new Vector2(starPromptRect.width * 0.7f, starPromptRect.height));

        this.starRateStyle = new GUIStyle(starPromptStyle);
        this.starRateStyle.alignment = TextAnchor.UpperCenter;
        this.starRateStyle.clipping = TextClipping.Overflow;

        this.nextStepPromptStyle = new GUIStyle(starPromptStyle);
        this.nextStepPromptStyle.fontSize = GUIUtil.FontSizeCalc(nextStepPromptStyle, message,
            new Vector2(starPromptRect.width * 0.8f, starPromptRect.height));

        this.buttonStyle = new GUIStyle(titleStyle);
        this.buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, yesString,
            new Vector2(yesButton.width * 0.5f, yesButton.height * 0.5f));

        this.buttonStyle_never = new GUIStyle(buttonStyle);
        this.buttonStyle_never.fontSize = GUIUtil.FontSizeCalc(buttonStyle_never, neverString,
            new Vector2(neverButton.width * 0.5f, neverButton.height * 0.5f));

        this.buttonTexture = (Texture2D)Resources.Load("Textures/GUI/empty_button");
        this.starEmpty = (Texture2D)Resources.Load("Textures/GUI/star-empty");
        this.starFull = (Texture2D)Resources.Load("Textures/GUI/star-filled");

        this.yesAction = RateConfirmed;
        this.dismissEnabled = false;

        this.popupJingle = ResourceManager.AudioLabel.CheerfulPopup;



        this.animationRects = new LTRect[] {
			backgroundRect, titleRect, starPromptRect,   //show in New mode
            starEmptys[0], starEmptys[1], starEmptys[2], starEmptys[3], starEmptys[4],
            starTextRect,
            submitButton, //show in New mode; fade while second mode fades in
            yesButton, noButton, neverButton
		};

        this.animationSpeed = 0.4f;
        this.animationDistance = backgroundRect.height * 0.10f;
        this.animationTween = LeanTweenType.easeOutBounce;

        //dismiss if they haven't complete rating after 2 seconds

        ResourceManager.gameLogic.StartCoroutineWithDelay(() =>
        {
            if (starRating == null)
            {
                dismissEnabled = true;
            }
        }, 2f);
    }

    public override void DrawView()
    {
        if (dismissEnabled && ButtonOutsideRects())
        {
            GameData.ratePopUpDayOfYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
            popUpComplete = true;
        }
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(titleRect.rect, title, titleStyle);

        if (starMode)
        {
            if (starModeFading)
            {
                GUI.Label(starPromptRect.rect, starPrompt, starPromptStyle);
                GUI.Label(starTextRect.rect, starRateText, starRateStyle);

                for (int s = 0; s < 5; s++)
                {
                    GUI.DrawTexture(starEmptys[s].rect, starEmpty);
                    if (starRects[s].alpha > 0)
                    {
                        GUI.DrawTexture(starRects[s].rect, starFull);
                    }
                }

                GUI.DrawTexture(submitButton.rect, buttonTexture);
                GUI.Label(submitButton.rect, submitString, buttonStyle);
                GUI.Label(nextStepPrompt.rect, message, nextStepPromptStyle);

            }
            else //is new star mode
            {
                GUI.Label(starPromptRect.rect, starPrompt, starPromptStyle);

                for (int s = 0; s < 5; s++)
                {
                    GUI.DrawTexture(starEmptys[s].rect, starEmpty);
                    if (starRects[s].alpha > 0)
                    {
                        GUI.DrawTexture(starRects[s].rect, starFull);
                    }
                    if (GUI.Button(starEmptys[s].rect, GUIContent.none, GUIStyle.none))
                    {
                        StarClick(s);
                    }
                }
                GUI.Label(starTextRect.rect, starRateText, starRateStyle);

                GUI.DrawTexture(submitButton.rect, buttonTexture);
                GUI.Label(submitButton.rect, submitString, buttonStyle);

                if (GUI.Button(submitButton.rect, GUIContent.none, GUIStyle.none))
                {
                    if (starRating == null)
                    {
                        if (!shakeError)
                        {
                            shakeError = true;
                            SubmitShakeError();
                        }
                    }
                    else
                    {
                        starModeFading = true;

                        SetMessageAndActionForRating((int)starRating);

                        LeanTween.alpha(starPromptRect, 0, 0.5f).setEase(LeanTweenType.easeOutCirc);
                        LeanTween.alpha(starTextRect, 0, 0.5f).setEase(LeanTweenType.easeOutCirc);
                        LeanTween.alpha(submitButton, 0, 0.5f).setEase(LeanTweenType.easeOutCirc).setOnComplete(() =>
                        {
                            starMode = false;
                        });

                        for (int s = 0; s < 5; s++)
                        {
                            LeanTween.move(starEmptys[s], new Vector2(starEmptys[s].x, stars_Ypos2), 0.7f).setEase(LeanTweenType.easeOutBack);
                            LeanTween.move(starRects[s], new Vector2(starEmptys[s].x, stars_Ypos2), 0.7f).setEase(LeanTweenType.easeOutBack);
                        }

                        LeanTween.scale(backgroundRect, new Vector2(backgroundRect.width, backgroundHeight2), 0.6f).setEase(LeanTweenType.easeOutCirc);
                        LeanTween.alpha(nextStepPrompt, 1f, 0.5f).setEase(LeanTweenType.easeOutCirc).setDelay(.4f);
                        LeanTween.alpha(yesButton, 1f, 0.5f).setEase(LeanTweenType.easeOutCirc).setDelay(1f);
                        LeanTween.alpha(noButton, 1f, 0.5f).setEase(LeanTweenType.easeOutCirc).setDelay(1f);
                    }
                }
                if (starRating == null)
                {
                    GUI.DrawTexture(submitButton.rect, ResourceManager.black60Pixel);
                }
            }

        }
        else
        {
            //second mode
            for (int s = 0; s < 5; s++)
            {
                GUI.DrawTexture(starEmptys[s].rect, starEmpty);
                if (starRects[s].alpha > 0)
                {
                    GUI.DrawTexture(starRects[s].rect, starFull);
                }
            }

            //message
            GUI.Label(nextStepPrompt.rect, message, nextStepPromptStyle);

            //buttons
            GUI.DrawTexture(yesButton.rect, buttonTexture);
            GUI.DrawTexture(noButton.rect, buttonTexture);
            GUI.DrawTexture(neverButton.rect, buttonTexture);

            GUI.Label(yesButton.rect, yesString, buttonStyle);
            GUI.Label(noButton.rect, noString, buttonStyle);
            GUI.Label(neverButton.rect, neverString, buttonStyle_never);

            if (yesButton.alpha == 1f)
            {
                if (GUI.Button(yesButton.rect, GUIContent.none, GUIStyle.none))
                {
                    if (yesAction != null)
                    {
                        yesAction();
                    }
                    else
                    {
                        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Thank you!",
                            "Sorry, We are unable to\n\nlink you at this time.", true), false);
                    }

                    AppEventsLogger.LogRating(starRating.Value + 1 + "-yes-response");
                    popUpComplete = true;
                }

                if (GUI.Button(noButton.rect, GUIContent.none, GUIStyle.none))
                {
                    GameData.rateDisabled = true;
                    GameData.ratePopUpDayOfYear = UnbiasedTime.Instance.UtcNow().DayOfYear;

                    GameData.RateStatus = (starRating == 4) ? RatePopUp.FiveStarNo : RatePopUp.FeedbackNo;
                    AppEventsLogger.LogRating(starRating.Value + 1 + "-no-response");
                    popUpComplete = true;
                }

                if (GUI.Button(neverButton.rect, GUIContent.none, GUIStyle.none))
                {
                    GameData.rateDisabled = true;
                    GameData.RateStatus = RatePopUp.Never;
                    AppEventsLogger.LogRating(starRating.Value + 1 + "-never-response");
                    popUpComplete = true;
                }
            }
        }
    }

    private void StarClick(int index)
    {
        starRating = index;

        for (int s = 0; s < 5; s++)
        {
            starRects[s].alpha = (index >= s) ? 1f : 0f;
        }

        switch (index)
        {
            case 0:
                starRateText = "1 star";
                break;
            case 1:
                starRateText = "2 stars";
                break;
            case 2:
                starRateText = "3 stars";
                break;
            case 3:
                starRateText = "4 stars";
                break;
            case 4:
                starRateText = "5 stars!\nawesome!";
                break;
            default:
                break;
        }
        dismissEnabled = false;
    }

    private void SubmitShakeError()
    {
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.GenericError);
        Color prevColor = starRateStyle.normal.textColor;
        starRateStyle.normal.textColor = Color.yellow;

        LeanTween.move(starTextRect, new Vector2(starTextRect_x - starTextRect.rect.width * 0.025f, starTextRect.rect.y), 0.05f);
        LeanTween.move(starTextRect, new Vector2(starTextRect_x + starTextRect.rect.width * 0.025f, starTextRect.rect.y), 0.1f).setDelay(0.05f);
        LeanTween.move(starTextRect, new Vector2(starTextRect_x, starTextRect.rect.y), 0.05f).setDelay(0.15f).setOnComplete(() =>
        {
            starTextRect.x = starTextRect_x;
            starRateStyle.normal.textColor = prevColor;
            shakeError = false;
        });
    }

    private void SetMessageAndActionForRating(int stars)
    {
        if (stars == 4)
        {//The user gave us a five star rating
            string placeString = "the store";
  #if UNITY_ANDROID && !UNITY_AMAZON
                placeString = "Google Play";
  #elif UNITY_AMAZON
                placeString = "Amazon";
  #elif UNITY_IOS
                placeString = "App Store";
  #endif
            title = "Thanks for rating!";
            if (GameData.RateStatus == RatePopUp.FiveStarYes)
            {
                message = "Thanks for reviewing\n" +
                            "the previous version.\n\n" +
                            "Can you review this version?";
            }
            else
            {
                message = "Will you share a review\non " + placeString + "\n" +
                          "about your experience?";
            }

            yesAction = RateConfirmed;
        }
        else //stars <= 4, gave feedback 
        {
            title = "Thanks for rating!";

            if (GameData.RateStatus == RatePopUp.FeedbackYes)
            {
                message = "Thanks for providing feeback\n" +
                            "on the previous version.\n\n" +
                            "Can you share feedback on this version?";
            }
            else
            {
                message = "We would love to hear what\n would make PickCrafter a 5 star game.\n\n" +

                         "Can you share feedback with us?";
            }

            yesAction = FeedbackConfirmed;
            ResourceManager.gameLogic.StartCoroutineWithDelay(() =>
            {
                dismissEnabled = true;
            }, 2f);
        }

        nextStepPromptStyle.fontSize = GUIUtil.FontSizeCalc(nextStepPromptStyle, message,
            new Vector2(starPromptRect.width * .92f, starPromptRect.height));
    }
    public void RateConfirmed()
    {
        NetworkReachability reachability = Application.internetReachability;
        if (reachability != NetworkReachability.NotReachable)
        {
            GameData.RateStatus = RatePopUp.FiveStarYes;

            GameData.rateDisabled = true;
            GameData.ratePopUpDayOfYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
            GameData.OpenAppStore();
        }
        else
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Thank you!", "Sorry, We are unable to \nlink you at this time.", true), false);
            GameData.RateStatus = RatePopUp.PendingFiveStar;
            GameData.ratePopUpDayOfYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
        }     
    }

    public void FeedbackConfirmed()
    {
        NetworkReachability reachability = Application.internetReachability;
        if (reachability != NetworkReachability.NotReachable)
        {
            GameData.RateStatus = RatePopUp.FeedbackYes;
            GameData.rateDisabled = true;

            GameData.ratePopUpDayOfYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
            URLController.OpenURL(GameData.FeedbackURL());
        }
        else
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Thank you!", "Sorry, We are unable to \nlink you at this time.", true), false);
            GameData.RateStatus = RatePopUp.Pending;
            GameData.ratePopUpDayOfYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
        }
    }
}
