/*
 * Drives the game through its UI helpers (Start, Tap, Run, Find) and then checks the static state
 * in GameData, RunicDust, PlayerController and PrestigeController. Each test calls Game.Start
 * first so it begins from a fresh game. Game.Run advances time so that animations, popups and
 * timed abilities can settle before the asserts. Reflection is used where a test has to reach
 * non-public Unity IAP constructors or the private runic field. Expected amounts are read from
 * GameBalance and Struts rather than written as literals, so a rebalance does not break the tests.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Jobs 9-13: chests, the runic store, biomes, abilities and prestige, and the rules they rest on.</summary>
public class StoreTests
{
	/// <summary>
	/// Reads the active (spendable) count of one block by using the enum value as the array index.
	/// </summary>
	static int Inv(BlockIndex b) { return GameData.activeBlockInventory[(int)b]; }

	[Fact]
	public void SmallChestBoughtWithPicksOpensAndItsLootIsAdded()
	{
		Game.Start();
		GameData.EarnPicks(1000);
		double cost = GameData.currentSMChestCost;
		Game.Tap("Chests");
		Game.Tap("Small Chest");
		Game.Run(1);
		Assert.Equal(Struts.ChestSize.small, GameData.currentChestSize);
		// The second argument is a precision in decimal places, so picks must still equal 1000 to
		// three places before the chest is opened.
		Assert.Equal(1000, GameData.currentPicks, 3); // the price is paid when the chest opens

		// A copy is taken so the expected totals below are built on the inventory as it stood
		// before opening.
		int[] before = (int[])GameData.activeBlockInventory.Clone();
		Game.Tap("Tap to open!");
		ChestDrops drops = GameBalance.gameBalance.ChestDef;
		int[] expected = (int[])before.Clone();
		// Each of the five drops adds its quantity to its block's slot, so two drops of the same
		// block add up in that slot.
		for (int i = 0; i < 5; i++) expected[(int)drops.generatedBlocks[i]] += drops.blockQuantity[i];
		Assert.Equal(expected, GameData.activeBlockInventory);
		// Precision 0 compares after rounding to whole picks.
		Assert.Equal(1000 - cost, GameData.currentPicks, 0);
		Assert.Equal(1, GameData.chestsOpened);

		Game.Run(5);
		Assert.NotNull(Game.Find("Chest Treasures!", "Label"));
		Game.Tap("Continue");
		Game.Run(2);
		Assert.Equal(Struts.ChestSize.none, GameData.currentChestSize);
		Assert.Null(Game.Find("Chest Treasures!", "Label"));
	}

	[Fact]
	public void LargeChestSpendsRunicAndAlwaysBringsAPickaxeWhenNoneIsOwned()
	{
		Game.Start();
		// One runic short of the chest price, so the purchase must be refused.
		RunicDust.AwardRunic(GameData.CHEST_COST - 1);
		Game.Tap("Chests");
		Game.Tap("Large Chest");
		Assert.NotNull(Game.Find("Not Enough Runic", "Label"));
		Game.Tap("Open Store");
		Assert.NotNull(Game.Find("Handful of Runic", "Label"));
		// Being refused and sent to the store charges nothing and leaves no chest pending.
		Assert.Equal(GameData.CHEST_COST - 1, RunicDust.GetRunic());
		Assert.Equal(Struts.ChestSize.none, GameData.currentChestSize);

		// The single extra runic brings the balance to exactly CHEST_COST, so the purchase below
		// spends it all and leaves zero.
		RunicDust.AwardRunic(1);
		Game.Tap("Close");
		Game.Tap("Chests");
		Game.Tap("Large Chest");
		Game.Tap("Yes");
		Assert.Equal(0, RunicDust.GetRunic());
		Assert.True(GameData.runicSaleEnabled); // offered once the balance drops under 50
		Game.Run(1);
		Game.Tap("Tap to open!");
		ChestDrops drops = GameBalance.gameBalance.ChestDef;
		Assert.Equal(Struts.ChestSize.big, drops.size);
		Assert.NotNull(drops.genPickaxe);
		Assert.True(PickaxeController.IsUnlocked(drops.genPickaxe.Value));
		// All five drops of a big chest are different blocks.
		Assert.Equal(5, drops.generatedBlocks.Distinct().Count());
	}

	[Fact]
	public void SaleBadgeKeepsItsSizeWhenTheChestStoreIsRefreshed()
	{
		Game.Start();
		GameData.runicSaleEnabled = true;
		Game.Tap("Chests");
		// The expected badge size is a quarter of the large chest button's width as it was first
		// drawn.
		float size = ScreenRecord.Entries.First(e => e.Texture == "Textures/GUI/largechest_button").Rect.width * 0.25f;
		// Five refreshes a tenth of a second apart, so any size change that builds up over
		// refreshes would show.
		for (int i = 0; i < 5; i++) { ResourceManager.mainGUI.UpdateChestStoreView(); Game.Run(0.1f); }
		Game.Run(2);
		// The badge may shrink to 78% of that quarter width but no further, and may not grow past
		// it; a 1 px slack is allowed at each end.
		Assert.InRange(ScreenRecord.Entries.First(e => e.Texture == "Textures/GUI/sale").Rect.width, size * 0.78f - 1, size + 1);
	}

	[Fact]
	public void RunicStoreUnpaidPurchaseOffersRetryAndAPaidRetryGrantsRunic()
	{
		// Reset first so each purchase test starts from the same PlayFab.PlayFabStandIn state.
		PlayFab.PlayFabStandIn.Reset();
		Game.Start();
		Game.Tap("Menu");
		Game.Tap("Runic Store");
		Game.Tap("Handful of Runic");
		Game.Run(2);
		// No purchase was approved, so the store reports a cancelled transaction and grants
		// nothing.
		Assert.NotNull(Game.Find("The transaction\nwas cancelled", "Label"));
		Assert.Equal(0, RunicDust.GetRunic());

		StandInStore.ApproveNextPurchase();
		Game.Tap("Retry");
		Game.Run(1);
		Assert.Equal(Struts.RunicRewardForIAP(Struts.IAP.RunicSmall), RunicDust.GetRunic());
		// Only the approved retry counts as a valid purchase.
		Assert.Equal(1, GameData.validIAPsPurchased);
	}

	[Fact]
	public void ForgedOrReplayedReceiptsGrantNothing()
	{
		PlayFab.PlayFabStandIn.Reset();
		Game.Start();
		UnityIAPs store = GameObject.Find("IAPController").GetComponent<UnityIAPs>();
		Product product = UnityIAPs.controller.products.WithID(UnityIAPs.RUNIC_MED_PRODUCT_ID);
		StandInStore.ApproveNextPurchase();
		IAPController.Purchase(Struts.IAP.RunicMed);
		Game.Run(2);
		int runic = RunicDust.GetRunic();
		// One approved medium purchase sets the baseline balance that the forged and replayed
		// receipts must leave unchanged.
		Assert.Equal(Struts.RunicRewardForIAP(Struts.IAP.RunicMed), runic);

		string paid = product.receipt;
		string forged = paid.Replace("GPA.", "GPA.1"); // same shape, not issued by the store
		foreach (string receipt in new[] { forged, paid })
		{
			// Product's constructor is not public, so it is called through reflection with the
			// real product's definition.
			var p = (Product)Activator.CreateInstance(typeof(Product), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { product.definition }, null);
			// The receipt is set through reflection on the receipt property.
			typeof(Product).GetProperty("receipt").SetValue(p, receipt);
			var args = (PurchaseEventArgs)Activator.CreateInstance(typeof(PurchaseEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { p }, null);
			store.ProcessPurchase(args);
			Game.Run(2);
			Assert.Equal(runic, RunicDust.GetRunic());
			// The purchase count stays at 1 for both receipts, so neither is counted again.
			Assert.Equal(1, GameData.iAPsPurchased);
		}
	}

	[Fact]
	public void RunicSpendIsAllOrNothingAndATamperedBalanceIsDropped()
	{
		Game.Start();
		RunicDust.AwardRunic(30);
		// Asking for more than the balance, or for a negative amount, is refused and the balance
		// is left as it was.
		Assert.False(RunicDust.SpendRunic(31, "test"));
		Assert.False(RunicDust.SpendRunic(-5, "test"));
		Assert.Equal(30, RunicDust.GetRunic());
		Assert.True(RunicDust.SpendRunic(30, "test"));
		Assert.Equal(0, RunicDust.GetRunic());

		RunicDust.AwardRunic(40);
		RunicDust.GetRunicAndHash(out int amount, out string hash);
		// An amount passed back with its own hash is accepted.
		RunicDust.SetupRunic(amount, hash);
		Assert.Equal(40, RunicDust.GetRunic());
		RunicDust.SetupRunic(4000, hash); // an edited amount no longer matches its hash
		Assert.Equal(0, RunicDust.GetRunic());

		RunicDust.AwardRunic(40);
		// Writing the private static field directly, without a matching hash, makes GetRunic
		// report 0 rather than 9999.
		typeof(RunicDust).GetField("runic", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 9999);
		Assert.Equal(0, RunicDust.GetRunic());
	}

	[Fact]
	public void DesertUnlockedWithBlocksGrantsThePotionAndShortBlocksGiveAHint()
	{
		Game.Start();
		Inventory.ItemCost cost = GameBalance.gameBalance.BiomeCost[Struts.Biomes.Desert];
		Game.Tap("Menu");
		Game.Tap("Biomes");
		Game.Tap("Desert (Locked)");
		// The button shows owned/cost; with none owned, tapping it five times never unlocks the
		// biome.
		for (int i = 0; i < 5; i++) Game.Tap("0/" + cost.cost);
		Assert.False(GameData.biomesUnlocked[(int)Struts.Biomes.Desert]);
		Game.TapAt(320, 100); // outside the popup: it closes and the hint waiting behind it shows
		Assert.NotNull(Game.Find("You do not have enough", "Label"));
		Game.Run(3);
		Assert.NotNull(Game.Find("Small Chest", "Label")); // then it leads to the chests

		// Three more than the price, so the remainder checked after the unlock is 3.
		GameData.activeBlockInventory[(int)cost.currencyBlock] = cost.cost + 3;
		Game.Tap("Menu");
		Game.Tap("Biomes");
		Game.Tap("Desert (Locked)");
		Game.Tap(cost.cost.ToString());
		Game.Run(2);
		Assert.True(GameData.biomesUnlocked[(int)Struts.Biomes.Desert]);
		Assert.Equal(3, Inv(cost.currencyBlock));
		Assert.True(PlayerController.Potion.IsUnlocked());
		// Unlocking also moves the player into the new biome.
		Assert.Equal(Struts.Biomes.Desert, GameData.currentBiome.biomeLocation);

		Game.Tap("Menu");
		Game.Tap("Biomes");
		Game.Tap("Plain");
		Game.Run(2);
		Assert.Equal(Struts.Biomes.Plain, GameData.currentBiome.biomeLocation);
	}

	[Fact]
	public void BiomeUnlocksChargeTheirCostAndOnlyTheFirstFourGrantAnAbility()
	{
		Game.Start();
		foreach (Struts.Biomes biome in new[] { Struts.Biomes.Snow, Struts.Biomes.Mesa })
		{
			Inventory.ItemCost cost = GameBalance.gameBalance.BiomeCost[biome];
			// One block short, so the button reads cost-1/cost and tapping it neither unlocks nor
			// charges.
			GameData.activeBlockInventory[(int)cost.currencyBlock] = cost.cost - 1;
			var popup = new BiomePopup(biome);
			ResourceManager.PopupViewController.ShowPopup(popup);
			Game.Run(1);
			Game.Tap(cost.cost - 1 + "/" + cost.cost);
			Assert.False(GameData.biomesUnlocked[(int)biome]);
			Assert.Equal(cost.cost - 1, Inv(cost.currencyBlock));
			// Marking the popup complete closes it before the next popup is shown.
			popup.popUpComplete = true;
			Game.Run(1);

			// Exactly the price this time, so the unlock leaves the block count at 0.
			GameData.activeBlockInventory[(int)cost.currencyBlock] = cost.cost;
			ResourceManager.PopupViewController.ShowPopup(new BiomePopup(biome));
			Game.Run(1);
			Game.Tap(cost.cost.ToString());
			Assert.True(GameData.biomesUnlocked[(int)biome]);
			Assert.Equal(0, Inv(cost.currencyBlock));
			Game.Run(2);
		}
		Assert.True(PlayerController.EnchantSpell.IsUnlocked());
		// Of Potion, TNT, Drill and EnchantSpell, unlocking Snow and Mesa grants only
		// EnchantSpell.
		Assert.False(PlayerController.Potion.IsUnlocked() || PlayerController.TNT.IsUnlocked() || PlayerController.Drill.IsUnlocked());
	}

	[Fact]
	public void AbilitiesActivateFromTheirButtonsShowDurationAndCooldownAndUpgradeWithRunic()
	{
		Game.Start();
		Game.Tap("Ability Menu");
		Game.Tap("Unlock Potion");
		Game.Tap("Unlock TNT");
		Game.Tap("Back");

		Game.Tap("Potion\nLv 1");
		Assert.Equal(Ability.AbilityState.InUse, PlayerController.Potion.CurrentAbilityState);
		Assert.NotNull(Game.Find("Potion\nActive " + PlayerController.Potion.Duration));
		Game.Run(1); // the potion is drunk at the end of its intro animation: its crit chance applies
		// The active crit chance is the pickaxe's own chance plus the potion's bonus, compared to
		// five decimal places.
		Assert.Equal(PickaxeController.GetCritChance(PickaxeController.ActivePickaxe) + ((PotionCritAbility)PlayerController.Potion).CritChance, Damage.currentCritChance, 5);
		Game.Tap("TNT\nLv 1");
		Game.Run(1);
		Assert.Equal(Ability.AbilityState.OnCoolDown, PlayerController.TNT.CurrentAbilityState);
		Assert.NotNull(Game.Find("TNT\n9:5"));

		RunicDust.AwardRunic(50);
		Game.Run(2); // the first use's achievement flies by
		// The upgrade costs exactly the 50 runic awarded, which leaves a balance of 0.
		Game.Tap("Upgrade (50)");
		Game.Tap("Yes");
		Game.Run(1);
		Assert.Equal(2, PlayerController.TNT.Level);
		Assert.Equal(0, RunicDust.GetRunic());
		Assert.NotNull(Game.Find("TNT\nLv 2")); // an upgrade ends the cooldown
		// Twenty-eight more seconds carry the Potion past the end of its 30 s duration.
		Game.Run(28);
		Assert.NotNull(Game.Find("Potion\n2:5")); // the Potion's 30 s are over: its cooldown runs
	}

	[Fact]
	public void PotionRunsItsDurationThenCoolsDownAndRefusesUseMeanwhile()
	{
		Game.Start();
		// an ability as a new game builds it is ready the moment it is unlocked
		Ability fresh = new PotionCritAbility(180);
		fresh.UnlockAbility();
		// A newly built ability has no cooldown left, so it is Ready at once.
		Assert.Equal(0, fresh.CoolDown);
		Assert.Equal(Ability.AbilityState.Ready, fresh.CurrentAbilityState);

		Ability potion = PlayerController.Potion;
		potion.UnlockAbility();
		Assert.True(potion.ActivateAbility());
		// Its seconds tick on the game's shared 1 s timer: from its first tick on, whole seconds count exactly.
		for (int f = 0; f < 31 && potion.Duration == 30; f++) Game.Run(1 / 30f);
		// Nine more whole ticks fit in 9.2 s, which takes the duration from 29 down to 20.
		Game.Run(9.2f);
		Assert.Equal(20, potion.Duration);
		Assert.False(potion.ActivateAbility());
		Game.Run(20);
		Assert.Equal(Ability.AbilityState.OnCoolDown, potion.CurrentAbilityState);
		// The cooldown starts at 180 and may already have lost up to two ticks.
		Assert.InRange(potion.CoolDown, 178, 180);
		Assert.False(potion.ActivateAbility());
		Assert.True(PlayerController.AnyAbilityOnCooldown());
		double real = Game.Away(100); // time away counts, with the real seconds it took and two ticks after it
		// Starting from at most 180, the 100 s away plus two ticks leaves at most 78; the lower
		// bound also allows for the real seconds the call took.
		Assert.InRange(potion.CoolDown, 78 - (int)real, 78);

		PlayerController.RefreshAllCooldowns();
		// A little over one tick lets the refresh take effect.
		Game.Run(1.1f);
		Assert.Equal(Ability.AbilityState.Ready, potion.CurrentAbilityState);
		Assert.Equal(0, potion.CoolDown);
	}

	[Fact]
	public void PrestigeTurnsBlocksIntoRunicAndResetsProgress()
	{
		Game.Start();
		GameData.activeBlockInventory[(int)BlockIndex.Dirt] = 2500;
		GameData.totalBlockInventory[(int)BlockIndex.Dirt] = 2500;
		int runic = PrestigeController.GetRunicTotalOfInventory();
		Assert.Equal(2, runic);
		GameData.biomesUnlocked[(int)Struts.Biomes.Desert] = true;
		GameData.setActiveBiome(Struts.Biomes.Desert);

		Game.Tap("Menu");
		Game.Tap("Prestige");
		Assert.NotNull(Game.Find("Prestige to Level 1", "Label"));
		// The label search returns the popup's Prestige button, and tapping its centre confirms
		// the prestige.
		Rect confirm = Game.Find("Prestige", "Label").Rect; // the popup's button, over the menu's
		Game.TapAt(confirm.center.x, confirm.center.y);
		Game.Run(1);
		Assert.Equal(1, PrestigeController.Level);
		Assert.Equal(runic, RunicDust.GetRunic());
		Assert.Equal(0, Inv(BlockIndex.Dirt));
		// Prestige empties the active inventory but keeps the lifetime total.
		Assert.Equal(2500, GameData.totalBlockInventory[(int)BlockIndex.Dirt]);
		// Only the first biome stays unlocked, so Desert is locked again and the player is moved
		// back to Plain.
		Assert.Equal(new[] { true, false, false, false, false, false, false, false, false }, GameData.biomesUnlocked);
		Assert.Equal(Struts.Biomes.Plain, GameData.currentBiome.biomeLocation);
	}

	[Fact]
	public void PrestigeStopsAtTheTopLevel()
	{
		Game.Start();
		// Starts the game already at the top prestige level.
		PrestigeController.SetupPrestige(PrestigeController.MaxLevel);
		GameData.activeBlockInventory[(int)BlockIndex.Dirt] = 5000;
		ResourceManager.PopupViewController.ShowPopup(new PrestigePopup());
		Game.Run(1);
		Assert.NotNull(Game.Find("Max Prestige", "Label"));
		Game.Tap("Okay");
		Assert.Equal(PrestigeController.MaxLevel, PrestigeController.Level);
		Assert.Equal(0, RunicDust.GetRunic());
		// At the top level, Okay converts nothing: no runic is granted and the 5000 Dirt stays.
		Assert.Equal(5000, Inv(BlockIndex.Dirt));
	}
}
