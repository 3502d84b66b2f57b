using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Shares, the rate prompt check and the local notifications the game leaves while it is in the
/// background.
/// </summary>
public static class SocialEvent
{
    private const string SHARE_URL = "http://share.game.example";
    private const string TWITTER_INTENT_URL = "https://twitter.com/intent/tweet?text={0}&url={1}";
    // Runic for the first Facebook share of each day.
    private const int SHARE_REWARD_RUNIC = 5;

    private struct LocalNotification
    {
        public DateTime fireTime;
        public string title;
        public string message;
    }

    // No notification service on this device: the schedule is kept here and logged.
    private static List<LocalNotification> scheduledNotifications = new List<LocalNotification>();

    public static string shareCaption()
    {
        return "I'm mining " + GameData.picksPStext + " and have broken " + GUIUtil.SuffixifyDoubleWithComma(GameData.totalBlocksBroken) + " blocks! Can you beat that?";
    }

    /// <summary>
    /// One share reward a day, counted by the day of the year.
    /// </summary>
    public static bool shareRewardAvailable()
    {
        return GameData.lastShareDayOfTheYear != UnbiasedTime.Instance.UtcNow().DayOfYear;
    }

    public static void FacebookSDKShare()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(delegate() { if (FB.IsInitialized) { FacebookSDKShare(); } }, null, null);
            return;
        }

        // The share dialog on phones; the feed dialog elsewhere (web and desktop).
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            FB.ShareLink(new Uri(SHARE_URL), "Mining adventure", shareCaption(), null, OnFacebookShareResult);
        }
        else
        {
            FB.FeedShare("", new Uri(SHARE_URL), "Mining adventure", "", shareCaption(), null, "", OnFacebookShareResult);
        }
    }

    private static void OnFacebookShareResult(IShareResult result)
    {
        if (result == null || result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            return;
        }
        AppEventsLogger.LogShare("facebook");
        AwardShareReward();
    }

    /// <summary>
    /// A tweet is only offered through the intent page; nothing reports back, so it earns no reward.
    /// </summary>
    public static void TwitterShare()
    {
        URLController.OpenURL(string.Format(TWITTER_INTENT_URL, Uri.EscapeDataString(shareCaption()), Uri.EscapeDataString(SHARE_URL)));
        AppEventsLogger.LogShare("twitter");
    }

    private static void AwardShareReward()
    {
        if (!shareRewardAvailable()) return;

        GameData.lastShareDayOfTheYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
        ResourceManager.imagePulse.showIndicator(ResourceManager.GetBlockInventoryTexture(BlockIndex.Runic));
        RunicDust.AwardRunic(SHARE_REWARD_RUNIC, true);
    }

    /// <summary>
    /// After a biome switch: asks for a rating once the player has unlocked a second biome, at
    /// most once a day, until they rated, gave feedback or chose never.
    /// </summary>
    public static void RatePopUpCheck()
    {
        if (GameData.rateDisabled || GameData.RateStatus == Struts.RatePopUp.Never) return;
        if (!GameData.biomesUnlocked[(int)Struts.Biomes.Desert]) return;
        if (GameData.ratePopUpDayOfYear == UnbiasedTime.Instance.UtcNow().DayOfYear) return;
        if (ResourceManager.PopupViewController.PopupActive()) return;

        GameData.ratePopUpDayOfYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
        ResourceManager.PopupViewController.ShowPopup(new RatePopup());
    }

    /// <summary>
    /// On pause or quit: an ability-ready note for each ability cooling down, one for the pickaxe
    /// power, and a chest note for when idle picks will pay for the next small chest.
    /// </summary>
    public static void publishLocalNotifications()
    {
        clearLocalNotifications();
        DateTime now = UnbiasedTime.Instance.UtcNow();

        if (GameData.abilityNotifEnabled)
        {
            foreach (Ability a in PlayerController.AbilityArray)
            {
                if (a.CurrentAbilityState == Ability.AbilityState.OnCoolDown && a.CoolDown > 0)
                {
                    schedule(now.AddSeconds(a.CoolDown), a.AbilityName + " is ready!", "Your " + a.AbilityName + " has recharged.");
                }
            }
            if (PickaxePowerController.CurrentPowerState == PickaxePowerController.PowerState.Cooldown && PickaxePowerController.CurrentCooldown > 0)
            {
                schedule(now.AddSeconds(PickaxePowerController.CurrentCooldown), "Pickaxe Power!", "Your pickaxe power is ready again.");
            }
        }

        if (GameData.chestNotifEnabled && GameData.picksPS > 0 && GameData.currentPicks < GameData.currentSMChestCost)
        {
            double seconds = (GameData.currentSMChestCost - GameData.currentPicks) / GameData.picksPS;
            if (seconds <= GameBalance.gameBalance.MaxBackgroundProductionSeconds)
            {
                schedule(now.AddSeconds(seconds), "Treasure awaits!", "You have enough picks\nfor a chest.");
            }
        }
    }

    public static void clearLocalNotifications()
    {
        if (scheduledNotifications.Count > 0)
        {
            Debug.Log("Local notifications cleared: " + scheduledNotifications.Count);
        }
        scheduledNotifications.Clear();
    }

    private static void schedule(DateTime fireTime, string title, string message)
    {
        scheduledNotifications.Add(new LocalNotification() { fireTime = fireTime, title = title, message = message });
        Debug.Log("Local notification at " + fireTime.ToString("u") + ": " + title + " - " + message.Replace('\n', ' '));
    }
}
