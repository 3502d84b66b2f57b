// Stand-in for the Supersonic (IronSource) ads SDK: a rewarded video is always available and plays at once; the offerwall opens and credits nothing unless a test credits it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Supersonic
{
	public static class Agent
	{
		internal static bool offerwallReady;

		public static void start() { Debug.Log("[Supersonic] start"); }
		/// <summary>
		/// Pause and resume do nothing here, whereas the Supersonic SDK passes them on to its
		/// native agent.
		/// </summary>
		public static void onPause() { }
		public static void onResume() { }
		public static void validateIntegration() { Debug.Log("[Supersonic] integration: stand-in SDK, rewarded video and offerwall available"); }

		public static void initRewardedVideo(string appKey, string userId)
		{
			// appKey and userId are never checked, so init always succeeds, followed by an
			// availability change to true.
			StandInQueue.Post(() =>
			{
				SupersonicEvents.Raise(SupersonicEvents.onRewardedVideoInitSuccessEvent);
				SupersonicEvents.onVideoAvailabilityChangedEvent?.Invoke(true);
			});
		}

		public static bool isRewardedVideoAvailable() { return true; }

		/// <summary>The video "plays" at once: opened, started, ended, rewarded and closed on the following frames.</summary>
		public static void showRewardedVideo()
		{
			Debug.Log("[Supersonic] rewarded video shown");
			var placement = new SupersonicPlacement("DefaultRewardedVideo", "Virtual Item", 1);
			StandInQueue.Post(() => SupersonicEvents.Raise(SupersonicEvents.onRewardedVideoAdOpenedEvent), 1);
			StandInQueue.Post(() => SupersonicEvents.Raise(SupersonicEvents.onVideoStartEvent), 2);
			StandInQueue.Post(() => SupersonicEvents.Raise(SupersonicEvents.onVideoEndEvent), 3);
			StandInQueue.Post(() => SupersonicEvents.onRewardedVideoAdRewardedEvent?.Invoke(placement), 4);
			StandInQueue.Post(() => SupersonicEvents.Raise(SupersonicEvents.onRewardedVideoAdClosedEvent), 5);
		}

		public static void initOfferwall(string appKey, string userId)
		{
			StandInQueue.Post(() => { offerwallReady = true; SupersonicEvents.Raise(SupersonicEvents.onOfferwallInitSuccessEvent); });
		}

		/// <summary>The offerwall opens and the player closes it; credits arrive only through SupersonicStandIn.CreditOfferwall.</summary>
		public static void showOfferwall()
		{
			if (!offerwallReady)
			{
				StandInQueue.Post(() => SupersonicEvents.onOfferwallShowFailEvent?.Invoke(new SupersonicError(509, "Offerwall is not initialized")));
				return;
			}
			Debug.Log("[Supersonic] offerwall shown");
			StandInQueue.Post(() => SupersonicEvents.Raise(SupersonicEvents.onOfferwallOpenedEvent), 1);
			StandInQueue.Post(() => SupersonicEvents.Raise(SupersonicEvents.onOfferwallClosedEvent), 2);
		}

		public static void getOfferwallCredits() { StandInQueue.Post(SupersonicStandIn.Deliver); }
	}
}

public static class SupersonicStandIn
{
	static int pending, total;

	/// <summary>Test hook: the player earned this many credits on the offerwall; they are reported on a later frame.</summary>
	public static void CreditOfferwall(int credits)
	{
		pending += credits;
		total += credits;
		StandInQueue.Post(Deliver);
	}

	internal static void Deliver()
	{
		if (pending <= 0 || SupersonicEvents.onOfferwallAdCreditedEvent == null) return;
		var credit = new Dictionary<string, object> { { "credits", pending.ToString() }, { "totalCredits", total.ToString() }, { "totalCreditsFlag", "false" } };
		pending = 0;
		SupersonicEvents.onOfferwallAdCreditedEvent?.Invoke(credit);
	}
}

public static class SupersonicEvents
{
	public static Action onRewardedVideoInitSuccessEvent;
	public static Action<SupersonicError> onRewardedVideoInitFailEvent;
	public static Action onRewardedVideoAdOpenedEvent;
	public static Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
	public static Action onRewardedVideoAdClosedEvent;
	public static Action<bool> onVideoAvailabilityChangedEvent;
	public static Action onVideoStartEvent;
	public static Action onVideoEndEvent;
	public static Action onOfferwallInitSuccessEvent;
	public static Action<SupersonicError> onOfferwallInitFailEvent;
	public static Action onOfferwallOpenedEvent;
	public static Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
	public static Action onOfferwallClosedEvent;
	public static Action<SupersonicError> onOfferwallShowFailEvent;
	public static Action<SupersonicError> onGetOfferwallCreditsFailEvent;

	internal static void Raise(Action a) { if (a != null) a(); }
}

public class SupersonicConfig
{
	public static SupersonicConfig Instance { get; } = new SupersonicConfig();
	public bool ClientSideCallbacks { get; private set; }
	/// <summary>
	/// The flag is only stored; nothing here reads it, so credits arrive the same way whichever
	/// value is set.
	/// </summary>
	public void setClientSideCallbacks(bool status) { ClientSideCallbacks = status; }
}

public class SupersonicError
{
	readonly int code;
	readonly string description;
	public SupersonicError(int errCode, string errDescription) { code = errCode; description = errDescription; }
	public int getErrorCode() { return code; }
	public string getDescription() { return description; }
	public override string ToString() { return code + " : " + description; }
}

public class SupersonicPlacement
{
	readonly string name, rewardName;
	readonly int rewardAmount;
	public SupersonicPlacement(string placementName, string rewardName, int rewardAmount) { name = placementName; this.rewardName = rewardName; this.rewardAmount = rewardAmount; }
	public string getPlacementName() { return name; }
	public string getRewardName() { return rewardName; }
	public int getRewardAmount() { return rewardAmount; }
	public override string ToString() { return name + " : " + rewardName + " : " + rewardAmount; }
}
