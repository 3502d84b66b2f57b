/*
 * Draws a full-screen overlay of one colour plus a "Loading..." label, with LeanTween driving the
 * alpha of their LTRects. Start builds the rects and style, fades out from opaque black over
 * FADE_TIME and subscribes to screen rescales, which OnDestroy removes. Each fade sets the fadeing
 * flag and clears it in its last completion callback, and OnGUI draws only while it is set.
 * LoadWithAnimation fades to opaque, runs the caller's load callback, then fades back out.
 */
using UnityEngine;
using System;

public class FadeGUI : MonoBehaviour {
    // internals
    private bool fadeing = false;
    private Texture2D ColorPixel;
    private string loadingStr = "Loading...";
    private LTRect screenRect;
    private LTRect loadingText;
    private GUIStyle loadingStyle;

    // inspector
    [SerializeField]
    private float FADE_TIME = 1.0f;

    private void Start () {
        ColorPixel = GUIUtil.colorPixel(Color.black); // Default

        // Determine
        screenRect = new LTRect(0, 0, Screen.width, Screen.height, 1);

        // Load bar
        loadingText = new LTRect(Screen.width / 4f, Screen.height / 2f - Screen.height * 0.05f, Screen.width * 0.5f, Screen.height * 0.1f, 1);

        loadingStyle = new GUIStyle(GUIUtil.baseTextStyle);
        loadingStyle.alignment = TextAnchor.MiddleCenter;
        loadingStyle.fontSize = GUIUtil.FontSizeCalc(loadingStyle, loadingStr, new Vector2(loadingText.width, loadingText.height));

        // Show it immediately
        FadeOut(FADE_TIME);

        // Register update event
        GUIextensions.ScreenRescaled += UpdateFadeScreenRect;
    }

    private void OnDestroy()
    {
        GUIextensions.ScreenRescaled -= UpdateFadeScreenRect;
    }

    private void OnGUI()
    {
        if (fadeing)
        {
            // Depth 7 orders this overlay against other OnGUI scripts.
            GUI.depth = 7;
            GUI.DrawTexture(screenRect.rect, ColorPixel);

            // Draw loading text if needed
            if (loadingText.alpha != 0.0f)
                GUI.Label(loadingText.rect, loadingStr, loadingStyle);
        }
    }

    private void UpdateFadeScreenRect()
    {
        screenRect.width = Screen.width;
        screenRect.height = Screen.height;
        loadingText.x = Screen.width / 4f;
        loadingText.y = Screen.height / 2f - Screen.height * 0.05f;
        loadingText.width = Screen.width * 0.5f;
        loadingText.height = Screen.height * 0.1f;
    }

    /// <summary>
    /// The start alpha is set first so the tween always runs the full range, 1 to 0 out or 0 to 1
    /// in; fading out also fades the loading label in half the time.
    /// </summary>
    private void FadeWorker(float duration, bool fadingOut)
    {
        screenRect.alpha = fadingOut ? 1.0f : 0.0f;

        fadeing = true;
        LeanTween.alpha(screenRect, fadingOut ? 0.0f : 1.0f, duration).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
        {
            fadeing = false;
        });

        if (fadingOut)
        {
            if(loadingText.alpha != 0.0f)
                LeanTween.alpha(loadingText, 0.0f, duration / 2.0f).setEase(LeanTweenType.easeInCubic);
        }
    }

    /// <summary>
    /// Three chained tweens: to the target alpha, again to the same alpha so it holds for
    /// durationToHold, then back. As used by FadeInWithHold: 0 to 1, stay opaque, return to 0.
    /// </summary>
    private void FadeWorkerWithHold(float duration, bool fadingOut, float durationToHold)
    {
        screenRect.alpha = fadingOut ? 1.0f : 0.0f;

        fadeing = true;
        LeanTween.alpha(screenRect, fadingOut ? 0.0f : 1.0f, duration).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
        {
            LeanTween.alpha(screenRect, fadingOut ? 0.0f : 1.0f, durationToHold).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
            {
                LeanTween.alpha(screenRect, fadingOut ? 1.0f : 0.0f, duration).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
                {
                    fadeing = false;
                });
            });
        });
    }

    public void SetColor (Color newColor) {
        ColorPixel = GUIUtil.colorPixel(newColor);
    }

    public void FadeOut(float duration) {
        FadeWorker(duration, true);
    }
    public void FadeIn(float duration)
    {
        FadeWorker(duration, false);
    }
    public void FadeInWithHold(float duration, float holdDuration)
    {
        FadeWorkerWithHold(duration, false, holdDuration); // Fade in, hold for a few seconds, fade out
    }

    /// <summary>
    /// Makes the overlay transparent at once; the fadeing flag and running tweens are left alone.
    /// </summary>
    public void ResetFade()
    {
        screenRect.alpha = 0.0f;
    }

    /// <summary>
    /// If a fade is running, the callback runs at once without animation. Otherwise label and
    /// overlay fade in over 0.5 s; once opaque, input is halted behind an indicator with a 5 s
    /// timeout, the callback runs, and a 0.5 s fade out reveals the scene.
    /// </summary>
    public void LoadWithAnimation(Action loadNowCallback)
    {
        if (fadeing) {
            loadNowCallback();
        }
        else {
            fadeing = true;
            LeanTween.alpha(loadingText, 1.0f, 0.5f).setEase(LeanTweenType.easeInCubic);
            LeanTween.alpha(screenRect, 1.0f, 0.5f).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
            {
                // Halt all input / Show indicator to glue player
                InputController.StartActivityIndicatorWithTimeout(5);

                // Load our level
                loadNowCallback();

                // Reveal to scene
                FadeOut(0.5f);

                InputController.StopActivityIndicator();
            });
        }
    }
}
