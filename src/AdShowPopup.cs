/*
 * Shows a waiting popup while an ad is fetched, then reports the outcome. The constructor turns on
 * the AdFetch GUI state and starts a timeout coroutine on ResourceManager.gameLogic. An outside
 * caller reports progress through SignalState, which records the state, sets the status text and
 * starts markCompleteAfter. markCompleteAfter turns AdFetch off and sets popUpComplete. DrawView
 * animates dots while the state is Waiting and shows the status text for any other state.
 */
using UnityEngine;
using System.Collections;


public class AdShowPopup : PopupView
{
//non-specific values
	private const float AD_WAIT_TIMEOUT = 5f;

	public enum AdShowStates
	{
		Waiting,
		Available,
		Failed,
		NoNetwork,
		Shown
	}
	/// <summary>
	/// Starts as Waiting and only SignalState changes it; any value other than Waiting stops the
	/// timeout from reporting a failure.
	/// </summary>
	private AdShowStates currentWindowState;
	
	//geometry
	private LTRect backgroundRect;	
	private LTRect titleRect;
	private LTRect statusRect;

	private int dot_counter = 0;
	
	//text
	private string titleText;
	private string statusText;
	private string dots = ".";

	//text styling
	private GUIStyle titleStyle;
	private GUIStyle statusStyle;
	private GUIStyle dotsStyle;

	//constructor
	public AdShowPopup() : base()
	{
		//inits
		currentWindowState = AdShowStates.Waiting;
		titleText = "In Progress";
		statusText = "...";
		backgroundRect = new LTRect(Screen.width * 0.1f,Screen.height * 0.24f,Screen.width * 0.8f,Screen.height * 0.3f,0);
		float paddingY = backgroundRect.height * 0.04f;
		float paddingX = backgroundRect.width * 0.05f;
		titleRect = new LTRect(backgroundRect.x, backgroundRect.y + paddingY,backgroundRect.width,backgroundRect.height * 0.3f,0);
		statusRect = new LTRect(backgroundRect.x + paddingX,titleRect.rect.yMax + paddingY, backgroundRect.width - paddingX * 2f,backgroundRect.height - titleRect.height - paddingY * 3f, 0);
		titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
		titleStyle.alignment = TextAnchor.MiddleCenter;
		// Font sizes scale with the main GUI width against a base of 640: at a width of 1280 the
		// title and status get 64 and the dots get 80.
		titleStyle.fontSize = (int) (			                   (mainGUI.MainGUIArea.width/640f) * 32);
		statusStyle = new GUIStyle(titleStyle);
		statusStyle.fontSize = (int) ((mainGUI.MainGUIArea.width/640f) * 32);
		dotsStyle = new GUIStyle(titleStyle);
		dotsStyle.fontSize = (int) ((mainGUI.MainGUIArea.width/640f) * 40);

		//show load while ad shows
		mainGUI.ToggleGUIState (mainGUI.GUIState.AdFetch, true);
		// If no result arrives within AD_WAIT_TIMEOUT seconds, showTimeoutAfter reports a failure
		// through SignalState.
		ResourceManager.gameLogic.StartCoroutine(showTimeoutAfter(AD_WAIT_TIMEOUT));
		
		animationRects = new LTRect[]
		{
			backgroundRect,
			titleRect,
			statusRect
		};
		animationSpeed = 0.4f;
	}

	/// <summary>
	/// Shared close path for every outcome. It stops the activity indicator at once and waits delay
	/// seconds so the status text stays on screen. It then turns AdFetch off and marks the popup
	/// done.
	/// </summary>
	IEnumerator markCompleteAfter(float delay)
	{
		InputController.StopActivityIndicator();
		yield return new WaitForSeconds(delay);
		mainGUI.ToggleGUIState (mainGUI.GUIState.AdFetch, false);
		popUpComplete = true;
	}
	/// <summary>
	/// If no result was signalled within the delay, report NoNetwork when the device has no
	/// reachability, otherwise Failed; both close after a further 2.5 s.
	/// </summary>
	IEnumerator showTimeoutAfter(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Skipped when a result has already arrived or the popup has closed, so a late timeout
		// cannot replace a Shown or Available outcome.
		if (!popUpComplete && currentWindowState == AdShowStates.Waiting)
		{
			if ( Application.internetReachability == NetworkReachability.NotReachable )
			{
				SignalState(AdShowStates.NoNetwork);
			}
			else
			{
				SignalState(AdShowStates.Failed);
			}
		}
	}

	public void SignalState(AdShowStates pState)
	{
		switch (pState)
		{
			case AdShowStates.Waiting:
				//do nothing, let waiting keep playing
				statusText = "...";
			break;
			case AdShowStates.Shown:
				statusText = "Standby...";
				// Shown and Available close with no delay; Available first calls
				// AdsController.ShowAdReady.
				ResourceManager.gameLogic.StartCoroutine(markCompleteAfter(0f));
				break;
			case AdShowStates.Available:
				statusText = "Success!";
				AdsController.ShowAdReady();
				ResourceManager.gameLogic.StartCoroutine(markCompleteAfter(0f));
				break;
			case AdShowStates.Failed:
				statusText = "Please try again\nin a few seconds.";
				ResourceManager.gameLogic.StartCoroutine(markCompleteAfter(2.5f));
				break;
			case AdShowStates.NoNetwork:
				statusText = "Error:\nNo Network Detected";
				ResourceManager.gameLogic.StartCoroutine(markCompleteAfter(2.5f));
				break;
			default:
				// Reached only for a value outside the enum; it returns before the state is
				// stored, so nothing changes.
				return;
		}
		currentWindowState = pState;
	}

	public override void DrawView ()
	{
		GUI.DrawTexture(backgroundRect.rect,ResourceManager.black95Pixel);
		GUI.Box (backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
		GUI.Label (titleRect.rect, titleText, titleStyle);
		switch (currentWindowState)
		{
			case AdShowStates.Waiting:
				AnimateDots ();
				GUI.Label (statusRect.rect, dots, dotsStyle);
				break;
			default:
				GUI.Label (statusRect.rect, statusText, statusStyle);
				break;
		}
	}

	/// <summary>
	/// Advances once per DrawView call while Waiting. Every 26 calls it adds a dot, and after four
	/// dots the next step goes back to one, giving ., .., ..., .... and then . again.
	/// </summary>
	private void AnimateDots()
	{
		if( dot_counter < 0) { return; }
		dot_counter++;
		if( dot_counter > 25) 
		{ 
			dot_counter = 0;
			if(dots.Length > 3)
			{
				dots = ".";
			}
			else
			{
				dots = dots + ".";
			}
		}
	}
}
