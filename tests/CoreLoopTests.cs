using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Start, mining by tap and swing, idle earnings, save and load (JOBS.md 1-5).</summary>
public class CoreLoopTests
{
	/// <summary>The app goes to the background (it saves) and comes straight back.</summary>
	static void PauseSave()
	{
		int n = Game.Saves().Length;
		EngineHost.Pause(true);
		Game.WaitForSave(n);
		EngineHost.Pause(false);
		Game.Run(2);
	}

	/// <summary>A tap on the block, right of the debug menu's buttons.</summary>
	static void TapBlock() { Game.TapAt(mainGUI.TouchClickLocation.xMax - 40, mainGUI.TouchClickLocation.center.y); }

	static void AllGear()
	{
		Game.Tap("Picks Menu");
		Game.Tap("AllGear");
		Game.Tap("Back");
		// The PPS achievements fly by first.
		for (int i = 0; i < 60 && ResourceManager.PopupViewController.PopupActive(); i++) Game.Run(0.5f);
	}

	static double PicksShown() { return double.Parse(Game.Find(" picks", "Label").Text.Replace(" picks", "").Replace(",", "")); }

	[Fact]
	public void StartShowsMainScreen()
	{
		Game.Start();
		Assert.True(GameData.loadSucceeded);
		Assert.NotNull(Game.Find("0 picks", "Label"));
		Assert.NotNull(Game.Find("0 pps", "Label"));
		foreach (string b in new[] { "Inventory", "Chests", "Gear", "Menu", "0 Runic" }) Assert.NotNull(Game.Find(b));
		Assert.NotNull(Game.Find("Hide Test", "Label"));
		Assert.Contains(ScreenRecord.Entries, e => e.Kind == "Button" && e.Rect == mainGUI.TouchClickLocation);
		Assert.NotNull(ResourceManager.PickaxeScript);
		Assert.Equal(GameData.currentBiome.currentBlock.BlockBaseHealth, GameData.currentBiome.currentBlock.BlockCurrentHealth);
	}

	[Fact]
	public void TapOnBlockMinesIt()
	{
		Game.Start();
		Block block = GameData.currentBiome.currentBlock;
		BlockIndex type = block.BlockType;
		// The HUD shows "+N" where the tap landed.
		Thread.Sleep(60);
		EngineHost.Tap(mainGUI.TouchClickLocation.xMax - 40, mainGUI.TouchClickLocation.center.y);
		Game.Run(0.1f);
		Assert.NotNull(Game.Find("+" + Damage.currentPickHit, "Label") ?? Game.Find("+" + Damage.currentPickHitCrit, "Label"));
		int taps = 1;
		while (GameData.totalBlocks == 0 && taps < 30) { TapBlock(); taps++; }

		double crits = GameData.critStrikes;
		Assert.Equal(taps, GameData.touchPicks);
		Assert.Equal((taps - crits) * Damage.currentPickHit + crits * Damage.currentPickHitCrit, GameData.currentPicks);
		Assert.Equal(Math.Floor(GameData.currentPicks), PicksShown());
		Assert.Equal(1, GameData.activeBlockInventory[(int)type]);
		Assert.Equal(block.BlockBaseHealth, block.BlockCurrentHealth);
	}

	[Fact]
	public void SwingMinesTheBlock()
	{
		Game.Start();
		double health = GameData.currentBiome.currentBlock.BlockCurrentHealth;
		Thread.Sleep(200); // swings under 150 ms of real time apart count once
		EngineHost.Swing();
		Game.Run(1);
		Assert.Equal(1, GameData.truePicks);
		bool crit = GameData.critStrikes == 1;
		Assert.Equal(2 * (crit ? Damage.currentPickHitCrit : Damage.currentPickHit), GameData.currentPicks);
		Assert.Equal(health - Damage.currentBlockDamage, GameData.currentBiome.currentBlock.BlockCurrentHealth);
	}

	[Fact]
	public void EarnWhileIdle()
	{
		Game.Start();
		AllGear();
		double pps = GameData.picksPS;
		Assert.True(pps > 1000);

		// Picks per second every frame, by the real time the frame took; a frame of 2 s or more earns
		// nothing, so one that a loaded machine held up is measured again.
		double picks = 0;
		for (int i = 0; i < 5 && picks == 0; i++)
		{
			picks = GameData.currentPicks;
			Thread.Sleep(320); // a little over the 0.3 s checked below, so rounding can't take it under
			Game.Run(0.01f);
			picks = GameData.currentPicks - picks;
		}
		Assert.InRange(picks, 0.3 * pps, 2 * pps);

		// The passive hit breaks blocks without a tap.
		double blocks = GameData.totalBlocks;
		Game.Run(30);
		Assert.True(GameData.totalBlocks > blocks);

		// Back after 1000 s: the welcome-back screen holds the picks and blocks until collected.
		// The game's clock also counts the real seconds the return took, and frames earn by them.
		picks = GameData.currentPicks;
		blocks = GameData.totalBlocks;
		var real = System.Diagnostics.Stopwatch.StartNew();
		Game.Away(1000);
		Assert.NotNull(Game.Find("Welcome Back!", "Label"));
		Assert.Contains(Enumerable.Range(1000, (int)real.Elapsed.TotalSeconds + 1), s => Game.Find("+" + (s * pps).ToString("n0") + " picks", "Label") != null);
		Assert.True(GameData.currentPicks - picks < (real.Elapsed.TotalSeconds + 1) * pps);
		Game.Tap("Collect");
		Assert.InRange(GameData.currentPicks - picks, 1000 * pps, (1001 + 2 * real.Elapsed.TotalSeconds) * pps);
		Assert.True(GameData.totalBlocks > blocks);
		Assert.False(ReturnRewardGUI.RewardGUIActive);
	}

