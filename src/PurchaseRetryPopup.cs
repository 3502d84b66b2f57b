/*
 * Offers to retry a cancelled purchase with a panel holding a title, an explanation, a Retry
 * button and a close button on its top-right corner. The constructor lays everything out from
 * screen size and orientation; DrawView draws it and handles taps once the fade-in has finished.
 * Each of the three exits (a tap outside the panel, the close button or Retry) sets popUpComplete.
 * Before that, Retry starts a new purchase of the stored item, or opens a network error popup when
 * offline.
 */
using UnityEngine;

public class PurchaseRetryPopup : PopupView
{
    private Struts.IAP iap;

    private LTRect backgroundRect;
    private LTRect titleRect;
    private LTRect messageRect;
    private LTRect xBtn;

    private LTRect retryBtn;


    private string title;
    private string message;
    private string retryText;
    private string xText;

    private GUIStyle titleStyle;
    private GUIStyle messageStyle;
    private GUIStyle btnStyle;
    private GUIStyle xStyle;

    private Texture2D btnTex;

    public PurchaseRetryPopup(Struts.IAP iapType)
    {
        this.iap = iapType;
        this.title = "Error!";
        this.message = "The transaction\nwas cancelled,\nno money was removed\nfrom your account";
        this.retryText = "Retry";
        this.xText = " X";

        // Landscape uses a narrower, taller panel: 40% × 55% of the screen, against 80% × 45% in
        // portrait.
        this.backgroundRect = GUIextensions.IsLandscape ? new LTRect(
            Screen.width * 0.3f,
            Screen.height * 0.25f,
            Screen.width * 0.4f,
            Screen.height * 0.55f
        ): new LTRect(
            Screen.width * 0.1f,
            Screen.height * 0.25f,
            Screen.width * 0.8f,
            Screen.height * 0.45f
        );

        float padding = backgroundRect.height * 0.06f;
        float sideMargin = backgroundRect.width * 0.05f;

        titleRect = new LTRect(
            backgroundRect.x,
            backgroundRect.y + padding,
            backgroundRect.width,
            backgroundRect.height * 0.08f
        );

        messageRect = new LTRect(
            backgroundRect.x + sideMargin,
            titleRect.rect.yMax + padding,
            backgroundRect.width - (sideMargin * 2),
            backgroundRect.height * 0.5f
        );

        // The offset of 0.4 / 2 = 20% of the panel width with a 60% width centres the button,
        // leaving a 20% margin on each side.
        retryBtn = new LTRect(
            backgroundRect.x + backgroundRect.width * 0.4f / 2,
            messageRect.rect.yMax + padding,
            backgroundRect.width * 0.60f,
            backgroundRect.height * 0.18f
        );

        // The close button is a square 15% of the panel height, placed so a quarter of it sticks
        // out past the right edge and half of it sits above the top.
        float closeWidth = backgroundRect.height * 0.15f;
        xBtn = new LTRect(
            backgroundRect.rect.xMax - closeWidth * 0.75f,
            backgroundRect.y - closeWidth / 2,
            closeWidth,
            closeWidth
        );

        // Registers the panel rectangle so that ButtonOutsideRects in DrawView can detect taps
        // outside it.
        CalcOutsideRects(backgroundRect.rect);

        this.titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        this.titleStyle.alignment = TextAnchor.MiddleCenter;
        this.titleStyle.fontSize = (int)(mainGUI.MainGUIArea.width / 640 * 38f);
        this.titleStyle.clipping = TextClipping.Overflow;

        this.messageStyle = new GUIStyle(titleStyle);
        this.messageStyle.clipping = TextClipping.Clip;
        this.messageStyle.fontSize = (int)(mainGUI.MainGUIArea.width / 640 * 30);

        this.btnStyle = new GUIStyle(messageStyle);
        this.btnStyle.fontSize = (int)(mainGUI.MainGUIArea.width / 640 * 36f);

        this.xStyle = new GUIStyle(messageStyle);
        this.xStyle.fontSize = (int)(mainGUI.MainGUIArea.width / 640 * 42f);

        this.btnTex = (Texture2D)Resources.Load("Textures/GUI/empty_button");

        this.popupJingle = ResourceManager.AudioLabel.GenericError;

		this.animationRects = new LTRect[] {
			backgroundRect, titleRect, messageRect, retryBtn, xBtn
		};

		this.animationSpeed = 0.4f;
	}

	public override void DrawView()
	{
		GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
		GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
		GUI.Label(titleRect.rect, title, titleStyle);
		GUI.Label(messageRect.rect, message, messageStyle);

        GUI.DrawTexture(retryBtn.rect, btnTex);
        GUI.Label(retryBtn.rect, retryText, btnStyle);

        GUI.DrawTexture(xBtn.rect, ResourceManager.black95Pixel);
        GUI.Label(xBtn.rect, xText, xStyle);

        // Input is ignored until messageRect reaches full alpha, so taps made during the fade-in
        // animation do nothing.
        if (messageRect.alpha == 1f)
        {
            if (ButtonOutsideRects())
            {
                popUpComplete = true;
            }

            // Invisible buttons laid over the drawn textures and labels take the taps.
            if (GUI.Button(xBtn.rect, GUIContent.none, GUIStyle.none))
            {
                popUpComplete = true;
            }

            if (GUI.Button(retryBtn.rect, GUIContent.none, GUIStyle.none))
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    IAPController.Purchase(iap);
                }
                else
                {
                    ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Error", "No Network Detected", true), false);
                }
                // This popup closes whether the purchase was started or the error popup was shown.
                popUpComplete = true;
            }
        }
	}
}
