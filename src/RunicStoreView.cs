/*
 * Lays out and draws a store of five runic purchase packs inside a given window rect, and starts a
 * purchase when a pack is tapped. The constructor computes every rect once from the window size.
 * That gives four square cells in a two-by-two grid plus a wide banner below them. Each has title,
 * icon, reward-count and cost areas, with offset shadow copies. Cost strings are rebuilt only when
 * the static updateCurrencyStrings flag is set and a BlockChange event reaches updateData, so
 * ActionSubscribe must have been called first.
 */
using UnityEngine;

public class RunicStoreView
{
    private class RunicPackage
    {
        public Struts.IAP iapType;

        public string title;
        public string costString;
        public string runicRewardString;

        public RunicPackage(Struts.IAP iap)
        {
            iapType = iap;
            title = Translation.GetLocString(iapType);
            runicRewardString = Struts.RunicRewardForIAP(iapType).ToString();
            costString = Struts.CostStringForIAP(iapType);
        }

        public void UpdateCurrencyString()
        {
            costString = Struts.CostStringForIAP(iapType);
        }
    }


    //-- view items
    public static bool updateCurrencyStrings = false; //-- triggers rebuilding the cost strings.

    RunicPackage[] runicPacks;

    public Rect windowRect;

    Rect[] buttonLocations;
    Rect[] costRects;
    Rect[] costRectBkgnds;
    Rect[] titleRects;
    Rect[] titleRects_s; //-- shadow rects
    Rect[] runicImgRects;
    Rect[] runicCountRects;
    Rect[] runicCountRects_s;

    Texture2D[] buttonTextures;
    Texture2D runicIcon;

    string youHave;
    string runicText;

    GUIStyle costText;
    GUIStyle titleStyle;
    GUIStyle titleStyle_s;
    GUIStyle countText;
    GUIStyle countText_s;

