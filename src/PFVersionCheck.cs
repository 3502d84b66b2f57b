/*
 * Runs the VersionCheck cloud script and applies its JSON answer to local state: a linked custom
 * ID that forces re-authentication and a rerun, a cloud save that may replace or conflict with
 * local progress, rating, event and offerwall flags, an update prompt, and a daily-reward
 * timestamp. Keys are handled in a fixed order, and several branches return early, so a linked ID,
 * a save conflict or an offered update stops every later step for that response. CheckPFUnixTime
 * runs a smaller script that only feeds the daily reward.
 */
using PlayFab;
using PlayFab.ClientModels;

using Fentetix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
public static class PFVersionCheck {
    private static readonly string platformString = "android";
    private static readonly string EVENT_STRING = "EventString";
    private static readonly string OFFERWALL_STRING = "OfferwallAvailable";
    private static readonly string RATE_DISABLING = "rateDisabled";
    private static readonly string PLAYFAB_LINKED_CUSTOM_ID = "LinkedCustomID";
    private static readonly string LOAD_DATA = "LoadData";
    private static readonly string UNIX_TIME = "unixtime";
    private static readonly string UPDATE_AVAILABLE = "UpdateAvailable";
    private static readonly string FORCE_UPDATE_LIST = "force-list";
    private static readonly string UPDATE_VER = "latest";
    private static readonly string UPDATE_TEXT = "latest-text";
    public static void ExecuteCheck(bool retryCall = false) {
        if(!PlayFabClientAPI.IsClientLoggedIn()) {
            if (retryCall) {
                return;
            } else {
                PFAuthController.AuthRetryWithCallback(delegate {
                    ExecuteCheck(true);
                });

                return;
            }
        }

        var request = new ExecuteCloudScriptRequest();
        request.FunctionName = "VersionCheck";

        // The script receives the platform string and the running app version, which the
        // force-list check below compares exactly.
        request.FunctionParameter = new {
            PlatformCode = platformString,
            VersionCode = Fentetix.Common.AppVersion
        };

        PlayFabClientAPI.ExecuteCloudScript(request, OnVersionCheckResult, (PlayFabError e) => {
            AppEventsLogger.LogPFError("VersionCheck", e);
        });
    }

