using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Fentetix;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>Daily reward, mobs, about, codes, rating, sharing and notifications.</summary>
public class SocialTests
{
	static void StartPlayer()
	{
		Game.Start();
		Game.Tap("Hide Test");
		GameData.DisableTutorial(Struts.TutorialType.General); // a player past the first block
	}

	/// <summary>Opens an entry of the main Menu (opening the menu first if it is closed).</summary>
	static void MenuItem(string item)
	{
		if (Game.Find(item) == null) Game.Tap("Menu");
		Game.Tap(item);
	}

	/// <summary>Frames until the condition holds, at most that much game time (a fifth of it in real time, for replies over the network).</summary>
	static void RunUntil(Func<bool> done, float seconds = 5)
	{
		for (float t = 0; t < seconds && !done(); t += 0.1f) { Game.Run(0.1f); Thread.Sleep(20); }
		Assert.True(done(), "timed out; screen:\n" + Game.Screen());
	}

	static bool Shown(string text) { return Game.Find(text, "Label") != null; }

	/// <summary>Closes a message once it has come in.</summary>
	static void Okay()
	{
		Game.Run(1);
		Game.Tap("Okay");
	}

	/// <summary>What the game logged (stderr) while the action ran.</summary>
	static string Logged(Action action)
	{
		TextWriter old = Console.Error;
		var log = new StringWriter();
		Console.SetError(log);
		try { action(); }
		finally { Console.SetError(old); }
		return log.ToString();
	}

	static int Blocks(BlockIndex b) { return GameData.activeBlockInventory[(int)b]; }

	static int ServerDay() { return Common.FromUnixTime(DailyRewardsGUI.PFUnix).DayOfYear; }

	// ---- 14 Daily reward

	[Fact]
	public void DailyReward_BoardAfterLoginCollectsTodaysReward()
	{
		StartPlayer();
		Assert.True(DailyRewardsGUI.PFUnix > 0, "no server time from the login");
		int today = ServerDay();
		GameData.lastDailyDayRewarded = today - 1; // collected yesterday, day 3 of the streak
		GameData.daysRewardedStreak = 4;
		int runic = RunicDust.GetRunic();

		Game.Away(120); // back later: a new login with the server's time opens the board
		RunUntil(() => Shown("Collect"));
		Assert.True(Shown("Daily Login Reward"));
		Game.Run(2);
		Game.Tap("Collect");
		Game.Run(2);

		Assert.Equal(runic + 10, RunicDust.GetRunic()); // day 4: 10 runic
		Assert.Equal(5, GameData.daysRewardedStreak);
		Assert.Equal(today, GameData.lastDailyDayRewarded);
		Assert.Null(GameObject.Find("DailyReward"));
		Assert.False(DailyRewardsGUI.DailyRewardActive);
	}

	[Fact]
	public void DailyReward_StreakLapsesAfterFourDaysAndContinuesWithin()
	{
		StartPlayer();
		int today = ServerDay();
		// Five days away with few chests: at login the streak restarts and the board closes itself at once.
		GameData.lastDailyDayRewarded = today - 5;
		GameData.daysRewardedStreak = 6;
		string log = Logged(() => { Game.Away(120); Game.Run(2); });
		Assert.DoesNotContain("[Exception]", log);
		Assert.Null(GameObject.Find("DailyReward"));
		Assert.Equal(1, GameData.daysRewardedStreak);
		Assert.Equal(today, GameData.lastDailyDayRewarded);

		// Four days away keeps the streak: from the Menu, day 8 pays 25 runic.
		GameData.lastDailyDayRewarded = today - 4;
		GameData.daysRewardedStreak = 8;
		int runic = RunicDust.GetRunic();
		MenuItem("Daily Reward");
		RunUntil(() => Shown("Collect"));
		Game.Run(2);
		Game.Tap("Collect");
		Game.Run(2);
		Assert.Equal(runic + 25, RunicDust.GetRunic());
		Assert.Equal(9, GameData.daysRewardedStreak);
	}

	[Fact]
	public void DailyReward_LastHourOfTheServerDayStillCollects()
	{
		StartPlayer();
		// The server's time at login is half an hour before its day ends, the day after the last reward.
		DateTime late = Common.FromUnixTime(DailyRewardsGUI.PFUnix).Date.AddHours(23.5);
		GameData.lastDailyDayRewarded = late.DayOfYear - 1;
		GameData.daysRewardedStreak = 4;
		int runic = RunicDust.GetRunic();
		DailyRewardsGUI.ShowDailyReward(Common.ToUnixTime(late));
		RunUntil(() => Shown("Collect"));
		Game.Run(2);
		Game.Tap("Collect");
		Game.Run(2);
		Assert.Equal(runic + 10, RunicDust.GetRunic());
		Assert.Equal(5, GameData.daysRewardedStreak);
		Assert.Equal(late.DayOfYear, GameData.lastDailyDayRewarded);
	}