    /// <summary>
    /// Every rect array is indexed like runicPacks, so index i of each array belongs to pack i and
    /// texture runicStore i.
    /// </summary>
    public RunicStoreView(Rect wRect)
    {
        windowRect = wRect;
        // Example for a 1000 by 800 window: cellHeight 280 and xEdge 420, so cellSize takes the
        // smaller, 280. buffer is 28, and xBuf is (1000 - 560 - 28) / 2 = 206, which centers both
        // columns. yBuf is (800 - 700) / 3 * 0.8, about 26.7, used as the top margin.
        float cellHeight = windowRect.height * 0.35f;
        float xEdge = windowRect.width * 0.42f;
        float cellSize = cellHeight > xEdge ? xEdge : cellHeight;

        float buffer = cellSize * 0.10f;
        float xBuf = (windowRect.width - cellSize * 2 - buffer) / 2;
        float yBuf = (windowRect.height - cellSize * 2.5f) / 3 * 0.8f;

        int arrayCount = 5;
        buttonLocations = new Rect[arrayCount];
        buttonLocations[0] = new Rect(windowRect.x + xBuf, windowRect.y + yBuf, cellSize, cellSize);
        buttonLocations[1] = new Rect(buttonLocations[0].xMax + buffer, buttonLocations[0].y, cellSize, cellSize);
        buttonLocations[2] = new Rect(buttonLocations[0].x, buttonLocations[0].yMax + buffer, cellSize, cellSize);
        buttonLocations[3] = new Rect(buttonLocations[1].x, buttonLocations[2].y, cellSize, cellSize);
        // The fifth entry is a banner spanning both columns and the gap (588 wide in the example)
        // at half a cell's height, placed 10 pixels below the second row.
        buttonLocations[4] = new Rect(buttonLocations[0].x, buttonLocations[3].yMax + 10, cellSize * 2 + buffer, cellSize / 2);

        costRects = new Rect[arrayCount];
        costRectBkgnds = new Rect[arrayCount];
        titleRects = new Rect[arrayCount];        //-- text
        titleRects_s = new Rect[arrayCount];
        runicImgRects = new Rect[arrayCount];
        runicCountRects = new Rect[arrayCount];
        runicCountRects_s = new Rect[arrayCount];

        // Stops before the last index, so only the four square cells are laid out here; the banner
        // at index 4 gets its own sub-rects below.
        for (int i = 0; i < buttonLocations.Length - 1; i++)
        {
            titleRects[i] = new Rect(buttonLocations[i].x, buttonLocations[i].y + buttonLocations[i].height * 0.04f,
                buttonLocations[i].width, buttonLocations[i].height * 0.16f);
            // The icon is inset 23% of the cell width in the top row and 18% in the bottom row.
            // The count rect fills from just right of the icon to the cell's right edge.
            runicImgRects[i] = new Rect(buttonLocations[i].x + (i < 2 ? buttonLocations[i].width * 0.23f : buttonLocations[i].width * 0.18f), titleRects[i].yMax,
                buttonLocations[i].height * 0.15f, buttonLocations[i].height * 0.15f);
            runicCountRects[i] = new Rect(runicImgRects[i].xMax + runicImgRects[i].width * 0.1f, runicImgRects[i].y,
                (buttonLocations[i].xMax - runicImgRects[i].xMax) - (runicImgRects[i].width * 0.1f), runicImgRects[i].height);

            costRects[i] = new Rect(buttonLocations[i].x, buttonLocations[i].yMax - buttonLocations[i].height * 0.2f,
                buttonLocations[i].width, buttonLocations[i].height * 0.18f);
            costRectBkgnds[i] = new Rect(costRects[i]);

            // Shadow offsets scale with the window width: 2.5 pixels for titles and 3.5 for counts
            // in a 1000-wide window.
            titleRects_s[i] = new Rect(titleRects[i].x + wRect.width * 0.0025f, titleRects[i].y + wRect.width * 0.0025f, titleRects[i].width, titleRects[i].height);
            runicCountRects_s[i] = new Rect(runicCountRects[i].x + wRect.width * 0.0035f, runicCountRects[i].y + wRect.width * 0.0035f, runicCountRects[i].width, runicCountRects[i].height);
        }

        //-- extra large rects
        costRectBkgnds[4] = new Rect(buttonLocations[4].x, buttonLocations[4].yMax - cellHeight * 0.2f, buttonLocations[4].width, cellHeight * 0.18f);
        // The banner's cost label borrows the right cell's x and width, so its price lines up
        // under that cell while its dark strip spans the whole banner.
        costRects[4] = new Rect(costRects[3].x, buttonLocations[4].yMax - cellHeight * 0.2f,
            costRects[3].width, cellHeight * 0.18f);

        Rect textBkgThing = new Rect(buttonLocations[4].x, buttonLocations[4].y,
            buttonLocations[4].width * 0.5f, buttonLocations[4].height - costRectBkgnds[4].height);
        titleRects[4] = new Rect(textBkgThing.x, buttonLocations[4].y + buttonLocations[3].height * 0.04f * 2,
            textBkgThing.width, (textBkgThing.height * 0.35f));
        runicImgRects[4] = new Rect(textBkgThing.x + buttonLocations[4].width * 0.065f, titleRects[4].yMax + buttonLocations[4].height * 0.05f,
            runicImgRects[3].width, runicImgRects[3].height);
        // The count rect stretches from just past the icon up to where the cost label begins.
        runicCountRects[4] = new Rect(runicImgRects[4].xMax + runicImgRects[4].width * 0.1f, runicImgRects[4].y,
            costRects[4].x - (runicImgRects[4].xMax + runicImgRects[4].width * 0.1f),
            runicImgRects[4].height);

        // Half of the banner height left over by the block running from title top to count bottom;
        // moving the title down by it centers that block vertically.
        float extraSpace = (buttonLocations[4].height - (runicCountRects[4].yMax - titleRects[4].y)) / 2;

        titleRects[4].y = buttonLocations[4].y + extraSpace;

        runicImgRects[4].y = runicCountRects[4].y = titleRects[4].yMax + buttonLocations[4].height * 0.05f;

        // Banner shadows are built only after the repositioning above, so they follow the final
        // rects.
        titleRects_s[4] = new Rect(titleRects[4].x + wRect.width * 0.0025f, titleRects[4].y + wRect.width * 0.0025f, titleRects[4].width, titleRects[4].height);
        runicCountRects_s[4] = new Rect(runicCountRects[4].x + wRect.width * 0.0035f, runicCountRects[4].y + wRect.width * 0.0035f, runicCountRects[4].width, runicCountRects[4].height);

        runicPacks = new RunicPackage[5];
        runicPacks[0] = new RunicPackage(Struts.IAP.RunicSmall);
        runicPacks[1] = new RunicPackage(Struts.IAP.RunicMed);
        runicPacks[2] = new RunicPackage(Struts.IAP.RunicLarge);
        runicPacks[3] = new RunicPackage(Struts.IAP.RunicXLarge);
        runicPacks[4] = new RunicPackage(Struts.IAP.RunicXXLarge);

        updateCurrencyStrings = false;

        buttonTextures = new Texture2D[arrayCount];
        for (int i = 0; i < buttonTextures.Length; i++)
        {
            buttonTextures[i] = Resources.Load("Textures/GUI/runicStore" + i) as Texture2D;
        }
        runicIcon = ResourceManager.GetBlockInventoryTexture(BlockIndex.Runic);

        titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        titleStyle.alignment = TextAnchor.MiddleCenter;
        // Each style gets one font size, fitted to the fourth pack's text in the first cell's
        // rects, and that size is then used for every cell and the banner.
        titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, runicPacks[3].title, new Vector2(titleRects[0].width * .86f, titleRects[0].height * .9f));