	[Fact]
	public void TimeAwayLeavesTheBlockBeingMinedAsItWas()
	{
		Game.Start();
		GameData.ppsEquipmentLevels[0] = 1;
		GameData.updatePPS();
		TapBlock();
		Block block = GameData.currentBiome.currentBlock;
		double health = block.BlockCurrentHealth;
		Assert.True(health < block.BlockBaseHealth);
		// the idle miners' blocks are counted on a worker thread, beside the block on screen
		Game.Away(1000);
		Game.Until(() => Game.Find("Counting blocks...", "Label") == null);
		Assert.Null(Game.Find("Counting blocks...", "Label"));
		Assert.Same(block, GameData.currentBiome.currentBlock);
		Assert.True(block.BlockCurrentHealth <= health, block.BlockCurrentHealth + " > " + health);
	}

	[Fact]
	public void SaveAndLoad()
	{
		Game.Start();
		for (int i = 0; i < 3; i++) TapBlock();
		Game.Run(32);
		Game.WaitForSave(0);
		Assert.Single(Game.Saves());
		TapBlock();
		double shown = PicksShown();
		int n = Game.Saves().Length;
		EngineHost.Quit();
		Game.WaitForSave(n);
		Assert.Equal(2, Game.Saves().Length);
		Assert.All(Game.Saves(), f => Assert.Matches(@"pc\d+\.xml$", f));

		Game.Start(Game.DataDir);
		Assert.Equal(shown, PicksShown());
		Assert.Equal(4, GameData.touchPicks);

		// Saved with picks in fractions, then loaded where numbers and dates are written otherwise.
		AllGear();
		PauseSave();
		double pps = GameData.picksPS;
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Game.Start(Game.DataDir);
			Assert.Equal(pps, GameData.picksPS);
		}
		finally
		{
			CultureInfo.DefaultThreadCurrentCulture = null;
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void LoadTakesNewestSaveThatPassesItsHash()
	{
		Game.Start();
		TapBlock();
		PauseSave();
		double older = GameData.currentPicks;
		TapBlock();
		TapBlock();
		PauseSave();
		double newer = GameData.currentPicks;
		string dir = Game.DataDir;
		string newest = Game.Saves().OrderBy(File.GetLastWriteTimeUtc).Last();

		Game.Start(dir);
		Assert.Equal(newer, GameData.currentPicks);

		// A save edited by hand fails its hash and the next newest is loaded.
		File.WriteAllText(newest, File.ReadAllText(newest).Replace("<CurrentPicks>" + newer + "<", "<CurrentPicks>99999<"));
		Game.Start(dir);
		Assert.Equal(older, GameData.currentPicks);

		// With every save refused the game starts fresh.
		foreach (string f in Game.Saves()) File.WriteAllText(f, File.ReadAllText(f).Replace("<TotalBlocks>", "<TotalBlocks>7"));
		Game.Start(dir);
		Assert.True(GameData.loadSucceeded);
		Assert.Equal(0, GameData.currentPicks);
	}

	[Fact]
	public void ASaveDatedAheadOfTheClockIsLoadedWhenItHoldsMorePurchases()
	{
		PlayFab.PlayFabStandIn.Reset();
		Game.Start();
		TapBlock();
		PauseSave();
		TapBlock();
		PauseSave();
		UnityEngine.Purchasing.StandInStore.ApproveNextPurchase();
		IAPController.Purchase(Struts.IAP.RunicMed);
		Game.Run(2);
		Assert.Equal(1, GameData.iAPsPurchased);
		PauseSave();
		// The clock was set back since the newest save.
		string newest = Game.Saves().OrderBy(File.GetLastWriteTimeUtc).Last();
		File.SetLastWriteTimeUtc(newest, DateTime.UtcNow.AddHours(1));

		Game.Start(Game.DataDir);
		Assert.Equal(1, GameData.iAPsPurchased);
	}

	[Fact]
	public void OldSavesAreTrimmedAndResetGameWipesThem()
	{
		Game.Start();
		TapBlock();
		PauseSave();
		string save = File.ReadAllText(Game.Saves().Single());
		string Copy(int hoursAgo)
		{
			string f = Path.Combine(Game.DataDir, "pc" + (1000 + hoursAgo) + ".xml");
			File.WriteAllText(f, save);
			File.SetLastWriteTimeUtc(f, DateTime.UtcNow.AddHours(-hoursAgo));
			return f;
		}

		// Under 10 saves nothing is trimmed.
		for (int h = 1; h <= 7; h++) Copy(h);
		Game.Run(31);
		Game.WaitForSave(8);
		Thread.Sleep(200);
		Assert.Equal(9, Game.Saves().Length);

		// From 10 on only the newest 5 stay.
		foreach (string f in Game.Saves()) File.Delete(f);
		string[] copies = Enumerable.Range(1, 12).Select(Copy).ToArray();
		Game.Run(31);
		Game.WaitForSave(12);
		for (int i = 0; i < 1000 && copies.Skip(5).Any(File.Exists); i++) Thread.Sleep(20); // trimmed on another worker thread
		Assert.All(copies.Skip(5), f => Assert.False(File.Exists(f)));
		Assert.All(copies.Take(4), f => Assert.True(File.Exists(f)));
		Assert.InRange(Game.Saves().Length, 5, 6);

		Game.Tap("ResetGame");
		Assert.Empty(Game.Saves());
		Assert.Equal(0, GameData.currentPicks);
	}

	[Fact]
	public void IdleEarningsFollowTheTimeAway()
	{
		Game.Start();
		GameData.ppsEquipmentLevels[0] = 1;
		GameData.updatePPS();
		double pps = GameData.picksPS;

		// Frames earn by the real seconds they take, and the game's clock counts those too.
		double picks = GameData.currentPicks;
		double real = Game.Away(30);
		Assert.True(GameData.currentPicks - picks < (real + 1) * pps, "no idle pay for 60 s or less");

		picks = GameData.currentPicks;
		real = Game.Away(120);
		Assert.InRange(GameData.currentPicks - picks, 120 * pps, (121 + 2 * real) * pps);
		Assert.False(ReturnRewardGUI.RewardGUIActive);

		// Without an unbiased clock the time away counts for one hour at most.
		Game.Away(7200);
		Assert.NotNull(Game.Find("+" + (3600 * pps).ToString("n0") + " picks", "Label"));
		Game.Tap("Collect");

		// A start 200 s after the last save pays those seconds.
		UnbiasedTime.Offset = TimeSpan.FromSeconds(-200);
		int n = Game.Saves().Length;
		var restart = System.Diagnostics.Stopwatch.StartNew();
		EngineHost.Quit();
		Game.WaitForSave(n);
		picks = GameData.currentPicks;
		Game.Start(Game.DataDir);
		Assert.InRange(GameData.currentPicks - picks, 199 * pps, (201 + 2 * restart.Elapsed.TotalSeconds) * pps);
	}

	[Fact]
	public void TapValueFollowsPPSAndCrits()
	{
		Game.Start();
		AllGear();
		int gained = 0; bool wasCrit = false; double damage = 0;
		Action<int, string, bool, double> hit = (p, text, crit, dam) => { gained = p; wasCrit = crit; damage = dam; };
		System.Random rand = ResourceManager.rand;
		GameData.TouchPickEvent += hit;
		try
		{
			// A tap is worth 40% of the picks per second (times the pickaxe's multiplier).
			int picks = (int)(0.4f * (float)GameData.picksPS) * PickaxeController.GetPickMult(Pickaxe.Wood);
			ResourceManager.rand = new Roll(0.99);
			TapBlock();
			Assert.Equal(picks, gained);
			Assert.False(wasCrit);
			Assert.Equal(PickaxeController.GetDamage(Pickaxe.Wood), damage);

			// A crit pays the crit bonus, at least one pick more, and hits harder.
			ResourceManager.rand = new Roll(0);
			TapBlock();
			Assert.True(wasCrit);
			Assert.Equal(Math.Max((int)(picks * PickaxeController.GetCritPicksBonus(Pickaxe.Wood)), picks + 1), gained);
			Assert.Equal(PickaxeController.GetDamage(Pickaxe.Wood) * PickaxeController.GetCritDamageBonus(Pickaxe.Wood), damage);
			Assert.Equal(1, GameData.critStrikes);
		}
		finally
		{
			ResourceManager.rand = rand;
			GameData.TouchPickEvent -= hit;
		}
	}

	/// <summary>A random source that always rolls the same value.</summary>
	class Roll : System.Random
	{
		readonly double v;
		public Roll(double v) { this.v = v; }
		protected override double Sample() { return v; }
		public override double NextDouble() { return v; }
	}
}
