/*
 * Checks in-app purchases before granting them. VerifyPurchase wraps the store event in IAPdata
 * and rejects receipts that fail the local CrossPlatformValidator check. It then pulls the Google
 * Play json and signature out of the receipt and has PlayFab validate them. Each server call tries
 * one re-authentication when logged out or on an auth error. Receipt-rejection codes end in
 * FailureCallback, while success and any other error both grant through CompletePurchase, with a
 * scenario recording how the purchase was checked. The iOS, Amazon and order-confirmation chains
 * follow the same setup, call and error pattern, and CompletePurchaseWithPopup is the only place
 * where rewards and purchase counters change.
 */
using System;
using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing.Security;

public static class PFRecieptValidation
{
    /// <summary>
    /// Sent as the currency code in every validation request, together with the price from
    /// Struts.CostIntForIAP.
    /// </summary>
    const string CURR_CODE = "RM";

    /// <summary>
    /// Recorded with every completion. Only Verified skips the offline check and raises the
    /// validated-purchase counters.
    /// </summary>
    public enum PurchaseCompletedScenarios
    {
        Unverified, PassThrough, Verified, UnityError, PlayFabError, PlayFabLoginFailure, RetryLimit
    }

    /// <summary>
    /// Carries one purchase through the asynchronous chain: the store event, the resolved
    /// Struts.IAP, and the request built by a setup method so that retries resend the same request.
    /// </summary>
    class IAPdata
    {
        public string OrderId = String.Empty;

        public PurchaseEventArgs iapArgs;
        public Struts.IAP iapType;
        /// <summary>
        /// iapType is a non-nullable enum and keeps its default when the product lookup fails. This
        /// flag tells the two cases apart, and the setup fallbacks grant only when it is true.
        /// </summary>
        public bool hasIapType = false;

        public ValidateIOSReceiptRequest iosRequest;
        public ValidateGooglePlayPurchaseRequest googleRequest;
        public ValidateAmazonReceiptRequest amazonRequest;

        public IAPdata(PurchaseEventArgs args)
        {
            iapArgs = args;
            // Looked up by the store-specific product id; the result is null when no Struts.IAP
            // matches.
            Struts.IAP? ongaIap = Struts.IAPforProductID(iapArgs.purchasedProduct.definition.storeSpecificId);
            if (ongaIap != null)
            {
                iapType = (Struts.IAP)ongaIap;
                hasIapType = true;
            }
        }

        /// <summary>
        /// Leaves iapArgs null, which is why FailureCallback checks iapArgs before confirming with
        /// the store.
        /// </summary>
        public IAPdata() { }
    }

    /// <summary>
    /// The local receipt check runs first; only a receipt that passes it goes on to the Android
    /// setup.
    /// </summary>
    public static void VerifyPurchase(PurchaseEventArgs purchaseArgs) {
        PFRecieptValidation.IAPdata iapData = new PFRecieptValidation.IAPdata(purchaseArgs);

        if (LocalValidationFailCheck(iapData))
        {
            return;
        }

        AndroidVerifySetup(iapData);
    }

    /// <summary>
    /// Returns true when the receipt is rejected, after FailureCallback has already reported it,
    /// and false when verification should continue. Validate throws on a malformed or mismatched
    /// receipt, and the catch turns that into a rejection with the exception text as the extra
    /// detail.
    /// </summary>
    private static bool LocalValidationFailCheck(PFRecieptValidation.IAPdata iap) {

        CrossPlatformValidator cpv = new CrossPlatformValidator(
                GooglePlayTangle.Data(), AppleTangle.Data(),
                Application.bundleIdentifier);

        try
        {
            IPurchaseReceipt[] results = cpv.Validate(iap.iapArgs.purchasedProduct.receipt);

            return false;
        }
        catch (Exception e)
        {
            // If the sanity checks failed, the purchase is illegitimate.
            FailureCallback(iap, "LocalValidationFailed", System.Convert.ToString(e));
            return true;
        }
    }

