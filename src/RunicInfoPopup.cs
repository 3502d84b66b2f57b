using UnityEngine;

// This Popup is only for the Mine. Not Safe to blacksmith variables being changed
public class RunicInfoPopup : PopupView {

    string Title;
    string Info;
    GUIStyle TitleStyle, InfoStyle;
    Rect screenRect;
    LTRect backgroundRect, TitleRect, InfoRect;

	public RunicInfoPopup () {
        Title = "Runic";
        Info = "Runic is an extremely rare" + "\n\n"
                + "resource that can be found" + "\n\n"
                + "in all biomes." + "\n\n\n"
                + "Runic is used to unlock" + "\n\n"
                + "and upgrade all kinds of" + "\n\n"
                + "gear and treasure.";


        screenRect = new Rect(0, 0, Screen.width, Screen.height); // for popUp
        Vector2 popUpDimensions = new Vector2(mainGUI.MainGUIArea.width * 0.8f, mainGUI.MainGUIArea.height * 0.3f);
        // Centered inside MainGUIArea, with coordinates taken from its origin and not the
        // screen's.
        backgroundRect = new LTRect((mainGUI.MainGUIArea.width - popUpDimensions.x) / 2f, 
                                    (mainGUI.MainGUIArea.height - popUpDimensions.y) / 2f,
                                    popUpDimensions.x, popUpDimensions.y, 0f);
        float vSpace = backgroundRect.height * 0.05f;
        TitleRect = new LTRect(backgroundRect.x, backgroundRect.y + vSpace, backgroundRect.width, backgroundRect.height * 0.1f);
        // The info area fills what is left below the title after three vSpace gaps. At a height of
        // 100, that is 100 - 10 - 15 = 75.
        InfoRect = new LTRect(backgroundRect.x, TitleRect.rect.yMax + vSpace, backgroundRect.width, backgroundRect.height - TitleRect.height - (vSpace * 3));

        TitleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        TitleStyle.alignment = TextAnchor.MiddleCenter;
        // Fonts are fitted to a fraction of each rect, so the text keeps a margin inside the box.
        TitleStyle.fontSize = GUIUtil.FontSizeCalc(TitleStyle, Title, new Vector2(TitleRect.width * 0.7f, TitleRect.height * 0.85f));
        InfoStyle = new GUIStyle(TitleStyle);
        InfoStyle.fontSize = GUIUtil.FontSizeCalc(InfoStyle, Info, new Vector2(InfoRect.width * 0.9f, InfoRect.height * 0.9f));




        // Using this to for popUp
        popupJingle = ResourceManager.AudioLabel.DetailPopup;

        // specify Rects that will animate for popUp
        animationRects = new LTRect[]{ backgroundRect, TitleRect, InfoRect };
        animationSpeed = 0.2f; // 0.5f by default
        animationDistance = backgroundRect.height * 0.1f; // in points, direction of popup anim
        // Slides down into place, not up.
        animationDirectionUP = false; // side effect of RunicInfoPopup's way to position drawn window

    }
	
	public override void DrawView () {
		// button catching outside window
		if (GUI.Button(screenRect, GUIContent.none, GUIStyle.none) && backgroundRect.alpha > 0.7f) { // alpha check to prevent exit while animating popup
			popUpComplete = true;
		}

        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(TitleRect.rect, Title, TitleStyle);
        GUI.Label(InfoRect.rect, Info, InfoStyle);
	}
}
