/*
 * Floats "+N" score labels: displayPickPlus spawns each at a random point in a central band,
 * tweens it upward and fades it out. OnGUI draws each label until its alpha reaches 0, then drops
 * it from the list. Label styles scale with the display area's width and are rebuilt by
 * SetupDimensions, which also sets the spawn band.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUI_pointsHUD : MonoBehaviour
{
    private List<pointHUD> HUD_list;
    private GUIStyle normalStyle;
    private GUIStyle trueSwingStyle;
    private GUIStyle criticalStyle;

    /// <summary>
    /// Whole-screen defaults, used until SetupDimensions narrows them to the display area.
    /// </summary>
    private float SPAWN_RANGE_X_MIN = Screen.width * 0.1f;
    private float SPAWN_RANGE_X_MAX = Screen.width * 0.9f;
    private float SPAWN_RANGE_Y_MIN = Screen.height * 0.3f;
    private float SPAWN_RANGE_Y_MAX = Screen.height * 0.7f;

    private Color[] rainbowColorWheel = new Color[]
    {
        new Color32(255,   0,   0, 255), // Red
        new Color32(255, 127,   0, 255), // Orange
        new Color32(255, 255,   0, 255), // Yellow 
        new Color32(  0, 255,   0, 255), // Green
        new Color32(  0,   0, 255, 255), // Blue (pure)
        new Color32( 75,   0, 130, 255), // Indigo
        new Color32(148,   0, 211, 255) // Violet
    };

    private int rainbowColorTracker = 0;

    public void SetupDimensions(Rect displayArea)
    {
        SPAWN_RANGE_X_MIN = displayArea.x + displayArea.width * 0.1f;
        SPAWN_RANGE_X_MAX = displayArea.xMax - displayArea.width * 0.1f;

        // Horizontally 10% is trimmed from each side; vertically the band covers 20-80% of the
        // area in landscape and 30-70% in portrait.
        SPAWN_RANGE_Y_MIN = displayArea.y + displayArea.height * (GUIextensions.IsLandscape ? 0.2f : 0.3f);
        SPAWN_RANGE_Y_MAX = displayArea.y + displayArea.height * (GUIextensions.IsLandscape ? 0.8f : 0.7f);

        UpdateFonts(displayArea);
    }

    private void UpdateFonts(Rect displayArea)
    {
        normalStyle = new GUIStyle(GUIUtil.baseTextStyle);
        // Sizes scale from a 640-wide reference: a 1280-wide area gives 60 for normal, 72 for
        // true-swing and 88 for critical labels.
        normalStyle.fontSize = (int)((displayArea.width / 640f) * 30f);
        normalStyle.alignment = TextAnchor.MiddleCenter;
        normalStyle.clipping = TextClipping.Overflow;

        trueSwingStyle = new GUIStyle(normalStyle);
        trueSwingStyle.normal.textColor = Color.yellow;
        trueSwingStyle.fontSize = (int)((displayArea.width / 640f) * 36f);

        criticalStyle = new GUIStyle(normalStyle);
        criticalStyle.normal.textColor = new Color(1, 0.5f, 0);
        criticalStyle.fontSize = (int)((displayArea.width / 640f) * 44f);
    }

    void Start()
    {
        HUD_list = new List<pointHUD>();
        // Start rebuilds the styles for the whole screen, replacing any set by a SetupDimensions
        // call made before it; HUD_list exists only from here on, so displayPickPlus needs Start
        // to have run.
        UpdateFonts(new Rect(0, 0, Screen.width, Screen.height));
    }

    void OnGUI()
    {
        GUI.depth = 7;

        List<pointHUD> toRemove = new List<pointHUD>();

        foreach (pointHUD pointText in HUD_list)
        {
            if (pointText.TweenRect.alpha == 0)
            {
                toRemove.Add(pointText);
            }
            else
            {
                GUI.Label(pointText.TweenRect.rect, pointText.text, pointText.style);
            }
        }

        // Removal waits until after the loop, because changing a List during foreach throws.
        foreach (pointHUD p in toRemove)
        {
            HUD_list.Remove(p);
        }
    }

    public void displayPickPlus(string pickString, bool trueSwing = false, bool crit = false)
    {
        if (string.IsNullOrEmpty(pickString) || pickString == "0")
        {
            return;
        }

        LTRect rect = new LTRect(UnityEngine.Random.Range(SPAWN_RANGE_X_MIN, SPAWN_RANGE_X_MAX), UnityEngine.Random.Range(SPAWN_RANGE_Y_MIN, SPAWN_RANGE_Y_MAX), 1, 1, 1);
        string text = "+" + pickString;
        pointHUD p = new pointHUD();

        p.TweenRect = rect;
        p.text = text;

        if (PickaxeController.ActivePickaxe == Pickaxe.Rainbow)
        {
            // Each normal label gets its own copy of normalStyle below, so it keeps this colour.
            normalStyle.normal.textColor = rainbowColorCycle();
        }
        else
        {
            normalStyle.normal.textColor = Color.white;
        }

        if (crit)
        {
            // Critical wins over true swing, and each of these two kinds uses one shared style
            // instance.
            p.style = criticalStyle;
        }
        else if (trueSwing)
        {
            p.style = trueSwingStyle;
        }
        else
        {
            p.style = new GUIStyle(normalStyle);
        }

        HUD_list.Add(p);

        // The label rises 20% of the screen height over 1 s, but its fade ends at 0.75 s, so OnGUI
        // removes it before the move finishes.
        LeanTween.move(p.TweenRect, new Vector2(p.TweenRect.rect.x, p.TweenRect.rect.y - Screen.height * 0.2f), 1f);
        LeanTween.alpha(p.TweenRect, 0, 0.25f).setDelay(0.5f);
    }

    private Color rainbowColorCycle()
    {
        if (rainbowColorTracker >= rainbowColorWheel.Length)
        {
            // Wraps before reading, so the colours cycle from red through violet and repeat.
            rainbowColorTracker = 0;
        }

        return rainbowColorWheel[rainbowColorTracker++];
    }

    /// <summary>
    /// A struct, yet LTRect is a class, so the copy in HUD_list and the tweens share one rectangle.
    /// </summary>
    struct pointHUD
    {
        public LTRect TweenRect;
        public string text;
        public GUIStyle style;
    }
}
