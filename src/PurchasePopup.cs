/*
 * Shows a modal panel while an in-app purchase runs: animated dots while waiting, then a status
 * line once a result arrives. Purchase code reports results through SignalState or SignalFailure,
 * which set the text, stop the activity indicator and start a coroutine on
 * ResourceManager.gameLogic that later sets popUpComplete or opens PurchaseRetryPopup. A 30-second
 * timeout started in the constructor opens the retry popup if nothing has completed the popup by
 * then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Struts;
using UnityEngine.Purchasing;

public class PurchasePopup : PopupView
{
    public enum PurchasePopupStates
    {
        Waiting,
        Success,
        Failed,
        ShowRetry,
        FailedNetwork
    }

    /// <summary>
    /// Written only by SignalState and SignalFailure; DrawView reads it on each call to choose
    /// between the dots and statusText.
    /// </summary>
    private PurchasePopupStates currentWindowState;

    /// <summary>
    /// Kept only so it can be passed to PurchaseRetryPopup, which retries the same item.
    /// </summary>
    private IAP iapType;

    private LTRect backgroundRect;
    private LTRect titleRect;
    private LTRect statusRect;

    private int dot_counter;
    private string dots = ".";
    private string titleText;
    private string statusText;

    private GUIStyle titleStyle;
    private GUIStyle statusStyle;
    private GUIStyle dotsStyle;

    public PurchasePopup(IAP iap)
    {
        this.currentWindowState = PurchasePopupStates.Waiting;
        this.iapType = iap;
        this.titleText = "In Progress";
        this.statusText = "...";

        // The panel is 80% of the screen wide and 30% tall, starting 10% from the left and 24%
        // from the top.
        this.backgroundRect = new LTRect(
            Screen.width * 0.1f,
            Screen.height * 0.24f,
            Screen.width * 0.8f,
            Screen.height * 0.3f
        );

        float padding = backgroundRect.height * 0.04f;
        float marginX = backgroundRect.width * 0.05f;

        titleRect = new LTRect(
            backgroundRect.x,
            backgroundRect.y + padding,
            backgroundRect.width,
            backgroundRect.height * 0.3f
        );

        // The status area fills what is left below the title: 1 - 0.3 - 3 × 0.04 = 0.58 of the
        // panel height, from 0.38 down to 0.96, which leaves one padding at the bottom.
        statusRect = new LTRect(
            backgroundRect.x + marginX,
            titleRect.rect.yMax + padding,
            backgroundRect.width - marginX * 2,
            backgroundRect.height - titleRect.height - (padding * 3)
        );

        this.titleStyle = new GUIStyle(GUIUtil.baseTextStyle);
        this.titleStyle.alignment = TextAnchor.MiddleCenter;
        // Font sizes scale with the main GUI width against a base of 640, so a width of 1280 gives
        // a title size of 64.
        this.titleStyle.fontSize = (int)(mainGUI.MainGUIArea.width / 640 * 32f);

        this.statusStyle = new GUIStyle(titleStyle);
        this.statusStyle.fontSize = (int)(mainGUI.MainGUIArea.width / 640 * 32);

        this.dotsStyle = new GUIStyle(titleStyle);
        this.dotsStyle.fontSize = (int)(mainGUI.MainGUIArea.width / 640 * 40f);

        // The timeout starts at construction, so it runs whether or not any result is ever
        // signalled.
        ResourceManager.gameLogic.StartCoroutine(showTimeoutAfter(30f));

		this.animationRects = new LTRect[] {
			backgroundRect, titleRect, statusRect
		};

		this.animationSpeed = 0.4f;
    }

    #region Delayed functions

    IEnumerator markCompleteAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        popUpComplete = true;
    }
    /// <summary>
    /// Opens the retry popup for the same iapType, then marks this popup complete.
    /// </summary>
    IEnumerator showRetryAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        ResourceManager.PopupViewController.ShowPopup(new PurchaseRetryPopup(iapType), false);
        popUpComplete = true;
    }
    /// <summary>
    /// Acts only if nothing has set popUpComplete when the delay ends. A Success at 20 s completes
    /// at 21.5 s, so the check at 30 s does nothing.
    /// </summary>
    IEnumerator showTimeoutAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (!popUpComplete)
        {
            ResourceManager.gameLogic.StartCoroutine(showRetryAfter(0f));
        }
    }
    #endregion

    /// <summary>
    /// Each state except Waiting stops the activity indicator and starts one delayed coroutine. An
    /// undefined enum value returns before currentWindowState is assigned, so the popup stays as it
    /// was.
    /// </summary>
    public void SignalState(PurchasePopupStates pState)
    {
        switch (pState)
        {
            case PurchasePopupStates.Waiting:
                this.statusText = "...";
                break;
            case PurchasePopupStates.Success:
                statusText = "Success!";
                ResourceManager.gameLogic.StartCoroutine(markCompleteAfter(1.5f));
                InputController.StopActivityIndicator();
                break;
            case PurchasePopupStates.Failed:
                statusText = "Purchase Failed";
                ResourceManager.gameLogic.StartCoroutine(markCompleteAfter(1.5f));
                InputController.StopActivityIndicator();
                break;
            case PurchasePopupStates.FailedNetwork:
                statusText = "Network Failure\nReconnect to internet";
                ResourceManager.gameLogic.StartCoroutine(markCompleteAfter(4f));
                InputController.StopActivityIndicator();
                break;
            // A cancelled purchase opens the retry popup 1.5 s later instead of simply closing.
            case PurchasePopupStates.ShowRetry:
                statusText = "Purchase Cancelled";
                ResourceManager.gameLogic.StartCoroutine(showRetryAfter(1.5f));
                InputController.StopActivityIndicator();
                break;
            default:
                return;
        }

        currentWindowState = pState;
        return;
    }

    /// <summary>
    /// Three store reasons each get a two-line message, a 4 s close and the Failed state.
    /// UserCancelled takes the ShowRetry path and any other reason takes the generic Failed path;
    /// both return early, so SignalState sets their state.
    /// </summary>
    public void SignalFailure(PurchaseFailureReason pReason)
    {
        switch (pReason)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                statusText = "Purchasing Unavailable\nCheck Device Settings";
                ResourceManager.gameLogic.StartCoroutine(markCompleteAfter(4f));
                InputController.StopActivityIndicator();
                break;
            case PurchaseFailureReason.PaymentDeclined:
                statusText = "Payment Declined\nTry again...";
                ResourceManager.gameLogic.StartCoroutine(markCompleteAfter(4f));
                InputController.StopActivityIndicator();
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                statusText = "Pending Purchases\nTry again later";
                ResourceManager.gameLogic.StartCoroutine(markCompleteAfter(4f));
                InputController.StopActivityIndicator();
                break;
            case PurchaseFailureReason.UserCancelled:
                SignalState(PurchasePopupStates.ShowRetry);
                return;
            default:
                SignalState(PurchasePopupStates.Failed);
                return;
        }

        currentWindowState = PurchasePopupStates.Failed;
        return;
    }

    public override void DrawView()
    {
        GUI.DrawTexture(backgroundRect.rect, ResourceManager.black95Pixel);
        GUI.Box(backgroundRect.rect, GUIContent.none, ResourceManager.whiteBorder80);
        GUI.Label(titleRect.rect, titleText, titleStyle);

        switch (currentWindowState)
        {
            case PurchasePopupStates.Waiting:
                AnimateDots();
                GUI.Label(statusRect.rect, dots, dotsStyle);
                break;
            default:
                GUI.Label(statusRect.rect, statusText, statusStyle);
                break;
        }
    }

    /// <summary>
    /// Each call while Waiting advances dot_counter. On the 26th call it resets to 0 and the dots
    /// change, cycling "." → ".." → "..." → "...." → ".".
    /// </summary>
    private void AnimateDots()
    {
        if (dot_counter < 0)
        {
            return;
        }
        dot_counter++;
        if (dot_counter > 25)
        {
            dot_counter = 0;
            if (dots.Length > 3)
            {
                dots = ".";
            }
            else
            {
                dots += ".";
            }
        }
    }
}
