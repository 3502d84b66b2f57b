/*
 * Links the player's PlayFab account to Facebook for Device Sync, and can later move the device
 * onto a fresh account. FBLoginForSync makes sure the Facebook SDK is initialized and the user is
 * logged in, then hands off to FBLink. FBLink ensures a PlayFab session, tries a PlayFab login
 * with the Facebook token, and asks the CheckAndSave cloud script to compare the local save with
 * the cloud one. Depending on the answer, the code sets GameData.accountSyncedFB and saves, offers
 * to recover a cloud save, or shows a numbered sync error. CreateAndLinkCustomID and
 * DeLinkToNewCustomID manage GameData.CustomID, which PFAuthController.PlayFabAuth prefers over
 * the device ID when logging in.
 */
using UnityEngine;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using PlayFab.Json;

public static class DeviceSync 
{
    public static event Action FacebookLoginEvent;

    public static void FBLoginForSync()
    {
        // If the SDK is not ready, it is initialized and the method returns. The init callback
        // re-enters only when initialization actually succeeded, so a failed init ends the flow
        // silently.
        if (!Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.Init(
                delegate() { if (Facebook.Unity.FB.IsInitialized) { FBLoginForSync(); } },
                  null, null);
            return;
        }
        
        // An existing session with a non-empty token goes straight to linking; otherwise the user
        // is asked to log in with read permissions.
        if (FB.IsLoggedIn && !string.IsNullOrEmpty(AccessToken.CurrentAccessToken.TokenString))
        {
            FBLink();
        }
        else
        {
            InputController.StartActivityIndicatorWithTimeout(30);

            List<string> perms = new List<string>() { "public_profile","email","user_friends"}; 
            FB.LogInWithReadPermissions(perms, (result) =>
            {
                InputController.StopActivityIndicator();
                // An error string, or a result that still leaves the user logged out, shows the
                // same retry popup.
                if (!string.IsNullOrEmpty(result.Error))
                {
                    ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Facebook Error", 
                        "Please try again", true), false);
                }
                else if (!FB.IsLoggedIn)
                {
                    ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Facebook Error", 
                        "Please try again", true), false);
                }
                else
                {
                    FBLink();
                }
            });
        }
    }

    /// <summary>
    /// Needs a logged-in Facebook session. Without a PlayFab client session, it first calls
    /// PFAuthController.PlayFabAuth with itself as the success callback, so it runs again after
    /// login. If that login fails, or neither a custom ID nor a device ID exists, the callback
    /// never runs.
    /// </summary>
    public static void FBLink()
    {
        if (PlayFabClientAPI.IsClientLoggedIn ())
        {
            // Checked before any PlayFab request, because this token is sent in both the Facebook
            // login and the link request below.
            if (string.IsNullOrEmpty(AccessToken.CurrentAccessToken.TokenString))
            {
                ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Facebook Error", 
                    "Please try again", true), false);
                return;
            }

            InputController.StartActivityIndicatorWithTimeout(30);

            //Remote cloud checks
            LoginWithFacebookRequest fbLoginRequest = new LoginWithFacebookRequest
            {
                TitleId = PlayFabSettings.TitleId,
                AccessToken = AccessToken.CurrentAccessToken.TokenString,
                CreateAccount = false
            };

            // CreateAccount is false, so this login succeeds only if a PlayFab account already
            // owns this Facebook token. When none does, the AccountNotFound branch below links the
            // token to the session already open instead.
            PlayFabClientAPI.LoginWithFacebook(fbLoginRequest, (lResult) =>
            {
                // The local save is sent to CheckAndSave together with GameData.playfabID. That ID
                // is not refreshed by this Facebook login, so it still holds the value set by
                // PFAuthController's earlier login callback.
                var savestring = EncryptPrefs.PrepareSaveDataForPF();
                if (string.IsNullOrEmpty (savestring)) {
                    return;
                }
                var request = new ExecuteCloudScriptRequest ();
                request.FunctionName = "CheckAndSave";
                request.FunctionParameter = new {curCloudSave = savestring, playfab_ID = GameData.playfabID};
                request.GeneratePlayStreamEvent = true;
                PlayFabClientAPI.ExecuteCloudScript (request,
                    (eCloudScriptResult) =>
                {
                    PFErrorHandler.LogCloudScriptResult(eCloudScriptResult);
                        // A missing result, or one that is not a JSON object, ends the flow with an error.
                        JsonObject funcResults = eCloudScriptResult.FunctionResult as JsonObject;
                        if (funcResults == null) {
                            InputController.StopActivityIndicator ();
                            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Sync Error 001", 
                                "Please try again", true), false);
                            return;
                        }
                        object resultMessage;
                        if (funcResults.TryGetValue("resultMessage", out resultMessage)) {
                            // Only three messages are handled; any other value, or a missing
                            // resultMessage, skips the switch without a popup. Each break only
                            // leaves the switch, so the custom_id handling below still runs after
                            // every case.
                            switch (resultMessage.ToString())
                            {
                                case "saved":

                                    // The cloud script accepted the local save, so the synced flag
                                    // is set and a save is sent at once.
                                    GameData.accountSyncedFB = true;
                                    PFCloudSave.AttemptSaveWithoutDelay();
                                    
                                    InputController.StopActivityIndicator();
                                    ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Device Sync", 
                                        "Success!\n\nDevice Sync was\nsuccessfully enabled.", false), false);
                                    break;

                                case "outdated_save":
                                    // shownDeviceSyncConflict limits this warning to one showing;
                                    // later outdated_save answers display nothing.
                                    if (!PFCloudSave.shownDeviceSyncConflict) {
                                        PFCloudSave.shownDeviceSyncConflict = true;
                                        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Device Sync Conflict", 
                                                "Cannot save to cloud.\nSave data found in the cloud is\nfrom a newer PickCrafter client.\n\nPlease update PickCrafter.", true), true);
                                    }
                                    break;

                                case "not_saved":
                                    object conflictSave;
                                    // The cloud kept its own save. Recovery is offered only when
                                    // conflictSave is present and non-empty; otherwise control
                                    // falls through to Sync Error 005.
                                    if (funcResults.TryGetValue("conflictSave", out conflictSave)) {
                                        string conflictSaveStr = conflictSave.ToString();
                                        if (!string.IsNullOrEmpty(conflictSaveStr))
                                        {
                                            InputController.StopActivityIndicator ();

                                            // The first action keeps local progress and calls
                                            // PFCloudSave.ForceSave. The second parses the cloud
                                            // JSON, loads it into GameData, then saves. If that
                                            // JSON cannot be parsed, Sync Error 004 is shown and
                                            // the synced flag is left unchanged.
                                            CloudRecovPopup cloudRecovPopup = new CloudRecovPopup(
                                                () =>
                                                { // On-No: Save to cloud
                                                    GameData.accountSyncedFB = true;
                                                    ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Device Sync", 
                                                        "Success!\n\nDevice Sync was\nsuccessfully enabled.", false), false);

                                                    PFCloudSave.ForceSave();
                                                },
                                                () =>
                                                { // On-Yes: Recover Save
                                                    EncryptPrefs recoveredCloudSave = EncryptPrefs.CreateFromJson(conflictSaveStr);
                                                    if (recoveredCloudSave != null)
                                                        {
                                                        GameData.CloudLoadEncryptPrefs(recoveredCloudSave);
                                                        GameData.accountSyncedFB = true;
                                                        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Device Sync", 
                                                            "Success!\n\nDevice Sync was\nsuccessfully enabled.", false), false);
                                                        PFCloudSave.AttemptSaveWithoutDelay();
                                                    }
                                                    else
                                                    {
                                                        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Sync Error 004", 
                                                                "Please try again", true), false);
                                                    }
                                                }
                                            );

                                            cloudRecovPopup.title = "Save Conflict";
                                            cloudRecovPopup.message = "Found cloud save\nwith further progression.\n\nWould you like to recover\nthis progress?";

                                            ResourceManager.PopupViewController.ShowPopup(
                                                cloudRecovPopup,
                                                true
                                            );
                                            break;
                                        }
                                    }
                                    InputController.StopActivityIndicator ();
                                    ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Sync Error 005", "Please try again", true), false);
                                    break;
                            }
                        }

                        object customID;
                        // A non-empty custom_id that differs from GameData.CustomID is adopted,
                        // then a forced PlayFabAuth logs in again with it, since PlayFabAuth tries
                        // a custom ID before the device ID. An equal or empty value changes
                        // nothing.
                        if (funcResults.TryGetValue("custom_id", out customID))
                        {
                            string customIDStr = customID.ToString();
                            if (!string.IsNullOrEmpty(customIDStr))
                            {
                                if (customIDStr!=GameData.CustomID)
                                {
                                    GameData.CustomID = customIDStr;
                                    PFAuthController.PlayFabAuth(true);
                                }
                            }
                        }
                        else
                        { // When there is no existing save on the remote
                            CreateAndLinkCustomID();
                        }


                }, (saveReqErr) =>
                    {
                        InputController.StopActivityIndicator ();
                        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Sync Error 001", 
                            "Please try again", true), false);
                        AppEventsLogger.LogPFError("DeviceSync:CheckAndSave", saveReqErr);
                    }, null);
                    
                },
                (pfFbLoginErr) =>
                {
                    // Login to PF Failed because account doesn't exist
                    if (pfFbLoginErr.Error == PlayFabErrorCode.AccountNotFound)
                    {
                        // The Facebook login was refused because no account owns this token. The
                        // token is therefore linked to the session already open, the one that let
                        // FBLink reach this request.
                        LinkFacebookAccountRequest linkFbAccountReq = new LinkFacebookAccountRequest
                        {
                            AccessToken = AccessToken.CurrentAccessToken.TokenString
                        };

                        // This path skips CheckAndSave; the current local save is uploaded by
                        // AttemptSaveWithoutDelay.
                        PlayFabClientAPI.LinkFacebookAccount(linkFbAccountReq, (linkResult) =>
                        {
                            GameData.accountSyncedFB = true;
                            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Device Sync", 
                                "Success!\n\nDevice Sync was\nsuccessfully enabled.", false), false);
                            PFCloudSave.AttemptSaveWithoutDelay();
                        }, (linkError) =>
                            {
                                InputController.StopActivityIndicator ();
                                ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Sync Error 002", 
                                    "Please try again", true), false);
                                AppEventsLogger.LogPFError("DeviceSync:LinkFB", linkError);
                            }, null);
                    }
                    else
                    {
                        InputController.StopActivityIndicator ();
                        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Sync Error 003", 
                            "Please try again", true), false);
                        AppEventsLogger.LogPFError("DeviceSync:PFFBLogin", pfFbLoginErr);
                    }
                },null);
        }
        else
        {
            // PlayFabAuth is the callback from this function. If auth is successful, then we call FBLink again since we are still logged into FB
            PFAuthController.PlayFabAuth(false, FBLink);
        }
    }

    

    /// <summary>
    /// Gives the logged-in account a custom ID and stores it in GameData.CustomID. An ID already on
    /// the account is reused and followed by a forced PlayFabAuth; otherwise a new GUID is linked
    /// and stored without logging in again.
    /// </summary>
    public static void CreateAndLinkCustomID()
    {
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest(), result => {
            if (result.AccountInfo.CustomIdInfo != null && !string.IsNullOrEmpty(result.AccountInfo.CustomIdInfo.CustomId)){
                GameData.CustomID = result.AccountInfo.CustomIdInfo.CustomId;
                PFAuthController.PlayFabAuth(true);
            }
            else
            {
                
                // If PlayFab reports this GUID is already claimed by another account, the whole
                // method runs again, fetching account info anew and generating another GUID. Any
                // other link error is only logged, and GameData.CustomID stays as it was.
                var customIdGuid = Guid.NewGuid().ToString();
                PlayFabClientAPI.LinkCustomID(new LinkCustomIDRequest { CustomId = customIdGuid }, linkCustomIdResult =>
                {
                    // The ID is stored only after the link succeeds, so GameData.CustomID never
                    // holds a GUID this account failed to claim.
                    GameData.CustomID = customIdGuid;

                }, err => {
                    
                    // Custom ID is already being used by another account
                    if (err.Error == PlayFabErrorCode.LinkedIdentifierAlreadyClaimed)
                    {
                        CreateAndLinkCustomID();
                    }
                    else
                    {
                        AppEventsLogger.LogPFError("CustomIDLinking", err);
                    }

                }, null);
            }
        }, err => {
            AppEventsLogger.LogPFError("GetAccountInfo", err);
        }, null);
    }


    /// <summary>
    /// Moves this device onto a brand-new account: clears the Device Sync flag, stores a new GUID
    /// as GameData.CustomID, and logs in with it, creating the account. Outside callers must
    /// already be using Device Sync; retry lets the method's own second attempt skip that check.
    /// </summary>
    public static void DeLinkToNewCustomID(bool retry = false)
    {
        if (!GameData.accountSyncedFB && !retry)
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Sync DeLink Error", 
                "You need to be using\nDevice Sync first!", true), false);
            return;
        }

        InputController.StartActivityIndicatorWithTimeout(10);

        try
        {
            PluginController.FacebookLogout();
        }
        catch
        {
            // We don't really care if this fails, fb logout just doesn't work on win/ios
        }
        
        GameData.accountSyncedFB = false;

        // The new ID is stored before the login, so later PlayFabAuth calls use it even if this
        // request fails.
        var newCustomIDGuide = Guid.NewGuid().ToString();
        GameData.CustomID = newCustomIDGuide;

        var request = new LoginWithCustomIDRequest
        {
            TitleId = PlayFabSettings.TitleId,
            CustomId = GameData.CustomID,
            CreateAccount = true
        };

        PlayFabClientAPI.LoginWithCustomID(request, (lr) =>
        {
            InputController.StopActivityIndicator();

            // An existing account coming back means the GUID was already taken. The first time,
            // the method runs again with retry true and a fresh GUID; a second non-new result ends
            // at the DeLink Failure popup.
            if (!lr.NewlyCreated && !retry)
            {
                DeLinkToNewCustomID (retry: true);
            }

            else if (lr.NewlyCreated)
            {
                // The device ID is linked to the new account with ForceLink set, so the link goes
                // ahead even if the ID belongs to another account. The save runs only after that
                // link succeeds.
                var deviceID = PlatformController.DeviceID();

                var linkDeviceIDRequest = new LinkAndroidDeviceIDRequest
                {
                    AndroidDeviceId = deviceID,
                    OS = SystemInfo.operatingSystem,
                    AndroidDevice = SystemInfo.deviceModel,
                    ForceLink = true
                };

                PlayFabClientAPI.LinkAndroidDeviceID(linkDeviceIDRequest, (androidLinkResult) =>
                {
                    PFCloudSave.AttemptSaveWithoutDelay();
                }, (e) =>
                    {
                        AppEventsLogger.LogPFError("DeLinking-RelinkDeviceID", e);
                    }, null);

                // The success popup appears right away, without waiting for the device link above
                // to finish.
                ResourceManager.PopupViewController.ShowPopup(new SimplePopup("DeLink Success",
                    "Success!\n\nDevice unlinked.", false), false);
            }
            else
            {
                ResourceManager.PopupViewController.ShowPopup(new SimplePopup("DeLink Failure",
                    "Please contact Support", true), true);
            }
        }, (e) =>
            {
                AppEventsLogger.LogPFError("DeLinking-LoginWCustom", e);
            }, null);
    }
}