	// ---- 15 Mobs

	[Fact]
	public void Mobs_RollBringsACreepThatTapsIntoGunpowder()
	{
		StartPlayer();
		ResourceManager.gameLogic.UpdateCreepChance(1); // as with the Creep pickaxe: every 30 s roll brings a mob
		Game.Run(25);
		RunUntil(() => ResourceManager.MobController.MobIsActive(), 6);
		int powder = Blocks(BlockIndex.GunPowder);
		for (int i = 0; i < 3; i++)
		{
			var creep = ScreenRecord.Entries.Last(e => e.Texture == "Textures/Mobs/Creep");
			Game.TapAt(creep.Rect.x + creep.Rect.width * 0.4f, creep.Rect.y + creep.Rect.height * 0.4f);
		}
		Assert.False(ResourceManager.MobController.MobIsActive());
		Assert.Equal(1, GameData.creepersExploded);
		Assert.InRange(Blocks(BlockIndex.GunPowder) - powder, 1, 3);
	}

	[Fact]
	public void Mobs_UntappedCreepBlowsUpBlocksAndNoMobComesOverAPopup()
	{
		StartPlayer();
		BlockIndex mined = Block.CurrentBlockToRealBlock(GameData.currentBiome.currentBlock.BlockType);
		GameData.activeBlockInventory[(int)mined] = 100;
		ResourceManager.gameLogic.UpdateCreepChance(1);
		Game.Run(25);
		RunUntil(() => ResourceManager.MobController.MobIsActive(), 6);
		RunUntil(() => !ResourceManager.MobController.MobIsActive(), 7); // the fuse burns out
		Assert.Equal(95, Blocks(mined)); // 5% of the stock being mined
		Assert.True(Shown("Boom!"));
		Assert.Equal(0, GameData.creepersExploded);

		Game.Run(3);
		ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Hello", "A popup is up"));
		Game.Run(31);
		Assert.False(ResourceManager.MobController.MobIsActive());
	}

	// ---- 18 About

	[Fact]
	public void About_LinkRowsOpenTheLinkOnTheirLine()
	{
		StartPlayer();
		MenuItem("About");
		var text = Game.Find("Privacy Policy", "Label");
		Assert.Contains("Version " + Common.AppVersion, text.Text);
		string[] lines = text.Text.Split('\n');
		var urls = new Dictionary<string, string> {
			{ "Studio website", "https://studio.example" }, { "Privacy Policy", "http://policy.minegame.example" },
			{ "Technology and services", "https://minegame.example/tech" }, { "facebook.com", "https://facebook.com/examplegame" } };
		var rows = ScreenRecord.Entries.Where(e => e.Kind == "Button" && e.Text == "" && e.Rect.x == text.Rect.x && e.Rect.height < 30).ToList();
		Assert.True(rows.Count >= 3, Game.Screen());
		foreach (var row in rows)
		{
			string line = lines[(int)Math.Round((row.Rect.y - text.Rect.y) / row.Rect.height)];
			string url = urls.First(u => line.Contains(u.Key)).Value;
			Game.TapAt(row.Rect.x + 20, row.Rect.center.y);
			Assert.Equal("OpenURL " + url, Application.Calls.Last());
		}

		EngineHost.Drag(320, 900, 320, 300);
		Game.Run(1);
		Game.Tap("Contact us");
		Assert.Equal("OpenURL " + GameData.SupportURL(), Application.Calls.Last());
	}

	// ---- 19 Redeem a code