        titleStyle_s = new GUIStyle(titleStyle);
        titleStyle_s.normal.textColor = new Color(0, 0, 0, .8f);

        countText = new GUIStyle(GUIUtil.baseTextStyle);
        countText.alignment = TextAnchor.MiddleLeft;
        countText.fontSize = GUIUtil.FontSizeCalc(countText, runicPacks[3].runicRewardString, new Vector2(runicCountRects[0].width * .9f, runicCountRects[0].height * .9f));

        countText_s = new GUIStyle(countText);
        countText_s.normal.textColor = new Color(0, 0, 0, 0.8f);

        costText = new GUIStyle(GUIUtil.baseTextStyle);
        costText.alignment = TextAnchor.MiddleCenter;
        costText.fontSize = GUIUtil.FontSizeCalc(costText, runicPacks[3].costString, new Vector2(costRects[0].width * .9f, costRects[0].height * .8f));
    }

    public void ActionSubscribe()
    {
        // Pair each ActionSubscribe with one ActionUnSubscribe; subscribing twice adds the handler
        // twice, so updateData would run twice per event.
        ResourceManager.BlockLevelManager.BlockChange += updateData;
    }

    public void ActionUnSubscribe()
    {
        ResourceManager.BlockLevelManager.BlockChange -= updateData;
    }

    public void updateData()
    {
        // Does nothing unless the flag was set. It clears the flag first, rebuilds every pack's
        // cost string, then refits the cost font to the fourth pack's new text.
        if (updateCurrencyStrings)
        {
            updateCurrencyStrings = false;
            for (int i = 0; i < runicPacks.Length; i++)
            {
                runicPacks[i].UpdateCurrencyString();
            }

            costText.fontSize = GUIUtil.FontSizeCalc(costText, runicPacks[3].costString, new Vector2(costRects[0].width * .9f, costRects[0].height * .8f));
        }
    }

    public void DrawWindow()
    {
        // Order matters because later calls paint over earlier ones: cell image, translucent cost
        // strip, cost, title shadow then title, icon, count shadow then count.
        GUI.depth = 5;

        for (int i = 0; i < runicPacks.Length; i++)
        {
            GUI.DrawTexture(buttonLocations[i], buttonTextures[i]);
            GUI.DrawTexture(costRectBkgnds[i], ResourceManager.black30Pixel);

            GUI.Label(costRects[i], runicPacks[i].costString, costText);

            GUI.Label(titleRects_s[i], runicPacks[i].title, titleStyle_s);
            GUI.Label(titleRects[i], runicPacks[i].title, titleStyle);

            GUI.DrawTexture(runicImgRects[i], runicIcon);

            GUI.Label(runicCountRects_s[i], runicPacks[i].runicRewardString, countText_s);
            GUI.Label(runicCountRects[i], runicPacks[i].runicRewardString, countText);

            // An invisible button covers the whole cell. The mainGUI interactability check at
            // depth 5 runs only after a click, because of the short-circuit. With no network
            // reachability a popup replaces the purchase call.
            if (GUI.Button(buttonLocations[i], GUIContent.none, GUIStyle.none) && mainGUI.IsGUIinteractable(GUI.depth))
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Network Error", "No Network Detected", true), false);
                }
                else
                {
                    IAPController.Purchase(runicPacks[i].iapType);
                }
            }
        }
    }
}
