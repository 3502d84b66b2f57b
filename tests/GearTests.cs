using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Pickaxes, pickaxe power, gear store, inventory and statistics (JOBS.md 6, 7, 8, 16, 17).</summary>
public class GearTests
{
	static int Held(BlockIndex b) { return GameData.activeBlockInventory[(int)b]; }
	static void Give(BlockIndex b, int n) { GameData.activeBlockInventory[(int)b] = n; }

	/// <summary>Scrolls the open list (dragging where no button is) until the row titled so is whole on screen; its title label.</summary>
	static ScreenRecord.Entry ScrollTo(string title, float dragX = 300)
	{
		for (int i = 0; i < 20; i++)
		{
			var e = Game.Find(title, "Label") ?? Game.Find(title);
			if (e != null && e.Rect.height > 60 && e.Rect.y < 897) return e;
			EngineHost.Drag(dragX, 700, dragX, 500);
			Game.Run(0.5f);
		}
		Assert.Fail("no row \"" + title + "\":\n" + Game.Screen());
		return null;
	}

	/// <summary>Taps the price button of a gear store row.</summary>
	static void Buy(string title) { Game.TapAt(540, ScrollTo(title).Rect.y + 52); }

	/// <summary>The height of the power icon shown through the cooldown's fill.</summary>
	static float PowerIconFill()
	{
		string icon = PickaxeController.GetPowIcon(PickaxeController.ActivePickaxe).name;
		return ScreenRecord.Entries.Last(e => e.Kind == "DrawTexture" && e.Texture == icon).Rect.height;
	}

	/// <summary>The debug menu's block breaker (GUITest "BreakCycle") runs until the pickaxe power starts.</summary>
	static void BreakBlocksUntilPower()
	{
		Game.Tap("BreakCycle");
		for (int i = 0; i < 60 && !PickaxePowerController.IsActive; i++) Game.Run(0.5f);
		Game.Tap("BreakCycle");
		Assert.True(PickaxePowerController.IsActive);
	}

	[Fact]
	public void Job6_BuySwitchAndUpgradePickaxes()
	{
		Game.Start();
		Game.Tap("Hide Test");
		Game.Tap("Inventory");
		Game.Tap("Clay Pickaxe (Locked)");
		Give(BlockIndex.Clay, 40);
		Game.Run(0.1f);
		Assert.NotNull(Game.Find("40/100", "Label"));
		Game.Tap("Unlock");
		Assert.True(PickaxeController.IsLocked(Pickaxe.Clay));
		Give(BlockIndex.Clay, 150);
		Game.Tap("Unlock");
		Assert.True(PickaxeController.IsUnlocked(Pickaxe.Clay));
		Assert.Equal(50, Held(BlockIndex.Clay));
		Game.Run(6); // spins in and becomes the active pickaxe
		Assert.Equal(Pickaxe.Clay, PickaxeController.ActivePickaxe);

		Game.Tap("Inventory");
		Game.Tap("Wood Pickaxe Lv 1");
		Assert.NotNull(Game.Find("Level 1\nStr 1", "Label"));
		Game.Tap("Use");
		Game.Run(1);
		Assert.Equal(Pickaxe.Wood, PickaxeController.ActivePickaxe);

		PrestigeController.SetupPrestige(1); // a level of prestige lets a pickaxe reach level 2
		Give(BlockIndex.Clay, 130);
		Game.Tap("Inventory");
		Game.Tap("Clay Pickaxe Lv 1");
		Assert.Contains("Next level: Str 24", Game.Find("Pickaxe molded from Clay", "Label").Text);
		Game.Tap("Upgrade");
		Assert.Equal(2, PickaxeController.GetLevel(Pickaxe.Clay));
		Assert.Equal(30, Held(BlockIndex.Clay));
	}

