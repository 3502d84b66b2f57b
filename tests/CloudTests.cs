/*
 * End-to-end tests that drive the whole game through the simulated engine. Game.Start() begins a
 * new game, as on another device, and Game.Start(Game.DataDir) reloads the save left in that
 * directory. Game.Tap and Game.TapAt press labels and points, while Game.Run, Game.Away and
 * Game.Until advance game time. PlayFabStandIn serves the backend: tests call Reset before
 * starting, and its GameBalance and VersionCheckReply fields set what the game receives at its
 * next start or check. Assertions read static game state (GameData, GameBalance.gameBalance,
 * RunicDust) that outlives a test. That is why tests that change the balance or the season list
 * restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

/// <summary>Rewarded ads and offerwall, cloud save and device sync, server checks after login, seasonal events, web portal build (JOBS.md 23-26, 31).</summary>
public class CloudTests
{
	/// <summary>
	/// Converts now plus the given days (negative for the past) with Fentetix.Common.ToUnixTime.
	/// The tests append the result to an event name, as in "winter:" + InDays(2), to give that
	/// event its end time.
	/// </summary>
	static long InDays(double days) { return Fentetix.Common.ToUnixTime(DateTime.UtcNow.AddDays(days)); }

	/// <summary>Quick taps on the block until some blocks are broken (within 30 s, before a mob may come).</summary>
	static void MineBlocks(int blocks)
	{
		// Taps the centre of the block's touch area until GameData.totalBlocks reaches the count.
		// It stops after 100 taps whether or not the count is reached. Each tap waits 60 ms of
		// real time, more than the 50 ms limit on block taps noted at MenuTests.Click, then runs
		// 0.2 s of game time. So at most 100 × 0.2 = 20 s of game time pass.
		Rect block = mainGUI.TouchClickLocation;
		for (int i = 0; i < 100 && GameData.totalBlocks < blocks; i++)
		{
			System.Threading.Thread.Sleep(60);
			EngineHost.Tap(block.center.x, block.center.y, 1);
			Game.Run(0.2f);
		}
	}

	[Fact]
	public void FreePicksAdPaysOnceAndOfferwallCreditsRunic()
	{
		PlayFabStandIn.Reset();
		Game.Start();
		Game.Tap("Hide Test");
		Game.Run(3); // the offerwall starts 5 s after the ad SDK
		// Picks before the ad, so the payout can be measured as a difference afterwards.
		double picks = GameData.currentPicks;
		Game.Tap("Chests");
		Assert.True(ChestStoreView.dailyRewardAvailable); // the day's first ad
		// The info button opens a popup over the chest screen. The tap at the ad's label that
		// follows must reach the popup, not the ad beneath it.
		var info = ScreenRecord.Entries.First(e => e.Texture == "Textures/GUI/info").Rect;
		Game.TapAt(info.center.x, info.center.y);
		var ad = Game.Find("FREE PICKS", "Label").Rect;
		Game.TapAt(ad.center.x, ad.center.y); // under the open popup: no ad
		Assert.Equal(0, GameData.totalAdViews);
		Game.Tap("Okay");
		Game.Tap("FREE PICKS");
		double paid = GameData.currentPicks - picks;
		Assert.InRange(paid, 1400, 2400); // a new player's minimum, not doubled for the day's first ad
		Assert.Contains(GUIUtil.SuffixifyDouble(paid) + " picks", Game.Find("You earned", "Label").Text);
		Assert.Equal(1, GameData.totalAdViews);
		Assert.Equal(UnbiasedTime.Instance.UtcNow().DayOfYear, GameData.lastAdDayOfTheYear);
		Game.Tap("Okay");
		// The scene's ad object is made anew (as a reload does): an ad still pays once.
		UnityEngine.Object.Destroy(GameObject.Find("IronSourceObjectScript"));
		new GameObject("IronSourceObjectScript").AddComponent<IronSourceObjectScript>();
		Game.Run(1);
		Game.Tap("FREE PICKS");
		// Two views in all: the second ad counts exactly once after the ad object was replaced.
		Assert.Equal(2, GameData.totalAdViews);
		Game.Tap("Okay");

		Game.Tap("Menu");
		Game.Tap("Runic Store");
		Game.Tap("Free Runic");
		Game.Run(2);
		Assert.NotNull(Game.Find("Runic from completed offers", "Label"));
		Game.Tap("Okay");
		Assert.False(GameData.IsTutorialEnabled(Struts.TutorialType.Offerwall));
		int runic = RunicDust.GetRunic();
		// Two credits of 25 and 10 must add up: runic + 25, then runic + 35.
		SupersonicStandIn.CreditOfferwall(25);
		Game.Run(1);
		Assert.Equal(runic + 25, RunicDust.GetRunic());
		SupersonicStandIn.CreditOfferwall(10);
		Game.Run(1);
		Assert.Equal(runic + 35, RunicDust.GetRunic());
		// the SDK sends that credit again
		SupersonicEvents.onOfferwallAdCreditedEvent(new Dictionary<string, object> { { "credits", "10" }, { "totalCredits", GameData.totalRunicEarnedFromOfferwall.ToString() } });
		Assert.Equal(runic + 35, RunicDust.GetRunic());
	}

	[Fact]
	public void DeviceSyncLinksFacebookAndRestoresProgressOnAnotherDevice()
	{
		PlayFabStandIn.Reset();
		Game.Start();
		Game.Tap("Hide Test");
		// Three blocks give the first device progress that the second device can restore and
		// compare against.
		MineBlocks(3);
		double blocks = GameData.totalBlocks;
		string player = GameData.playfabID;
		Assert.True(blocks > 0);
		Game.Tap("Menu");
		Game.Tap("Device Sync");
		Game.Tap("Continue with Facebook");
		Game.Run(2);
		Assert.NotNull(Game.Find("successfully enabled", "Label"));
		Assert.True(GameData.accountSyncedFB);
		// Linking leaves a CustomID on the account, which the second device's login then finds.
		Assert.False(string.IsNullOrEmpty(GameData.CustomID));

		Game.Start(); // a second device: a new game
		Game.Tap("Hide Test");
		Assert.Equal(0, GameData.totalBlocks);
		Assert.NotEqual(player, GameData.playfabID);
		Game.Tap("Menu");
		Game.Tap("Device Sync");
		Game.Tap("Continue with Facebook");
		Game.Run(2);
		Assert.NotNull(Game.Find("Save Conflict", "Label"));
		Game.Tap("Yes");
		Game.Run(3);
		Assert.Equal(blocks, GameData.totalBlocks);
		Assert.Equal(player, GameData.playfabID);
		Assert.True(GameData.accountSyncedFB);
	}

	[Fact]
	public void ServerGrantsRunicPushesStatsAndSendsTheBalance()
	{
		PlayFabStandIn.Reset();
		// A valid balance needs its hash and version set after the value changes;
		// BalanceIsUsedOnlyWithItsOwnHashAndMajorVersion shows an unhashed one is rejected.
		var balance = new GameBalance { LargeChestCost = 80 };
		balance.SetHashAndVersion();
		PlayFabStandIn.GameBalance = JsonConvert.SerializeObject(balance);
		try
		{
			Game.Start();
			Game.Tap("Hide Test");
			// gb.json in the storage path is the cached balance. Waiting for it means the server's
			// balance has been received and saved.
			Game.Until(() => File.Exists(Path.Combine(GameData.StoragePath, "gb.json")));
			Assert.Equal(80, GameBalance.gameBalance.LargeChestCost);
			Game.Tap("Chests");
			Assert.NotNull(Game.Find("80", "Label"));
			// Both timestamps within the last minute show that the stats push and the segment
			// check ran during this start.
			Assert.True((DateTime.UtcNow - GameData.statsPushed).TotalMinutes < 1);
			Assert.True((DateTime.UtcNow - GameData.segmentsChecked).TotalMinutes < 1);

			// support grants runic on the server; the game collects it after a long pause
			int runic = RunicDust.GetRunic();
			PlayFabClientAPI.AddUserVirtualCurrency(new AddUserVirtualCurrencyRequest { VirtualCurrency = "RN", Amount = 30 }, null, null);
			Game.Away(600);
			Game.Run(3);
			Assert.Equal(runic + 30, RunicDust.GetRunic());

			// the next start uses the cached balance even when the server sends none
			PlayFabStandIn.GameBalance = null;
			// Resetting the in-memory balance means a LargeChestCost of 80 after the restart can
			// only come from the cache file.
			GameBalance.gameBalance = new GameBalance();
			Game.Start(Game.DataDir);
			Game.Until(() => GameBalance.gameBalance.LargeChestCost == 80);
			Assert.Equal(80, GameBalance.gameBalance.LargeChestCost);
		}
		finally
		{
			// Puts the default balance back and recomputes chest costs from it, so later tests do
			// not see the cost of 80.
			GameBalance.gameBalance = new GameBalance();
			GameData.UpdateChestCostData();
		}
	}

	[Fact]
	public void SeasonalEventFromTheServerOffersItsItemsAndBlocks()
	{
		PlayFabStandIn.Reset();
		// The server's event string names one event with an end time three days ahead, so
		// Halloween is active at start.
		PlayFabStandIn.VersionCheckReply = "{\"EventString\":\"halloween:" + InDays(3) + "\"}";
		try
		{
			Game.Start();
			Game.Tap("Hide Test");
			Assert.Equal(Struts.SpecialEvent.Halloween, GameData.ACTIVE_SEASON);
			Assert.Contains(Struts.SeasonalTreasure.CandyCorn, Struts.SeasonalTreasure_availableList);
			Assert.Contains(BlockIndex.SpookyCandy, Inventory.Rare_UpToBiome(Struts.Biomes.Plain));
			Game.Tap("Gear");
			string candyCorn = Translation.GetLocString(Struts.SeasonalTreasure.CandyCorn);
			// Drags the gear list upward, up to six times, one second apart, until the candy corn
			// label scrolls into view.
			for (int i = 0; i < 6 && Game.Find(candyCorn, "Label") == null; i++)
			{
				EngineHost.Drag(320, 900, 320, 350);
				Game.Run(1);
			}
			Assert.NotNull(Game.Find(candyCorn, "Label"));
		}
		finally
		{
			// Replaces the event list and reprocesses it, so the active season does not leak into
			// other tests.
			GameData.specialEventList = "none:1";
			GameData.ProcessEvents();
		}
	}

	[Fact]
	public void WebPortalLogsInBuysWithPortalCurrencyAndSubmitsStats()
	{
		Game.Start();
		Game.Tap("Hide Test");
		// Creating the object starts the portal behaviour. One frame later its page calls are in
		// Application.Calls.
		var portal = new GameObject("KongregateAPI", typeof(KongregateAPIBehaviour)); // the web build's scene holds it
		Game.Run(1);
		Assert.Contains(Application.Calls, c => c.Contains("var kongregateObject = 'KongregateAPI'") && c.Contains("initAPI(kongregateObject, 'OnKongregateAPILoaded')"));
		// The payload holds three fields separated by pipes. Its load then triggers the
		// 'initialized' and 'total_pps' stat submits.
		portal.SendMessage("OnKongregateAPILoaded", "4242|miner|token"); // the page's answers come back as messages
		Game.Until(() => Application.Calls.Exists(c => c.StartsWith("ExternalEval kongregate.stats.submit('total_pps'"))); // sent once the load it starts is done
		Assert.Contains("ExternalEval kongregate.stats.submit('initialized', 1)", Application.Calls);
		Assert.Contains(Application.Calls, c => c.StartsWith("ExternalEval kongregate.stats.submit('total_pps'"));

		// The purchase is a round trip. PurchaseItem asks the page, the page answers SetUserItems
		// with "instance,product", and the game asks to use instance 77. OnRedeemItemSuccess for
		// 77 then grants the product's runic.
		string product = Struts.ProductIDforIAP(Struts.IAP.RunicSmall);
		int runic = RunicDust.GetRunic();
		KongregateAPIBehaviour.PurchaseItem(product);
		Assert.Contains("ExternalEval purchaseItem('" + product + "')", Application.Calls);
		portal.SendMessage("SetUserItems", "77," + product);
		Assert.Contains("ExternalEval kongregate.mtx.useItemInstance(77, onUserUseItem)", Application.Calls);
		portal.SendMessage("OnRedeemItemSuccess", "77");
		Game.Run(1);
		Assert.Equal(runic + Struts.RunicRewardForIAP(Struts.IAP.RunicSmall), RunicDust.GetRunic());

		KongregateAPIBehaviour.Share();
		// The doubled backslash is a C# escape: the call holds I\'m, a quote escaped for the
		// page's JavaScript string.
		Assert.Contains(Application.Calls, c => c.StartsWith("ExternalEval showShoutBox('I\\'m mining "));
	}

	// ---- the rules these jobs rest on

	[Fact]
	public void BalanceIsUsedOnlyWithItsOwnHashAndMajorVersion()
	{
		var balance = new GameBalance { LargeChestCost = 80 };
		// A balance without a hash is invalid, whatever its values.
		Assert.False(balance.IsValid()); // no hash yet
		balance.SetHashAndVersion();
		string json = JsonConvert.SerializeObject(balance);
		Assert.True(JsonConvert.DeserializeObject<GameBalance>(json).IsValid());
		// Changing one value in the serialized text leaves the stored hash stale, so the tampered
		// copy must fail IsValid.
		string tampered = json.Replace("\"lccost\":80", "\"lccost\":1");
		Assert.False(JsonConvert.DeserializeObject<GameBalance>(tampered).IsValid());

		// a tampered cache and a validly hashed balance of an older major version from the cloud are both ignored
		var old = new GameBalance { LargeChestCost = 70, GameBalanceVersionString = "4" };
		old.SetHashAndVersion();
		PlayFabStandIn.Reset();
		PlayFabStandIn.GameBalance = JsonConvert.SerializeObject(old);
		GameBalance.gameBalance = new GameBalance();
		string dir = Path.Combine(Path.GetTempPath(), "minegame-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "gb.json"), tampered);
		Game.Start(dir);
		// The condition never holds, so this simply runs the full 30 before checking, giving both
		// loads time to finish.
		Game.Until(() => false, 30);
		// Neither the cache's 1 nor the cloud's 70 was taken.
		Assert.Equal(100, GameBalance.gameBalance.LargeChestCost);
		// The rejected cache file is left as written, not replaced by the refused cloud balance.
		Assert.Equal(tampered, File.ReadAllText(Path.Combine(dir, "gb.json")));
	}

	[Fact]
	public void UpdateIsRequiredOnlyForAVersionOnTheForceList()
	{
		PlayFabStandIn.Reset();
		// A reply template: VERSION is replaced below to put either another version or this app's
		// version on the force list.
		string reply = "{\"UpdateAvailable\":true,\"latest\":\"9.0\",\"latest-text\":\"New biomes!\",\"force-list\":[\"VERSION\"]}";
		// The force list names 1.0 only. The update is merely offered, with a Later button.
		PlayFabStandIn.VersionCheckReply = reply.Replace("VERSION", "1.0");
		Game.Start();
		Assert.False(GameData.updateRequired);
		Assert.NotNull(Game.Find("Update Available: 9.0", "Label"));
		Game.Tap("Later");
		Assert.Null(Game.Find("Update Available", "Label"));

		// With this app's own version forced, the next check must demand the update and hide
		// Later.
		PlayFabStandIn.VersionCheckReply = reply.Replace("VERSION", Fentetix.Common.AppVersion);
		Game.Away(120); // the check runs again on a return after a minute away
		Assert.True(GameData.updateRequired);
		Assert.NotNull(Game.Find("Update Required: 9.0", "Label"));
		Assert.Null(Game.Find("Later", "Label"));
		Game.Tap("Update");
		Assert.Contains(Application.Calls, c => c.StartsWith("OpenURL "));
		// Opening the store leaves the required-update screen in place, so the game stays blocked.
		Assert.NotNull(Game.Find("Update Required", "Label"));

		PlayFabStandIn.VersionCheckReply = null; // the player updated: the server reports no update
		Game.Away(120);
		Assert.False(GameData.updateRequired);
		Assert.Null(Game.Find("Update Required", "Label"));
	}

	[Fact]
	public void CloudConflictKeepsTheFurtherSaveUnlessThePlayerChoosesHisOwn()
	{
		PlayFabStandIn.Reset();
		Game.Start();
		Game.Tap("Hide Test");
		// A save built from this device's state, so the first comparison is between equals.
		var cloud = new EncryptPrefs(true); // as far as this device
		// A copy of the levels array, so raising a level below changes only this save, not an
		// array it may share with the game.
		cloud.pickaxeLevels = (int[])cloud.pickaxeLevels.Clone();
		// The checks rank the measures as picks per second, then pickaxe levels, then chests
		// opened, then total blocks. Each later step flips the result by changing a higher-ranked
		// measure against the last one.
		Assert.False(PFCloudSave.IsSaveFurtherInProgression(cloud));
		cloud.totalBlocks++;
		Assert.True(PFCloudSave.IsSaveFurtherInProgression(cloud));
		cloud.chestsOpened--; // fewer chests outweigh more blocks
		Assert.False(PFCloudSave.IsSaveFurtherInProgression(cloud));
		cloud.pickaxeLevels[0]++; // more pickaxe levels outweigh fewer chests
		Assert.True(PFCloudSave.IsSaveFurtherInProgression(cloud));
		cloud.picksPS = GameData.picksPS - 1; // less pps outweighs everything
		Assert.False(PFCloudSave.IsSaveFurtherInProgression(cloud));

		// a synced device with progress, then a new device that keeps its own progress
		MineBlocks(3);
		Game.Tap("Menu");
		Game.Tap("Device Sync");
		Game.Tap("Continue with Facebook");
		Game.Run(2);
		Game.Start();
		Game.Tap("Hide Test");
		Game.Tap("Menu");
		Game.Tap("Device Sync");
		Game.Tap("Continue with Facebook");
		Game.Run(2);
		// The refusal path: No asks "Are you sure?". No there returns to the question, No declines
		// again, and Yes confirms keeping this device's save.
		Game.Tap("No");
		Assert.NotNull(Game.Find("Are you sure?", "Label"));
		Game.Tap("No"); // back to the question
		Assert.NotNull(Game.Find("Cloud Recovery Retry", "Label"));
		Game.Tap("No");
		Game.Tap("Yes"); // sure: keep this device's progress
		Game.Run(2);
		Assert.Equal(0, GameData.totalBlocks);
		string stored = null;
		// The cloud's saveData is Base64 of UTF-8 JSON. The callback decodes it so EncryptPrefs
		// can parse it.
		PlayFabClientAPI.GetUserData(new GetUserDataRequest(), r => stored = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(r.Data["saveData"].Value)), null);
		Game.Run(1);
		Assert.Equal(0, EncryptPrefs.CreateFromJson(stored).totalBlocks); // the cloud now holds it
	}

	[Fact]
	public void SeasonsRunUntilTheirEndDateAndTheWelcomeShowsOnce()
	{
		Game.Start();
		Game.Tap("Hide Test");
		try
		{
			// Only winter counts. Halloween ended yesterday, "broken" has no end time, and "soon"
			// is not a time.
			GameData.specialEventList = "halloween:" + InDays(-1) + ",winter:" + InDays(2) + ",broken,harvest:soon";
			GameData.ProcessEvents();
			Assert.Equal(Struts.SpecialEvent.Winter, GameData.ACTIVE_SEASON);
			Assert.Equal(new[] { Struts.SeasonalItem.Snowflake }, Struts.SeasonalItem_availableList);
			Assert.Contains(Struts.SeasonalTreasure.SnowGolem, Struts.SeasonalTreasure_availableList);
			Assert.DoesNotContain(Struts.SeasonalTreasure.CandyCorn, Struts.SeasonalTreasure_availableList);
			Assert.Contains(BlockIndex.Candy, Inventory.Rare_UpToBiome(Struts.Biomes.Snow));
			Assert.DoesNotContain(BlockIndex.SpookyCandy, Inventory.Rare_UpToBiome(Struts.Biomes.Moon));

			// 101 dirt blocks put the player past the 100 blocks, as the season welcome needs.
			GameData.AddBlockToInventory(BlockIndex.Dirt, 101); // a player past his first 100 blocks
			GameData.specialEventList = "newyear:" + InDays(1);
			GameData.ProcessEvents();
			Game.Run(1);
			Assert.Equal(Struts.SpecialEvent.NewYear, GameData.ACTIVE_SEASON);
			Assert.NotNull(Game.Find("Happy New Year", "Label"));
			Game.Tap("Okay");
			// The flag set on dismissal is what keeps the next ProcessEvents from showing the
			// welcome again.
			Assert.True(GameData.newyear2017seen);
			GameData.ProcessEvents();
			Game.Run(1);
			Assert.Null(Game.Find("Happy New Year", "Label"));

			// An end time in the past clears the season and empties both seasonal lists.
			GameData.specialEventList = "newyear:" + InDays(-1); // over
			GameData.ProcessEvents();
			Assert.Equal(Struts.SpecialEvent.None, GameData.ACTIVE_SEASON);
			Assert.Empty(Struts.SeasonalItem_availableList);
			Assert.Empty(Struts.SeasonalTreasure_availableList);
			Assert.DoesNotContain(BlockIndex.Candy, Inventory.Rare_UpToBiome(Struts.Biomes.Moon));
		}
		finally
		{
			GameData.specialEventList = "none:1";
			GameData.ProcessEvents();
		}
	}

	[Fact]
	public void AnOwnedPumpkinKeepsItsDropChanceInTheHarvest()
	{
		Game.Start();
		try
		{
			GameData.specialEventList = "harvest:" + InDays(2);
			GameData.ProcessEvents();
			// Awarding the pumpkin while the harvest runs must leave its drop chance at the base
			// value.
			GameData.AwardUnlockableSeasonalItem(Struts.SeasonalItem.Pumpkin);
			Assert.Equal(GameData.BASE_PUMPKIN_CHANCE_PUMPKINPPS, GameData.PUMPKIN_CHANCE_PUMPKINPPS);
		}
		finally
		{
			GameData.specialEventList = "none:1";
			GameData.ProcessEvents();
		}
	}
}
