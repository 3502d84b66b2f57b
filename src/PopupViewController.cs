using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Scene component that shows the popups above the main GUI. ShowPopup puts a popup on top at
/// once (the one under it waits, undrawn, until the top one closes); a queued popup waits until
/// no popup is shown. Only the top popup is drawn and gets input.
/// </summary>
public class PopupViewController : MonoBehaviour
{
	// Lower than every other GUI depth in the scene (main GUI 5, debug menu 4, HUD 7), so the
	// popup is drawn on top and gets the input first.
	private const int POPUP_GUI_DEPTH = 1;

	private readonly List<PopupView> shown = new List<PopupView>();	// last = on top
	private readonly List<PopupView> queued = new List<PopupView>();

	/// <summary>
	/// queue: wait until the shown popups have closed; otherwise show it on top now.
	/// </summary>
	public void ShowPopup(PopupView popup, bool queue = false)
	{
		if (queue && shown.Count > 0)
		{
			queued.Add(popup);
			return;
		}
		Present(popup);
	}

	public void ShowPopupAfterDelay(PopupView popup, float delay, bool queue = false)
	{
		StartCoroutine(showAfter(popup, delay, queue));
	}

	private IEnumerator showAfter(PopupView popup, float delay, bool queue)
	{
		yield return new WaitForSeconds(delay);
		ShowPopup(popup, queue);
	}

	public bool PopupActive()
	{
		return shown.Count > 0;
	}

	/// <summary>
	/// True while the popup on top takes the taps from the screens under it.
	/// </summary>
	public bool InputBlocked()
	{
		return shown.Count > 0 && !shown[shown.Count - 1].passesInput;
	}

	/// <summary>
	/// The type of the popup on top, or null when none is shown.
	/// </summary>
	public Type CurrentPopupType()
	{
		return shown.Count > 0 ? shown[shown.Count - 1].GetType() : null;
	}

	/// <summary>
	/// Closes every shown or queued popup of this type.
	/// </summary>
	public void ClearPopupType(Type popupType)
	{
		for (int i = shown.Count - 1; i >= 0; i--)
		{
			if (shown[i].GetType() == popupType) { close(shown, i); }
		}
		for (int i = queued.Count - 1; i >= 0; i--)
		{
			if (queued[i].GetType() == popupType) { close(queued, i); }
		}
	}

	public void SignalAdShowPopup(AdShowPopup.AdShowStates state)
	{
		AdShowPopup popup = topmost<AdShowPopup>();
		if (popup != null) { popup.SignalState(state); }
	}

	public void SignalPurchasePopup(PurchasePopup.PurchasePopupStates state)
	{
		PurchasePopup popup = topmost<PurchasePopup>();
		if (popup != null) { popup.SignalState(state); }
	}

	public void SignalPurchasePopup(PurchaseFailureReason reason)
	{
		PurchasePopup popup = topmost<PurchasePopup>();
		if (popup != null) { popup.SignalFailure(reason); }
	}

	private T topmost<T>() where T : PopupView
	{
		for (int i = shown.Count - 1; i >= 0; i--)
		{
			T popup = shown[i] as T;
			if (popup != null) { return popup; }
		}
		return null;
	}

	private void Present(PopupView popup)
	{
		shown.Add(popup);
		if (popup.customAnimations)
		{
			popup.CustomAnimations();
		}
		else
		{
			popup.IntroAnimations();
		}
	}

	/// <summary>
	/// Removed before Cleanup runs, so a Cleanup that shows another popup sees a consistent list.
	/// </summary>
	private void close(List<PopupView> list, int index)
	{
		PopupView popup = list[index];
		list.RemoveAt(index);
		popup.Cleanup();
	}

	void Update()
	{
		for (int i = shown.Count - 1; i >= 0; i--)
		{
			if (i < shown.Count && shown[i].popUpComplete) { close(shown, i); }
		}
		for (int i = queued.Count - 1; i >= 0; i--)
		{
			if (i < queued.Count && queued[i].popUpComplete) { close(queued, i); }
		}
		if (shown.Count == 0 && queued.Count > 0)
		{
			PopupView next = queued[0];
			queued.RemoveAt(0);
			Present(next);
		}
	}

	void OnGUI()
	{
		if (shown.Count == 0)
		{
			return;
		}
		GUI.depth = POPUP_GUI_DEPTH;
		Color defColor = GUI.color;
		shown[shown.Count - 1].DrawView();
		GUI.color = defColor;
	}
}
