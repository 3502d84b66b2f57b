using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bridges Supersonic rewarded video and offerwall callbacks into the game and holds offerwall
/// availability state.
/// </summary>
public class IronSourceObjectScript : MonoBehaviour
{

    //instance of IronSourceObjectScript
    public static IronSourceObjectScript ironSourceInstance;

    //offerwall availability states. 
    public static bool isOfferwallAvailable = false, isOfferwallEligible = false;

    private bool adRewardToConsume = false;
    private bool enableAds = false;


    public IronSourceObjectScript()
    {
    }


    public static void ShowOfferwall()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Network Error",
                    "Cannot open Offerwall\nwithout an internet connection.\n\nPlease try again when\nnetwork connection is restored.", true), true);
        }
        else if (IsOfferwallEnabled())
        {
            Supersonic.Agent.showOfferwall();
        }
    }

    /// <summary>
    /// The offerwall opens only when the SDK instance exists and initialised, and either the player
    /// is eligible or the override is on.
    /// </summary>
    public static bool IsOfferwallEnabled()
    {
        if (ironSourceInstance != null)
        {
            if (GameBalance.gameBalance.offerwallOverride || isOfferwallEligible)
            {
                // check arbitrary stats as a safegaurd before opening OW
                if (GameBalance.gameBalance.offerwallOverride && !isOfferwallEligible)
                {
                    // Under the override alone, the player must also have broken 100 blocks,
                    // opened a chest and have at least 1 pick per second.
                    if (GameData.totalBlocksBroken < 100 ||
                        GameData.chestsOpened < 1 ||
                        GameData.picksPS < 1)
                    {
                        return false;
                    }
                }
                return isOfferwallAvailable;
            }
        }
        return false;
    }

    public static void SetOfferwallEligibility(bool status)
    {
        isOfferwallEligible = status;
    }


    // Use this for initialization
    void Start()
    {
        //Instansiate IronSourceObjectScript
        ironSourceInstance = this;
        //Fetch device unique id (example for supersonic server to server OW integration)
        string uniqueUserId = PlatformController.DeviceID();
        // An empty key skips all SDK setup, leaving ads disabled and pause/resume forwarding off.
        string appKey = "YOUR_SUPERSONIC_APP_KEY";
        //Supersonic SDK initialization
        if (!string.IsNullOrEmpty(appKey))
        {
            enableAds = true;
            Supersonic.Agent.start();
            SupersonicConfig.Instance.setClientSideCallbacks(true);

            //Init Rewarded Video
            Supersonic.Agent.initRewardedVideo(appKey, uniqueUserId);

            // delayed OW init to try and prevent possible IAP collisions
            // IAP scripts load before this and GET callbacks from it could fire while this is starting
            ResourceManager.gameLogic.StartCoroutineWithDelay(() =>
            {
                //Init Offerwall
                Supersonic.Agent.initOfferwall(appKey, uniqueUserId);
            }, 5f);
        }
    }
    #region Availability Callbacks Subscription

    /// <summary>
    /// Subscriptions are added here and removed in OnDisable, so a disabled or destroyed component
    /// gets no callbacks.
    /// </summary>
    void OnEnable()
    {

        //Rewarded Video
        SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
        SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
        SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;

        //callbacks when HTML5 ad is rendered via trigger element with
        //class attribute 'videoStart' we divide content to start/end as usual
        SupersonicEvents.onVideoStartEvent += VideoStartEvent;
        SupersonicEvents.onVideoEndEvent += VideoEndEvent;


        //Offerwall
        SupersonicEvents.onOfferwallInitSuccessEvent += OfferwallInitSuccessEvent;
        SupersonicEvents.onOfferwallInitFailEvent += OfferwallInitFailEvent;
        SupersonicEvents.onOfferwallOpenedEvent += OfferwallOpenedEvent;
        SupersonicEvents.onOfferwallAdCreditedEvent += OfferwallAdCreditedEvent;
        SupersonicEvents.onOfferwallClosedEvent += OfferwallClosedEvent;
        SupersonicEvents.onOfferwallShowFailEvent += OfferwallShowFailEvent;
        SupersonicEvents.onGetOfferwallCreditsFailEvent += GetOfferwallCreditsFailEvent;
    }

    void OnDisable()
    {

        //Rewarded Video
        SupersonicEvents.onRewardedVideoInitSuccessEvent -= RewardedVideoInitSuccessEvent;
        SupersonicEvents.onRewardedVideoInitFailEvent -= RewardedVideoInitFailEvent;
        SupersonicEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
        SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
        SupersonicEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
        SupersonicEvents.onVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;

        SupersonicEvents.onVideoStartEvent -= VideoStartEvent;
        SupersonicEvents.onVideoEndEvent -= VideoEndEvent;

        //Offerwall
        SupersonicEvents.onOfferwallInitSuccessEvent -= OfferwallInitSuccessEvent;
        SupersonicEvents.onOfferwallInitFailEvent -= OfferwallInitFailEvent;
        SupersonicEvents.onOfferwallOpenedEvent -= OfferwallOpenedEvent;
        SupersonicEvents.onOfferwallAdCreditedEvent -= OfferwallAdCreditedEvent;
        SupersonicEvents.onOfferwallClosedEvent -= OfferwallClosedEvent;
        SupersonicEvents.onOfferwallShowFailEvent -= OfferwallShowFailEvent;
        SupersonicEvents.onGetOfferwallCreditsFailEvent -= GetOfferwallCreditsFailEvent;
    }

    #endregion
    #region *** Pause - Resume Supersonic Requests *** 

    void OnApplicationPause(bool isPaused)
    {
        // Pause and resume go to the SDK only after it was started.
        if (enableAds)
        {
            if (isPaused)
            {
                Supersonic.Agent.onPause();
            }
            else
            {
                Supersonic.Agent.onResume();
            }
        }
    }

    #endregion

    #region Check OW Credits

    void CheckOfferwallCredits()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            //### call to fetch credits info for the user. 
            Supersonic.Agent.getOfferwallCredits();
        }
    }
    #endregion

    #region Offerwall Callbacks


    void OfferwallInitSuccessEvent()
    {
        //Offerwall has successfully initialized
        isOfferwallAvailable = true;
        // Polls credits right away and then every 300 seconds; network-less polls are skipped.
        InvokeRepeating("CheckOfferwallCredits", 0, 300.0f);
    }

    void OfferwallInitFailEvent(SupersonicError error)
    {
        //The Offerwall failed to initialize.
        //You will not be able to open the Offerwall if
        //Offerwall availability is false.
        isOfferwallAvailable = false;
    }
    void OfferwallOpenedEvent()
    {
        AppEventsLogger.LogOfferwallOpen();
    }

    void OfferwallShowFailEvent(SupersonicError error)
    {
        //Supersonic SDK Offerwall failed to Open
        AppEventsLogger.LogError("OW-Open: " + error.getErrorCode().ToString() + " : " + error.getDescription());
    }

    /// <summary>
    /// Grants offerwall credits as runic; unparseable or missing values count as 0.
    /// </summary>
    void OfferwallAdCreditedEvent(Dictionary<string, object> dict)
    {
        int credits = 0;
        int totalCredits = 0;
        if (dict.ContainsKey("credits"))
        {
            int.TryParse(dict["credits"].ToString(), out credits);
        }
        if (dict.ContainsKey("totalCredits"))
        {
            int.TryParse(dict["totalCredits"].ToString(), out totalCredits);
        }

        if (credits > 0)
        {
            // Some of the callbacks are duplicated, so need to check that we haven't already received this credit
            if (totalCredits > 0 && GameData.totalRunicEarnedFromOfferwall == totalCredits)
                return;

            // Only do the icon pulse if GBFTUE has been shown, otherwise it might interfere with 
            // the other icon pulses
            if (GameData.totalBlocksBroken >= 100)
                ResourceManager.imagePulse.showIndicator(ResourceManager.GetBlockInventoryTexture(BlockIndex.Runic));
            RunicDust.AwardRunic(credits);
        }

        // Updated even when no credits arrive, so the duplicate check uses the latest reported
        // total.
        GameData.totalRunicEarnedFromOfferwall = totalCredits;

        if (credits > 0)
        {
            AppEventsLogger.LogOfferwallSuccess(credits, totalCredits);
        }
    }

    void GetOfferwallCreditsFailEvent(SupersonicError error)
    {
        AppEventsLogger.LogError("OW-Check: " + error.getErrorCode().ToString() + " : " + error.getDescription());
    }

    void OfferwallClosedEvent()
    {
        if (GameData.IsTutorialEnabled (Struts.TutorialType.Offerwall)) {
            ResourceManager.PopupViewController.ShowPopupAfterDelay (new OfferwallInfoPopup (), 2.0f, false);
        }
    }
    #endregion

    #region Rewarded Video Callbacks

    void RewardedVideoInitSuccessEvent()
    {
    }

    void RewardedVideoInitFailEvent(SupersonicError error)
    {
        AppEventsLogger.LogError("SuperSonicInit : " + error.ToString());
    }

    void RewardedVideoAdOpenedEvent()
    {

    }

    /// <summary>
    /// The reward is paid on close rather than in the rewarded callback, and the flag makes it pay
    /// at most once per rewarded event.
    /// </summary>
    void RewardedVideoAdClosedEvent()
    {
		// Restores portrait in case the ad rotated the screen.
		if (Screen.orientation != ScreenOrientation.Portrait)
		{
			Screen.orientation = ScreenOrientation.Portrait;
		}
        if (adRewardToConsume)
        {
            adRewardToConsume = false;
            AdsController.AdCompleteSuccess("Unknown");
        }
    }

    void VideoAvailabilityChangedEvent(bool available)
    {
        if (available)
        {
            ResourceManager.PopupViewController.SignalAdShowPopup(AdShowPopup.AdShowStates.Available);
        }
    }

    void VideoStartEvent()
    {
        ResourceManager.PopupViewController.SignalAdShowPopup(AdShowPopup.AdShowStates.Shown);
    }

    void VideoEndEvent()
    {

    }

    void RewardedVideoAdRewardedEvent(SupersonicPlacement placement)
    {
        adRewardToConsume = true;
    }
    #endregion
}