    /// <summary>
    /// success grants through CompletePurchaseWithPopup only, so no store transaction is confirmed
    /// here. A failure shows the retry state of the purchase popup.
    /// </summary>
    public static void kongregateVerify(string iapId, bool success)
    {
        if (success)
        {
            // using PassThrough because the purchaseArgs is null and unity wouldn't have validated the purchase
            CompletePurchaseWithPopup(Struts.IAPforProductID(iapId).Value, PurchaseCompletedScenarios.PassThrough);
        }
        else
        {
            ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.ShowRetry);
        }
    }

    /// <summary>
    /// Confirmation goes ahead only when the returned order id matches the one held in IAPdata; any
    /// other result is ignored.
    /// </summary>
    static void OnPlayFabPurchaseVerify(PayForPurchaseResult receipt, IAPdata iapData) {
        if (receipt.OrderId == iapData.OrderId) {
            FacebookVerifyCall(iapData);
        }
    }

    /// <summary>
    /// The confirmation counts as verified only if it returned at least one item. An empty item
    /// list is reported as ConfirmPurchaseNoItems.
    /// </summary>
    static void OnPlayFabConfirmResult(ConfirmPurchaseResult result, IAPdata iapData)
    {
        if (result.Items.Count > 0)
        {
            CompletePurchaseWithPopup(iapData.iapType, PurchaseCompletedScenarios.Verified);
        }
        else
        {
            FailureCallback(iapData, "ConfirmPurchaseNoItems");
        }
    }
    
    /// <summary>
    /// The store receipt is JSON whose Payload string is sent whole as ReceiptData. If Payload is
    /// missing or empty, the purchase is granted as UnityError when its IAP type is known, and the
    /// error is logged either way.
    /// </summary>
    static void iOSVerifySetup(IAPdata iap) {
        JToken receiptResult;
        JObject receiptJson = JObject.Parse(iap.iapArgs.purchasedProduct.receipt);

        if (receiptJson.TryGetValue("Payload", out receiptResult))
        {
            string recieptPayload = receiptResult.ToObject<string>();

            if (!string.IsNullOrEmpty(recieptPayload))
            {
                int intCurrencyAmnt = Struts.CostIntForIAP(iap.iapType);

                iap.iosRequest = new ValidateIOSReceiptRequest
                {
                    ReceiptData = recieptPayload,
                    CurrencyCode = CURR_CODE,
                    PurchasePrice = intCurrencyAmnt
                };

                iOSVerfyCall(iap);
                return;
            }
        }
     

        if (iap.hasIapType) {
            CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.UnityError);
        }
        AppEventsLogger.LogError("unity_iap_error_no_receipt");
    }

    /// <summary>
    /// Not logged in: re-authenticates once and calls again with retryCall true, and a second miss
    /// returns silently. retryCall is passed to the error handler so an auth error after the retry
    /// is not retried again.
    /// </summary>
    static void iOSVerfyCall(IAPdata iap, bool retryCall = false) {
        if (!PlayFabClientAPI.IsClientLoggedIn()) {
            if (retryCall) { return; }
            PFAuthController.AuthRetryWithCallback(() => {
                iOSVerfyCall(iap, true);
            });
            return;
        }

        PlayFabClientAPI.ValidateIOSReceipt(iap.iosRequest, (ValidateIOSReceiptResult result) => {
            VerfySuccessCallback(iap);
        }, (err) => {
            iOSVerifyError(err, iap, retryCall);
        });
    }

    /// <summary>
    /// Three outcomes. An auth error on the first try re-authenticates and resends. A listed
    /// receipt-rejection code goes to FailureCallback, which closes the store transaction without
    /// granting. Any other error grants with the PlayFabError scenario and logs the numeric code.
    /// </summary>
    static void iOSVerifyError(PlayFabError pError, IAPdata iap, bool retryCall) {
        PFErrorHandler.LogFullErrorToConsole(pError); 
        if (PFErrorHandler.IsKnownAuthError(pError) && !retryCall) {
            PFAuthController.AuthRetryWithCallback(() => {
                iOSVerfyCall(iap, true);
            });
        }
        else if (pError.Error == PlayFabErrorCode.InvalidParams || // 1000
                 pError.Error == PlayFabErrorCode.InvalidReceipt || // 1021
                 pError.Error == PlayFabErrorCode.ReceiptAlreadyUsed || // 1022
                 pError.Error == PlayFabErrorCode.ReceiptDoesNotContainInAppItems || // 1096
                 pError.Error == PlayFabErrorCode.ReceiptContainsMultipleInAppItems || // 1097
                 pError.Error == PlayFabErrorCode.InvalidBundleID || // 1098
                 pError.Error == PlayFabErrorCode.InvalidVirtualCurrency || // 1051
                 pError.Error == PlayFabErrorCode.InvalidCurrencyCode || // 1178
                 pError.Error == PlayFabErrorCode.NoMatchingCatalogItemForReceipt) // 1179
        {
            FailureCallback(iap, ((int)pError.Error).ToString(), pError.ErrorMessage);
        }
        else {
            CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.PlayFabError);
            AppEventsLogger.LogError("playfab_iap_error_" + ((int)pError.Error).ToString());
        }
    }
    
    /// <summary>
    /// Parsed at two levels: the receipt JSON holds a Payload string, and that string is itself
    /// JSON with json and signature fields. Both fields must be present and non-empty; otherwise
    /// the same UnityError fallback as the iOS setup applies.
    /// </summary>
    static void AndroidVerifySetup(IAPdata iap) {
        JToken receiptResult;
        JObject receiptJson = JObject.Parse(iap.iapArgs.purchasedProduct.receipt);

        if (receiptJson.TryGetValue("Payload", out receiptResult))
        {
            string recieptPayload = receiptResult.ToObject<string>();

            if (!string.IsNullOrEmpty(recieptPayload))
            {

                JToken androidResult;
                JToken signatureResult;
                JObject androidJson = JObject.Parse(recieptPayload);

                if (androidJson.TryGetValue("json", out androidResult) && androidJson.TryGetValue("signature", out signatureResult))
                {
                    string jsonObj = androidResult.ToObject<string>();
                    string jsonSignature = signatureResult.ToObject<string>();
                    
                    if (!string.IsNullOrEmpty(jsonObj) && !string.IsNullOrEmpty(jsonSignature))
                    {
                        int amnt = Struts.CostIntForIAP(iap.iapType);
                        // The Google Play request takes an unsigned price, so the catalog cost is
                        // cast from int.
                        uint uintCurrencyAmnt = (uint)amnt;

                        iap.googleRequest = new ValidateGooglePlayPurchaseRequest
                        {
                            ReceiptJson = jsonObj,
                            Signature = jsonSignature,
                            CurrencyCode = CURR_CODE,
                            PurchasePrice = uintCurrencyAmnt
                        };

                        AndroidVerfyCall(iap);
                        return;
                    }
                }
                
            }
        }

        if (iap.hasIapType)
        {
            CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.UnityError);
        }
        AppEventsLogger.LogError("unity_iap_error_no_receipt");
    }

    /// <summary>
    /// Same login and single-retry pattern as the iOS call, against the Google Play validation
    /// endpoint.
    /// </summary>
    static void AndroidVerfyCall(IAPdata iap, bool retryCall = false) {
        if (!PlayFabClientAPI.IsClientLoggedIn()) {
            if (retryCall) { return; }
            PFAuthController.AuthRetryWithCallback(()=> {
                AndroidVerfyCall(iap, true);
            });
            return;
        }

        PlayFabClientAPI.ValidateGooglePlayPurchase(iap.googleRequest, (ValidateGooglePlayPurchaseResult result) => {
            VerfySuccessCallback(iap);
        }, (err) => {
            AndroidVerifyError(err, iap, retryCall);
        });
    }

    /// <summary>
    /// This rejection list includes ReceiptCancelled but not the bundle, virtual-currency or
    /// catalog codes. Those errors therefore fall to the grant-with-PlayFabError branch here.
    /// </summary>
    static void AndroidVerifyError(PlayFabError pError, IAPdata iap, bool retryCall) {
        PFErrorHandler.LogFullErrorToConsole(pError);
        if (PFErrorHandler.IsKnownAuthError(pError) && !retryCall) {
            PFAuthController.AuthRetryWithCallback(() => {
                AndroidVerfyCall(iap, true);
            });
        }
        else if (pError.Error == PlayFabErrorCode.InvalidParams || // 1000
                 pError.Error == PlayFabErrorCode.InvalidReceipt || // 1021
                 pError.Error == PlayFabErrorCode.ReceiptAlreadyUsed || // 1022
                 pError.Error == PlayFabErrorCode.ReceiptCancelled || // 1023
                 pError.Error == PlayFabErrorCode.InvalidCurrencyCode) // 1178
        {
            FailureCallback(iap, ((int)pError.Error).ToString(), pError.ErrorMessage);
        }
        else {
            CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.PlayFabError);
            AppEventsLogger.LogError("playfab_iap_error_" + ((int)pError.Error).ToString());
        }
    }
    
    /// <summary>
    /// Payload here holds receiptId and userId. The UnityError fallback runs only when both keys
    /// exist but one value is empty. When Payload or either key is missing, the method ends with no
    /// grant, no popup and no log.
    /// </summary>
    static void AmazonVerifySetup(IAPdata iap) {
        JToken receiptResult;
        JObject receiptJson = JObject.Parse(iap.iapArgs.purchasedProduct.receipt);

        if (receiptJson.TryGetValue("Payload", out receiptResult))
        {
            string recieptPayload = receiptResult.ToObject<string>();

            if (!string.IsNullOrEmpty(recieptPayload))
            {
                JToken receiptIDResult;
                JToken userIDResult;
                JObject amazonJson = JObject.Parse(recieptPayload);

                if (amazonJson.TryGetValue("receiptId", out receiptIDResult) && amazonJson.TryGetValue("userId", out userIDResult))
                {
                    string jsonReceiptId = receiptIDResult.ToObject<string>();
                    string jsonUserId = userIDResult.ToObject<string>();

                    if (!string.IsNullOrEmpty(jsonReceiptId) && !string.IsNullOrEmpty(jsonUserId))
                    {
                        int amnt = Struts.CostIntForIAP(iap.iapType);

                        iap.amazonRequest = new ValidateAmazonReceiptRequest
                        {
                            ReceiptId = jsonReceiptId,
                            UserId = jsonUserId,
                            CurrencyCode = CURR_CODE,
                            PurchasePrice = amnt
                        };

                        AmazonVerifyCall(iap);
                        return;
                    }

                    if (iap.hasIapType)
                    {
                        CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.UnityError);
                    }
                    AppEventsLogger.LogError("unity_iap_error_no_receipt");
                }
            }
        }
    }

    /// <summary>
    /// Same login and single-retry pattern as the other platform calls, against the Amazon receipt
    /// endpoint.
    /// </summary>
    static void AmazonVerifyCall(IAPdata iap, bool retryCall = false) {
        if (!PlayFabClientAPI.IsClientLoggedIn()) {
            if (retryCall) { return; }
            PFAuthController.AuthRetryWithCallback(()=> {
                AmazonVerifyCall(iap, true);
            });
            return;
        }

        PlayFabClientAPI.ValidateAmazonIAPReceipt(iap.amazonRequest, (ValidateAmazonReceiptResult result) => {
            VerfySuccessCallback(iap);
        }, (err) => {
            AmazonVerifyError(err, iap, retryCall);
        });
    }

    /// <summary>
    /// The shortest rejection list; every other non-auth error grants with the PlayFabError
    /// scenario.
    /// </summary>
    static void AmazonVerifyError(PlayFabError pError, IAPdata iap, bool retryCall) {
        PFErrorHandler.LogFullErrorToConsole(pError);
        if (PFErrorHandler.IsKnownAuthError(pError) && !retryCall) {
            PFAuthController.AuthRetryWithCallback(() => {
                AmazonVerifyCall(iap, true);
            });
        }
        else if (pError.Error == PlayFabErrorCode.InvalidParams || // 1000
                 pError.Error == PlayFabErrorCode.InvalidReceipt || // 1021
                 pError.Error == PlayFabErrorCode.ReceiptAlreadyUsed || // 1022
                 pError.Error == PlayFabErrorCode.InvalidCurrencyCode) // 1178
        {
            FailureCallback(iap, ((int)pError.Error).ToString(), pError.ErrorMessage);
        }
        else {
            CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.PlayFabError);
            AppEventsLogger.LogError("playfab_iap_error_" + ((int)pError.Error).ToString());
        }
    }

    /// <summary>
    /// Confirms the order by OrderId, and the result is judged by OnPlayFabConfirmResult.
    /// </summary>
    static void FacebookVerifyCall(IAPdata iap, bool retryCall = false) {
        if (!PlayFabClientAPI.IsClientLoggedIn()) {
            if (retryCall) { return; }
            PFAuthController.AuthRetryWithCallback(() => {
                FacebookVerifyCall(iap, true);
            });
            return;
        }

        PlayFab.ClientModels.ConfirmPurchaseRequest confirmRequest = new ConfirmPurchaseRequest {
            OrderId = iap.OrderId
        };

        PlayFabClientAPI.ConfirmPurchase(confirmRequest, (ConfirmPurchaseResult confirmResult) => {
            OnPlayFabConfirmResult(confirmResult, iap);
        }, (err) => {
            FacebookVerifyError(err, iap, retryCall);
        });
    }

    /// <summary>
    /// Unlike the platform handlers, an unlisted error here grants through
    /// CompletePurchaseWithPopup directly. No store transaction is confirmed, and LogPurchase is
    /// not called.
    /// </summary>
    static void FacebookVerifyError(PlayFabError pError, IAPdata iap, bool retryCall) {
        PFErrorHandler.LogFullErrorToConsole(pError);
        if (PFErrorHandler.IsKnownAuthError(pError) && !retryCall) {
            PFAuthController.AuthRetryWithCallback(() => {
                FacebookVerifyCall(iap, true);
            });
        }
        else if (pError.Error == PlayFabErrorCode.InvalidParams || // 1000
                pError.Error == PlayFabErrorCode.InvalidReceipt || // 1021
                pError.Error == PlayFabErrorCode.ReceiptAlreadyUsed || // 1022
                pError.Error == PlayFabErrorCode.ReceiptDoesNotContainInAppItems || // 1096
                pError.Error == PlayFabErrorCode.ReceiptContainsMultipleInAppItems || // 1097
                pError.Error == PlayFabErrorCode.InvalidBundleID || // 1098
                pError.Error == PlayFabErrorCode.InvalidVirtualCurrency || // 1051
                pError.Error == PlayFabErrorCode.InvalidCurrencyCode || // 1178
                pError.Error == PlayFabErrorCode.NoMatchingCatalogItemForReceipt) // 1179
        {
            FailureCallback(iap, ((int)pError.Error).ToString(), pError.ErrorMessage);
        }
        else {
            CompletePurchaseWithPopup(iap.iapType, PurchaseCompletedScenarios.PlayFabError);
            AppEventsLogger.LogError("playfab_iap_error_" + ((int)pError.Error).ToString());
        }
    }


    /// <summary>
    /// Server validation succeeded, so the grant uses Verified, which is granted even when the
    /// device reports no network.
    /// </summary>
    static void VerfySuccessCallback(IAPdata iap) {
        CompletePurchase(iap.iapArgs.purchasedProduct, iap.iapType, PurchaseCompletedScenarios.Verified);
    }

    /// <summary>
    /// Never grants. It closes the store transaction when there is one, so a rejected purchase is
    /// not delivered again, then shows the failed popup and logs the code with any extra detail.
    /// </summary>
    static void FailureCallback(IAPdata iap, string errorCode, string errorExtra = null) {
        if (iap.iapArgs != null) { 
        UnityIAPs.ConfirmPurchase(iap.iapArgs.purchasedProduct);
        }
        ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Failed);
        AppEventsLogger.LogPurchaseFailure(errorCode, iap.iapType, errorExtra);
    }

    static void CompletePurchase(Product IAPprod, Struts.IAP iapType, PurchaseCompletedScenarios scenario) {
        // Only a granted purchase is confirmed; one left pending is delivered again on a later launch.
        if (CompletePurchaseWithPopup(iapType, scenario)) {
            UnityIAPs.ConfirmPurchase(IAPprod);
        }
        
        // Logged with its scenario even when the grant was refused for lack of network.
        AppEventsLogger.LogPurchase(iapType, scenario);
    }

    /// <summary>
    /// Returns whether the reward was granted. Any scenario other than Verified needs network
    /// reachability; offline it shows FailedNetwork, logs a failure and returns false. Every grant
    /// raises iAPsPurchased, but only Verified raises validIAPsPurchased, the count that cloud-save
    /// conflict handling compares. An online PlayFabError grant raises only the first counter.
    /// </summary>
    static bool CompletePurchaseWithPopup(Struts.IAP iapType, PurchaseCompletedScenarios scenario) {
        if (scenario != PurchaseCompletedScenarios.Verified && Application.internetReachability == NetworkReachability.NotReachable)
        {
            ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.FailedNetwork);
            AppEventsLogger.LogPurchaseFailure("NetworkOffline", iapType);
            return false;
        }

        ResourceManager.PopupViewController.SignalPurchasePopup(PurchasePopup.PurchasePopupStates.Success);

        GameData.iAPsPurchased++;

        if (scenario == PurchaseCompletedScenarios.Verified) {
            GameData.validatedIAPpurchased = true;
            GameData.validIAPsPurchased++;
        }

        GameData.IAP_Purchase(iapType);
        return true;
    }
}
