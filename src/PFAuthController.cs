using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

// ReSharper disable once InconsistentNaming
public static class PFAuthController
{
    private static bool initalAuthCalled = false;

    /// <summary>
    /// Defines log-in methonds for PlayFabAuth.
    /// </summary>
    public static void PlayFabAuth(bool forcedLogin = false, Action successCallback = null)
    {
        var deviceID = PlatformController.DeviceID();
        initalAuthCalled = true;

        if (PlayFabClientAPI.IsClientLoggedIn() && !forcedLogin)
        {
            if (successCallback != null)
                successCallback();
            return;
        }

        //Check if user is using CustomID aka Device Sync
        if (!string.IsNullOrEmpty(GameData.CustomID))
        { //  ACCOUNT LOGIN METHOD  - IF A CUSTOM ID IS PRESENT
            var request = new LoginWithCustomIDRequest
            {
                TitleId = PlayFabSettings.TitleId,
                CustomId = GameData.CustomID
            };

            // Custom id login does not create an account, so an unknown id only logs an error and
            // the callback never runs.
            PlayFabClientAPI.LoginWithCustomID(request, (lr) => OnLoginCallback(lr, successCallback), (e) => {
                AppEventsLogger.LogPFError("Auth-CustomID", e);
            }, null);
        }

        // If device ID is not blank, log in with that
        else if (!string.IsNullOrEmpty(deviceID))
        {
            var request = new LoginWithAndroidDeviceIDRequest
            {
                TitleId = PlayFabSettings.TitleId,
                AndroidDeviceId = deviceID,
                OS = UnityEngine.SystemInfo.operatingSystem,
                AndroidDevice = UnityEngine.SystemInfo.deviceModel,
                CreateAccount = true,

            };
            PlayFabClientAPI.LoginWithAndroidDeviceID(request, (lr) => OnLoginCallback(lr, successCallback), (e) => {
                AppEventsLogger.LogPFError("Auth-DeviceID", e);
            }, null);
            // ACCOUNT CREATION HERE CREATES NEW PLAYERS
        }
    }

    /// <summary>
    /// Forces a new PlayFabAuth and runs the callback once the login succeeds.
    /// </summary>
    public static void AuthRetryWithCallback(Action callback)
    {
        PlayFabAuth(true, callback);
    }

    /// <summary>
    /// Grabs PlayFab ID from the LoginResult callback
    /// </summary>
    private static void OnLoginCallback(LoginResult result, Action successCallback)
    {
        // The PlayFab id is stored before the callback so the callback can use it.
        GameData.playfabID = result.PlayFabId;

        if (successCallback != null)
            successCallback();
    }

    private static string ExtractCloudScriptValue(string key, string webResponse)
    {
        string val;
        var webResponseDictionary = JsonWrapper.DeserializeObject<Dictionary<string, string>>(webResponse);
        // A missing key leaves val null.
        webResponseDictionary.TryGetValue(key, out val);
        return val;
    }
}
