using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "+N" pops that carry a collected item from where it appeared into the inventory button
/// (runic goes to the runic counter instead).
/// </summary>
public class inventoryPop : MonoBehaviour
{
    private class Pop
    {
        public LTRect rect;
        public Texture2D tex;
        public string text;
    }

    private List<Pop> pops = new List<Pop>();
    private GUIStyle countStyle;

    private float PopSize { get { return Screen.height * 0.06f; } }
    // Into the middle of the Inventory button; runic into the runic count at the top right.
    private Rect InventoryTarget { get { Vector2 c = ResourceManager.mainGUI.baseButton1_imgLoc.center; return new Rect(c.x - PopSize * 0.25f, c.y - PopSize * 0.25f, PopSize * 0.5f, PopSize * 0.5f); } }
    private Rect RunicTarget { get { return new Rect(mainGUI.MainGUIArea.xMax - PopSize, Screen.height * 0.025f, PopSize * 0.5f, PopSize * 0.5f); } }

    void OnGUI()
    {
        if (pops.Count == 0) return;
        GUI.depth = 4;
        if (countStyle == null)
        {
            countStyle = new GUIStyle(GUIUtil.baseTextStyle);
            countStyle.alignment = TextAnchor.LowerRight;
            countStyle.fontSize = (int)(PopSize * 0.35f);
        }
        foreach (Pop p in pops.ToArray())
        {
            if (p.rect.alpha == 0) continue;
            GUI.DrawTexture(p.rect.rect, p.tex);
            if (p.text != null) GUI.Label(p.rect.rect, p.text, countStyle);
        }
    }

    /// <summary>
    /// Pops the item up over the block, then sends it into the inventory (or the runic counter).
    /// </summary>
    public void AddPop(Texture2D tex, int count, bool isRunic)
    {
        launch(tex, count, isRunic, 0f);
    }

    public void AddPopWithDelay(Texture2D tex, float delay, int count = 1)
    {
        launch(tex, count, false, delay);
    }

    private void launch(Texture2D tex, int count, bool isRunic, float delay)
    {
        Rect block = mainGUI.TouchClickLocation;
        float size = PopSize;
        Pop p = new Pop();
        p.tex = tex;
        p.text = "+" + count;
        p.rect = new LTRect(block.center.x - size / 2, block.center.y - size / 2, size, size, 0f);
        pops.Add(p);

        Rect target = isRunic ? RunicTarget : InventoryTarget;
        LeanTween.alpha(p.rect, 1f, 0.2f).setDelay(delay);
        LeanTween.move(p.rect, new Vector2(p.rect.x, p.rect.y - size), 0.3f).setEase(LeanTweenType.easeOutCirc).setDelay(delay);
        LeanTween.move(p.rect, new Vector2(target.x, target.y), 0.6f).setEase(LeanTweenType.easeInSine).setDelay(delay + 0.4f);
        LeanTween.scale(p.rect, new Vector2(target.width, target.height), 0.6f).setEase(LeanTweenType.easeInSine).setDelay(delay + 0.4f)
            .setOnComplete(() => pops.Remove(p));
    }

    /// <summary>
    /// Carries an image from a spot on screen (e.g. a store row) into the inventory.
    /// </summary>
    public void TweenIntoPop(Texture2D img, Rect source, float duration, float delay, LeanTweenType ease)
    {
        Pop p = new Pop();
        p.tex = img;
        p.rect = new LTRect(source.x, source.y, source.width, source.height, 1f);
        pops.Add(p);

        Rect target = InventoryTarget;
        LeanTween.move(p.rect, new Vector2(target.x, target.y), duration).setEase(ease).setDelay(delay);
        LeanTween.scale(p.rect, new Vector2(target.width, target.height), duration).setEase(ease).setDelay(delay)
            .setOnComplete(() => pops.Remove(p));
    }
}