    private static void OnVersionCheckResult(ExecuteCloudScriptResult result) {
        // A script error returns before updateRequired and the version popup are reset, so both
        // keep their earlier state.
        if (result.Error != null) {
            AppEventsLogger.LogError("PFVersionCheck-Error:" + result.Error.Message);
            return;
        }

        // Reset before the answer is read, so an update becomes required only if this response
        // lists the running version again, and any earlier VersionPopup is removed.
        GameData.updateRequired = false;
        ClearVersionPopup();

        if (result.FunctionResult == null) {
            return;
        }

        JObject loginResult = JObject.Parse(result.FunctionResult.ToString());
        
        // Change custom ID if column reports linking
        JToken outLinkID;
        // A non-empty linked ID replaces the stored custom ID and re-authenticates with it; the
        // return skips every later key, because ExecuteCheck runs again after that login.
        if (loginResult.TryGetValue(PLAYFAB_LINKED_CUSTOM_ID, out outLinkID)) {
            var PFLinkedID = outLinkID.ToObject<string>();
            if (!string.IsNullOrEmpty(PFLinkedID)) {
                // Overwrite custom ID
                GameData.CustomID = PFLinkedID;

                PFAuthController.PlayFabAuth(true, delegate {
                    // Retry version check with the linked ID
                    ExecuteCheck();

                    // Save back to the original PF Account.
                    PFCloudSave.AttemptSaveWithoutDelay();
                });
                return;
            }
        }

        // Cloud data loading
        JToken outLoadData;
        // LoadData holds Base64 text of UTF-8 JSON for an EncryptPrefs save; a decode or parse
        // exception is only logged and leaves PFLoadSkipped untouched, while an absent key marks
        // the load as skipped.
        if (loginResult.TryGetValue(LOAD_DATA, out outLoadData)) {
            try {
                var base64GameData = outLoadData.ToObject<string>();
                var dataBytes = System.Convert.FromBase64String(base64GameData);
                var dataString = TextController.GetUTF8String(dataBytes);
                EncryptPrefs serverData = JsonConvert.DeserializeObject<EncryptPrefs>(dataString);
                if (!EncryptPrefs.checkHash(serverData)) {
                    PFCloudSave.PFLoadSkipped = true;
                } else {
                    bool isServerFurtherProgressed = PFCloudSave.IsSaveFurtherInProgression(serverData);
                    // The server save loads silently only if it is further on and records at least
                    // as many valid purchases as local data, e.g. server 2 and local 2 loads, but
                    // server 2 and local 3 asks the player instead.
                    if (isServerFurtherProgressed && serverData.validIAPsPurchased >= GameData.validIAPsPurchased) {
                        GameData.CloudLoadEncryptPrefs(serverData, false);
                    } else {
                        if (isServerFurtherProgressed) {
                            // The popup gets two callbacks: one forces a save of the current local
                            // state, the other loads serverData with the extra true flag.
                            CloudRecovPopup recoveryPopup = new CloudRecovPopup(delegate {
                                PFCloudSave.ForceSave();
                            }, delegate {
                                GameData.CloudLoadEncryptPrefs(serverData, false, true);
                            });

                            recoveryPopup.title = "Save Conflict";
                            recoveryPopup.message = "Cloud returned save\nwith further progression.\n\nWould you like to recover\nthis progress?";
                            
                            // The activity indicator stops and any general tutorial is killed
                            // while the conflict popup shows; the return skips all remaining keys,
                            // including the update prompt and daily reward.
                            InputController.StopActivityIndicator();
                            ResourceManager.PopupViewController.ShowPopup(recoveryPopup, true);
                            if (GameData.IsTutorialEnabled(Struts.TutorialType.General)) {
                                GeneralTutorial.KillTutorial();
                            }
                            return;
                        } else {
                            PFCloudSave.PFLoadSkipped = true;
                        }
                    }
                }
            } catch (Exception e) {
                AppEventsLogger.LogError("PFLoadDeseralize-" + e.Message);
            }
        } else {
            PFCloudSave.PFLoadSkipped = true;
        }

        // Disable rate request request button
        JToken outInt;
        if (loginResult.TryGetValue(RATE_DISABLING, out outInt)) {
            // This only ever sets the flag; a false or missing value never clears an earlier true.
            if (outInt.ToObject<bool>()) {
                GameData.rateDisabled = true;
            }
        }

        // Set in-game event if available
        JToken outEventString;
        if (loginResult.TryGetValue(EVENT_STRING, out outEventString)) {
            var eventListRaw = outEventString.ToObject<string>();
            // An empty event string leaves the previous event list in place.
            if (!string.IsNullOrEmpty(eventListRaw)) {
                GameData.specialEventList = eventListRaw;
                GameData.ProcessEvents();
            }
        }

        JToken owOutput;
        if (loginResult.TryGetValue(OFFERWALL_STRING, out owOutput)) {
            // Applied whenever the key is present, so the answer can switch offerwall eligibility
            // either way.
            PluginController.SetOfferwallEligibility(owOutput.ToObject<bool>());
        }

        // Update Available?
        JToken updateAvailable;
        // When an update is offered, it becomes required if the running version equals an entry in
        // force-list exactly, e.g. force-list ["1.2.0","1.2.1"] with version 1.2.1.
        if (loginResult.TryGetValue(UPDATE_AVAILABLE, out updateAvailable) && updateAvailable.ToObject<bool>()) {
            JToken forceUpdateList;
            if (loginResult.TryGetValue(FORCE_UPDATE_LIST, out forceUpdateList)) {
                var forceVersions = forceUpdateList.ToObject<string[]>();
                if (forceVersions != null) {
                    foreach (var forceVersion in forceVersions) {
                        if (Fentetix.Common.AppVersion == forceVersion) {
                            GameData.updateRequired = true;
                        }
                    }
                }
            }

            var latestVersion = (string)loginResult[UPDATE_VER];
            var updateDescription = (string)loginResult[UPDATE_TEXT];
            ShowVersionPopup(GameData.updateRequired, latestVersion, updateDescription);

            // Returning here means no daily reward and no platform cloud check while an update is
            // offered.
            return;
        }

        // Display log in reward
        JToken outUnix;
        if (loginResult.TryGetValue(UNIX_TIME, out outUnix)) {
            long unixtime = outUnix.ToObject<long>();
            if (unixtime > 0) {
                // A non-positive timestamp shows no reward.
                DailyRewardsGUI.ShowDailyReward(unixtime, false);
            }
        }

        // This must be PF instead of PF Cloud Save's login.
        if (PFCloudSave.PFLoadSkipped && GameData.totalBlocksBroken < 500) {
            // Reached only when no PlayFab save was loaded and fewer than 500 blocks have been
            // broken locally, so an established local game skips the platform cloud check.
            PlatformCloudSave.CheckPlatformCloud();
        }
    }

    public static void CheckPFUnixTime(bool retryCall = false) {
        if (!PlayFabClientAPI.IsClientLoggedIn()) {
            if (retryCall) {
                return;
            } else {
                PFAuthController.AuthRetryWithCallback(delegate {
                    CheckPFUnixTime(true);
                });

                return;
            }
        }

        var request = new ExecuteCloudScriptRequest();
        // Runs only the UnixCheck script, whose unixtime answer drives the daily reward the same
        // way as the full version check.
        request.FunctionName = "UnixCheck";

        PlayFabClientAPI.ExecuteCloudScript(request, OnCheckPFUnixTimeResult, (PlayFabError e) => {
            AppEventsLogger.LogPFError("CheckPFUnixTime", e);
        });
    }

    private static void OnCheckPFUnixTimeResult(ExecuteCloudScriptResult result) {
        if(result.Error != null) {
            AppEventsLogger.LogError("PFUnixCheck-Error:" + result.Error.Message);
            return;
        }

        if (result.FunctionResult == null) {
            return;
        }

        JObject unixTimeResults = JObject.Parse(result.FunctionResult.ToString());

        JToken unixOut;
        if(unixTimeResults.TryGetValue(UNIX_TIME, out unixOut)) {
            long unixtime = unixOut.ToObject<long>();
            if(unixtime > 0) {
                DailyRewardsGUI.ShowDailyReward(unixtime, false);
            }
        }
    }

    public static void ShowVersionPopup(bool required, string version, string description) {
        // Nothing is shown if a VersionPopup is already current, so repeated checks do not stack
        // them; otherwise the main GUI also returns to its default view.
        if(ResourceManager.PopupViewController.CurrentPopupType() != typeof(VersionPopup)) {
            ResourceManager.PopupViewController.ShowPopup(new VersionPopup(version, description, required));
            ResourceManager.mainGUI.returnToDefaultGUI();
        }
    }

    private static void ClearVersionPopup() {
        // Called for every error-free version answer, so a prompt from an earlier check disappears
        // when the server no longer offers the update.
        ResourceManager.PopupViewController.ClearPopupType(typeof(VersionPopup));
    }
}
