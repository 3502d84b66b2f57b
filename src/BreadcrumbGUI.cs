using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial arrows. A crumb is a bobbing arrow above a button of the main screen, drawn here while
/// the main screen shows no menu and takes input; a special crumb is only a flag, and the view
/// that owns the button (chest store, gear store, inventory, biome menu and popup) draws its own
/// arrow while the flag is set.
/// </summary>
public class BreadcrumbGUI : MonoBehaviour
{
    /// <summary>
    /// Hint arrows that point at one thing on screen rather than at a tutorial step.
    /// </summary>
    public enum SpecialCrumbs
    {
        ClayPickaxe,
        Boots,
        Chest,
        BiomeUnlock,
        BiomeDesert
    }

    public static Texture2D breadCrumbTexture = Resources.Load("Textures/GUI/breadcrumb") as Texture2D;

    // Above the main GUI (5) and the ability buttons (4), below the popups (1).
    private const int CRUMB_GUI_DEPTH = 3;

    private class Crumb
    {
        public Rect target;
        public LTRect arrow;
        public int tweenId;
    }

    private List<Crumb> crumbs = new List<Crumb>();
    private HashSet<SpecialCrumbs> specialCrumbs = new HashSet<SpecialCrumbs>();

    /// <summary>
    /// The arrow's rect for a target: a square centred above it, pointing down at its top edge.
    /// The size follows the screen, so a 1x1 anchor gets a full-size arrow too.
    /// </summary>
    public static Rect IndicatorRectFromBounds(Rect bounds)
    {
        float size = Screen.height * 0.05f;
        return new Rect(bounds.center.x - size * 0.5f, bounds.y - size, size, size);
    }

    /// <summary>
    /// Bobs the arrow up and down for as long as it lives; returns the tween's id.
    /// </summary>
    public static int StartTween(LTRect arrow, float delay = 0f)
    {
        return LeanTween.move(arrow, new Vector2(arrow.x, arrow.y - arrow.height * 0.3f), 0.5f)
                        .setEase(LeanTweenType.easeOutSine).setLoopPingPong().setDelay(delay).uniqueId;
    }

    /// <summary>
    /// Points an arrow at the target; a target that already has one keeps it.
    /// </summary>
    public void CreateCrumb(Rect target)
    {
        if (crumbs.Exists(c => c.target == target))
        {
            return;
        }
        Crumb crumb = new Crumb();
        crumb.target = target;
        crumb.arrow = new LTRect(IndicatorRectFromBounds(target));
        crumb.tweenId = StartTween(crumb.arrow);
        crumbs.Add(crumb);
    }

    public void ClearCrumb(Rect target)
    {
        for (int i = crumbs.Count - 1; i >= 0; i--)
        {
            if (crumbs[i].target == target)
            {
                LeanTween.cancel(crumbs[i].tweenId);
                crumbs.RemoveAt(i);
            }
        }
    }

    public void ClearAllCrumbs()
    {
        foreach (Crumb crumb in crumbs)
        {
            LeanTween.cancel(crumb.tweenId);
        }
        crumbs.Clear();
        specialCrumbs.Clear();
    }

    public bool IsSpecialCrumbEnabled(SpecialCrumbs crumb)
    {
        return specialCrumbs.Contains(crumb);
    }

    public void SetSpecialCrumb(SpecialCrumbs crumb)
    {
        specialCrumbs.Add(crumb);
    }

    public void ClearSpecialCrumb(SpecialCrumbs crumb)
    {
        specialCrumbs.Remove(crumb);
    }

    void OnGUI()
    {
        GUI.depth = CRUMB_GUI_DEPTH;

        if (crumbs.Count == 0 || !ResourceManager.mainGUI.isDefaultGUI() || !mainGUI.IsGUIinteractable(CRUMB_GUI_DEPTH))
        {
            return;
        }
        foreach (Crumb crumb in crumbs)
        {
            GUI.DrawTexture(crumb.arrow.rect, breadCrumbTexture);
        }
    }
}
