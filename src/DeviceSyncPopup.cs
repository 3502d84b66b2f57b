/*
 * Shows a prompt to turn on device sync through a social login and starts that login when its
 * button is tapped. The constructor picks portrait or landscape geometry, fits each text to its
 * rect and registers the background for tap-outside detection. DrawView closes the popup on a tap
 * outside. On a button tap it calls DeviceSync.FBLoginForSync and closes.
 */
using UnityEngine;

public class DeviceSyncPopup : PopupView
{
	#region Attributes
	//geometry
	private LTRect backgroundRect;

	private LTRect titleRect;
	private LTRect subTitleRect;
	private LTRect messageRect;
	private LTRect fbButton;
	private LTRect fbLogo;
	private LTRect fbText;

	//styles
	private string title;
	private string subTitle;
	private string message;
	private string fbString;

	private GUIStyle titleStyle;
	private GUIStyle subTitleStyle;
	private GUIStyle messageStyle;
	private GUIStyle fbStyle;

	private Texture2D fbBlueTex;
	private Texture2D fbLogoTex;
	private bool syncAlreadyEnabled;

	#endregion


	#region MonoBehaviour Functions
	//constructor
	public DeviceSyncPopup()
	{
		title = "Enable Device Sync";
		subTitle = "Connect to:";
		// Screens whose height-to-width ratio is at most 1.55 join the first two message lines
		// with a space. Height 1024 and width 768 give 1.33 and use a space; height 1920 and width
		// 1080 give 1.78 and keep the line break.
		bool useCompressedString = ((float)Screen.height / (float)Screen.width) <= 1.55f;
		message = "Protect save progress" + (useCompressedString ? " " : "\n") + "in the cloud\n\nPlay across multiple devices";
		fbString = "Continue with Facebook";
		// Landscape takes 60% by 50% of the screen; portrait takes 80% by 40%.
		backgroundRect = GUIextensions.IsLandscape ? new LTRect(Screen.width * 0.2f, Screen.height * 0.25f, Screen.width * 0.6f, Screen.height * 0.5f, 0) : new LTRect(Screen.width * 0.1f, Screen.height * 0.25f, Screen.width * 0.8f, Screen.height * 0.4f, 0);
		titleRect = new LTRect(backgroundRect.x, backgroundRect.y + backgroundRect.height * 0.05f, backgroundRect.width, backgroundRect.height * 0.1f, 0);
		subTitleRect = new LTRect(backgroundRect.x + backgroundRect.width * 0.1f, titleRect.rect.yMax + backgroundRect.height * 0.08f, backgroundRect.width * 0.8f, backgroundRect.height * 0.15f, 0);
		messageRect = new LTRect(backgroundRect.x, subTitleRect.rect.yMax, backgroundRect.width, backgroundRect.height * 0.32f, 0);
		fbButton = new LTRect(backgroundRect.x + backgroundRect.width * 0.07f, messageRect.rect.yMax + backgroundRect.height * 0.05f, backgroundRect.width * 0.86f, backgroundRect.height * 0.15f, 0);
		// The logo is a square of 60% of the button height. It is inset from the left by 20% of
		// that height plus 1% of the button width. The label then fills the button from the logo's
		// right edge.
		fbLogo = new LTRect(fbButton.x + fbButton.width * 0.01f + fbButton.height * 0.2f, fbButton.y + fbButton.height * 0.2f, fbButton.height * 0.6f, fbButton.height * 0.6f, 0);
		fbText = new LTRect(fbLogo.rect.xMax, fbButton.y, fbButton.rect.xMax - fbLogo.rect.xMax, fbButton.height, 0);

		// Registers the background so ButtonOutsideRects can detect a tap outside it.
		CalcOutsideRects(backgroundRect.rect);

		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width * 0.85f, titleRect.height * 0.85f));
		messageStyle = new GUIStyle(titleStyle);
		messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width * 0.8f, messageRect.height * 0.8f));
		// Copies the message style, including its fitted font size, and only changes the alignment
		// to the left.
		subTitleStyle = new GUIStyle(messageStyle);
		subTitleStyle.alignment = TextAnchor.MiddleLeft; 
		fbStyle = new GUIStyle(titleStyle);
		// Landscape fits the label to 60% by 85% of its rect; portrait fits it to 90% by 90%.
		fbStyle.fontSize = GUIUtil.FontSizeCalc(fbStyle, fbString, GUIextensions.IsLandscape ? new Vector2(fbText.width * 0.6f, fbText.height * 0.85f) : new Vector2(fbText.width * 0.9f, fbText.height * 0.9f));
		fbLogoTex = Resources.Load ("Textures/GUI/fbicon") as Texture2D;
		fbBlueTex = GUIUtil.colorPixel (GUIUtil.hexToColor("#3B5998"));
		popupJingle = ResourceManager.AudioLabel.CheerfulPopup;

		animationRects = new LTRect[] 
			{
				backgroundRect,
				titleRect,
				subTitleRect,
				messageRect,
				fbButton,
				fbLogo,
				fbText
			};
	}
	
	/// <summary>
	/// A tap outside closes the popup at any alpha, but the sync button responds only once the
	/// message is at full alpha.
	/// </summary>
	public override void DrawView ()
	{
		//useful for IAP GUI that do not underlay anythnig 
		if (ButtonOutsideRects ())
			popUpComplete = true;


//DEBUG
		GUI.DrawTexture(titleRect.rect,GUIUtil.colorPixel( new Color(1f,0f,0f,0.3f)));
		GUI.DrawTexture(subTitleRect.rect,GUIUtil.colorPixel( new Color(0f,1f,0f,0.3f)));
		GUI.DrawTexture(messageRect.rect,GUIUtil.colorPixel( new Color(0f,0f,1f,0.3f)));
//DEBUG END

		GUI.DrawTexture(backgroundRect.rect,ResourceManager.black95Pixel);
		GUI.Box (backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
		GUI.Label(titleRect.rect,title,titleStyle);
		GUI.Label(subTitleRect.rect,subTitle,subTitleStyle);
		GUI.Label(messageRect.rect,message,messageStyle);
		GUI.DrawTexture(fbButton.rect,fbBlueTex);
		GUI.DrawTexture(fbLogo.rect,fbLogoTex);
		GUI.Label(fbText.rect,fbString,fbStyle);
		
		if(messageRect.alpha == 1f)
		{
			if(GUI.Button(fbButton.rect,GUIContent.none,GUIStyle.none))
			{
				// The popup closes right after starting the login, without waiting for its result.
				DeviceSync.FBLoginForSync ();
				popUpComplete = true;
			}
		}
	}
	#endregion
}