	[Fact]
	public void Job7_PowerFillsRunsAndCoolsDown()
	{
		Game.Start();
		BreakBlocksUntilPower();
		Game.Tap("Hide Test");
		Assert.True(ResourceManager.mainGUI.ppsMultiplierEnabled);
		Assert.Equal(1, GameData.onFireCount);
		// the wood pickaxe's fire: one tap breaks a whole block
		double broken = GameData.totalBlocksBroken;
		Game.TapAt(320, 600);
		Assert.Equal(broken + 1, GameData.totalBlocksBroken);

		Game.Run(15);
		Assert.Equal(PickaxePowerController.PowerState.Cooldown, PickaxePowerController.CurrentPowerState);
		Assert.False(ResourceManager.mainGUI.ppsMultiplierEnabled);
		EngineHost.Hold(35, 190, 0.5f); // the power icon shows the time left while held
		Game.Run(0.3f);
		Assert.Contains("Cooldown:  9:", Game.Find("Cooldown:", "Label").Text);
		// in the last 5 percent of the cooldown the icon's fill keeps growing (90 to 100 percent of its height)
		Game.Run(PickaxePowerController.CurrentCooldown - 20);
		float fill = PowerIconFill();
		Game.Run(10);
		Assert.True(PowerIconFill() > fill, "fill " + fill + " then " + PowerIconFill());
		Game.Run(600);
		Assert.Equal(PickaxePowerController.PowerState.Ready, PickaxePowerController.CurrentPowerState);
	}

	[Fact]
	public void PowerTouchEffectsEndWithTheirPickaxeSwitchedAwayMidPower()
	{
		Game.Start();
		var splats = new SplatterSystem.MeshSplatterManager[1];
		// the power's touch effect: the bone's slash (gone a second later), the paintbrush's splat
		Func<Pickaxe, int> effects = pick => pick == Pickaxe.Bone ? (GameObject.Find("BoneSlash(Clone)") != null ? 1 : 0) : splats[0].Splats.Count;
		Action tapBlock = () => { System.Threading.Thread.Sleep(60); EngineHost.Tap(580, 600); while (!EngineHost.InputIdle) EngineHost.Frame(1f / 30f); };
		foreach (Pickaxe pick in new[] { Pickaxe.Bone, Pickaxe.PaintBrush })
		{
			PickaxeController.UnlockPickaxe(pick);
			PickaxeGO_Controller.setActivePickaxe(pick, false);
			Game.Run(1);
			PickaxePowerController.SetState(PickaxePowerController.PowerState.CooldownComplete); // as the store's cooldown refresh
			splats[0] = GameObject.Find("SplatterMeshSystem(Clone)")?.GetComponent<SplatterSystem.MeshSplatterManager>();
			BreakBlocksUntilPower();
			int n = effects(pick);
			tapBlock();
			Assert.True(effects(pick) > n);

			// the debug menu puts the wood pickaxe back while the power runs
			Game.Tap("Pickaxe Menu");
			Game.Tap("Reset All");
			Game.Tap("Back");
			Assert.Equal(Pickaxe.Wood, PickaxeController.ActivePickaxe);
			Game.Run(1);
			n = effects(pick);
			tapBlock();
			Assert.Equal(n, effects(pick));
		}
	}

	[Fact]
	public void Job8_GearStoreSellsGearItemsAndPowerups()
	{
		Game.Start();
		Game.Tap("Events");
		Game.Tap("Halloween");
		Game.Tap("Back");
		Game.Tap("Hide Test");
		Give(BlockIndex.Dirt, 210);
		Game.Tap("Gear");
		Buy("Basic Cloth Boots");
		Assert.Equal(1, GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Boots]);
		Assert.Equal(200, Held(BlockIndex.Dirt));
		Buy("Flowerpot");
		Assert.Equal(1, GameData.biomeItems[(int)Struts.BiomeItem.Flowerpot]);
		Assert.Equal(0, Held(BlockIndex.Dirt));

		var companion = (Struts.PPSCompanion)GameData.randPPSitem;
		Give((BlockIndex)GameData.randBlockPPSitemIndex, GameData.randPPSitemCost);
		Buy(Translation.GetLocString(companion));
		Assert.Equal(1, GameData.ppsCompanionLevels[(int)companion]);

