/*
 * Redeems player-entered codes against a remote codes service and grants the matching in-game
 * reward. RedeemCode signs the request URL with a timestamp hash and starts the WaitForRequest
 * coroutine, which passes a successful reply to HandleAmpResponse or shows an error popup.
 * HandleAmpResponse checks the reply's hash, splits the item string with ProcessItemProperties and
 * runs one reward handler. The static activeCallback is shared: a second redemption started before
 * the first reply arrives replaces the earlier callback.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using MiniJSON;
using UnityEngine;
using Fentetix;

public static class AMPCodes {

	private static System.Action<bool> activeCallback = null;

	private const string OPEN_GOOGLE_PLAY_CLOUDSAVE = "gpguishow";
	private const string DEVICE_SYNC_DELINK = "syncdelink";

	private static readonly string ERROR_TITLE = "Code Redemption Failed";
	private static readonly string UNKNOWN_ERROR = "Unknown Error";

	/// <summary>
	/// Maps codes from the error header to popup text, with double line breaks for layout;
	/// ErrorMessage falls back to UNKNOWN_ERROR for anything else.
	/// </summary>
	static Dictionary<string, string> ErrorCodes = new Dictionary<string, string> {
			{ "CODE_REDEEMED", "Code has\n\nalready been used" },
			{ "CODE_QUANTITY_NONE", "Code has\n\nno remaining redemptions" },
			{ "CODE_NOT_ACTIVE", "Code is no longer active" },
			{ "CODE_EXPIRED", "Code has expired" },
			{ "CODE_NOT_FOUND", "Code could not be found" },
			{ "CODE_INVALID", "Code is invalid" }
		};

	/// <summary>
	/// Runs the local action and returns true only when the input exactly equals one of the two
	/// command strings; other input, including different casing, returns false and triggers
	/// nothing.
	/// </summary>
	public static bool SpecialCodeCheck(string userInputCode) {
		//Code will not be run if the codes match the following terms
		switch (userInputCode) {
			case OPEN_GOOGLE_PLAY_CLOUDSAVE:
				PlatformCloudSave.DownloadPopup();
				return true;

			case DEVICE_SYNC_DELINK:
				DeviceSync.DeLinkToNewCustomID(false);
				return true;

		}

		return false;
	}

	// Hash the request, submit it, then process the response
	public static void RedeemCode(string userInputCode, System.Action<bool> callback = null) {
		// user has successfully submitted the code
		activeCallback = callback;

		// The same timestamp goes into the time header, the request hash and later the response
		// hash check, so it is taken once and passed along.
		string timeStamp = AmpApi.GetTimestamp();

		// Fills the template in the order project, user ID, code, with the code inserted as typed.
		string url = string.Format(AmpApi.AmpCodePath, AmpApi.PROJECT_NAME, GameData.userID, userInputCode);
		string hash = Encryption.GenHashForAMPRequest(url, timeStamp);

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers[AmpApi.HEADER_TIME] = timeStamp;
		headers[AmpApi.HEADER_AUTH] = hash;

		var form = new WWWForm();
		form.AddField("name", "value"); //workaround needed to force a POST request instead of GET.

		// Supplying post data makes WWW send a POST; the coroutine runs on the game logic object.
		WWW webRequest = new WWW(url, form.data, headers);
		ResourceManager.gameLogic.StartCoroutine(WaitForRequest(webRequest, timeStamp, userInputCode));
	}

	private static IEnumerator WaitForRequest(WWW webRequest, string timeStamp, string inputCode) {
		yield return webRequest;
		if (String.IsNullOrEmpty(webRequest.error)) {
			string responseHash;
			// A missing auth header leaves responseHash null, so it cannot equal a non-null
			// computed hash.
			webRequest.responseHeaders.TryGetValue(AmpApi.HEADER_AUTH, out responseHash);

			HandleAmpResponse(webRequest.text, responseHash, inputCode, timeStamp, AmpApi.PROJECT_NAME);
		}
		else {
			// request failed e.g. time-out
			string errorMessage = (webRequest.responseHeaders.ContainsKey(AmpApi.HEADER_ERROR)) ? ErrorMessage(webRequest.responseHeaders[AmpApi.HEADER_ERROR]) : UNKNOWN_ERROR;

			// The caller hears of the failure first; the popup follows a tenth of a second later.
			if (activeCallback != null)	{
				activeCallback(false);
			}

			yield return new WaitForSeconds(.1f);

			// With no reachability the network message replaces any server error text.
			if (Application.internetReachability == NetworkReachability.NotReachable)	{
				ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Network Error", "No Network Detected"));
			}
			else	{
				ResourceManager.PopupViewController.ShowPopup(new SimplePopup(ERROR_TITLE, errorMessage));
			}
		}
	}

	/// <summary>
	/// The callback gets the hash result before any reward runs, so it receives true even when the
	/// item name matches no handler; then nothing is awarded and no sound plays.
	/// </summary>
	public static void HandleAmpResponse(string webRequest, string responseHash, string inputCode, string timeStamp, string project) {
		// response was successful. handling amp timeout or no connection is different elsewhere, this is about valid responses.
		// example --> "{\"item\":\"kit-jumphop\"}"
		// example --> "{\"item\":\"blocks-Basic-1000\"}" or "{\"item\":\"kit-crashout\"}"

		string qualifier = null;
		// The lambdas below capture qualifier and quantifier as variables, so they see the values
		// ProcessItemProperties writes later, not these defaults.
		int quantifier = 1;

		//Create the enum association to everything we handle
		Dictionary<string, Action> RewardHandler = new Dictionary<string, Action> {
			{ "largechest", ()=> LargeChestHandler(quantifier, inputCode) },
			{ "smallchest", ()=> SmallChestHandler(quantifier, inputCode) },
			{ "blockdoubler", ()=> BlockDoublerHandler(inputCode) },
			{ "instantfire", ()=> StorePowerupHandler(Struts.StorePowerups.CooldownRefresh, inputCode) },
			{ "fuel", ()=> SpecialItemHandler(Struts.SpecialItem.Fuel, inputCode) },
			{ "lighter", ()=> SpecialItemHandler(Struts.SpecialItem.Lighter, inputCode) },
			{ "pickaxe", ()=> PickaxeHandler(qualifier, inputCode) },
			{ "blocks", ()=> BlockHandler(qualifier, quantifier, inputCode) },
			{ "reset_google_play_achievements", ()=> ResetGachieve(inputCode) },
			{ "force_cloud_load", ()=> PFCloudSave.ForceLoad(false) }
		};

		// validate the response
		var dictionary = Json.Deserialize(webRequest) as Dictionary<string, object>;
		object item;
		dictionary.TryGetValue(AmpApi.AMP_ITEM, out item);
		var itemName = item as string;

		// The hash covers the parsed reply, timestamp, user ID and project and is compared with
		// the response header's value.
		var responseValidationHash = Fentetix.Encryption.GenHashForAMPResponse(dictionary, timeStamp, GameData.userID, project);
		var hashMatches = responseValidationHash == responseHash;

        if (activeCallback != null) {
            activeCallback(hashMatches);
        }

        if (!hashMatches) {
            AppEventsLogger.LogHashFailure("AmpResponse-codes");
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup(ERROR_TITLE, ErrorMessage("CODE_INVALID")));
        } else {
            //process the item metadata
            ProcessItemProperties(ref itemName, ref qualifier, ref quantifier);

            //now we can match the item to the function specified
            if (RewardHandler.ContainsKey(itemName)) {
                RewardHandler[itemName]();
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.IAPBuy, 0);
            }
        }
	}

	/// <summary>
	/// For blocks-Basic-1000: componentCount 2, qualifier Basic, quantifier 1000, itemName blocks.
	/// For kit-jumphop: qualifier jumphop, itemName kit. With no dash nothing changes; with three
	/// or more dashes the default case returns and the full string stays the lookup key.
	/// </summary>
	private static void ProcessItemProperties(ref string itemName, ref string qualifier, ref int quantifier) {
		string[] components = itemName.Split('-');
		int componentCount = components.Length - 1;
		if (componentCount > 0) {
			switch (componentCount) {
				case 2:
					qualifier = components[1];
					// A count of 1 or less keeps the default of 1; a non-numeric third part makes
					// int.Parse throw.
					if (int.Parse(components[2]) > 1) {
						quantifier = int.Parse(components[2]);
					}
					break;

				case 1:
					qualifier = components[1];
					break;

				default:
					return;
			}

			itemName = components[0];
		}
	}

	private static void LargeChestHandler(int quantity, string inputCode) {
		// The capped quantity only reaches the log; one chest is awarded per call.
		quantity = Mathf.Min(quantity, 5);
		GameData.AwardLargeChest();
		AppEventsLogger.LogAmpCodeRedemption("LargeChest", inputCode, quantity);
	}

	private static void SmallChestHandler(int quantity, string inputCode) {
		quantity = Mathf.Min(quantity, 5);
		GameData.Chest_stateMachine(Struts.Chest_state.smallChestGifted);
		AppEventsLogger.LogAmpCodeRedemption("SmallChest", inputCode, quantity);
	}

	private static void BlockDoublerHandler(string inputCode) {
		SpecialItems.AwardItem(Struts.SpecialItem.BlockDoubler);
		AppEventsLogger.LogAmpCodeRedemption("BlockDoubler", inputCode, 1);
	}

	private static void StorePowerupHandler(Struts.StorePowerups item, string inputCode) {
		GameData.StorePowerup_Purchase(item);
		AppEventsLogger.LogAmpCodeRedemption(item.ToString(), inputCode, 1);
	}

	private static void SpecialItemHandler(Struts.SpecialItem item, string inputCode) {
		SpecialItems.AwardItem(item);
		AppEventsLogger.LogAmpCodeRedemption(item.ToString(), inputCode, 1);
	}

	private static void PickaxeHandler(string pickaxeString, string inputCode) {
		// Enum.Parse ignores case and throws for an unknown name; a numeric string can parse to an
		// undefined value, which IsDefined filters out.
		Pickaxe pick = (Pickaxe)Enum.Parse(typeof(Pickaxe), pickaxeString, true);
		if (Enum.IsDefined(typeof(Pickaxe), pick)) {

			PickaxeController.UnlockPickaxe(pick, false);
			GameData.PickaxeSpinInAnimation(pick);

			AppEventsLogger.LogPickaxeUnlock(pick, "restore");
			AppEventsLogger.LogAmpCodeRedemption(pickaxeString, inputCode, 1);
		}
	}

	private static void BlockHandler(string blockString, int quantity, string inputCode) {
		// Caps one redemption at 1000, so blocks-Basic-5000 grants 1000.
		quantity = Mathf.Min(quantity, 1000);
		BlockIndex blockIndex = (BlockIndex)Enum.Parse(typeof(BlockIndex), blockString, true);
		if (Enum.IsDefined(typeof(BlockIndex), blockIndex)) {
			if (blockIndex == BlockIndex.Runic) {
				RunicDust.AwardRunic(quantity, false);
			}
			else {
				// Active and total inventory for the type and the overall total rise by the same
				// amount.
				GameData.activeBlockInventory[(int)blockIndex] += quantity;
				GameData.totalBlockInventory[(int)blockIndex] += quantity;
				GameData.totalBlocks += quantity;
			}

			ResourceManager.imagePulse.showIndicator(ResourceManager.GetBlockInventoryTexture(blockIndex));
			AppEventsLogger.LogAmpCodeRedemption(blockString, inputCode, quantity);
		}
	}
	
	private static void ResetGachieve(string inputCode) {
		// Replaces the flags with a fresh all-false array sized to the number of achievement IDs.
		GameData.GachievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
		AppEventsLogger.LogAmpCodeRedemption("reset_google_play_achievements", inputCode, 1);
	}

	private static string ErrorMessage(string errorCode) {
		if (ErrorCodes.ContainsKey(errorCode))
			return ErrorCodes[errorCode];

		return UNKNOWN_ERROR;
	}
}
