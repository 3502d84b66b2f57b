using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Starts and stops the third party plug-ins (Facebook, AppsFlyer, the offerwall).
/// </summary>
public static class PluginController
{
    private const string APPSFLYER_DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";

    public static void FacebookInit()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(OnFBInitComplete, null, null);
        }
        else
        {
            OnFBInitComplete();
        }
    }

    public static bool IsFacebookInitialized()
    {
        return FB.IsInitialized;
    }

    /// <summary>
    /// Runs after init and on every return to the app: counts the session for Facebook.
    /// </summary>
    public static void OnFBInitComplete()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
    }

    public static void FacebookLogout()
    {
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }

    public static void AppsFlyerInit()
    {
        AppsFlyer.setAppsFlyerKey(APPSFLYER_DEV_KEY);
        AppsFlyer.trackAppLaunch();
    }

    public static void SetOfferwallEligibility(bool eligible)
    {
        IronSourceObjectScript.SetOfferwallEligibility(eligible);
    }
}
