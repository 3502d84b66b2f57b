/*
 * Sets up Unity IAP for five consumable Runic products and acts as its store listener.
 * Initialization stores the controller in static fields that other code reads, and for non-USD
 * stores replaces displayed prices with localized strings. Each delivered purchase is handed to
 * receipt validation and left pending; ConfirmPurchase closes it later, which needs a successful
 * initialization.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class UnityIAPs : MonoBehaviour, IStoreListener {

    /// <summary>
    /// Set by OnInitialized; stays null if initialization fails.
    /// </summary>
    public static IStoreController controller = null;
    public static bool ReadyForPurchases = false;

    public const string RUNIC_SMALL_PRODUCT_ID = "com.fentetix.pickcrafterapp.runic_small";
    public const string RUNIC_MED_PRODUCT_ID = "com.fentetix.pickcrafterapp.runic_med";
    public const string RUNIC_LARGE_PRODUCT_ID = "com.fentetix.pickcrafterapp.runic_large";
    public const string RUNIC_XLARGE_PRODUCT_ID = "com.fentetix.pickcrafterapp.runic_xlarge";
    public const string RUNIC_XXLARGE_PRODUCT_ID = "com.fentetix.pickcrafterapp.runic_xxlarge";

    void Awake() {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(RUNIC_SMALL_PRODUCT_ID, ProductType.Consumable);
        builder.AddProduct(RUNIC_MED_PRODUCT_ID, ProductType.Consumable);
        builder.AddProduct(RUNIC_LARGE_PRODUCT_ID, ProductType.Consumable);
        builder.AddProduct(RUNIC_XLARGE_PRODUCT_ID, ProductType.Consumable);
        builder.AddProduct(RUNIC_XXLARGE_PRODUCT_ID, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController initController, IExtensionProvider initExtensions) {
        controller = initController;

        ReadyForPurchases = true;

        bool didChange = false;
        foreach (var v in controller.products.all) {
            // This will support non-American currencies
            if (v.metadata.isoCurrencyCode != "USD") {
                var incomingIAP = Struts.IAPforProductID(v.definition.storeSpecificId);
                if (incomingIAP != null) {
                    Struts.UpdateCurrencyData((Struts.IAP)incomingIAP, v.metadata.localizedPriceString);
                    didChange = true;
                }
            }
        }

        if (didChange) {
            RunicStoreView.updateCurrencyStrings = true;
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        AppEventsLogger.LogError("IAP Init: " + error.ToString());
        ReadyForPurchases = false;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        // This shouldn't happen.. unless multiple purchases are sent upon re-launch?
        // Purchase process is the only way we remove the waiting hourglass after paying
        if (!IAPController.inPurchaseFlow) {
            AppEventsLogger.LogError("IAP out of flow : " + e.purchasedProduct.definition.storeSpecificId);
        }
        // The flag is cleared for every delivered purchase, in flow or not.
        IAPController.inPurchaseFlow = false;

        PFRecieptValidation.VerifyPurchase(e);
		// Pending keeps the transaction open in Unity IAP until ConfirmPurchase calls
		// ConfirmPendingPurchase.
		return PurchaseProcessingResult.Pending;
    }


    public void OnPurchaseFailed(Product item, PurchaseFailureReason reason) {
        IAPController.PurchaseFailure(item.definition.storeSpecificId, reason);
    }

    public static void ConfirmPurchase(Product prod) {
        controller.ConfirmPendingPurchase(prod);
    }
}
