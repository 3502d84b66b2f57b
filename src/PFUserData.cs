/*
 * Moves any server-side RN currency into the local Runic balance, pushes a throttled snapshot of
 * play statistics to a cloud script, and reads the player's segments to log the A/B test group.
 * Each public entry point shares one guard: when the client is not logged in it asks
 * PFAuthController to re-authenticate and calls itself again with retryCall true. That second pass
 * gives up if login still failed, so the retry happens at most once. Throttle timestamps live in
 * GameData and are measured with UnbiasedTime.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public static class PFUserData {
    private const string RUNIC_CURRENCY_CODE = "RN";
    /// <summary>
    /// Substring searched for, case-sensitively, in segment names to pick out the A/B test segment.
    /// </summary>
    private const string AB_TEST_PREFIX = "ABTest";

    // P4 - Use PlayFab GetUserInventory optional API to check the RN currency amount
    // C: If RN amount, subtract.
    // S: Give local user their runic.
    public static void CheckVirtualCurrencies(bool retryCall = false) {
        if (!PlayFabClientAPI.IsClientLoggedIn()) {
            if(retryCall) {
                return;
            } else {
                    PFAuthController.AuthRetryWithCallback(delegate {
                    CheckVirtualCurrencies(true);
                });
                
                return;
            }
        }

        var request = new GetUserInventoryRequest();

        // Redemption takes two round trips: this reads the inventory, OnUserInventoryGetSuccess
        // subtracts the RN balance it found, and only the subtraction's success callback awards
        // local Runic.
        PlayFabClientAPI.GetUserInventory(request, OnUserInventoryGetSuccess, (PlayFabError err) => {
            AppEventsLogger.LogPFError("GetInventory", err);
        });
    }

    private static void OnUserInventoryGetSuccess(GetUserInventoryResult userInventory) {
        // An empty currency dictionary skips the loop, so nothing is redeemed; once RN is found
        // the break ends the loop whether or not its amount was positive.
        for (int i = 0; i < userInventory.VirtualCurrency.Count; i++) {
            int userInventoryRunicAmount;
            if(userInventory.VirtualCurrency.TryGetValue(RUNIC_CURRENCY_CODE, out userInventoryRunicAmount)) {
                //Subtract the user "RN" virtual currency, and give it to them as local Runic.
                if(userInventoryRunicAmount > 0) {
                    var subtractRequest = new SubtractUserVirtualCurrencyRequest();
                    subtractRequest.VirtualCurrency = RUNIC_CURRENCY_CODE;
                    // The whole server balance is subtracted in one request, e.g. a balance of 30
                    // is sent as an amount of 30.
                    subtractRequest.Amount = userInventoryRunicAmount;
                    PlayFabClientAPI.SubtractUserVirtualCurrency(subtractRequest, OnUserRunicRedeemSuccess, (PlayFabError e) => {
                        AppEventsLogger.LogPFError("VirtualCurrency-Subtract", e);
                    });
                }
                break;
            }
        }
    }

    private static void OnUserRunicRedeemSuccess(ModifyUserVirtualCurrencyResult currencyResult) {
        // Abs makes the award the size of the reported change whatever its sign, e.g. a
        // BalanceChange of -30 awards 30 Runic; a zero change awards nothing and plays no sound or
        // indicator.
        if(Mathf.Abs(currencyResult.BalanceChange) > 0) {
            RunicDust.AwardRunic(Mathf.Abs(currencyResult.BalanceChange));
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.RunicSFX, .25f);
            ResourceManager.imagePulse.showIndicator(ResourceManager.GetBlockInventoryTexture(BlockIndex.Runic));
        }
    }

    // P4 - Update all the analytical data we are collecting for a given user here.
    public static void UpdateUserStats(bool retryCall = false) {
        if (!PlayFabClientAPI.IsClientLoggedIn()) {
            if (retryCall) {
                return;
            } else {
                PFAuthController.AuthRetryWithCallback(delegate {
                    UpdateUserStats(true);
                });

                return;
            }
        }

        // Stats are sent at most once per two hours, e.g. a last push at 10:00 and a call at 11:30
        // give 1.5 hours and return early.
        var deltaPush = UnbiasedTime.Instance.UtcNow().Subtract(GameData.statsPushed);
        if (deltaPush.TotalHours < 2 ) {
            //Skip, already pushed within the last two hours.
            return;
        }

        var request = new ExecuteCloudScriptRequest();
        request.FunctionName = "UpdateUserStatData";
        // This anonymous object is serialized as the cloud script's argument; float counters are
        // truncated to int, and the four ability counters are summed before the cast.
        request.FunctionParameter = new {
            totalRunicFO = GameData.totalRunicFoundOrganically,
            totalRunicEarned = GameData.totalRunicEarned,
            totalRunicEarnedFromOW = GameData.totalRunicEarnedFromOfferwall,
            currentRunicBalance = RunicDust.RunicDustUIinteger,
            totalIAPsPurchased = GameData.validIAPsPurchased,
            pps = (int)GameData.picksPS,
            level = PrestigeController.Level,
            touchPicks = (int)GameData.touchPicks,
            truePicks = (int)GameData.truePicks,
            blocksMined = (int)GameData.totalBlocksBroken,
            totalCreepersExp = GameData.creepersExploded,
            totalChestsFound = GameData.chestsOpened,
            totalAbilityUsage = (int)(GameData.AbilityPotionCritHitCounter + GameData.AbilitySpellUsageCounter + GameData.AbilityTNTUsageCounter + GameData.AbilityDrillUsageCounter),
            totalRVsWatched = GameData.totalAdViews,
            rewardedStreak = GameData.daysRewardedStreak,
            maxRewardStreak = GameData.maxRewardStreak
        };

        PlayFabClientAPI.ExecuteCloudScript(request, (ExecuteCloudScriptResult result) => {
            // The timestamp is set whenever the success callback runs, even if the script itself
            // reported an error, so a script error still waits two hours; a failure in the error
            // callback leaves it unchanged, so a later call can retry sooner.
            GameData.statsPushed = UnbiasedTime.Instance.UtcNow();
            if (result.Error != null) {
                AppEventsLogger.LogError("UpdateStatsResult: " + result.Error.Error + result.Error.ToString());
            }
        }, (PlayFabError e) => {
            AppEventsLogger.LogPFError("UpdateStats", e);
        });
    }

    public static void CheckPFSegements(bool retryCall = false) {
        // The 12-hour throttle is checked before the login guard, so a recent check returns
        // without triggering re-authentication.
        var deltaSegmentsChecked = UnbiasedTime.Instance.UtcNow().Subtract(GameData.segmentsChecked);
        if (deltaSegmentsChecked.TotalHours < 12) {
            return;
        }

        if (!PlayFabClientAPI.IsClientLoggedIn()) {
            if (retryCall) {
                return;
            } else {
                PFAuthController.AuthRetryWithCallback(delegate {
                    CheckPFSegements(true);
                });

                return;
            }
        }

        var request = new GetPlayerSegmentsRequest();

        PlayFabClientAPI.GetPlayerSegments(request, OnCheckPFSegmentsSuccess, (PlayFabError err) => {
            AppEventsLogger.LogPFError("GetSegments", err);
        });
    }

    private static void OnCheckPFSegmentsSuccess(GetPlayerSegmentsResult result) {
        // Stamped first, so the check counts as done even when no segments or no A/B segment come
        // back.
        GameData.segmentsChecked = UnbiasedTime.Instance.UtcNow();
        if (result.Segments != null) {
            var scraps = new System.Collections.Generic.List<string>();
            var testString = string.Empty;
            // Names containing the prefix go to testString, and a later match overwrites an
            // earlier one; every other name is kept in scraps.
            foreach(var seg in result.Segments) {
                if (seg.Name.Contains(AB_TEST_PREFIX)) {
                    testString = seg.Name;
                } else {
                    scraps.Add(seg.Name);
                }
            }

            // Without an A/B segment nothing else is logged, not even the other segments.
            if (string.IsNullOrEmpty(testString)) {
                AppEventsLogger.LogError("PF-NoAB-Segment-Found");
                return;
            }

            AppEventsLogger.LogPFSegment(testString);
            if(scraps.Count > 0) {
                // Each other segment is logged alone and paired with the test group, e.g. ABTest_B
                // and Veteran log ABTest_B, Veteran, and ABTest_B - Veteran.
                foreach (var label in scraps) {
                    AppEventsLogger.LogPFSegment(label);
                    AppEventsLogger.LogPFSegment(testString + " - " + label);
                }
            }
        }
    }
}