		Give(BlockIndex.SpookyCandy, 1000);
		Buy("Candy Corn");
		Assert.True(GameData.seasonalTreasures[(int)Struts.SeasonalTreasure.CandyCorn]);
		double pps = (0.5 + 1 + Struts.getPPSCompanionStrength(companion)) * 1.15;
		Assert.Equal(pps, GameData.picksPS, 6);
		Assert.Equal(GameData.picksPStext, Game.Find(" pps", "Label").Text);

		RunicDust.AwardRunic(30);
		Buy("Fuel Level 1");
		Game.Tap("Yes");
		Assert.Equal(0.1f, GameData.FuelMultiplier, 4);
		Assert.Equal(5, RunicDust.GetRunic());
		Buy("Instant Mob");
		Game.Tap("Yes");
		Assert.True(ResourceManager.MobController.MobIsActive());
		Assert.Equal(0, RunicDust.GetRunic());
	}

	[Fact]
	public void Job16_InventoryListsWhatIsOwnedAndShowsItemInfo()
	{
		Game.Start();
		Game.Tap("BreakCycle");
		Game.Run(1);
		Game.Tap("BreakCycle");
		Game.Tap("Hide Test");
		GameData.ppsEquipmentLevels[(int)Struts.PPSEquipment.Boots] = 2;
		Game.Tap("Inventory");
		ScrollTo("Dirt: ", 60);
		Assert.Equal("Dirt: " + Held(BlockIndex.Dirt), Game.Find("Dirt: ", "Label").Text);
		var boots = ScrollTo("Boots Lv 2", 60);
		Game.TapAt(boots.Rect.center.x, boots.Rect.center.y);
		Assert.NotNull(Game.Find("Level 2", "Label"));
		Assert.NotNull(Game.Find("1.5 PPS", "Label"));
	}

	[Fact]
	public void Job17_StatisticsShowThePlay()
	{
		Game.Start();
		BreakBlocksUntilPower();
		Game.Tap("Hide Test");
		for (int i = 0; i < 3; i++) Game.TapAt(320, 600);
		Game.Tap("Menu");
		Game.Tap("Statistics");
		Func<string, string> value = title => ScreenRecord.Entries.SkipWhile(e => e.Text != title).ElementAt(1).Text;
		Assert.Equal(string.Format("{0:n0}", GameData.totalBlocksBroken), value("Lifetime Blocks Broken:"));
		Assert.Equal(string.Format("{0:n0}", GameData.currentPicks), value("Current Picks:"));
		Assert.Equal("1", value("Pickaxe Power:"));
	}

	[Fact]
	public void PickaxePurchaseAndUpgradeCosts()
	{
		Game.Start();
		// short of blocks: refused, nothing taken
		Give(BlockIndex.Iron, 299);
		Assert.False(GameData.purchasePickaxeWithBlock(Pickaxe.Iron, new Inventory.ItemCost(BlockIndex.Iron, PickaxeController.GetBlockCost(Pickaxe.Iron))));
		Assert.Equal(299, Held(BlockIndex.Iron));
		// exactly the price
		Give(BlockIndex.Iron, 300);
		Assert.True(GameData.purchasePickaxeWithBlock(Pickaxe.Iron, new Inventory.ItemCost(BlockIndex.Iron, 300)));
		Assert.Equal(0, Held(BlockIndex.Iron));
		// an owned pickaxe is never sold again
		Give(BlockIndex.Iron, 300);
		Assert.False(GameData.purchasePickaxeWithBlock(Pickaxe.Iron, new Inventory.ItemCost(BlockIndex.Iron, 300)));
		Assert.Equal(300, Held(BlockIndex.Iron));
		Game.Run(6);
		// upgrades wait for the prestige level, then cost the pickaxe's price (wood's first: one block)
		Assert.False(GameData.upgradePickaxeWithBlock(Pickaxe.Iron));
		Assert.Equal(300, Held(BlockIndex.Iron));
		PrestigeController.SetupPrestige(1);
		Give(BlockIndex.Wood, 1);
		Assert.True(GameData.upgradePickaxeWithBlock(Pickaxe.Wood));
		Assert.Equal(0, Held(BlockIndex.Wood));
		Game.Run(5);
		Assert.True(GameData.upgradePickaxeWithBlock(Pickaxe.Iron));
		Assert.Equal(0, Held(BlockIndex.Iron));
		Assert.False(GameData.upgradePickaxeWithBlock(Pickaxe.Iron)); // level 2 waits for prestige 2
		Game.Run(5);
		// nothing is bought while the power runs
		BreakBlocksUntilPower();
		Give(BlockIndex.Clay, 100);
		Assert.False(GameData.purchasePickaxeWithBlock(Pickaxe.Clay, new Inventory.ItemCost(BlockIndex.Clay, 100)));
		Assert.Equal(100, Held(BlockIndex.Clay));
	}

	[Fact]
	public void GearCostsAndPPSRates()
	{
		Game.Start();
		var helmet = Struts.PPSEquipment.Helmet;
		// short of blocks: refused, nothing taken; then exactly the price
		Give(BlockIndex.Dirt, 99);
		Assert.False(GameData.upgradePPSItem(helmet, PPSGear.GetCostForPPS(helmet, 1)));
		Assert.Equal(0, GameData.ppsEquipmentLevels[(int)helmet]);
		Give(BlockIndex.Dirt, 100);
		Assert.True(GameData.upgradePPSItem(helmet, PPSGear.GetCostForPPS(helmet, 1)));
		Assert.Equal(0, Held(BlockIndex.Dirt));
		// the next level is paid in the next material; the first research step costs 1 runic
		Assert.Equal(BlockIndex.Clay, PPSGear.GetCostForPPS(helmet, 2).currencyBlock);
		Assert.Equal(BlockIndex.Runic, PPSGear.GetCostForPPS(helmet, 20).currencyBlock);
		Assert.Equal(1, PPSGear.GetCostForPPS(helmet, 20).cost);
		// biome items cost one base price more each, and only once their biome is open
		Give(BlockIndex.Dirt, 600);
		Assert.True(PPSBiomeItems.AttemptPurchase(Struts.BiomeItem.Flowerpot));
		Assert.True(PPSBiomeItems.AttemptPurchase(Struts.BiomeItem.Flowerpot));
		Assert.Equal(0, Held(BlockIndex.Dirt));
		Assert.Equal(600, PPSBiomeItems.GetCost(Struts.BiomeItem.Flowerpot).cost);
		Give(BlockIndex.Sand, 1000);
		Assert.False(PPSBiomeItems.AttemptPurchase(Struts.BiomeItem.Sandcastle));
		Assert.Equal(1000, Held(BlockIndex.Sand));
		// the companion on offer: its price, then a new offer
		var companion = (Struts.PPSCompanion)GameData.randPPSitem;
		var offer = new Inventory.ItemCost((BlockIndex)GameData.randBlockPPSitemIndex, GameData.randPPSitemCost);
		Give(offer.currencyBlock, offer.cost - 1);
		Assert.False(GameData.purchaseRandPPSItem(companion, offer));
		Give(offer.currencyBlock, offer.cost);
		Assert.True(GameData.purchaseRandPPSItem(companion, offer));
		Assert.Equal(0, Held(offer.currencyBlock));
		// PPS: gear, biome items and companions add up; treasures multiply the sum
		double gear = 2.5 + 2 * 1 + Struts.getPPSCompanionStrength(companion);
		Assert.Equal(gear, GameData.picksPS, 6);
		Give(BlockIndex.Pumpkin, 25);
		Assert.True(SeasonalTreasures.AttemptTreasurePurchase(Struts.SeasonalTreasure.PumpkinPie));
		Assert.Equal(0, Held(BlockIndex.Pumpkin));
		Assert.Equal(gear * 1.15, GameData.picksPS, 6);
		// runic items: refused when short, then exactly the price
		Assert.False(SpecialItems.AttemptPurchase(Struts.SpecialItem.Lighter));
		RunicDust.AwardRunic(26);
		Assert.True(SpecialItems.AttemptPurchase(Struts.SpecialItem.Lighter));
		Assert.Equal(1, RunicDust.GetRunic());
	}

	[Fact]
	public void PowerMeterFillDecayAndCooldown()
	{
		Game.Start();
		Game.Run(2);
		// each second of the timer adds 0.04 if blocks broke in it, however many, and takes 0.01 if none did
		ResourceManager.BlockLevelManager.blockLevelHit();
		while (PickaxePowerController.PercentCompleteThreshold == 0) EngineHost.Frame(1f / 30f); // a tick
		float m = PickaxePowerController.PercentCompleteThreshold;
		Assert.Equal(0.04f, m, 3);
		for (int i = 0; i < 5; i++) { ResourceManager.BlockLevelManager.blockLevelHit(); Game.Run(0.1f); }
		Assert.Equal(m, PickaxePowerController.PercentCompleteThreshold);
		while (PickaxePowerController.PercentCompleteThreshold == m) EngineHost.Frame(1f / 30f); // the next tick
		Assert.Equal(m + 0.04f, PickaxePowerController.PercentCompleteThreshold, 3);
		Game.Run(3.5f);
		Assert.Equal(m + 0.01f, PickaxePowerController.PercentCompleteThreshold, 3);
		for (int i = 0; i < 8; i++) { ResourceManager.BlockLevelManager.blockLevelHit(); Game.Run(1); }
		Assert.Equal(m + 0.33f, PickaxePowerController.PercentCompleteThreshold, 3);
		Assert.Equal(PickaxePowerController.PowerState.LevelOne, PickaxePowerController.CurrentPowerState);
		Game.Run(5);
		Assert.Equal(PickaxePowerController.PowerState.Ready, PickaxePowerController.CurrentPowerState);
		m = PickaxePowerController.PercentCompleteThreshold;
		// idle hits do not count
		ResourceManager.BlockLevelManager.blockLevelHit(-1, true);
		Game.Run(0.2f);
		Assert.InRange(PickaxePowerController.PercentCompleteThreshold, m - 0.011f, m);

		// fuel lengthens the power, a lighter shortens the cooldown
		GameData.FuelMultiplier = 0.5f;
		GameData.LighterMultiplier = 0.25f;
		PickaxePowerController.ResetCoolDown();
		BreakBlocksUntilPower();
		Assert.Equal(22.5f, PickaxePowerController.BaseDuration);
		Game.Run(PickaxePowerController.CurrentDuration - 1);
		Assert.True(PickaxePowerController.IsActive);
		Game.Run(3);
		Assert.Equal(PickaxePowerController.PowerState.Cooldown, PickaxePowerController.CurrentPowerState);
		Assert.InRange(PickaxePowerController.CurrentCooldown, 445, 450);

		// the store's cooldown refresh: 50 runic, refused (and free) without a cooldown
		int found = RunicDust.GetRunic(); // runic blocks may have broken during the power
		RunicDust.AwardRunic(60);
		Assert.True(GameData.attemptStorePowerupPurchase(Struts.StorePowerups.CooldownRefresh, new Inventory.ItemCost(BlockIndex.Runic, 50)));
		Assert.Equal(found + 10, RunicDust.GetRunic());
		Game.Run(2);
		Assert.Equal(PickaxePowerController.PowerState.Ready, PickaxePowerController.CurrentPowerState);
		int runic = RunicDust.GetRunic(); // a runic block may have broken meanwhile
		Assert.False(GameData.attemptStorePowerupPurchase(Struts.StorePowerups.CooldownRefresh, new Inventory.ItemCost(BlockIndex.Runic, 5)));
		Assert.Equal(runic, RunicDust.GetRunic());
	}
}