	static void Redeem(string code)
	{
		MenuItem("Redeem Code");
		Game.Tap("Enter Code");
		EngineHost.Type(code);
		Game.Run(0.5f);
		Game.Tap("Submit");
	}

	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	[Fact]
	public void RedeemCode_CodesServiceGrantsListedCodeOnly()
	{
		int port = FreePort();
		HttpListener service = CodesService.Start(port, Path.Combine(AppContext.BaseDirectory, "codes.txt"));
		Environment.SetEnvironmentVariable("AMP_API_URL", "http://127.0.0.1:" + port);
		try
		{
			StartPlayer();
			int dirt = Blocks(BlockIndex.Dirt);
			Redeem("dirt500");
			RunUntil(() => Shown("Success!"), 100);
			Assert.Equal(dirt + 500, Blocks(BlockIndex.Dirt));

			Game.Run(2);
			Redeem("NOTACODE");
			RunUntil(() => Shown("Code could not be found"), 100);
			Okay();
			Assert.Equal(dirt + 500, Blocks(BlockIndex.Dirt));

			service.Stop();
			Application.internetReachability = NetworkReachability.NotReachable;
			Redeem("dirt500");
			RunUntil(() => Shown("No Network Detected"), 100);
			Okay();

			// The local command codes act at once, with no service.
			Redeem("gpguishow");
			RunUntil(() => Shown("Cloud Save"));
			Okay();
			Redeem("syncdelink");
			RunUntil(() => Shown("You need to be using\nDevice Sync first!"));
		}
		finally
		{
			service.Close();
			Environment.SetEnvironmentVariable("AMP_API_URL", null);
		}
	}

	[Fact]
	public void RedeemCode_RewardNeedsTheSignedReplyAndIsCapped()
	{
		StartPlayer();
		string time = AmpApi.GetTimestamp();
		Action<string, string> reply = (item, player) =>
		{
			var fields = new Dictionary<string, object> { { AmpApi.AMP_CODE, "CODE" }, { AmpApi.AMP_ITEM, item } };
			string signature = Encryption.GenHashForAMPResponse(fields, time, player, AmpApi.PROJECT_NAME);
			AMPCodes.HandleAmpResponse(JsonConvert.SerializeObject(fields), signature, "CODE", time, AmpApi.PROJECT_NAME);
			Game.Run(1);
		};
		int dirt = Blocks(BlockIndex.Dirt), runic = RunicDust.GetRunic(), runicBlocks = Blocks(BlockIndex.Runic);

		reply("blocks-Dirt-5000", "another-player"); // a reply signed for someone else
		Assert.True(Shown("Code is invalid"));
		Assert.Equal(dirt, Blocks(BlockIndex.Dirt));
		Okay();

		reply("blocks-Dirt-5000", GameData.userID); // at most 1000 blocks a code
		Assert.Equal(dirt + 1000, Blocks(BlockIndex.Dirt));
		reply("blocks-Runic-50", GameData.userID); // runic goes to the balance, not the inventory
		Assert.Equal(runic + 50, RunicDust.GetRunic());
		Assert.Equal(runicBlocks, Blocks(BlockIndex.Runic));
		// shown a second after the dirt's, the runic picture keeps its own time: the dirt's fade-out does not hide it
		Game.Run(1.3f);
		Assert.Contains(ScreenRecord.Entries, e => e.Kind == "DrawTexture" && e.Texture == "Textures/Inventory/runic");
		reply("pickaxe-Diamond", GameData.userID);
		Assert.True(GameData.pickaxesUnlocked[(int)Pickaxe.Diamond]);
	}

	// ---- 20 Rate

	/// <summary>A player never asked to rate, past a second biome (the game's resetData keeps the rate state).</summary>
	static void StartSecondBiomePlayer()
	{
		StartPlayer();
		GameData.rateDisabled = false;
		GameData.RateStatus = Struts.RatePopUp.NotNow;
		GameData.ratePopUpDayOfYear = 0;
		GameData.biomesUnlocked[(int)Struts.Biomes.Desert] = true;
	}

	static void SwitchBiome(Struts.Biomes biome)
	{
		MenuItem("Biomes");
		Game.Tap(Translation.GetLocString(biome));
		Game.Run(3);
	}

	static void RateStars(int stars)
	{
		var empty = ScreenRecord.Entries.Where(e => e.Texture == "Textures/GUI/star-empty").OrderBy(e => e.Rect.x).ToList();
		Game.TapAt(empty[stars - 1].Rect.center.x, empty[stars - 1].Rect.center.y);
		Game.Tap("Submit");
		Game.Run(2);
		Game.Tap("Yes");
	}

	[Fact]
	public void Rate_AfterSecondBiomeFiveStarsOpenTheStore()
	{
		StartSecondBiomePlayer();
		SwitchBiome(Struts.Biomes.Desert);
		Assert.True(Shown("Enjoying "), Game.Screen());
		RateStars(5);
		Assert.Equal("OpenURL " + GameData.GoogleRateURL, Application.Calls.Last());
		Assert.Equal(Struts.RatePopUp.FiveStarYes, GameData.RateStatus);
		Assert.True(GameData.rateDisabled);
	}

