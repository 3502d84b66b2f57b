/*
 * Keeps the player's progress backed up in PlayFab. AttemptSave limits uploads to one per
 * MAX_SAVE_INTERVAL_SEC window and defers early calls through a single delayed coroutine.
 * SaveToPlayFab sends the prepared save to the CheckAndSave cloud script, and its resultMessage
 * decides the next step: record success, re-authenticate under another custom ID, warn about a
 * newer client, or settle a conflict with the cloud's copy. ForceSave and ForceLoad skip the cloud
 * script and write or read the base64 JSON user-data key directly. Each entry point that needs a
 * session tries one re-authentication before giving up, and every save path pushes the shared
 * saveThreshold forward.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using Newtonsoft.Json;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class PFCloudSave
{
    const double MAX_SAVE_INTERVAL_SEC = 180.0;
    const string SAVEKEY = "saveData";

    public static bool PFLoadSkipped = false;
    /// <summary>
    /// True while a deferred AttemptSave coroutine is pending, so repeated calls inside one window
    /// queue at most one coroutine.
    /// </summary>
    static bool scheduledSave = false;

    /// <summary>
    /// Earliest moment AttemptSave may upload. It is set at class initialization, so a save
    /// requested within the first 180 seconds after that is deferred, not sent.
    /// </summary>
    static DateTime saveThreshold = DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);
    /// <summary>
    /// Set only when a save is confirmed, either through the cloud-script path or through
    /// ForceSave.
    /// </summary>
    static DateTime lastSaved = new DateTime();

    /// <summary>
    /// Static for the process lifetime, so the outdated-save popup appears at most once per session
    /// however many saves are rejected.
    /// </summary>
    public static bool shownDeviceSyncConflict = false;

    /// <summary>
    /// Uploads at once if the window has elapsed and starts the next window; otherwise it schedules
    /// one later attempt. isClosing is passed on only in the immediate path, so a deferred attempt
    /// always runs as a normal save.
    /// </summary>
    public static void AttemptSave(bool isClosing = false)
    {
        if (DateTime.UtcNow > saveThreshold)
        {
            saveThreshold = DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);
            SaveToPlayFab(false, isClosing);
        } else
        {
            if (scheduledSave == false)
            {
                scheduledSave = true;

                // The delay is the time left in the window, capped at 180. For a threshold 100.4
                // seconds away the cast gives 100 and the coroutine fires after 102 seconds, when
                // the threshold has passed, so the inner AttemptSave uploads.
                int secondDelay = Math.Min(180, (int)Math.Abs((saveThreshold - DateTime.UtcNow).TotalSeconds));
                // The flag is cleared only after the inner AttemptSave returns. If the window was
                // pushed forward in the meantime, the inner call sees the flag still set and
                // queues nothing, and the next outside call schedules instead.
                ResourceManager.gameLogic.StartCoroutineWithDelay(()=> { AttemptSave(); scheduledSave = false; }, secondDelay + 2);
            }
            
        }
    }

    /// <summary>
    /// Uploads now regardless of the window, then restarts the window so a following AttemptSave
    /// waits the full interval.
    /// </summary>
    public static void AttemptSaveWithoutDelay()
    {
        saveThreshold = DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);
        SaveToPlayFab();
    }

    /// <summary>
    /// retryCall marks the single attempt allowed after re-authentication. onClose suppresses that
    /// retry and also the conflict handling below.
    /// </summary>
    static void SaveToPlayFab(bool retryCall = false, bool onClose = false) {
        if (!PlayFabClientAPI.IsClientLoggedIn()) {
            if (retryCall || onClose) { return; }
            PFAuthController.AuthRetryWithCallback(() => {
                SaveToPlayFab(true);
            });
            return;
        }

        // Nothing is sent when the prepared save string is null or empty.
        string saveData = EncryptPrefs.PrepareSaveDataForPF();
        if (string.IsNullOrEmpty(saveData))
        {
            return;
        }

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "CheckAndSave",
            FunctionParameter = new { saveDataString = saveData }
        };

        PlayFabClientAPI.ExecuteCloudScript(request, (ExecuteCloudScriptResult eCloudScriptResult) => {
            PFErrorHandler.LogCloudScriptResult(eCloudScriptResult);

            JsonObject jsonResult = (JsonObject)eCloudScriptResult.FunctionResult;
            object resultString;

            // A result without resultMessage skips the switch but still reaches the custom_id
            // check below.
            if (jsonResult.TryGetValue("resultMessage", out resultString))
            {
                switch (resultString.ToString())
                {
                    case "need_customID_reauth":
                        object customIDReauth;
                        // Re-authentication happens only when the server supplies a non-empty ID.
                        // Otherwise this result has no further effect here.
                        if (jsonResult.TryGetValue("linked_customID_reauth", out customIDReauth) && !string.IsNullOrEmpty(customIDReauth.ToString()))
                        {
                            GameData.CustomID = customIDReauth.ToString();
                            PFAuthController.PlayFabAuth(true, () => {
                                SaveToPlayFab();
                            });
                        }
                        break;
                    case "saved":
                        lastSaved = DateTime.UtcNow;
                        break;
                    case "outdated_save":
                        if (shownDeviceSyncConflict == false)
                        {
                            shownDeviceSyncConflict = true;
                            ResourceManager.PopupViewController.ShowPopup(new SimplePopup(
                                "Device Sync Conflict", "Cannot save to cloud.\nSave data found in the cloud is\nfrom a newer PickCrafter client.\n\nPlease update PickCrafter.", isNonCancellable: true
                                ), true);
                        }
                        break;
                    case "not_saved":
                        // This return leaves the whole callback, so on close the custom_id check
                        // below is skipped too.
                        if (onClose) { return; }

                        object rejectedSave;
                        if (jsonResult.TryGetValue("conflictSave", out rejectedSave))
                        {
                            string rejectedSaveString = rejectedSave.ToString();

                            if (!string.IsNullOrEmpty(rejectedSaveString))
                            {
                                InputController.StartActivityIndicatorWithTimeout(10);

                                EncryptPrefs deserializedSave = EncryptPrefs.CreateFromJson(rejectedSaveString);
                                if (deserializedSave != null)
                                {
                                    bool saveFurther = IsSaveFurtherInProgression(deserializedSave);

                                    // The cloud save is loaded without asking only when it is
                                    // further along and has at least as many validated purchases.
                                    // Cloud 3 against device 3 loads silently. Cloud 2 against
                                    // device 3 opens the recovery popup, whose two actions either
                                    // force-save the local state over the cloud or load the cloud
                                    // copy. A cloud save that is not further along is left alone.
                                    if (saveFurther && deserializedSave.validIAPsPurchased >= GameData.validIAPsPurchased)
                                    {
                                        GameData.CloudLoadEncryptPrefs(deserializedSave, false, false);
                                    }
                                    else if (saveFurther)
                                    {

                                        CloudRecovPopup recovPopup = new CloudRecovPopup(() => { ForceSave(); }, () => { 
                                            GameData.CloudLoadEncryptPrefs(deserializedSave, false, true);
                                        });

                                        recovPopup.title = "Save Conflict";
                                        recovPopup.message = "Cloud returned save\nwith further progression.\n\nWould you like to recover\nthis progress?";

                                        InputController.StopActivityIndicator();
                                        ResourceManager.PopupViewController.ShowPopup(recovPopup, true);
                                    }
                                }

                                InputController.StopActivityIndicator();

                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            object resultCustomID;
            // Runs for every result except not_saved on close. A server ID that differs from the
            // local one is adopted, and the session re-authenticates before saving again. A
            // missing key makes DeviceSync create and link a new custom ID.
            if (jsonResult.TryGetValue("custom_id", out resultCustomID))
            {
                string customIDString = resultCustomID.ToString();

                if (!string.IsNullOrEmpty(customIDString) && customIDString != GameData.CustomID)
                {
                    GameData.CustomID = customIDString;
                    PFAuthController.PlayFabAuth(true, () => {
                        SaveToPlayFab();
                    }); //Reauth with Previous CustomID
                }
            }
            else
            {
                DeviceSync.CreateAndLinkCustomID();
            }

        }, (pError) =>
        {
            AppEventsLogger.LogPFError("PF-CheckSave:", pError);
        });
        
    }

    /// <summary>
    /// Ranks the saves by picksPS, then by the CountArray count of pickaxeLevels, then
    /// chestsOpened, then totalBlocks, and moves to the next field only on a tie. Say picksPS and
    /// counts are equal and both have 10 chests: cloud totalBlocks 500 against 400 returns true,
    /// while fully equal saves return false.
    /// </summary>
    public static bool IsSaveFurtherInProgression(EncryptPrefs encPrefs)
    {
        //Higher level, results are correct
        if (encPrefs.picksPS > GameData.picksPS) { return true; }

        if (encPrefs.picksPS == GameData.picksPS)
        {
            int cloudPickLevels = Fentetix.Common.CountArray(encPrefs.pickaxeLevels);
            int phonePickLevels = Fentetix.Common.CountArray(GameData.pickaxeLevels);
            if (cloudPickLevels > phonePickLevels) { return true; }

            if (cloudPickLevels == phonePickLevels)
            {
                if (encPrefs.chestsOpened > GameData.chestsOpened) { return true; }

                //Equal unlocks, use higher block collection
                if (encPrefs.chestsOpened == GameData.chestsOpened && encPrefs.totalBlocks > GameData.totalBlocks) { return true; }
            }
        }

        return false;

    }

    /// <summary>
    /// Writes the current state straight into user data and skips CheckAndSave and its conflict
    /// checks, so whatever the cloud holds is overwritten. It also restarts the AttemptSave window.
    /// </summary>
    public static void ForceSave(bool retryCall = false)
    {
        saveThreshold = DateTime.UtcNow.AddSeconds(MAX_SAVE_INTERVAL_SEC);

        if (!PlayFabClientAPI.IsClientLoggedIn()) {
            if (retryCall) { return; }
            PFAuthController.AuthRetryWithCallback(()=> {
                ForceSave(true);
            });
            return;
        }

        // Stored as base64 of the UTF-8 JSON. ForceLoad reverses exactly these steps, so the two
        // must change together.
        EncryptPrefs encPrefs = new EncryptPrefs(true);
        string jSonString = JsonConvert.SerializeObject(encPrefs);

        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(jSonString);
        string jSonStringBase64 = System.Convert.ToBase64String(byteArray);

        var data = new Dictionary<string, string>()
                {
                    {
                        SAVEKEY, jSonStringBase64
                    }
                };

        var request = new UpdateUserDataRequest { Data = data, Permission = UserDataPermission.Private };

        PlayFabClientAPI.UpdateUserData(request, (UpdateUserDataResult result) => {
            lastSaved = DateTime.UtcNow;
        }, (PlayFabError err) => {
            AppEventsLogger.LogPFError("ForceSave", err);
        });
    }

    /// <summary>
    /// Reads the key ForceSave writes and applies it through CloudLoadEncryptPrefs. If the key is
    /// missing, nothing happens.
    /// </summary>
    public static void ForceLoad(bool retryCall = false)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn()) {
            if (retryCall) { return; }
            PFAuthController.AuthRetryWithCallback(() => {
                ForceLoad(true);
            });
            return;
        }

        var getRequest = new GetUserDataRequest { Keys = new List<string> { SAVEKEY } };
        PlayFabClientAPI.GetUserData(getRequest, (GetUserDataResult loadResult) => {
            if (loadResult.Data.ContainsKey(SAVEKEY))
            {
                // Any failure in base64 decoding, UTF-8 conversion, deserialization or applying
                // the save is caught, logged and skipped.
                try
                {
                    byte[] dataAsBytes = System.Convert.FromBase64String(loadResult.Data[SAVEKEY].Value);
                    string dataAsUTF8 = TextController.GetUTF8String(dataAsBytes);
                    EncryptPrefs encPrefs = JsonConvert.DeserializeObject<EncryptPrefs>(dataAsUTF8);
                    GameData.CloudLoadEncryptPrefs(encPrefs, false, true);

                }
                catch (Exception ex)
                {
                    AppEventsLogger.LogError("PFForceLoadDeseralize-" + ex.Message);
                }
            }

        }, (PlayFabError err) => {
            AppEventsLogger.LogPFError("PFForceLoad", err);
            
        });
    }
}
