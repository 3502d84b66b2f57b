/*
 * Turns game events into analytics calls and keeps no state of its own. Most methods build a short
 * details string and pass it to Log, which writes it to the Unity console. Biome unlocks,
 * prestige, shares and ratings go only to AppsFlyerLogger, while ad completions, purchase starts
 * and purchases go to both. Counters such as time travels, on-fire count, ad views and runic dust
 * are read when the method runs, so each reports the total as it stands at the call.
 */
using PlayFab;
using UnityEngine;

/// <summary>
/// The game's analytics calls. Events that AppsFlyerLogger knows go there; the rest are written
/// to the log.
/// </summary>
public static class AppEventsLogger
{
    /// <summary>
    /// Every local event ends here as one console line; for example LogPickaxeUpgrade with level 5
    /// and source "chest" writes "[Event] pickaxe_upgrade: &lt;pickaxe&gt; to 5 from chest".
    /// </summary>
    private static void Log(string eventName, string details)
    {
        Debug.Log("[Event] " + eventName + ": " + details);
    }

    public static void LogError(string message)
    {
        Log("error", message);
    }

    public static void LogHashFailure(string source)
    {
        Log("hash_failure", source);
    }

    public static void LogPFError(string source, PlayFabError error)
    {
        // A null error still produces a line, with "unknown" in place of the error code and
        // message.
        Log("playfab_error", source + ": " + (error == null ? "unknown" : error.Error + " " + error.ErrorMessage));
    }

    public static void LogPFSegment(string segment)
    {
        Log("playfab_segment", segment);
    }

    public static void LogTimeTraveler()
    {
        Log("time_traveler", GameData.timeTravelCount.ToString());
    }

    public static void LogAmpCodeRedemption(string item, string code, int quantity)
    {
        Log("code_redeemed", item + " x" + quantity + " (" + code + ")");
    }

    public static void LogPickaxeUnlock(Pickaxe pickaxe, string source)
    {
        Log("pickaxe_unlock", pickaxe + " from " + source);
    }

    public static void LogPickaxeUpgrade(Pickaxe pickaxe, int level, string source)
    {
        Log("pickaxe_upgrade", pickaxe + " to " + level + " from " + source);
    }

    public static void LogGearUnlock(Struts.PPSEquipment item, int level)
    {
        Log("gear_unlock", item + " to " + level);
    }

    public static void LogRandomPPSUnlock(Struts.PPSCompanion item, int level, Inventory.ItemCost cost)
    {
        Log("companion_unlock", item + " to " + level + " for " + cost.cost + " " + cost.currencyBlock);
    }

    public static void LogAbilityUpgrade(int level, string ability)
    {
        Log("ability_upgrade", ability + " to " + level);
    }

    public static void LogBiomeUnlock(Struts.Biomes biome, int inventoryRunicValue)
    {
        AppsFlyerLogger.LogBiomeUnlock(biome, inventoryRunicValue);
    }

    public static void LogPrestige(int prestigeLevel, int runicAwarded)
    {
        AppsFlyerLogger.LogPrestige(prestigeLevel, runicAwarded);
    }

    /// <summary>
    /// A completed tutorial goes to AppsFlyer; other steps (started, ended early) are only logged.
    /// </summary>
    public static void LogTutorial(Struts.TutorialType tutorial, bool completed)
    {
        if (completed)
            AppsFlyerLogger.LogTutorialComplete(tutorial.ToString());
        else
            Log("tutorial_step", tutorial.ToString());
    }

    public static void LogChestOpen(ChestDrops chest)
    {
        // The details are the chest size alone unless the chest generated a pickaxe, which is then
        // appended after " with ".
        Log("chest_open", chest.size + (chest.genPickaxe != null ? " with " + chest.genPickaxe : ""));
    }

    public static void LogChestSaleOffered()
    {
        Log("chest_sale_offered", RunicDust.GetRunic().ToString());
    }

    public static void LogPicksSpent(double picks, string item)
    {
        Log("picks_spent", item + " " + picks);
    }

    public static void LogOnFire()
    {
        Log("pickaxe_power", GameData.onFireCount.ToString());
    }

    public static void LogAdInitiated()
    {
        Log("ad_initiated", GameData.totalAdViews.ToString());
    }

    public static void LogAdComplete(string adTag, bool daily, float reward)
    {
        // The log gets the tag and the reward amount; AppsFlyerLogger receives only whether this
        // was the daily ad.
        Log("ad_complete", adTag + " reward " + reward);
        AppsFlyerLogger.LogAdComplete(daily);
    }

    public static void LogOfferwallOpen()
    {
        // The details are empty, so the line ends right after the colon.
        Log("offerwall_open", "");
    }

    public static void LogOfferwallSuccess(int credits, int totalCredits)
    {
        Log("offerwall_credit", credits + " of " + totalCredits);
    }

    public static void LogNotifPopupComplete(bool accepted)
    {
        Log("notification_prompt", accepted ? "yes" : "no");
    }

    public static void LogPurchaseInitiated(Struts.IAP iap, string store)
    {
        // The store name reaches only the console line; AppsFlyerLogger is given just the product.
        Log("purchase_initiated", iap + " on " + store);
        AppsFlyerLogger.LogInitCheckout(iap);
    }

    public static void LogPurchase(Struts.IAP iap, PFRecieptValidation.PurchaseCompletedScenarios scenario)
    {
        Log("purchase", iap + " " + scenario);
        AppsFlyerLogger.LogAFPurchase(iap);
    }

    public static void LogPurchaseFailure(string errorCode, Struts.IAP iap, string errorExtra = null)
    {
        // errorExtra is appended only when it is not null; an empty string still adds a trailing
        // space.
        Log("purchase_failure", iap + " " + errorCode + (errorExtra != null ? " " + errorExtra : ""));
    }

    public static void LogShare(string platform)
    {
        AppsFlyerLogger.LogShare(platform);
    }

    public static void LogRating(string status)
    {
        AppsFlyerLogger.LogRating(status);
    }
}