	[Fact]
	public void Rate_PromptOnceADayUntilFeedbackGiven()
	{
		StartSecondBiomePlayer();
		SwitchBiome(Struts.Biomes.Desert);
		Assert.True(Shown("Enjoying "));
		Game.TapAt(320, 1100); // not now: a tap outside
		Game.Run(1);
		SwitchBiome(Struts.Biomes.Plain); // same day: no prompt
		Assert.False(Shown("Enjoying "));

		GameData.ratePopUpDayOfYear--; // a day later
		SwitchBiome(Struts.Biomes.Desert);
		RateStars(3); // under five stars: the feedback form
		Assert.Equal("OpenURL " + GameData.FeedbackURL(), Application.Calls.Last());
		Assert.Equal(Struts.RatePopUp.FeedbackYes, GameData.RateStatus);

		GameData.ratePopUpDayOfYear--;
		SwitchBiome(Struts.Biomes.Plain); // answered: not asked again
		Assert.False(Shown("Enjoying "));
	}

	// ---- 21 Share

	[Fact]
	public void Share_FacebookPaysOnceADayTwitterOpensTheIntent()
	{
		StartPlayer();
		GameData.lastShareDayOfTheYear = 0; // not shared today (the game's resetData keeps this)
		int runic = RunicDust.GetRunic();
		MenuItem("Share");
		Game.Run(1);
		Game.Tap("Facebook");
		RunUntil(() => RunicDust.GetRunic() > runic);
		Assert.Equal(runic + 5, RunicDust.GetRunic());
		Assert.False(SocialEvent.shareRewardAvailable());

		// The Facebook post prompt (from the popup test menu): a second share the same day pays nothing.
		string log = Logged(() =>
		{
			ResourceManager.PopupViewController.ShowPopup(new FBPostPopup());
			Game.Run(1);
			Game.Tap("Yes");
			Game.Run(2);
		});
		Assert.Contains("[Facebook] ShareLink", log);
		Assert.Equal(runic + 5, RunicDust.GetRunic());

		MenuItem("Share");
		Game.Run(1);
		Game.Tap("Twitter");
		Assert.StartsWith("OpenURL https://twitter.com/intent/tweet?text=I%27m%20mining", Application.Calls.Last());
	}

	// ---- 22 Notifications

	/// <summary>A player never asked opens a small chest; the notification prompt comes up after it.</summary>
	static void ChestThenNotifPrompt()
	{
		StartPlayer();
		GameData.pushNotifPermRequested = false; // never asked (the game's resetData keeps this)
		GameData.pushNotifPermPromptChestsRemaining = 0; // chests were opened before, their price explained
		GameData.DisableTutorial(Struts.TutorialType.ChestCost);
		GameData.EarnPicks(GameData.currentSMChestCost);
		Game.Tap("Chests");
		Game.Tap("Small Chest");
		RunUntil(() => Shown("Tap to open!"));
		Game.TapAt(mainGUI.TouchClickLocation.center.x, mainGUI.TouchClickLocation.center.y);
		RunUntil(() => Shown("Continue"), 8);
		Game.Run(1);
		Game.Tap("Continue");
		RunUntil(() => Shown("More Chests!"));
		Game.Run(1);
	}

	[Fact]
	public void Notifications_PromptAfterChestThenPublishedOnPauseClearedOnResume()
	{
		ChestThenNotifPrompt();
		Game.Tap("Notify me");
		Assert.True(GameData.chestNotifEnabled);
		Assert.True(GameData.pushNotifPermRequested);

		GameData.ppsEquipmentLevels[0] = 1; // some idle picks a second
		GameData.updatePPS();
		Assert.True(GameData.currentPicks < GameData.currentSMChestCost);
		string paused = Logged(() => EngineHost.Pause(true));
		Assert.Contains("Treasure awaits!", paused);
		string resumed = Logged(() => { EngineHost.Pause(false); Game.Run(1); });
		Assert.Contains("Local notifications cleared: 1", resumed);
	}

	[Fact]
	public void Notifications_DismissLeavesChestNotificationsOff()
	{
		ChestThenNotifPrompt();
		Game.Tap("Dismiss");
		Assert.False(GameData.chestNotifEnabled);
		Assert.True(GameData.pushNotifPermRequested);
	}
}
