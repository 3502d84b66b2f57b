/*
 * Routes in-app purchase requests to the platform's purchase handler through a static event. Awake
 * subscribes one handler per instance: the portal purchase call on WebGL players, the store
 * controller everywhere else. Purchase looks up the product ID, sets inPurchaseFlow, starts the
 * activity indicator, resets the GUI and shows a PurchasePopup before raising the event, so the
 * flag and popup are in place before the handler runs. PurchaseFailure undoes that state: it stops
 * the indicator, signals the popup and clears the flag.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPController : MonoBehaviour {
    public static IAPController IAPInstance;
    public static bool inPurchaseFlow = false;
    public static event Action<Struts.IAP, string> PurchaseEvent;
    private static event Action PurchaseCancelled;

    private const string PlayFabAPIEndpoint = "https://TITLE_ID.playfabapi.com/OpenGraphProduct/TITLE_ID/default/1/";

	void Awake() {
        if (IAPInstance == null)
            IAPInstance = this;

        // The web portal build pays with the portal's currency, every other build through the store.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
            PurchaseEvent += PurchaseKongregate;
        else
            PurchaseEvent += PurchaseMobile;
    }

    void OnDestroy() {
        PurchaseEvent -= PurchaseKongregate;
        PurchaseEvent -= PurchaseMobile;
    }

    public static void Purchase(Struts.IAP iapToPurchase)
    {
        // With no handler subscribed, for instance before any IAPController has woken, the request
        // is dropped without a log.
        if (PurchaseEvent != null) 
        {
            string productId = Struts.ProductIDforIAP(iapToPurchase);
            if (!string.IsNullOrEmpty(productId))
            {
                inPurchaseFlow = true;
                InputController.StartActivityIndicatorWithTimeout();
                ResourceManager.mainGUI.returnToDefaultGUI();
                ResourceManager.PopupViewController.ShowPopup(new PurchasePopup(iapToPurchase), false);
                PurchaseEvent(iapToPurchase, productId);
                AppEventsLogger.LogPurchaseInitiated(iapToPurchase, "market");
            }
            else 
            {
                AppEventsLogger.LogError("IAP Error: No ID for IAP type");
            }
        }
    }
	
    public static void PurchaseFailure(string productId, PurchaseFailureReason reason)
    {
        InputController.StopActivityIndicator();
        
        // The popup check still reaches an open PurchasePopup after inPurchaseFlow was cleared.
        if (inPurchaseFlow || ResourceManager.PopupViewController.CurrentPopupType() == typeof(PurchasePopup))
            ResourceManager.PopupViewController.SignalPurchasePopup(reason);

        inPurchaseFlow = false;
        AppEventsLogger.LogError("IAP:" + Struts.IAPforProductID(productId).ToString() + ":" + reason.ToString());
    }

    private void PurchaseMobile(Struts.IAP iapToPurchase, string iapId)
    {
        UnityIAPs.controller.InitiatePurchase(iapId);
    }

    private void PurchaseKongregate(Struts.IAP iapToPurchase, string iapId)
    {
        KongregateAPIBehaviour.PurchaseItem(iapId);
    }
}
