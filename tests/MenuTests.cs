/*
 * Tests of tutorials, achievements, settings and the debug menu. They drive the game through taps
 * and read back ScreenRecord.Entries, the recorded draw calls with kind, depth, text, texture and
 * rectangle. Helpers tell layers apart by depth: depth 4 labels are the debug menu's buttons, and
 * depth 1 holds the achievement notice. Debug taps a debug button once. Press taps a sequence and
 * calls Settle after each, which closes whatever opened until the debug menu shows again.
 * DebugMenuButtonsAllWork also captures stderr, so any logged exception fails it even when every
 * assertion passed.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Tutorials and hints, achievements, settings and the debug menu (JOBS.md 27-30).</summary>
public class MenuTests
{
	/// <summary>
	/// Texture drawn for a tutorial arrow. Tests count or locate arrows by this path.
	/// </summary>
	const string Crumb = "Textures/GUI/breadcrumb";

	/// <summary>A spot on the block right of the debug menu's buttons.</summary>
	static void TapBlock() { Game.TapAt(mainGUI.TouchClickLocation.xMax - 40, mainGUI.TouchClickLocation.center.y); }

	static void MineFirstBlock()
	{
		// At most 50 taps. Two seconds afterwards let the first break's effects, such as tutorial
		// changes, take place.
		for (int i = 0; i < 50 && GameData.totalBlocksBroken == 0; i++) TapBlock();
		Game.Run(2);
	}

	/// <summary>A debug menu button: a blank button under its label.</summary>
	static void Debug(string label)
	{
		// Prefix match, so a label such as "Idle Reward\n6" is found by its start. The last match
		// is taken; on failure the message shows the whole screen.
		var e = ScreenRecord.Entries.LastOrDefault(x => x.Kind == "Label" && x.Depth == 4 && x.Text != null && x.Text.StartsWith(label));
		Assert.True(e != null, "no debug button \"" + label + "\" on screen:\n" + Game.Screen());
		Game.TapAt(e.Rect.center.x, e.Rect.center.y);
	}

	/// <summary>True when a tutorial arrow points down at the button.</summary>
	static bool CrumbOver(Rect button)
	{
		// An arrow counts when its centre is within 1 px of the button's horizontally and its top
		// edge is above the button's, y growing downward.
		return ScreenRecord.Entries.Any(e => e.Texture == Crumb && Math.Abs(e.Rect.center.x - button.center.x) < 1 && e.Rect.y < button.y);
	}

	/// <summary>Runs frames until the condition holds (at most that long); false if it never did.</summary>
	static bool Within(float seconds, Func<bool> done)
	{
		// Steps of 0.5 s; a limit of 10 runs at most 20 steps. The final check covers a condition
		// met on the last step.
		for (float t = 0; !done() && t < seconds; t += 0.5f) Game.Run(0.5f);
		return done();
	}

	static ScreenRecord.Entry Notice()
	{
		// Null unless an "Achievement!" title is drawn at depth 1. Then it is the last depth-1
		// label, the body listing the achievements earned.
		return ScreenRecord.Entries.LastOrDefault(e => e.Depth == 1 && e.Text == "Achievement!") == null ? null :
			ScreenRecord.Entries.Last(e => e.Depth == 1 && e.Kind == "Label");
	}

	[Fact]
	public void TutorialLeadsFromTheFirstBlockToTheFirstChest()
	{
		Game.Start();
		Assert.NotNull(Game.Find("Tap the block to mine!", "Label"));
		// Gives 10K+ picks before the first block, so the later check shows no arrow appears even
		// when a chest is affordable.
		Debug("Picks Menu");
		Debug("10K+");
		Debug("Back");
		Debug("Hide Test");
		Game.Run(2);
		Assert.DoesNotContain(ScreenRecord.Entries, e => e.Texture == Crumb);   // nothing before the first block

		MineFirstBlock();
		Assert.False(GameData.IsTutorialEnabled(Struts.TutorialType.General));
		Assert.Null(Game.Find("Tap the block to mine!", "Label"));
		// baseButton2 is the button that the "Chests" tap below opens.
		Assert.True(CrumbOver(ResourceManager.mainGUI.baseButton2_imgLoc), Game.Screen());

		Game.Tap("Chests");
		var smallChest = ScreenRecord.Entries.First(e => e.Texture == "Textures/GUI/smallchest_button").Rect;
		// The arrow must sit inside the small chest button, found by its texture.
		Assert.Contains(ScreenRecord.Entries, e => e.Texture == Crumb && smallChest.Contains(e.Rect.center));
		Game.TapAt(smallChest.center.x, smallChest.center.y);
		Assert.NotNull(Game.Find("Tap to open!", "Label"));
		// Opening the chest takes a tap on the block once "Tap to open!" shows.
		TapBlock();
		Assert.True(Within(10, () => Game.Find("Continue", "Label") != null));
		Game.Run(2);   // the button takes taps once it has faded in
		Game.Tap("Continue");
		Game.Run(2);
		Assert.Equal(1, GameData.chestsOpened);
		Assert.False(GameData.IsTutorialEnabled(Struts.TutorialType.Chest));
		Assert.False(ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.Chest));
		Assert.False(CrumbOver(ResourceManager.mainGUI.baseButton2_imgLoc));
	}

	[Fact]
	public void TutorialStepsComeOneAtATimeInTheirOrder()
	{
		Game.Start();
		Debug("Hide Test");
		MineFirstBlock();
		var mg = ResourceManager.mainGUI;
		// The exact costs of the clay pickaxe, the first boots level and the desert biome, so all
		// three tutorial steps apply at once.
		Inventory.ItemCost clay = new Inventory.ItemCost(PickaxeController.GetPurchaseBlock(Pickaxe.Clay), PickaxeController.GetBlockCost(Pickaxe.Clay));
		Inventory.ItemCost boots = PPSGear.GetCostForPPS(Struts.PPSEquipment.Boots, 1);
		Inventory.ItemCost desert = GameBalance.gameBalance.BiomeCost[Struts.Biomes.Desert];
		foreach (var c in new[] { clay, boots, desert }) GameData.AddBlockToInventory(c.currencyBlock, c.cost);
		Game.Run(2);
		// all three apply: the clay pickaxe comes first, alone
		Assert.True(CrumbOver(mg.baseButton1_imgLoc));
		Assert.False(CrumbOver(mg.baseButton3_imgLoc) || CrumbOver(mg.menuButton_imgLoc));
		Assert.True(ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.ClayPickaxe));

		Assert.True(GameData.purchasePickaxeWithBlock(Pickaxe.Clay, clay));
		// Buying the pickaxe ends its step, so the boots arrow on baseButton3 takes over within 10
		// s.
		Assert.True(Within(10, () => CrumbOver(mg.baseButton3_imgLoc)));
		Assert.False(CrumbOver(mg.baseButton1_imgLoc));
		Assert.True(ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.Boots));

		Assert.True(GameData.upgradePPSItem(Struts.PPSEquipment.Boots, boots));
		Assert.True(Within(10, () => CrumbOver(mg.menuButton_imgLoc)));
		Assert.False(CrumbOver(mg.baseButton3_imgLoc));
		Assert.True(ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.BiomeDesert));
		GameData.EarnPicks(GameData.currentSMChestCost);   // the chest step (first in order) applies now, but waits its turn
		Game.Run(3);
		Assert.True(CrumbOver(mg.menuButton_imgLoc));
		Assert.False(CrumbOver(mg.baseButton2_imgLoc));
	}

	[Fact]
	public void AchievementsAreEarnedReportedAndShown()
	{
		Game.Start();
		MineFirstBlock();
		// Up to 35 s, since block achievements are checked every 30 s.
		for (int i = 0; i < 35 && Notice() == null; i++) Game.Run(1);   // block achievements are checked every 30 s
		Assert.Equal("First Block Broken", Notice()?.Text);
		// 100.0 is full progress reported for the achievement's id.
		Assert.Equal(100.0, Social.ReportedProgress["achievement_FirstBlockBroken"]);
		Assert.True(GameData.GachievementsEarned[(int)Achievements.AcIds.FirstBlockBroken]);

		// the reported case: RandData passes every block step at once
		Debug("RandData");
		Debug("Hide Test");
		for (int i = 0; i < 35 && Notice() == null; i++) Game.Run(1);
		// Several block steps earned at once arrive as one notice with one line each.
		Assert.StartsWith("Blocks 1000\nBlocks 10000\nBlocks 100000", Notice()?.Text);
		double picks = GameData.currentPicks;
		TapBlock();   // the notice does not take the taps
		Assert.True(GameData.currentPicks > picks);
		Game.Run(3);
		for (int i = 0; i < 35; i++) { Game.Run(1); Assert.Null(Notice()); }   // and it does not come back

		// Waits up to 10 s for a popup to close before the menu taps.
		for (int i = 0; i < 20 && ResourceManager.PopupViewController.PopupActive(); i++) Game.Run(0.5f);   // a mob's own fly-by
		Game.Tap("Menu");
		Game.Tap("Achievements");
		int earned = GameData.achievementsEarned.Count(b => b);
		Assert.True(earned >= 4);
		// 41 matches the achievement count, as in Enumerable.Range(0, 41) in the next test.
		Assert.NotNull(Game.Find("Earned " + earned + " of 41\n\nFirst Block Broken,  Blocks 1000", "Label"));
	}

	[Fact]
	public void AchievementStepsAreEarnedOnceAndSentAfterSignIn()
	{
		Game.Start();
		GameData.UserAchievementAuth = false;   // not signed in to the games service
		// Just under the 10000-pick and 10-pps steps, so nothing is earned yet.
		Achievements.EventTotalPick(9999);
		Achievements.PPSUnlock(9.99);
		Assert.DoesNotContain(true, GameData.achievementsEarned);
		// One call with 1e6 passes both pick steps. The second EventChest(10) must earn nothing
		// new.
		Achievements.EventTotalPick(1e6);
		Achievements.EventChest(10);
		Achievements.PPSUnlock(10);
		Achievements.EventChest(10);
		Game.Run(1);
		var ids = new[] { Achievements.AcIds.Picks10000, Achievements.AcIds.Picks1000000, Achievements.AcIds.PPS10, Achievements.AcIds.FirstChest, Achievements.AcIds.Chests10 };
		// The earned indices in ascending order must be exactly these five ids.
		Assert.Equal(ids.Select(a => (int)a).OrderBy(a => a), Enumerable.Range(0, 41).Where(i => GameData.achievementsEarned[i]));
		Assert.Equal("Picks 10000\nPicks 1000000\nFirst Chest\nChests 10\nPPS 10", Notice()?.Text);
		Game.Run(3);
		Assert.Null(Notice());
		// Nothing is reported while not signed in, though the achievements are earned and shown.
		Assert.Empty(Social.ReportedProgress);

		Achievements.Authenticate();
		// Each check sends one pending achievement: five checks after the first leave exactly the
		// five ids reported, the last finding none.
		ResourceManager.gameLogic.AchievementCheck();   // one pending achievement a check
		Assert.Equal(new[] { "achievement_Picks10000" }, Social.ReportedProgress.Keys);
		for (int i = 0; i < 5; i++) ResourceManager.gameLogic.AchievementCheck();
		Assert.Equal(5, Social.ReportedProgress.Count);
		Assert.All(ids, a => Assert.True(GameData.GachievementsEarned[(int)a]));
		Assert.Null(Notice());
	}

	/// <summary>A new game's settings (GameData sets them up once per process).</summary>
	static void DefaultSettings()
	{
		// The values a new process starts with. The restart below relies on them to prove the
		// settings came from the save.
		GameData.audioEnabled = true;
		GameData.vibrateEnabled = GameData.vibrateCreepEnabled = GameData.shadowsEnabled = GameData.chestNotifEnabled = GameData.abilityNotifEnabled = false;
		GameData.SetGFXQualityLevel(2);
	}

	[Fact]
	public void SettingsChangeOnScreenAndSurviveARestart()
	{
		Game.Start();
		DefaultSettings();
		Debug("Hide Test");
		Game.Tap("Menu");
		Game.Tap("Settings");
		// Each tap toggles one setting. Graphics cycles High, Low, Medium, so tapping High then
		// Low ends on Medium, level 1.
		foreach (string s in new[] { "Sound: On", "Creeper Vibration: Off", "Vibration: Off", "Shadows: Off", "Chest Notifications: Off", "Ability Notifications: Off", "Graphics: High" })
			Game.Tap(s);
		Game.Tap("Graphics: Low");
		Assert.False(GameData.audioEnabled);
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(GameData.vibrateEnabled && GameData.vibrateCreepEnabled && GameData.shadowsEnabled && GameData.chestNotifEnabled && GameData.abilityNotifEnabled);
		Assert.Equal(1, GameData.gfxQualitySetting);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.NotNull(Game.Find("Graphics: Medium"));

		Game.Tap("Orientation: Portrait");
		Assert.True(GUIextensions.IsLandscape);
		Assert.True(UnityEngine.Screen.width > UnityEngine.Screen.height);
		// In landscape the main GUI takes 40% of the screen width, compared to one decimal place.
		Assert.Equal(UnityEngine.Screen.width * 0.4f, mainGUI.MainGUIArea.width, 1);
		Game.Tap("Orientation: Landscape");
		Assert.False(GUIextensions.IsLandscape);

		// Quitting must write a new save. Counting saves first lets WaitForSave wait for one more
		// than before.
		int saves = Game.Saves().Length;
		EngineHost.Quit();
		Game.WaitForSave(saves);
		DefaultSettings();   // as a new process, which then loads the save
		Game.Start(Game.DataDir);
		Assert.False(GameData.audioEnabled);
		Assert.True(GameData.vibrateEnabled && GameData.vibrateCreepEnabled && GameData.shadowsEnabled && GameData.chestNotifEnabled && GameData.abilityNotifEnabled);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Debug("Hide Test");
		Game.Tap("Menu");
		Game.Tap("Settings");
		Assert.NotNull(Game.Find("Sound: Off"));
		Assert.NotNull(Game.Find("Graphics: Medium"));
	}

	/// <summary>A tap on a button: only taps on the block are limited to one in 50 ms, so no wait.</summary>
	static void Click(Rect r, int fingers = 1)
	{
		EngineHost.Tap(r.center.x, r.center.y, fingers);
		while (!EngineHost.InputIdle) EngineHost.Frame(1f / 30f);
		Game.Run(1);
	}

	/// <summary>
	/// Labels that close a popup, in priority order: Settle taps the first one found.
	/// </summary>
	static readonly string[] Closers = { "Collect", "Okay", "Close", "Cancel", "Later", "Dismiss", "No", "X" };

	/// <summary>Closes what a debug button opened (popups, chests, the return reward) and brings the menu back.</summary>
	static void Settle()
	{
		for (int i = 0; i < 40; i++)
		{
			// Only labels at depth 3 or above (by number) qualify, so the debug menu's depth-4
			// labels are never taken for closers.
			var k = Closers.Select(t => ScreenRecord.Entries.LastOrDefault(e => e.Depth <= 3 && e.Text != null && e.Text.Trim() == t)).FirstOrDefault(e => e != null);
			if (k != null) Click(k.Rect);
			else if (GameData.currentChestSize != Struts.ChestSize.none)
			{
				// A chest in progress is finished as a player would: tap the block to open it,
				// then press Continue once it has faded in.
				if (Game.Find("Tap to open!", "Label") != null) TapBlock();
				else if (Game.Find("Continue", "Label") != null) { Game.Run(1.5f); Click(Game.Find("Continue", "Label").Rect); }
				else Game.Run(0.5f);
			}
			else if (ResourceManager.PopupViewController.PopupActive()) { if (i % 3 == 2) Click(new Rect(0, UnityEngine.Screen.height - 10, 10, 10)); else Game.Run(0.5f); }   // outside the window
			else if (ScreenRecord.Entries.Any(e => e.Depth == 4 && (e.Text == "Back" || e.Text == "Hide Test"))) return;
			else Click(new Rect(mainGUI.TouchClickLocation.xMax - 60, mainGUI.TouchClickLocation.center.y, 40, 1), 3);   // three fingers bring the menu back
		}
		// After 40 passes the screen is dumped so the stuck popup can be seen.
		Assert.Fail("could not close:\n" + Game.Screen());
	}

	static void Press(params string[] labels)
	{
		foreach (string label in labels)
		{
			// The same lookup as Debug. On failure it lists every label at depth 4 or above, to
			// show which menu is open.
			var e = ScreenRecord.Entries.LastOrDefault(x => x.Kind == "Label" && x.Depth == 4 && x.Text != null && x.Text.StartsWith(label));
			Assert.True(e != null, "no debug button \"" + label + "\" among: " + string.Join(" | ", ScreenRecord.Entries.Where(x => x.Kind == "Label" && x.Depth <= 4).Select(x => x.Text)));
			Click(e.Rect);
			Settle();
		}
	}

	[Fact]
	public void DebugMenuButtonsAllWork()
	{
		Game.Start();
		var err = new StringWriter();
		var stderr = Console.Error;
		// Exceptions the game logs go to stderr. It is captured here and restored in finally
		// before the log is checked.
		Console.SetError(err);
		try
		{
			Press("RandData");
			Assert.True(GameData.currentPicks > 0 && RunicDust.GetRunic() > 0 && GameData.totalBlocks > 0);
			Press("Ability Menu", "Unlock Potion", "Upgrade Potion", "Unlock Enchant", "Upgrade Enchant", "Unlock TNT", "Upgrade TNT", "Unlock Drill", "Upgrade Drill");
			// Unlock then upgrade leaves every ability at level 2.
			Assert.All(PlayerController.AbilityArray, a => Assert.Equal(2, a.Level));
			Press("Reset Cooldowns", "Reset Abilities", "Back");
			Assert.All(PlayerController.AbilityArray, a => Assert.Equal(0, a.Level));
			Press("Picks Menu", "10K+", "1M+", "+50%", "-50%", "Zero", "TruePick", "Idle Reward\n6", "Idle Reward\n1", "AllGear", "1dayPPS");
			// At least 86400 seconds, one day, of picks per second after 1dayPPS.
			Assert.True(GameData.picksPS > 0 && GameData.currentPicks >= GameData.picksPS * 86400);
			Press("Full-Treasure", "Back");
			Press("Prestige Menu", "PLevel:", "+10 levels", "Back");
			Assert.Equal(11, PrestigeController.Level);
			Press("Pickaxe Menu", "Unlock All", "Reset All", "Level+ Current", "Random Drop", "Random Lvl+", "TierExample", "Unlock Bdub", "Back");
			Assert.True(GameData.pickaxeLevels[1] == 10 && PrestigeController.Level == PrestigeController.MaxLevel && GameData.BlockDoublerLevel > 0);
			Press("Popup Menu", "Rate Test", "All Popups", "Delayed Popup", "Rate Popup", "Test Popup", "Back");
			Press("Tutorial Menu", "Enable Tutorials", "Disable Tutorials", "Breadcrumb");
			// The Breadcrumb button shows three arrows at once.
			Assert.Equal(3, ScreenRecord.Entries.Count(e => e.Texture == Crumb));
			Press("Back", "Save Menu", "PF Save\nto", "PF Load", "Save to PF", "Load from PF", "Send Save Event", "Send Load Event", "Back");
			Press("Chest Menu", "Small Chest", "Large Chest", "SM Chest Test", "LG Chest Test", "Back");
			Press("Mob Menu", "Biome Summon", "Creep", "Tumbleweed", "Starfish", "Guardian", "Asteroid", "Back");
			Press("Biome Menu", "Desert", "Tundra", "Cave", "Nether", "Mesa", "Jungle", "Ocean", "Moon", "Unlock All Biomes", "Back");
			Assert.DoesNotContain(false, GameData.biomesUnlocked);
			// BreakCycle toggles: the first press starts it, the second stops it after 2 s, by
			// which time more than five blocks must have broken.
			Press("TestFunc", "BreakCycle");
			double broken = GameData.totalBlocksBroken;
			Game.Run(2);
			Press("BreakCycle");
			Assert.True(GameData.totalBlocksBroken > broken + 5);
			Press("GameBalance", "Save Local GB", "Load Local GB", "Save Empty GB", "Load Local GB", "Save Bad Hash GB", "Load Local GB", "Load Cloud GB", "Back");
			Press("Test Menu", "Run Validation", "Block Cycle");
			Assert.True(Within(60, () => !GUITest.IsTesting));   // every biome's blocks in turn, ending on the Moon
			Assert.Equal(Struts.Biomes.Moon, GameData.currentBiome.biomeLocation);
			Press("Back", "Events", "Halloween", "Harvest", "Winter", "NewYear");
			Assert.Equal(Struts.SpecialEvent.NewYear, GameData.ACTIVE_SEASON);
			Press("None", "Back", "More Menu", "Screenshot", "Reset Views", "Ad Verification", "Offer Wall", "Daily Test 1day", "Daily Test 1hour", "Test1", "Test2", "Sync Menu", "Start Sync", "Back");
			// Screenshot writes exactly one PNG into the data directory.
			Assert.Single(Directory.GetFiles(Game.DataDir, "*.png"));
			Press("ResetGame");
			Assert.Equal(0, GameData.currentPicks);
			Press("Chest Menu");
			// Debug, not Press: Settle would close the chests that the button itself opens and
			// closes.
			Debug("100 Small Chests");   // gifts, opens and closes chests on its own
			Assert.True(Within(20, () => GameData.chestsOpened == 1 && GameData.currentChestSize == Struts.ChestSize.none));
			Debug("Back");
			Debug("Hide Test");
			// Hide Test removes the debug menu, so its RandData button must be gone.
			Assert.Null(Game.Find("RandData", "Label"));
		}
		finally { Console.SetError(stderr); }
		string[] log = err.ToString().Split('\n');
		// The first log line beginning "[Exception]" fails the test, and it is shown with the
		// seven lines after it.
		int at = Array.FindIndex(log, l => l.StartsWith("[Exception]"));
		Assert.True(at < 0, at < 0 ? "" : string.Join("\n", log.Skip(at).Take(8)));
	}
}
