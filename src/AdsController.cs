using Supersonic;
using Fentetix;
using UnityEngine;

using System;

// Controls Ads by communicating with Ads Plugin
public static class AdsController {
	/// <summary>
	/// Ad reward rules: an ad is shown only on Android or iPhone when the SDK reports a rewarded
	/// video ready.
	/// </summary>
	public static event Action AdShowEvent;

	// Show the popup if an ad is not ready
	public static void ShowAdClicked() {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (Agent.isRewardedVideoAvailable()) {
				Agent.showRewardedVideo();
				AppEventsLogger.LogAdInitiated();
			}
			else {
				// check internet connection, Agents.isRewardedVideoAvailable doesn't return true yet on reconnection
				if (Application.internetReachability == NetworkReachability.NotReachable) {
					ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Error", "No Network Detected"), true);
        }
				else {
					ResourceManager.PopupViewController.ShowPopup(new AdShowPopup());
				}
			}
		}
		else {
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Ad Error", "Ads are not available\non this platform!"));
		}
	}

	// Show the add (call from popup confirm button)
	public static void ShowAdReady() {
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (Agent.isRewardedVideoAvailable()) {
				Agent.showRewardedVideo();
				AppEventsLogger.LogAdInitiated();
			}
		}
		else {
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Ad Error", "Ads are not available\non this platform!"));
		}
	}

	// Called when the player successfully completes an ad
	public static void AdCompleteSuccess(string adTag) {
		// Calculate manipulator reward
		double reward = Math.Ceiling(GameData.currentSMChestCost * UnityEngine.Random.Range(.1f, .15f));

		// Give player Basic blocks worth cos .1 - .15 times the cost of the current small chest, minimum variable for 
		// when player doesn't have enough miles for a chest					  
		reward = Math.Max(reward, UnityEngine.Random.Range(1400, 2400));

		//daily reward
		bool daily = false;
		// Only the day of the year is compared, so an ad on the same calendar day one year later
		// gets no daily bonus.
		if (UnbiasedTime.Instance.UtcNow().DayOfYear != GameData.lastAdDayOfTheYear) {

			GameData.lastAdDayOfTheYear = UnbiasedTime.Instance.UtcNow().DayOfYear;
			ChestStoreView.dailyRewardAvailable = false;
			daily = true;
		}

		// Show summary popup
		ResourceManager.PopupViewController.ShowPopup(new AdRewardPopup(daily, reward));

		ChestStoreView.adButtonEnabled = true;
		GameData.totalAdViews++;

		// Log ad completion
		AppEventsLogger.LogAdComplete(adTag, daily, (float)reward);
	}
}
