/*
 * Asks whether to recover a cloud save and can switch to a second question that confirms the
 * choice before acting. Either constructor runs CommonInit for layout and text, then stores the
 * callbacks. One constructor passes the recovered EncryptPrefs; the other uses callbacks with no
 * argument. DrawView reads the buttons only while the message is at full alpha. areYouSurePopup
 * tracks which question is showing and changes what Yes does. No alternates between the two
 * questions unless showConfimStep is false.
 */
using UnityEngine;

public class CloudRecovPopup : PopupView 
{
	//geometry
	private LTRect backgroundRect;
	
	private LTRect titleRect;
	private LTRect messageRect;
	private LTRect yesButton;
	private LTRect noButton;
	
	private LTRect[] rectGroup;
	
	//strings
	public string title;
	public string message;
	public string yesString;
	public string noString;
	
	//recovery file
	EncryptPrefs recoverySave;
	
	//some style different depends on dialog
	private bool areYouSurePopup;
	
	//callbacks
	private System.Action confirmedCallback;
	private System.Action deniedCallback;
	private System.Action<EncryptPrefs> confirmWithDataCallback;
	
	//style
	private GUIStyle titleStyle;
	private GUIStyle messageStyle;
	private GUIStyle buttonStyle;
	
	//texture
	private Texture2D buttonTexture;

	/// <summary>
	/// When false, No calls deniedCallback and closes the popup without asking the second question.
	/// </summary>
	public bool showConfimStep = true;
	
	public CloudRecovPopup (EncryptPrefs enc, System.Action denyCallback, System.Action<EncryptPrefs> confirmCallback)
	{
		CommonInit();
		
		recoverySave = enc;
		
		confirmWithDataCallback = confirmCallback;
		deniedCallback = denyCallback;
	}
	/// <summary>
	/// This form leaves recoverySave null, so Yes calls confirmedCallback.
	/// </summary>
	public CloudRecovPopup (System.Action denyCallback, System.Action confirmCallback)
	{
		CommonInit();
		
		deniedCallback = denyCallback;
		confirmedCallback = confirmCallback;
	}
	private void CommonInit ()
	{
		//inits
		title = "Cloud Save Recovery";
		message = "Auto-detected cloud save\nwith further progression.\n\n" +
			"Would you like to recover\nthis progress?";
		yesString = "Yes";
		noString = "No";
		
		// Landscape uses 60% by 40% of the screen; portrait uses 80% by 30%.
		backgroundRect = GUIextensions.IsLandscape ? new LTRect(Screen.width * 0.2f,Screen.height * 0.25f,Screen.width * 0.6f,Screen.height * 0.4f,0) : new LTRect(Screen.width * 0.1f,Screen.height * 0.25f,Screen.width * 0.8f,Screen.height * 0.3f,0);
		titleRect = new LTRect(backgroundRect.x,backgroundRect.y + backgroundRect.height * 0.05f,backgroundRect.width,backgroundRect.height * 0.1f,0);
		messageRect = new LTRect(backgroundRect.x + backgroundRect.width*0.05f, titleRect.rect.yMax + backgroundRect.height * 0.05f, backgroundRect.width * 0.9f, backgroundRect.height*0.5f,0);
		yesButton = new LTRect(backgroundRect.x + backgroundRect.width * 0.07f, messageRect.rect.yMax + backgroundRect.height * 0.05f, backgroundRect.width * 0.395f, backgroundRect.height * 0.15f,0);
		noButton = new LTRect(yesButton.rect.xMax + backgroundRect.width * 0.07f, yesButton.y, yesButton.width, yesButton.height,0);
		
		titleStyle = new GUIStyle (GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		messageStyle = new GUIStyle(titleStyle);
		
		RecalcTextSizes();
		buttonStyle = new GUIStyle(titleStyle);
		// Fitted to the Yes text only; the No label uses the same style.
		buttonStyle.fontSize = GUIUtil.FontSizeCalc(buttonStyle, yesString,new Vector2(yesButton.width * 0.6f, yesButton.height *0.6f));
		
		buttonTexture = Resources.Load ("Textures/GUI/empty_button") as Texture2D;
		popupJingle = ResourceManager.AudioLabel.CheerfulPopup;
		
		animationRects = new LTRect[]
		{
			backgroundRect,
			titleRect,
			messageRect,
			yesButton,
			noButton
		};
	}
	
	public override void DrawView()
	{
		GUI.DrawTexture(backgroundRect.rect,ResourceManager.black95Pixel);
		GUI.Box (backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
		GUI.Label(titleRect.rect,title,titleStyle);
		GUI.Label(messageRect.rect,message,messageStyle);
		
		GUI.DrawTexture(yesButton.rect,buttonTexture);
		GUI.Label(yesButton.rect,yesString,buttonStyle);
		GUI.DrawTexture(noButton.rect,buttonTexture);
		GUI.Label(noButton.rect,noString,buttonStyle);
		
		// Taps are ignored while the message alpha is below 1, as it is after each text change.
		if(messageRect.alpha == 1f)
		{
			if(GUI.Button(yesButton.rect,GUIContent.none,GUIStyle.none))
			{
				// While the overwrite question is showing, Yes means keeping the local progress,
				// so it calls deniedCallback instead of recovering.
				if(areYouSurePopup)
				{
					deniedCallback();
				}
				else
				{
					// With the data constructor and a null save, neither callback runs, but the
					// popup still closes.
					if (confirmWithDataCallback != null && recoverySave != null )
					{
						confirmWithDataCallback(recoverySave);
					}
					else if (confirmedCallback != null)
					{
						confirmedCallback();	
					}
				}
				popUpComplete = true;
			}
			if(GUI.Button(noButton.rect,GUIContent.none,GUIStyle.none))
			{
				if (!showConfimStep)
				{
					deniedCallback();
					popUpComplete = true;
					return;
				}
				if(areYouSurePopup)
				{
					title = "Cloud Recovery Retry";
					message = "You can only maintain\none save progress.\n\n" +
					"Do you want to recover\nthe progress found\nin the cloud?";
					// After the refit, the message alpha is set to 0.99. That fails the alpha
					// check above, so neither button responds until the message is back at full
					// alpha.
					RecalcTextSizes();
					
					//show text
					messageRect.alpha = 0.99f;
					
					areYouSurePopup = false;
					
					//style change
					popupJingle = null;
					IntroAnimations();
				}
				else
				{
					title = "Are you sure?";
					message = "You will overwrite\nyour cloud save data\nwith the current progress.\n\n" +
					"This cannot be undone.";
					RecalcTextSizes();
					
					//show text
					messageRect.alpha = 0.99f;
					
					areYouSurePopup = true;
					
					//style change
					popupJingle = ResourceManager.AudioLabel.GenericError;
					// The overwrite question sets the error sound and the retry question clears
					// the sound, each before IntroAnimations runs again.
					IntroAnimations();
				}
			}
		}
	}
	
	/// <summary>
	/// Refit after each text change: the title to 90% of its rect width and the message to the full
	/// message rect.
	/// </summary>
	private void RecalcTextSizes()
	{
		titleStyle.fontSize = GUIUtil.FontSizeCalc(titleStyle, title, new Vector2(titleRect.width * 0.9f, titleRect.height));
		messageStyle.fontSize = GUIUtil.FontSizeCalc(messageStyle, message, new Vector2(messageRect.width, messageRect.height));
	}
}
