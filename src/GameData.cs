/*
 * Holds the game's live state in static fields and runs most of the economy around it: mining
 * hits, chest buying and opening, gear and pickaxe purchases, biome and season switching, and save
 * loading. The static constructor seeds a fresh game, and LoadData later overwrites it from an
 * EncryptPrefs save, migrates older layouts, reapplies season, pickaxe and biome, recomputes PPS
 * and grants idle earnings. Purchases go through AttemptToSpendCurrency, which charges either the
 * block inventory or RunicDust. Most item changes end in updatePPS, which refreshes PPS, its text,
 * damage, drop chances and idle hit damage. Chests run through Chest_stateMachine, which uses
 * currentChestSize to tell whether a chest is on screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;

using UnityEngine;

using System.Runtime.InteropServices;
using Facebook.Unity;

//static class with constants and default states - do not store save data here.

public static class GameData {

	/// <summary>
	/// Creates the user id lazily as a 32-digit hex GUID ("N" format), but only once a load has
	/// succeeded; before that it returns the empty string. Clearing _userID, as resetData does,
	/// makes the next read after a load create a new id. The private setter is how LoadData
	/// restores a saved id.
	/// </summary>
	public static string userID {
		get {
			if (string.IsNullOrEmpty(_userID) && GameData.loadSucceeded) {
				_userID = Guid.NewGuid().ToString("N");
			}
			return _userID;
		}
		private set { _userID = value; }
	}
	private static string _userID = string.Empty;
	public static bool UserAchievementAuth = false;

	//constants
	public const string SAVEVERSION = "2.20";

	public const int MAX_GEAR_TIERS = 35;
	public const int MAXHEATUPEFFECTLEVEL = 3;
	public const int MAXHEATUPLEVELS = 3;
	/// <summary>
	/// A true swing gives twice the normal picks and 1.5 times the block progress; truePick applies
	/// both to a single Damage.HitFor result.
	/// </summary>
	public const int TRUE_SWING_PICK_MULTIPLIER = 2;
	public const double TRUE_SWING_DAM_MULTIPLIER = 1.5;

	/// <summary>
	/// Chest prices and the small chest base rate are read from GameBalance in the static
	/// constructor and again in UpdateChestCostData, so they are fields rather than constants.
	/// </summary>
	public static int CHEST_COST;
	public static int CHEST_COST_SALE;
	public const float GRAVITY_CONSTANT = 9.8f;
	public static double SMCHEST_COST_BASE_RATE;
	/// <summary>
	/// Each chance comes as a current value and its BASE ceiling. recalculateDropChance lowers the
	/// current one as the matching companion or seasonal item levels up, and it never rises above
	/// the base.
	/// </summary>
	public static double BONE_CHANCE_WOLFPPS;
	public static double BASE_BONE_CHANCE_WOLFPPS;
	/// <summary>
	/// Unlike the paired chances, this one has no base partner, and nothing in this class changes
	/// it after the constructor.
	/// </summary>
	public static double CORNUCOPIA_CHANCE;
	public static double PUMPKIN_CHANCE_PUMPKINPPS;
	public static double BASE_PUMPKIN_CHANCE_PUMPKINPPS;
	public static double SNOWFLAKE_CHANCE_SNOWFLAKEPPS;
	public static double BASE_SNOWFLAKE_CHANCE_SNOWFLAKEPPS;
	/// <summary>
	/// CurrentGravity is the value in effect. UpdateGravity picks it from the biome and pickaxe
	/// values, and each of those equals GRAVITY_CONSTANT when that source sets nothing else.
	/// </summary>
	public static float CurrentGravity;
	public static float CurrentBiomeGravity;
	public static float CurrentPickaxeGravity;

	/// <summary>
	/// Of these rate URLs, only GoogleRateURL is used in this class, by OpenAppStore.
	/// </summary>
	public const string GoogleRateURL = "http://rateandroid.game.example";
	public const string iOSRateURL = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";
	public const string AmazonRateURL = "amzn://apps/android?asin=YOUR_ASIN";
	public const string WindowsPhone10RateURL = "ms-windows-store://pdp/?ProductId=YOUR_PRODUCT_ID";
	public const string WindowsPhone81RateURL = "http://windowsphone.com/s?appid=YOUR_APP_ID";
	/// <summary>
	/// string.Format fills slots {0}, {1} and {2} of the form URLs with the operating system,
	/// player id and packed version; see SupportURL.
	/// </summary>
	private const string SupportFormURL = "https://docs.google.com/forms/d/e/YOUR_SUPPORT_FORM_ID/viewform?entry.1440571291&entry.20939079&entry.643581824={0}&entry.824876175={1}&entry.2037718131={2}";
	private const string FeedbackFormURL = "https://docs.google.com/forms/d/e/YOUR_FEEDBACK_FORM_ID/viewform?entry.1685936727&entry.1440571291&entry.643581824={0}&entry.824876175={1}&entry.2037718131={2}";

	//state
	public static bool isLoading;
	/// <summary>
	/// Restored from the save and cleared by resetData; while it is set, ProcessEvents shows the
	/// mandatory update popup.
	/// </summary>
	public static bool updateRequired;
	public static double totalBlocks;
	/// <summary>
	/// activeBlockInventory holds spendable block counts and totalBlockInventory holds lifetime
	/// counts, both indexed by BlockIndex. Purchases only subtract from the active array.
	/// </summary>
	public static int[] activeBlockInventory;
	public static int[] totalBlockInventory;
	public static bool[] pickaxesUnlocked;
	public static int[] pickaxeLevels;
	public static bool[] biomesUnlocked;
	public static int[] biomeItems;
	public static int[] ppsEquipmentLevels;
	public static int[] ppsCompanionLevels;
	public static int[] seasonalItemLevels;
	public static bool[] chestTreasures;
	public static bool[] seasonalTreasures;
	public static float FuelMultiplier;
	public static float LighterMultiplier;
	public static int BlockDoublerLevel;
	public static int HopperLevel;
	public static int AbilityPotionUsageCounter;
	public static int AbilitySpellUsageCounter;
	public static int AbilityTNTUsageCounter;
	public static int AbilityDrillUsageCounter;
	public static float AbilityPotionCritHitCounter;
	public static bool[] achievementsEarned;
	public static bool[] GachievementsEarned;
	/// <summary>
	/// These three fields describe the one companion currently offered for blocks.
	/// generateRandomPPSForPurchase rolls them together, and LoadData restores them together.
	/// </summary>
	public static int randPPSitem;
	public static int randBlockPPSitemIndex;
	public static int randPPSitemCost;
	/// <summary>
	/// Set by setActiveBiomeWithEffect when a transition starts and cleared at the end of
	/// setActiveBiome.
	/// </summary>
	public static bool biomeChangeInProgress;
	public static DateTime lastSaveTime;
	/// <summary>
	/// False until LoadData finishes, and false again while a cloud load is pending; the userID
	/// getter creates no id while it is false.
	/// </summary>
	public static bool loadSucceeded;
	public static int glassPicksBroken;
	public static int onFireCount;
	public static int timeTravelCount;
	public static int creepersExploded;
	public static int ocelotsPetted;
	public static int tumbleweedKilled;
	public static int starfishKilled;
	public static int guardianKilled;
	public static int asteroidKilled;
	public static int onFireCounter;
	public static bool rateDisabled;
	public static int ratePopUpDayOfYear;
	public static bool AchievementPopUpReply;
	public static Struts.RatePopUp RateStatus;
	public static bool CloudPopupReply;
	public static bool audioEnabled;
	public static bool vibrateEnabled;
	public static bool vibrateCreepEnabled;
	public static bool chestNotifEnabled;
	public static bool abilityNotifEnabled;
	public static bool shadowsEnabled;
	public static bool firstChest;
	public static bool[] tutorialStates;
	public static int totalAdViews;
	public static int lastAdDayOfTheYear;
	public static bool isAdAvailable;
	/// <summary>
	/// Chest closes left before the push permission popup. CheckForNotifPrompt counts it down and
	/// sets it back to 3 after prompting.
	/// </summary>
	public static int pushNotifPermPromptChestsRemaining;
	public static bool pushNotifPermRequested;
	public static bool magicCrumbs;
	public static int daysRewardedStreak;
	public static int lastDailyDayRewarded;
	public static int maxRewardStreak;
	public static int lastGemReward;
	public static float OcelotCritDuration;
	public static float OcelotCritPercent;
	public static bool isOcelotActive;
	public static bool ampCodesPromptShown;
	/// <summary>
	/// Comma-separated code:time pairs read by ProcessEvents; an empty value or "none" means no
	/// events.
	/// </summary>
	public static string specialEventList;
	/// <summary>
	/// Event codes applied during the current ProcessEvents pass. SetActiveEvent uses it to apply
	/// each code once, and ProcessEvents uses it to check that the active season is still listed.
	/// </summary>
	private static List<string> specialEventListProcessed;
	public static int lastShareDayOfTheYear;
	public static string playfabID;
	public static string CustomID;
	public static bool accountSyncedFB;
	public static DateTime segmentsChecked;
	public static DateTime statsPushed;
	/// <summary>
	/// The chest prefab instance while a chest is showing; it is created in EnableChest and
	/// destroyed in DisableChest.
	/// </summary>
	private static GameObject chest_gameObject;
	/// <summary>
	/// Set by AwardLargeChest and cleared at the end of handleChestDrops; it is also saved and
	/// restored.
	/// </summary>
	public static bool IsChestPending;
	/// <summary>
	/// Runs of chests without a reward. chestMemPickaxe and chestMemPickaxeLg count chests without
	/// a pickaxe from small and large chests; chestMemUpgrade counts non-large chests without a
	/// treasure. handleChestDrops resets a counter to 0 when that reward drops.
	/// </summary>
	public static int chestMemPickaxe;
	public static int chestMemPickaxeLg;
	public static int chestMemUpgrade;
	public static int iAPsPurchased;
	public static int validIAPsPurchased;
	public static int totalRunicEarned;
	public static int totalRunicEarnedFromOfferwall;
	public static bool validatedIAPpurchased;
	/// <summary>
	/// runicSaleOffered stays true once the sale has been offered. runicSaleEnabled lasts only
	/// until the next large chest purchase, so the sale price applies to one chest.
	/// </summary>
	public static bool runicSaleOffered;
	public static bool runicSaleEnabled;
	public static bool spooky2016seen;
	public static bool harvest2016seen;
	public static bool winter2016seen;
	public static bool newyear2017seen;
	public static bool heartpick2017seen;
	public static int totalRunicFoundOrganically;
	/// <summary>
	/// Folder for save files, chosen by InitPath among the candidate storage folders.
	/// </summary>
	public static string StoragePath;

	/// <summary>
	/// Seeds a fresh game, and the order matters. Chest rates are read before updatePriceSmallChest
	/// uses them. biomesUnlocked is filled before generateRandomPPSForPurchase reads TopBiomeIndex.
	/// The touch stopwatch starts here, so the first tap is already timed. With chestsOpened at 0,
	/// the small chest starts at 500 picks.
	/// </summary>
	static GameData() {
		CHEST_COST = GameBalance.gameBalance.LargeChestCost;
		CHEST_COST_SALE = GameBalance.gameBalance.LargeChestSaleCost;
		SMCHEST_COST_BASE_RATE = GameBalance.gameBalance.SmallChestCostBaseRate;
		BONE_CHANCE_WOLFPPS = 0.005d;
		BASE_BONE_CHANCE_WOLFPPS = 0.005d;
		CORNUCOPIA_CHANCE = 0.0002d;
		PUMPKIN_CHANCE_PUMPKINPPS = 0.001d;
		BASE_PUMPKIN_CHANCE_PUMPKINPPS = 0.001d;
		SNOWFLAKE_CHANCE_SNOWFLAKEPPS = 0.01d;
		BASE_SNOWFLAKE_CHANCE_SNOWFLAKEPPS = 0.01d;
		CurrentGravity = GRAVITY_CONSTANT;
		CurrentBiomeGravity = GRAVITY_CONSTANT;
		CurrentPickaxeGravity = GRAVITY_CONSTANT;
		AbilityPotionUsageCounter = 0;
		AbilitySpellUsageCounter = 0;
		AbilityTNTUsageCounter = 0;
		AbilityDrillUsageCounter = 0;
		AbilityPotionCritHitCounter = 0f;
		biomeChangeInProgress = false;
		touchLimitStopwatch = Stopwatch.StartNew();
		onFireCounter = 0;
		rateDisabled = false;
		ratePopUpDayOfYear = 0;
		AchievementPopUpReply = false;
		CloudPopupReply = false;
		totalAdViews = 0;
		lastAdDayOfTheYear = 0;
		isAdAvailable = false;
		pushNotifPermPromptChestsRemaining = 1;
		magicCrumbs = false;
		daysRewardedStreak = 0;
		lastDailyDayRewarded = 0;
		maxRewardStreak = 0;
		lastGemReward = 0;
		OcelotCritDuration = 15f;
		OcelotCritPercent = 0.5f;
		isOcelotActive = false;
		lastShareDayOfTheYear = 0;
		CustomID = string.Empty;
		accountSyncedFB = false;
		chestMemPickaxe = 0;
		chestMemPickaxeLg = 0;
		chestMemUpgrade = 0;
		totalRunicEarned = 0;
		totalRunicEarnedFromOfferwall = 0;
		totalRunicFoundOrganically = 0;
		StoragePath = string.Empty;
		currentChestSize = Struts.ChestSize.none;
		ACTIVE_SEASON = Struts.SpecialEvent.None;
		LighterMultiplier = FuelMultiplier = 0f;
		BlockDoublerLevel = HopperLevel = 0;
		iAPsPurchased = validIAPsPurchased = 0;
		IsChestPending = UserAchievementAuth = false;

		critStrikes = picksPS = touchPicks = truePicks = currentPicks = totalPicks = 0d;
		totalBlocksBroken = totalBlocks = ppsIdleHitDamage = 0d;

		picksPStext = picksPStext5x = "0 pps";

		totalRunicEarnedFromOfferwall = totalRunicEarned = timeTravelCount = onFireCount = glassPicksBroken = chestsOpened = 0;
		asteroidKilled = guardianKilled = starfishKilled = tumbleweedKilled = ocelotsPetted = creepersExploded = 0;

		// Sized one past the number of BlockIndex names, so an index equal to that count is still
		// in range.
		activeBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length+1];
		totalBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length+1];
		achievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
		GachievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
		achievementsEarned[(int)Achievements.AcIds.FirstBlockBroken] = false;

		// Nine slots with only index 0 unlocked. TopBiomeIndex stops at the first locked entry.
		biomesUnlocked = new bool[] {true, false, false, false, false, false, false, false, false};
		pickaxesUnlocked = new bool[Enum.GetNames(typeof(Pickaxe)).Length];
		pickaxesUnlocked[(int)Pickaxe.Wood] = true; //only wood is unlocked!
		pickaxeLevels = new int[Enum.GetNames(typeof(Pickaxe)).Length];
		// Unlocked pickaxes start at level 1. newParametersMigration follows the same rule and
		// lifts any unlocked pickaxe at level 0 to 1.
		pickaxeLevels[(int)Pickaxe.Wood] = 1;
		ppsEquipmentLevels = new int[Enum.GetNames(typeof(Struts.PPSEquipment)).Length];
		ppsCompanionLevels = new int[Enum.GetNames(typeof(Struts.PPSCompanion)).Length];
		seasonalItemLevels = new int[Enum.GetNames(typeof(Struts.SeasonalItem)).Length];
		chestTreasures = new bool[Enum.GetNames(typeof(Struts.ChestTreasure)).Length];
		seasonalTreasures = new bool[Enum.GetNames(typeof(Struts.SeasonalTreasure)).Length];
		biomeItems = new int[Enum.GetNames(typeof(Struts.BiomeItem)).Length];

		// Both dates come from UnbiasedTime rather than DateTime.Now; LoadData replaces them with
		// the saved values.
		firstLaunchDate = UnbiasedTime.Instance.UtcNow();
		lastSaveTime = UnbiasedTime.Instance.UtcNow();
		RateStatus = Struts.RatePopUp.NotNow;
		PickaxePowerController.Init();

		runicSaleEnabled = runicSaleOffered = validatedIAPpurchased = false;

		audioEnabled = true; shadowsEnabled = abilityNotifEnabled = chestNotifEnabled = vibrateCreepEnabled = vibrateEnabled = false; gfxQualitySetting = 2;

		// Every tutorial starts enabled. DisableTutorial turns entries off one at a time, and the
		// array is saved with the game.
		tutorialStates = new bool[Enum.GetNames(typeof(Struts.TutorialType)).Length];
		for (int i=0;i<tutorialStates.Length;i++) {
			tutorialStates[i] = true;
		}

		// Both start at DateTime's default value.
		segmentsChecked = new DateTime();
		statsPushed = new DateTime();
		loadSucceeded = false;
		specialEventList = string.Empty;
		specialEventListProcessed = new List<string>();

		// These run last because they need the values set above. currentBiome is assigned directly
		// rather than through setActiveBiome, so no level is activated and no BiomeChange event
		// fires during construction.
		updatePriceSmallChest(); 
		PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, false, true);
		currentBiome = new Plain();
		generateRandomPPSForPurchase();
	}

	//dynamic variables
	public static Struts.SpecialEvent ACTIVE_SEASON {get; private set; }
	/// <summary>
	/// Recomputed by updatePPS. LoadData copies the saved value first, but calls updatePPS later in
	/// the same load, which replaces it.
	/// </summary>
	public static double picksPS { get; private set; }
	public static string picksPStext {get; private set; }
	public static string picksPStext5x {get; private set; }
	/// <summary>
	/// totalPicks counts every pick ever earned and currentPicks is the spendable balance.
	/// EarnPicks raises both; SpendPicks lowers only currentPicks.
	/// </summary>
	public static double totalPicks {get; private set; }
	public static double currentPicks {get; private set; }
	public static double truePicks { get; private set; }
	public static double touchPicks { get; private set; }
	public static double critStrikes { get; private set; }
	public static double ppsIdleHitDamage { get; private set; }
	public static Biome currentBiome {get; private set; }
	public static double totalBlocksBroken {get; private set; }
	public static int chestsOpened { get; private set; }

	public static DateTime firstLaunchDate {get; private set; }

	public static int gfxQualitySetting { get; private set; }
	public static Struts.ChestSize currentChestSize {get; private set; }
	/// <summary>
	/// The small chest price as a rounded number and as display text, both set together by
	/// updatePriceSmallChest through truncatePriceAndFormat.
	/// </summary>
	public static double currentSMChestCost { get; private set; }
	public static string currentSMChestCostText { get; private set; }

	/// <summary>
	/// BiomeChange fires at the end of each real switch in setActiveBiome. QualityChange fires only
	/// for a valid level in SetGFXQualityLevel. BlockMaterialUpdate fires only through
	/// SignalBlockMaterialUpdate.
	/// </summary>
	public static event Action BiomeChange;
	public static event Action QualityChange;
	public static event Action BlockMaterialUpdate;

    public static event Action<int,string,bool,double> TouchPickEvent; //swing, critical, hit value
    /// <summary>
    /// Raised by truePick with the doubled picks and the 1.5 times progress.
    /// </summary>
    public static event Action<int,string,bool,double> SwingPickEvent;
	/// <summary>
	/// Raised by updatePPS only when the newly computed PPS differs from the previous value.
	/// </summary>
	public static event Action PPSChangeEvent;

	//functions
    public static void testingData() {
        currentPicks = UnityEngine.Random.Range(100, 123456780);
        for (int i = 0; i < Enum.GetNames(typeof(BlockIndex)).Length; i++) {
            if ((BlockIndex)i == BlockIndex.Runic) { continue; }
            int blockToAdd = UnityEngine.Random.Range(1, 123456);
            activeBlockInventory[i] += blockToAdd;
            totalBlockInventory[i] += blockToAdd;
            totalBlocks += blockToAdd;
        }
        RunicDust.AwardRunic(UnityEngine.Random.Range(5, 25), false);
    }
    /// <summary>
    /// Returns the game to a fresh start without rerunning the static constructor. All runic is
    /// spent through RunicDust, and abilities drop to level 0 with no cooldown. The biome is forced
    /// back to Plain while biomesUnlocked still holds the old array; that array is rebuilt further
    /// down.
    /// </summary>
    public static void resetData() {
		PrestigeController.SetupPrestige(0);
		currentChestSize = Struts.ChestSize.none;
		ACTIVE_SEASON = Struts.SpecialEvent.None;
		LighterMultiplier = FuelMultiplier = 0f; 
		BlockDoublerLevel = HopperLevel = 0;
		iAPsPurchased = validIAPsPurchased = totalAdViews = 0;
		lastGemReward = maxRewardStreak = lastDailyDayRewarded = daysRewardedStreak = 0;
		accountSyncedFB = updateRequired = UserAchievementAuth = IsChestPending = false;
		runicSaleEnabled = runicSaleOffered = validatedIAPpurchased = false;
		
		critStrikes = picksPS = touchPicks = truePicks = currentPicks = totalPicks = 0d;
		picksPStext = picksPStext5x = "0 pps";
		ppsIdleHitDamage = PickaxePowerController.CurrentCooldown = 0f;
		totalBlocksBroken = totalBlocks = 0d;

		totalRunicEarnedFromOfferwall = totalRunicEarned = timeTravelCount = onFireCount = glassPicksBroken = chestsOpened = 0;
		asteroidKilled = guardianKilled = starfishKilled = tumbleweedKilled = ocelotsPetted = creepersExploded = 0;

		AbilityDrillUsageCounter = AbilityTNTUsageCounter = AbilitySpellUsageCounter = AbilityPotionUsageCounter = 0;

		chestMemUpgrade = chestMemPickaxeLg = chestMemPickaxe = 0;
		
		// Spending the whole current balance is how runic is zeroed.
		RunicDust.SpendRunic(RunicDust.GetRunic(), "reset");

		updatePriceSmallChest(); 
		PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, false, true);
		foreach (Ability ab in PlayerController.AbilityArray) { ab.SetLevel(0); ab.SetCoolDown(0); }
		ResourceManager.AbilityGUIController.UpdateUnlocks();

		// Nulling the biome makes setActiveBiome build a new Plain even when Plain is already
		// active, so its block data starts over.
		currentBiome = null;
		setActiveBiome(Struts.Biomes.Plain);
		activeBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length+1];
		totalBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length+1];
		achievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
		GachievementsEarned = new bool[Enum.GetNames(typeof(Achievements.AcIds)).Length];
		achievementsEarned[(int)Achievements.AcIds.FirstBlockBroken] = false;
		biomesUnlocked = new bool[] {true, false, false, false, false, false, false, false, false};
		// Runs after biomesUnlocked is reset, so the offer is drawn only from blocks up to the
		// first biome.
		generateRandomPPSForPurchase();

        pickaxeLevels = new int[Enum.GetNames(typeof(Pickaxe)).Length];
        pickaxeLevels[(int)Pickaxe.Wood] = 1;
        pickaxesUnlocked = new bool[Enum.GetNames(typeof(Pickaxe)).Length];
        pickaxesUnlocked[(int)Pickaxe.Wood] = true; //only wood is unlocked!
		ppsEquipmentLevels = new int[Enum.GetNames(typeof(Struts.PPSEquipment)).Length];
		ppsCompanionLevels = new int[Enum.GetNames(typeof(Struts.PPSCompanion)).Length];
		seasonalItemLevels = new int[Enum.GetNames(typeof(Struts.SeasonalItem)).Length];
		chestTreasures = new bool[Enum.GetNames(typeof(Struts.ChestTreasure)).Length];
		seasonalTreasures = new bool[Enum.GetNames(typeof(Struts.SeasonalTreasure)).Length];
		biomeItems = new int[Enum.GetNames(typeof(Struts.BiomeItem)).Length];

		segmentsChecked = statsPushed = new DateTime();
		// Clearing _userID lets the getter create a new id on the next read once loadSucceeded is
		// true.
		_userID = specialEventList = string.Empty;
		Damage.UpdateCurrentStats();
		CustomID = string.Empty;
	}

    /// <summary>
    /// Turns the whole block inventory into runic before wiping it, and relocks every biome except
    /// index 0. PPS is recomputed before the small chest is priced, so the price uses the new PPS.
    /// At prestige level 1 the Wood pickaxe is re-equipped; other levels only refresh damage. If
    /// Plain is already active, its block data is reinitialised in place, because setActiveBiome
    /// does nothing for the biome that is already current.
    /// </summary>
    public static void ExecutePrestigeDataReset() {
        int r = PrestigeController.GetRunicTotalOfInventory();
        RunicDust.AwardRunic(r, false);
        PrestigeController.BlockArrayReset();
        biomesUnlocked = new bool[] { true, false, false, false, false, false, false, false, false };
        ResourceManager.AbilityGUIController.UpdateUnlocks();
        updatePPS();
		updatePriceSmallChest();

        if (PrestigeController.Level == 1) {
            PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, true, false);
        } else {
            Damage.UpdateCurrentStats();
        }
        if (currentBiome.biomeLocation != Struts.Biomes.Plain) {
            GameData.setActiveBiome(Struts.Biomes.Plain);
        } else {
            currentBiome.InitBlockData();
        }

        ResourceManager.mainGUI.returnToDefaultGUI();
		
		// Logs the new prestige level with the runic granted from the inventory.
		AppEventsLogger.LogPrestige(PrestigeController.Level, r);
	}

	/// <summary>
	/// Chooses StoragePath among Unity's persistent data path and, on Android, the app's internal
	/// and external files folders. Off Android the JNI block throws and the empty catch swallows
	/// it. That leaves only the persistent path, which the single-candidate branch then uses.
	/// </summary>
	public static void InitPath() {
		string androidExternalPath = string.Empty;
		string androidInternalPath = string.Empty;

		List<string> pathsToCheck = new List<string>(){      };

		pathsToCheck.Add(Application.persistentDataPath);

		try {
			// Calls ContextWrapper.getFilesDir and getExternalFilesDir(null) through raw JNI, then
			// reads each returned File's absolute path.
			using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
					IntPtr androidClass = AndroidJNI.FindClass("android/content/ContextWrapper");
					// getExternalFilesDir missing from AndroidJNIHelper
					IntPtr getExternalFilesDirID = AndroidJNIHelper.GetMethodID(androidClass, "getExternalFilesDir", "(Ljava/lang/String;)Ljava/io/File;");
					IntPtr getFilesDirID = AndroidJNIHelper.GetMethodID(androidClass, "getFilesDir", "()Ljava/io/File;");

					jvalue[] null_arg = AndroidJNIHelper.CreateJNIArgArray(new object[1]);
					IntPtr filesObject     = AndroidJNI.CallObjectMethod(currentActivity.GetRawObject(),	getFilesDirID,		new jvalue[0]);
					IntPtr externalFiles   = AndroidJNI.CallObjectMethod(currentActivity.GetRawObject(),	getExternalFilesDirID,	null_arg);

					IntPtr filesClass		= AndroidJNI.FindClass("java/io/File");
					IntPtr getAbsolutePathID= AndroidJNIHelper.GetMethodID(filesClass, "getAbsolutePath", "()Ljava/lang/String;");

					// The internal path is stored here, but the selection below always replaces it
					// or returns with another value.
					StoragePath = AndroidJNI.CallStringMethod(filesObject, getAbsolutePathID, new jvalue[0]);
					androidExternalPath = AndroidJNI.CallStringMethod(externalFiles,   getAbsolutePathID, new jvalue[0]);
					androidInternalPath = AndroidJNI.CallStringMethod(filesObject,     getAbsolutePathID, new jvalue[0]);
					// A path equal to one already listed is not added again, so the list can hold
					// one, two or three distinct folders.
					if (!pathsToCheck.Contains(androidExternalPath)) {
						pathsToCheck.Add(androidExternalPath);
					}
					if (!pathsToCheck.Contains(androidInternalPath)) {
						pathsToCheck.Add(androidInternalPath);
					}
				}
			}
		} catch (Exception){ }

		try {
			Dictionary<string, KeyValuePair<string,double>> possiblePaths = new Dictionary<string, KeyValuePair<string,double>>();

			// A single candidate needs no disk check.
			if (pathsToCheck.Count == 1) {
					StoragePath = pathsToCheck[0];
					return;
				}
			if (pathsToCheck.Count == 0) {
					StoragePath = Application.persistentDataPath;
					return;
				}
			// With two folders, a folder is chosen outright when only it holds files matching
			// "pc*". If both or neither do, the full scan below decides.
			if (pathsToCheck.Count == 2) { //if we only had two options check to see if TeamID changed
				DirectoryInfo ex = new DirectoryInfo(pathsToCheck[0]);
				DirectoryInfo inter = new DirectoryInfo(pathsToCheck[1]);
				FileInfo[] exExists = ex.GetFiles("pc*");
				FileInfo[] interExists = inter.GetFiles("pc*");
				if (interExists.Length == 0 && exExists.Length > 0)         { StoragePath = pathsToCheck[0]; return; }
				if (exExists.Length == 0 && interExists.Length > 0)         { StoragePath = pathsToCheck[1]; return; }
			}

			// In each folder, saves are tried newest first by last write time. The first one
			// EncryptPrefs can load records that folder together with the save's totalPicks. A
			// folder whose files all fail to load is left out.
			for (int i=0; i<pathsToCheck.Count;i++) {
				
				DirectoryInfo curretPath = new DirectoryInfo(pathsToCheck[i]);
				FileInfo[] possibleSaveFiles = curretPath.GetFiles("pc*");
				if (possibleSaveFiles.Length > 0) {
					Array.Sort(possibleSaveFiles, (f1, f2) => f2.LastWriteTimeUtc.CompareTo(f1.LastWriteTimeUtc));
					for (int j=0; j<possibleSaveFiles.Length;j++) {
						EncryptPrefs ePref = EncryptPrefs.LoadSingleFileFromDisk(possibleSaveFiles[j].FullName);
						if (ePref != null) {
							possiblePaths.Add(pathsToCheck[i],new KeyValuePair<string,double>(possibleSaveFiles[j].FullName, ePref.totalPicks));
							break;
						}
					}
				}
			}

			// With no loadable save in any folder, the persistent data path is used.
			if (possiblePaths.Count == 0) {
					StoragePath = Application.persistentDataPath;
					return;
			} else {
				// Picks the folder whose save has the most totalPicks. The strict greater-than
				// keeps the earlier key on a tie. Example: totals of 1,200 and 950 choose the
				// first folder.
				List<string> keyList = possiblePaths.Keys.ToList<string>();
				KeyValuePair<string,double> saveWithMostTP = new KeyValuePair<string,double>(keyList[0], possiblePaths[keyList[0]].Value);
				for (int i=1;i<keyList.Count;i++) {
					if (possiblePaths[keyList[i]].Value > saveWithMostTP.Value) {
						saveWithMostTP = new KeyValuePair<string,double>(keyList[i], possiblePaths[keyList[i]].Value);
					}
				}
				StoragePath = saveWithMostTP.Key; //this is our main save directory
				//now we need to sanitize any possible other stragling files
				for (int i=0;i<pathsToCheck.Count;i++) {
					// Every "pc*" file in each other candidate folder is deleted, so only the
					// chosen folder keeps save files.
					if (StoragePath != pathsToCheck[i]) {
						DirectoryInfo secondaryPath = new DirectoryInfo(pathsToCheck[i]);
						FileInfo[] allFiles = secondaryPath.GetFiles("pc*");
						for (int j=0;j<allFiles.Length;j++) {
							File.Delete(allFiles[j].FullName);
						}
					}
				}
			}
		} catch (Exception){
			// Any I/O or load error during the choice falls back to the persistent data path.
			StoragePath = Application.persistentDataPath;
		}
	}
	

	/// <summary>
	/// Rebuilds PPS from scratch from every level array, so it can be called after any change
	/// without drift. Equipment, biome items, companions and seasonal items add up to a base. Owned
	/// treasures add up to a fraction that multiplies that base. Example: a base of 100 with
	/// treasures totalling 0.25 gives 100 + 100·0.25 = 125.
	/// </summary>
	public static void updatePPS() {
		double totalPpsFromEquipment = 0;
		for (int i=0;i<ppsEquipmentLevels.Length;i++) {
			totalPpsFromEquipment += PPSGear.GetPPSrateForItem((Struts.PPSEquipment)i, ppsEquipmentLevels[i]);
		}

		double totalPpsFromBiome = 0;
		for (int i=0;i<biomeItems.Length;i++) {
			totalPpsFromBiome += PPSBiomeItems.GetPPSrateForItem((Struts.BiomeItem)i, biomeItems[i]);
		}

		double totalPpsFromCompanion = 0d;
		for (int i=0;i<ppsCompanionLevels.Length;i++) {
			// Only levels above zero count, and strength grows linearly with level: a companion of
			// strength 2 at level 3 adds 6.
			if (ppsCompanionLevels[i] > 0) {
				totalPpsFromCompanion += Struts.getPPSCompanionStrength((Struts.PPSCompanion)i) * ppsCompanionLevels[i];
			}
		}
		double totalPpsFromTreasure = 0d;

		double totalPpsFromSeasonalItems = 0d;
		for (int i=0;i<seasonalItemLevels.Length;i++) {
			if (seasonalItemLevels[i] > 0) {
				totalPpsFromSeasonalItems += Struts.getSeasonalItemStrength((Struts.SeasonalItem)i) * seasonalItemLevels[i];
			} 
		}

		// Treasures are on/off flags. Each owned one adds its strength to the multiplier, not to
		// the base.
		for (int i=0;i<chestTreasures.Length;i++) {
			if (chestTreasures[i]) totalPpsFromTreasure += Struts.getTreasureStrength((Struts.ChestTreasure)i);
		}
		for (int i=0;i<seasonalTreasures.Length;i++) {
			if (seasonalTreasures[i]) totalPpsFromTreasure += Struts.getSeasonalTreasureStrength((Struts.SeasonalTreasure)i);
		}
		
		double baseGearPPS = totalPpsFromEquipment + totalPpsFromBiome + totalPpsFromCompanion + totalPpsFromSeasonalItems; //PPS that is boosted by powerups and treasure
		double finalPpsStrength = baseGearPPS + (baseGearPPS*totalPpsFromTreasure);

        // The event fires only on a real change, so repeated calls with the same levels raise
        // nothing.
        if (picksPS != finalPpsStrength) {
            picksPS = finalPpsStrength;
            if (PPSChangeEvent != null) {
                PPSChangeEvent();
            }
        }
		
		// Damage is refreshed once picksPS is final, and before idle hit damage is recomputed
		// below.
		Damage.UpdateCurrentStats();

		string ppsTextInfo = string.Empty;
		string ppsTextInfo5x = string.Empty;
		// Builds one decimal digit by truncation, not rounding. Example: 12.34 gives 123.4 − 120 ≈
		// 3.4, cast to 3, so the suffix is ".3 pps". A whole value such as 12 gets just " pps".
		int ppsRemainder = (int)(10d * picksPS - (10d * Math.Truncate(picksPS)));
		if (ppsRemainder > 0) {
			ppsTextInfo = "." + ppsRemainder.ToString();
		}
		ppsTextInfo = ppsTextInfo + " pps";

		picksPStext = GUIUtil.SuffixifyDoubleWithComma(picksPS) + ppsTextInfo;

		// The same text for five times the PPS. Example: 12.34·5 = 61.7 gives the suffix ".7 pps".
		double ppsx5 = picksPS * 5d;
		ppsRemainder = (int)(10d * ppsx5 - (10d * Math.Truncate(ppsx5)));
		if (ppsRemainder > 0) {
			ppsTextInfo5x = "." + ppsRemainder.ToString();
		}
		ppsTextInfo5x = ppsTextInfo5x + " pps";

		picksPStext5x = GUIUtil.SuffixifyDoubleWithComma(ppsx5) + ppsTextInfo5x;

		ResourceManager.mainGUI.UpdatePPSTextFonts();
		// The wolf bone chance is recalculated on every call. Pumpkin is recalculated only during
		// Harvest, and snowflake only during Winter or NewYear, so out of season those chances
		// keep their last value.
		recalculateDropChance(Struts.ItemType.Companion, (int)Struts.PPSCompanion.Wolf, ref BONE_CHANCE_WOLFPPS, BASE_BONE_CHANCE_WOLFPPS);
		if (ACTIVE_SEASON == Struts.SpecialEvent.Harvest) { recalculateDropChance(Struts.ItemType.SeasonalItem, (int)Struts.SeasonalItem.Pumpkin, ref PUMPKIN_CHANCE_PUMPKINPPS, BASE_PUMPKIN_CHANCE_PUMPKINPPS); }
		if (ACTIVE_SEASON == Struts.SpecialEvent.Winter || ACTIVE_SEASON == Struts.SpecialEvent.NewYear)	{ recalculateDropChance(Struts.ItemType.SeasonalItem, (int)Struts.SeasonalItem.Snowflake, ref SNOWFLAKE_CHANCE_SNOWFLAKEPPS, BASE_SNOWFLAKE_CHANCE_SNOWFLAKEPPS); }

		updateIdleHitDamage();
		// Achievement checks see the final PPS.
		Achievements.PPSUnlock(picksPS);
	}

	/// <summary>
	/// Re-reads the chest prices and the small chest base rate from GameBalance; the current small
	/// chest price is not recomputed here.
	/// </summary>
	public static void UpdateChestCostData () {
		CHEST_COST = GameBalance.gameBalance.LargeChestCost;
		CHEST_COST_SALE = GameBalance.gameBalance.LargeChestSaleCost;
		SMCHEST_COST_BASE_RATE = GameBalance.gameBalance.SmallChestCostBaseRate;
	}

	/// <summary>
	/// Idle hit damage scales with how close PPS is to the biome's threshold, capped at the biome's
	/// full idle max hit. Example: PPS 50 against a threshold of 200 with a max hit of 8 gives
	/// 50/200·8 = 2; PPS 300 against the same threshold gives 8. Zero PPS gives zero.
	/// </summary>
	private static void updateIdleHitDamage() {
		double dPPSpercentOfMaxThreshold = 0d;

		if (picksPS == 0d) {
			ppsIdleHitDamage = 0d;
			return;
		}

		if (picksPS > currentBiome.CurrentPPSThresholdMax) {
			dPPSpercentOfMaxThreshold = 1d;
		} else {
			dPPSpercentOfMaxThreshold = picksPS / currentBiome.CurrentPPSThresholdMax;
		}

		ppsIdleHitDamage = dPPSpercentOfMaxThreshold * currentBiome.biomeIdleMaxHit;
	}

	/// <summary>
	/// The chance is e^(-0.05·level - 5.3). Example: level 1 gives e^-5.35 ≈ 0.00475, and level 10
	/// gives e^-5.8 ≈ 0.00303. A result above the base chance is clamped to the base.
	/// Level 0 leaves the chance unchanged.
	/// </summary>
	public static void recalculateDropChance(Struts.ItemType type, int index, ref double GLOBAL_CHANCE, double BASE_CHANCE) {
		// Any other item type keeps level 0, so the chance stays as it was. The index must be
		// valid for the chosen level array.
		int level = 0;
		switch (type) {
		case Struts.ItemType.Companion:
			//recalculate odds
			level = ppsCompanionLevels[index];
			break;
		case Struts.ItemType.SeasonalItem:
			//recalculate odds
			level = seasonalItemLevels[index];
			break;
		default:
			break;
		}
		
		if (level > 0) {
			double m = -0.05 * level - 5.3d;
			GLOBAL_CHANCE = Math.Pow(Math.E, m);

			if (GLOBAL_CHANCE > BASE_CHANCE) {
				GLOBAL_CHANCE = BASE_CHANCE;
			}
			if (GLOBAL_CHANCE < 0d) {
				GLOBAL_CHANCE = 0d;
			}
		}
	}

	/// <summary>
	/// Flags are indexed by the TutorialType value; true means the tutorial is enabled.
	/// </summary>
	public static bool IsTutorialEnabled(Struts.TutorialType type) {
		return tutorialStates[(int)type];
	}
	public static void DisableTutorial(Struts.TutorialType type) {
		tutorialStates[(int)type] = false;
	}

	/// <summary>
	/// A biome value different from GRAVITY_CONSTANT wins, then a pickaxe value that differs from
	/// it. When both equal the constant, the last assignment stores the biome value, which is then
	/// the constant. Example: biome 9.8 and pickaxe 4.0 give 4.0; biome 3.0 gives 3.0 whatever the
	/// pickaxe is.
	/// </summary>
	public static void UpdateGravity() {
        //biome gravity takes priority
        if (GameData.CurrentBiomeGravity != GameData.GRAVITY_CONSTANT) {
            GameData.CurrentGravity = GameData.CurrentBiomeGravity;
            return;
        }
        if (GameData.CurrentPickaxeGravity != GameData.GRAVITY_CONSTANT) {
            GameData.CurrentGravity = GameData.CurrentPickaxeGravity;
            return;
        }

        GameData.CurrentGravity = GameData.CurrentBiomeGravity;
	}

	/// <summary>
	/// Checks and charges a cost in one step. Runic costs go through RunicDust, and its SpendRunic
	/// result is returned. Block costs come only out of activeBlockInventory, leaving lifetime
	/// totals unchanged. When the balance is short, nothing changes and the result is false.
	/// Example: 40 blocks against a cost of 50 fails; 60 blocks leave 10.
	/// </summary>
	public static bool AttemptToSpendCurrency(Inventory.ItemCost iCost, string itemName) {
		// The block array is read even for runic costs, so BlockIndex.Runic must be a valid index
		// into it.
		int currentAmount = activeBlockInventory[(int)iCost.currencyBlock];
		if (iCost.currencyBlock == BlockIndex.Runic) currentAmount = RunicDust.GetRunic();

		if (currentAmount >= iCost.cost) {
			if (iCost.currencyBlock == BlockIndex.Runic) return RunicDust.SpendRunic(iCost.cost, itemName);
			else activeBlockInventory[(int)iCost.currencyBlock] -= iCost.cost;
			return true;
		} 

		return false;
	}

	/// <summary>
	/// Refused with a popup while pickaxe power is active. Because &amp;&amp; short-circuits,
	/// currency is charged only when the pickaxe is still locked; an already unlocked pickaxe
	/// reaches the insufficient-funds sound without spending anything. On success the pickaxe
	/// unlocks and spins in, Clay ends the pickaxe tutorial, and a cloud save is attempted.
	/// </summary>
	public static bool purchasePickaxeWithBlock(Pickaxe newPick, Inventory.ItemCost iCost) {
		if (PickaxePowerController.IsActive) {
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Pickaxe Power!", "Power still active!", true), false);
			ResourceManager.mainGUI.returnToDefaultGUI();
			return false;
		}
		
		if (PickaxeController.IsLocked(newPick) && AttemptToSpendCurrency(iCost, newPick.ToString())) {
			PickaxeController.UnlockPickaxe(newPick, false);
			PickaxeSpinInAnimation(newPick);
			if (newPick == Pickaxe.Clay) {
				DisableTutorial(Struts.TutorialType.PickaxeUnlock);
				ResourceManager.breadcrumbGUI.ClearSpecialCrumb(BreadcrumbGUI.SpecialCrumbs.ClayPickaxe);
				ResourceManager.TutorialController.ReleaseTutorialLock();
				AppEventsLogger.LogTutorial(Struts.TutorialType.PickaxeUnlock, true);
			}
			AppEventsLogger.LogPickaxeUnlock(newPick, "block_purchase");
			PFCloudSave.AttemptSave(false);
			return true;
		} else {			
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
		}
		
		return false;
	}

	/// <summary>
	/// Charges only pickaxes that PickaxeController reports as upgradable now, using the block type
	/// and cost it gives for the next level. A pickaxe that cannot be upgraded and an upgrade the
	/// player cannot afford both end in the same insufficient-funds sound.
	/// </summary>
	public static bool upgradePickaxeWithBlock(Pickaxe pick) {		
		if (PickaxePowerController.IsActive) {
			ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Pickaxe Power!", "Power still active!", true), false);
			ResourceManager.mainGUI.returnToDefaultGUI();
			return false;
		}

		if (PickaxeController.IsUpgradableNow(pick)) {
			BlockIndex index = PickaxeController.GetPurchaseBlock(pick);
			int cost = PickaxeController.GetBlockCost(pick);
			// The spend is logged under the pickaxe name plus its next level; for example, a
			// pickaxe at level 3 is logged with ":4".
			string debugItemName = pick.ToString()+":"+(PickaxeController.GetLevel(pick)+1).ToString();

			if(AttemptToSpendCurrency(new Inventory.ItemCost(index, cost), debugItemName)) {
				PickaxeController.UpgradePickaxe(pick, false);
				ResourceManager.PickaxeScript.UpgradeSpin();
				AppEventsLogger.LogPickaxeUpgrade(pick, PickaxeController.GetLevel(pick), "block_purchase");
				PFCloudSave.AttemptSave(false);
				return true;
			} 
		} 

		ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
		return false;

	}

	/// <summary>
	/// Besides the GUI reset, sounds, spin and achievement, this resets pickaxe power progression.
	/// </summary>
	public static void PickaxeSpinInAnimation(Pickaxe newPick) {
		ResourceManager.mainGUI.returnToDefaultGUI();
		ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.PreUpgradePick);
		ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.UpgradePick);
		ResourceManager.PickaxeScript.UnlockSpinOut(newPick);
		Achievements.PickaxeUnlock(newPick);
		PickaxePowerController.ResetProgressionAndPower();
	}

	/// <summary>
	/// InstantMob is available only while no mob is active, and CooldownRefresh is always
	/// available. Any other powerup reports unavailable.
	/// </summary>
	public static bool StorePowerup_available(Struts.StorePowerups item) {
		switch (item) {
			case Struts.StorePowerups.InstantMob: return !ResourceManager.MobController.MobIsActive();
			case Struts.StorePowerups.CooldownRefresh: return true;
		}
		
		return false;
	}

	/// <summary>
	/// Every check happens before charging. An unavailable item, active pickaxe power, or a
	/// cooldown refresh with nothing cooling down returns false at no cost. Only a failed spend
	/// plays the insufficient-funds sound; the popup rejections do not.
	/// </summary>
	public static bool attemptStorePowerupPurchase(Struts.StorePowerups item, Inventory.ItemCost iCost) {
		if (!StorePowerup_available(item)) return false;

		switch (item) {
			case Struts.StorePowerups.InstantMob: break;
			case Struts.StorePowerups.CooldownRefresh: //are there any cooldowns to refresh
				if (PickaxePowerController.IsActive) {
					ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Pickaxe Power!", "Power still active!", true), false);
					return false;
				} else if (!PlayerController.AnyAbilityOnCooldown() && PickaxePowerController.CurrentPowerState != PickaxePowerController.PowerState.Cooldown) {
					ResourceManager.PopupViewController.ShowPopup(new SimplePopup("No Cooldowns!", "You have no cooldowns active", true), false);
					return false;
				}
				break;
		}

		//spend currency
		if (AttemptToSpendCurrency(iCost, item.ToString())) {
			StorePowerup_Purchase(item);
			//++chest award audio for caash registers
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial, 0f);
			return true;
		} else {
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
			return false;
		}
	}
	/// <summary>
	/// Applies the item's effect without charging. attemptStorePowerupPurchase calls it only after
	/// the spend succeeds.
	/// </summary>
	public static void StorePowerup_Purchase(Struts.StorePowerups item) {
		switch(item) {
			case Struts.StorePowerups.CooldownRefresh:
				ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.RefreshCooldowns, 0f);
				PlayerController.RefreshAllCooldowns();
				PickaxePowerController.SetState(PickaxePowerController.PowerState.CooldownComplete);
				break;
			case Struts.StorePowerups.InstantMob:
				ResourceManager.mainGUI.returnToDefaultGUI();
				ResourceManager.MobController.ShowAnyMob(true);
				break;
			default: break;
		}
	}

	/// <summary>
	/// Uses the sale price while runicSaleEnabled is set, then clears it, so one sale covers one
	/// chest. If a successful buy leaves under 50 runic and the sale was never offered, the sale is
	/// enabled for the next purchase, and runicSaleOffered blocks any later offer. Example: a first
	/// buy that leaves 30 runic makes the next chest cost CHEST_COST_SALE.
	/// </summary>
	public static bool LargeChestPurchase() {
		int purchaseCost = runicSaleEnabled ? CHEST_COST_SALE : CHEST_COST;
		if (RunicDust.SpendRunic(purchaseCost, "lg-chest")) {
			AwardLargeChest();
			if (runicSaleEnabled) { runicSaleEnabled = false; }
			if (!runicSaleOffered && RunicDust.GetRunic() < 50) { runicSaleOffered = runicSaleEnabled = true; AppEventsLogger.LogChestSaleOffered(); }
			return true;
		} 
		return false;
	}

	/// <summary>
	/// Marks the chest as owed before starting the large chest flow; handleChestDrops clears the
	/// mark. If a chest is already showing, Chest_stateMachine ignores the request and the flag
	/// stays set.
	/// </summary>
	public static void AwardLargeChest() {
		IsChestPending = true;
		publicRegisterBigChest();
	}

	/// <summary>
	/// Runic is awarded at once. The particle prefab is destroyed after 10 seconds, and the
	/// inventory pop appears after 7.5.
	/// </summary>
	public static void IAP_Purchase(Struts.IAP iap) {
		int rewardRunic = Struts.RunicRewardForIAP(iap);
		RunicDust.AwardRunic(rewardRunic, false);

		ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.IAPBuy);

		var prefab = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/RunicPurchased") as GameObject) as GameObject;
		RunicPurchasedParticleSystem particleSystem = prefab.GetComponent<RunicPurchasedParticleSystem>();
		particleSystem.StartRunicFlow(iap);
		UnityEngine.Object.Destroy(prefab, 10f);

		ResourceManager.gameLogic.StartCoroutineWithDelay(() => {			
			ResourceManager.inventoryPop.AddPop(Resources.Load<Texture2D>("Textures/GUI/RunicPile"), 1, true);
		}, 7.5f);
	}

	/// <summary>
	/// Stops at the item's final level before any charge. On success the level rises by one and PPS
	/// is recomputed. Reaching the first Boots level also ends the PPS tutorial.
	/// </summary>
	public static bool upgradePPSItem(Struts.PPSEquipment itemToUpgrade, Inventory.ItemCost iCost) {
		if (ppsEquipmentLevels[(int)itemToUpgrade] >= PPSGear.FinalLevelForItem(itemToUpgrade)) { return false; }
		string debugItemName = itemToUpgrade.ToString()+":"+(ppsEquipmentLevels[(int)itemToUpgrade]+1).ToString();
		if (AttemptToSpendCurrency(iCost, debugItemName)) {
			ppsEquipmentLevels[(int)itemToUpgrade]++;
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.PPSGearBuy, 0f);
			ResourceManager.mainGUI.pulsePPSText();
			updatePPS();
			if (itemToUpgrade == Struts.PPSEquipment.Boots && ppsEquipmentLevels[(int)itemToUpgrade] == 1) {
				DisableTutorial(Struts.TutorialType.PPS);
				ResourceManager.breadcrumbGUI.ClearSpecialCrumb(BreadcrumbGUI.SpecialCrumbs.Boots);
				ResourceManager.TutorialController.ReleaseTutorialLock();
				AppEventsLogger.LogTutorial(Struts.TutorialType.PPS, true);
			}
			AppEventsLogger.LogGearUnlock(itemToUpgrade, ppsEquipmentLevels[(int)itemToUpgrade]);
			return true;
		} else {			
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
			return false;
		}
	}

	/// <summary>
	/// Raises the level by one with no cost check and recomputes PPS; callers handle any payment.
	/// </summary>
	public static void AwardUnlockablePPSItem (Struts.PPSCompanion item) {
		ppsCompanionLevels[(int)item]++;
		updatePPS();
	}
	public static void AwardUnlockableSeasonalItem (Struts.SeasonalItem item) {
		seasonalItemLevels[(int)item]++;
		updatePPS();
	}

	/// <summary>
	/// Rolls the companion offered for blocks. The block is drawn from the common and rare blocks
	/// up to the highest biome in the unbroken unlocked run. Common blocks cost 400 to 700 in steps
	/// of 100, because Random.Range(4,8) excludes 8; rare blocks cost 20 to 80 in steps of 10. A
	/// block found in both lists takes the common price.
	/// </summary>
	public static void generateRandomPPSForPurchase() {
		Struts.Biomes topBiome = (Struts.Biomes)(TopBiomeIndex());
		List<BlockIndex> allUpToTopBiome = Inventory.Common_UpToBiome(topBiome);
		List<BlockIndex> raresUpToTopBiome = Inventory.Rare_UpToBiome(topBiome);

		List<BlockIndex> all = new List<BlockIndex>();
		foreach (BlockIndex bi in allUpToTopBiome) { all.Add(bi); }
		foreach (BlockIndex bi in raresUpToTopBiome) { all.Add(bi); }

		BlockIndex bIndex = all[UnityEngine.Random.Range(0, all.Count)];

		int required = 800;
		if (allUpToTopBiome.Contains(bIndex))	{ required = UnityEngine.Random.Range(4,8) * 100; } 					
		else if (raresUpToTopBiome.Contains(bIndex)) 	{ required = UnityEngine.Random.Range(2,9) * 10; }

		List<int> companionValues = Struts.GetEnumValues(typeof(Struts.PPSCompanion));

		randPPSitem = companionValues[UnityEngine.Random.Range(0, companionValues.Count)];
		randBlockPPSitemIndex = (int)bIndex;
		randPPSitemCost = required;
	}

	/// <summary>
	/// A successful buy rolls a new offer at once, so each offer can be bought only once.
	/// </summary>
	public static bool purchaseRandPPSItem(Struts.PPSCompanion ppsItem, Inventory.ItemCost iCost) {
		if (AttemptToSpendCurrency(iCost, Struts.ItemType.Companion.ToString())) {
			AwardUnlockablePPSItem(ppsItem);
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItem, 0f);
			generateRandomPPSForPurchase();
			AppEventsLogger.LogRandomPPSUnlock(ppsItem, ppsCompanionLevels[(int)ppsItem], iCost);
			return true;
		} else {			
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
			return false;
		}
	}

	/// <summary>
	/// The totals count the block as passed in, while the per-type arrays record it under the block
	/// that CurrentBlockToRealBlock maps it to.
	/// </summary>
	public static void AddBlockToInventory(BlockIndex block, int numOfBlocks = 1) {
		totalBlocks += numOfBlocks;
		totalBlocksBroken += numOfBlocks;
		BlockIndex realBlock = Block.CurrentBlockToRealBlock(block);
		activeBlockInventory[(int)realBlock] += numOfBlocks;
		totalBlockInventory[(int)realBlock] += numOfBlocks;
	}

	public static void EarnPicks(double newPicks) {
        totalPicks += newPicks;
        currentPicks += newPicks;
	}

	/// <summary>
	/// There is no floor check here. The small chest compares currentPicks with its price when
	/// clicked and only charges in OpenChest.
	/// </summary>
	public static void SpendPicks(double cost) {
		currentPicks -= cost;
	}
	/// <summary>
	/// Times taps for the 50 ms limit in touchPick.
	/// </summary>
	static Stopwatch touchLimitStopwatch;
	const int touchSpeedLimit_ms = 50;
	/// <summary>
	/// A tap less than 50 ms after the last counted tap is dropped, and a dropped tap does not
	/// restart the timer. Example: taps at 0, 30 and 60 ms count the first and the third. A
	/// negative reading restarts the timer instead.
	/// </summary>
	public static void touchPick() {
		if (touchLimitStopwatch.ElapsedMilliseconds < touchSpeedLimit_ms) {
			if (touchLimitStopwatch.ElapsedMilliseconds <0) { 
				touchLimitStopwatch.Reset(); touchLimitStopwatch.Start();
			}
			return;
		} else {
			touchLimitStopwatch.Reset(); touchLimitStopwatch.Start();
		}

		// One Damage.HitFor roll gives the block progress, the picks gained and the crit flag used
		// by the rest of this method.
		double dProgressionAmount; int picksGained; bool isCrit = Damage.HitFor(out dProgressionAmount, out picksGained, false);

		ResourceManager.BlockLevelManager.blockLevelHit(dProgressionAmount, false);
		EarnPicks(picksGained);
		string strPicksGained;
		// The display text comes from Damage's prebuilt strings, with the fire versions used while
		// pickaxe power is active.
		if (PickaxePowerController.IsActive) {
			strPicksGained = isCrit ? Damage.pickHitFireCritStr : Damage.pickHitFireStr;
		} else {
			strPicksGained = isCrit ? Damage.pickHitCritStr : Damage.pickHitStr;
		}

		ResourceManager.GUI_pointsHUD.displayPickPlus(strPicksGained, false, isCrit);
		if (TouchPickEvent != null) { TouchPickEvent(picksGained, strPicksGained, isCrit, dProgressionAmount); }
		// touchPicks counts only accepted taps.
		touchPicks++;
		if (isCrit) { critStrikes++; }
	}

	/// <summary>
	/// Awards Damage's special hit amount with no block progress, no event and no counters.
	/// </summary>
	public static void laserPick() {
		EarnPicks(Damage.currentPickHitSpecial);
		ResourceManager.GUI_pointsHUD.displayPickPlus(Damage.pickHitStrSpecial, false, false);
	}

	/// <summary>
	/// Example: a roll of 7 picks and 2.0 progress becomes 14 picks and 3.0 progress. Unlike
	/// touchPick there is no rate limit, and the display text is the plain number.
	/// </summary>
	public static void truePick() {
		double dProgressionAmount; int picksGained; bool isCrit = Damage.HitFor(out dProgressionAmount, out picksGained, false);
		picksGained *= TRUE_SWING_PICK_MULTIPLIER;
		dProgressionAmount = dProgressionAmount * TRUE_SWING_DAM_MULTIPLIER;
		EarnPicks(picksGained);
		string strPicksGained = picksGained.ToString();

		ResourceManager.GUI_pointsHUD.displayPickPlus(strPicksGained, true, isCrit);

		if (SwingPickEvent != null) { SwingPickEvent(picksGained, strPicksGained, isCrit, dProgressionAmount); }
		truePicks++;

		if (isCrit) { critStrikes++; }

	}

	/// <summary>
	/// The first 50 chests use the early price curve.
	/// </summary>
	private static bool IsEarlyGameChestCalc() {
		return chestsOpened < 50;
	}
	/// <summary>
	/// Early on, the price is the base rate times PPS times the share of the first 50 chests
	/// opened, but never less than 500 × (chests opened + 1). Example: after 10 chests with rate R
	/// and PPS P, the price is max(R·P·0.2, 5,500). The very first chest costs 500, and from 50
	/// chests on the price is just R·P. The store view refreshes only in landscape.
	/// </summary>
	public static void updatePriceSmallChest() {
		double price = 0d;
		if (IsEarlyGameChestCalc()) {
			if (chestsOpened == 0) {
				price = 500d;
			} else {
				float progress = chestsOpened / 50f;
				price = SMCHEST_COST_BASE_RATE * picksPS * progress;
                double extra = 500f * (chestsOpened + 1); 
                price = price < extra ? extra : price;
			}
		} else {
			price = SMCHEST_COST_BASE_RATE * picksPS;
		}	

		double dPrice; string sPrice;
		truncatePriceAndFormat(price, out dPrice, out sPrice);
		currentSMChestCost = dPrice; currentSMChestCostText = sPrice;
		if (GUIextensions.IsLandscape) { ResourceManager.mainGUI.UpdateChestStoreView(); }
	}

	/// <summary>
	/// Rounds to one decimal in the unit the text uses and returns that rounded number, so the
	/// amount charged matches the amount shown. Below 1 gives 0. Values of 1 to 4 digits keep their
	/// whole part; 5 to 6 digits use K, 7 to 9 use Mil, 10 to 12 use Bil, and anything larger uses
	/// Tril. Example: 45,678 becomes 45.7, shown as "45.7 K" and stored as 45,700.
	/// </summary>
	public static void truncatePriceAndFormat(double price, out double dPriceOUT, out string sPriceOUT) {
		if (price < 1) { dPriceOUT = 0; sPriceOUT = "0"; return;}
		string sPrice = string.Empty;
		double logPrice = Math.Log10(Math.Abs(price));

		switch ((int)Math.Floor(logPrice)) {
		case 0: case 1: case 2: case 3:
			price = (int)price;
			sPrice = price.ToString();
			break;
		case 4: case 5:
			price = Math.Round((price/1000),1);
			sPrice = price.ToString() + " K";
			price = price*1000;
			break;
		case 6: case 7: case 8:
			price = Math.Round((price/1000000),1);
			sPrice = price.ToString() + " Mil";
			price = price*1000000;
			break;
		case 9: case 10: case 11:
			price = Math.Round((price/1000000000),1);
			sPrice = price.ToString() + " Bil";
			price = price*1000000000;
			break;
		default:
			price = Math.Round((price/1000000000000),1);
			sPrice = price.ToString() + " Tril";
			price = price*1000000000000;
			break;
		}

		dPriceOUT = price;
		sPriceOUT = sPrice;
	}

	public static void publicRegisterBigChest() {
		Chest_stateMachine(Struts.Chest_state.bigChestBuy);
	}
	/// <summary>
	/// Moves a chest through its states, with currentChestSize as the guard: none means no chest is
	/// showing. Buy requests chain into EnableChest, which spawns the prefab, and then into
	/// StartAnimation. OpenChest, ChestClose and DisableChest arrive as separate calls.
	/// ChestAnimation is looked up on entry only when a prefab exists and a size is set, so those
	/// later states depend on an earlier EnableChest.
	/// </summary>
	public static Struts.Chest_state Chest_stateMachine(Struts.Chest_state currentState) {
		ChestAnimation chestScriptLocal = null;
		Struts.Chest_state retState = Struts.Chest_state.None;

		if (chest_gameObject != null && currentChestSize != Struts.ChestSize.none) {
			chestScriptLocal = chest_gameObject.GetComponent<ChestAnimation>();
		}

		switch(currentState) {
			// A small chest is refused while any chest is showing or when picks are short; the
			// picks are deducted later, in OpenChest.
			case Struts.Chest_state.smallChestBuyClicked:
				if (currentChestSize != Struts.ChestSize.none) { break; }
				if (GameData.currentPicks >= GameData.currentSMChestCost) {
					GameData.currentChestSize = Struts.ChestSize.small;
					Chest_stateMachine(Struts.Chest_state.EnableChest);
				}
				break;
			// A gifted chest skips both the busy check and the price check.
			case Struts.Chest_state.smallChestGifted:
				GameData.currentChestSize = Struts.ChestSize.smallgift;
				Chest_stateMachine(Struts.Chest_state.EnableChest);
				break;
			case Struts.Chest_state.bigChestBuy:
				if (currentChestSize != Struts.ChestSize.none) { break; }
				GameData.currentChestSize = Struts.ChestSize.big;
				Chest_stateMachine(Struts.Chest_state.EnableChest);
				break;
			// Resets pickaxe power and the GUI before spawning, then recurses into StartAnimation.
			// That nested call looks up ChestAnimation on the object just created.
			case Struts.Chest_state.EnableChest:
				PickaxePowerController.ResetProgressionAndPower();
				ResourceManager.mainGUI.returnToDefaultGUI();
				mainGUI.ToggleGUIState(mainGUI.GUIState.PickaxeAndChest, true);
				if (GameData.currentChestSize == Struts.ChestSize.big) {
					GameData.chest_gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Chest_big")) as GameObject;
				} else if (GameData.currentChestSize == Struts.ChestSize.small || GameData.currentChestSize == Struts.ChestSize.smallgift){
					GameData.chest_gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Chest_small")) as GameObject;
				} else { //problem case
					retState = Struts.Chest_state.None;
					break;
				}
				Chest_stateMachine(Struts.Chest_state.StartAnimation);
				break;
			case Struts.Chest_state.StartAnimation:
				chestScriptLocal.SpinGrowIn(GameData.currentChestSize);
				ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestBigEnter, 2f); 
				break;
			// Only a bought small chest charges picks here, at the current price. Drops are rolled
			// from the balance's ChestDef for this size. chestsOpened rises before
			// handleChestDrops, so achievements and logging see the new count.
			case Struts.Chest_state.OpenChest:
				ResourceManager.mainGUI.returnToDefaultGUI();
				mainGUI.ToggleGUIState(mainGUI.GUIState.PickaxeAndChest, true);
				if (GameData.currentChestSize == Struts.ChestSize.small) {
					GameData.SpendPicks(GameData.currentSMChestCost);
					AppEventsLogger.LogPicksSpent(GameData.currentSMChestCost, "SmallChest");
				}

				ChestDrops newChest = GameBalance.gameBalance.ChestDef; newChest.CalculateRolls(GameData.currentChestSize);
				ResourceManager.Quad_ScreenBlock.SetActive(false); 
				chestScriptLocal.OpenChest(GameData.currentChestSize);
				chestsOpened++;
				handleChestDrops(newChest);
				chestScriptLocal.sendChestToGUI(newChest);
				break;
			// Closing a small chest ends the chest tutorial if the tutorial or its breadcrumb is
			// still on. For non-large chests at most one prompt is shown, checked in order: the
			// cost scaling popup, the notification permission popup, then CheckForAMPPrompt.
			case Struts.Chest_state.ChestClose:
				if (GameData.currentChestSize == Struts.ChestSize.small) {
					if (GameData.IsTutorialEnabled(Struts.TutorialType.Chest) || ResourceManager.breadcrumbGUI.IsSpecialCrumbEnabled(BreadcrumbGUI.SpecialCrumbs.Chest)) {
						GameData.DisableTutorial(Struts.TutorialType.Chest);
						ResourceManager.breadcrumbGUI.ClearSpecialCrumb(BreadcrumbGUI.SpecialCrumbs.Chest);
						ResourceManager.TutorialController.ReleaseTutorialLock();
						AppEventsLogger.LogTutorial(Struts.TutorialType.Chest, true);
					}
				} 
				chestScriptLocal.clearChestGUI();
				chestScriptLocal.CloseChest();
				//Popup logic
				if (GameData.currentChestSize != Struts.ChestSize.big) {
					if (!GameData.CheckForChestCostPopup() && !GameData.CheckForNotifPrompt()) {
						GameData.CheckForAMPPrompt();
					}
				}
				break;
			// Tears the chest down. After a large chest, another one is offered if the runic
			// balance covers the current price; the offer buys through LargeChestPurchase and
			// opens the runic menu on failure. The size goes back to none only after that check,
			// and then new buys are accepted again.
			case Struts.Chest_state.DisableChest:
				ResourceManager.Quad_ScreenBlock.SetActive(true);
				UnityEngine.Object.Destroy(GameData.chest_gameObject);
				GameData.chest_gameObject = null;
				ResourceManager.PickaxeScript.UnFreezeGUI();

				//do we have enough runic for another chance at purchasing a large chest
				if (GameData.currentChestSize == Struts.ChestSize.big) {
					if (RunicDust.RunicDustUIinteger >= ((runicSaleEnabled) ? CHEST_COST_SALE : CHEST_COST)) {
						ResourceManager.PopupViewController.ShowPopup(new SpendRunicPopup("Large Chest", (runicSaleEnabled) ? CHEST_COST_SALE : CHEST_COST, () => { if (!LargeChestPurchase()) { ResourceManager.PopupViewController.ShowPopup(new FlybyPopup("Oh noes!", "Need more Runic!",1f), false); ResourceManager.mainGUI.switchToRunicMenu(); }}, true),false);
					}
				}
				GameData.currentChestSize = Struts.ChestSize.none;
				PFCloudSave.AttemptSave(false);
				break;

			case Struts.Chest_state.None:
			default:
				retState = Struts.Chest_state.None;
				break;
		}
		return retState;
	}

	/// <summary>
	/// Applies a rolled chest. The first five block stacks go into both inventories and into
	/// totalBlocks. Either a companion or a seasonal item can drop, not both, and likewise either a
	/// chest treasure or a seasonal treasure. Afterwards PPS is recomputed, bought small chests are
	/// repriced, and IsChestPending is cleared.
	/// </summary>
	private static void handleChestDrops (ChestDrops newChest) {
		for (int i=0;i<5;i++) {
			activeBlockInventory[(int)newChest.generatedBlocks[i]] = activeBlockInventory[(int)newChest.generatedBlocks[i]] + newChest.blockQuantity[i];
			totalBlockInventory[(int)newChest.generatedBlocks[i]] = totalBlockInventory[(int)newChest.generatedBlocks[i]] + newChest.blockQuantity[i];
			totalBlocks += newChest.blockQuantity[i];
		}

		if (newChest.genPPScompanion != null) {
			ppsCompanionLevels[(int)newChest.genPPScompanion]++;
		} else if (newChest.genSeasonalItem != null) {
			seasonalItemLevels[(int)newChest.genSeasonalItem]++;
			Achievements.EventSeason();
		}
		// A treasure resets chestMemUpgrade for non-large chests, and a non-large chest with no
		// treasure increments it. Large chests leave it unchanged.
		if (newChest.genChestTreasure != null) {
			chestTreasures[(int)newChest.genChestTreasure] = true;
			if (newChest.genChestTreasure == Struts.ChestTreasure.TNT) { Achievements.UnlockSpecial(Achievements.SpecialEvent.TNT,0); }
			if (newChest.size != Struts.ChestSize.big) { chestMemUpgrade = 0; }
		} else if (newChest.genSeasonalTreasure != null) {
			seasonalTreasures[(int) newChest.genSeasonalTreasure] = true;
			Achievements.EventSeason();
			if (newChest.size != Struts.ChestSize.big) { chestMemUpgrade = 0; }
		} else if (newChest.size != Struts.ChestSize.big) {
			chestMemUpgrade++;
		}
		// A pickaxe drop resets the counter for that chest size, and a chest without a pickaxe
		// increments it.
		if (newChest.genPickaxe != null) {
			PickaxeController.UnlockPickaxe((Pickaxe)newChest.genPickaxe, true);
			Achievements.PickaxeUnlock((Pickaxe)newChest.genPickaxe);
			AppEventsLogger.LogPickaxeUnlock((Pickaxe)newChest.genPickaxe, (newChest.size == Struts.ChestSize.big ? "large_chest" : "small_chest"));
			if (newChest.size == Struts.ChestSize.big) { chestMemPickaxeLg = 0; } else { chestMemPickaxe = 0; }
		} else if (newChest.size == Struts.ChestSize.big) {
			chestMemPickaxeLg++;
		} else {
			chestMemPickaxe++;
		}

		updatePPS();
		if (currentChestSize == Struts.ChestSize.small) updatePriceSmallChest();
		IsChestPending = false;
		Achievements.EventChest(chestsOpened);
		if (chestsOpened == 1) {
			AppEventsLogger.LogTutorial(Struts.TutorialType.Chest, true);
		}
		AppEventsLogger.LogChestOpen(newChest);
	}

	///Misc
	public static void OpenAppStore() {
		URLController.OpenURL(GoogleRateURL);
	}

	/// <summary>
	/// Fills the form's three slots with the OS name, playfabID and packed version, then replaces
	/// each space with '+'.
	/// </summary>
	public static string SupportURL() {
		return string.Format(SupportFormURL,
			UnityEngine.SystemInfo.operatingSystem,
			playfabID, PackedAppVersion()).Replace(' ','+');
	}

	public static string FeedbackURL() {
		return string.Format(FeedbackFormURL,
			UnityEngine.SystemInfo.operatingSystem,
			playfabID, PackedAppVersion()).Replace(' ','+');
	}

	/// <summary>
	/// Joins app version, graphics quality and the validated purchase flag with colons; for
	/// example, quality 2 with a validated purchase ends in ":2:1".
	/// </summary>
	private static string PackedAppVersion() {
		return Fentetix.Common.AppVersion + ":" + gfxQualitySetting.ToString() + ":" + ((validatedIAPpurchased) ? "1" : "0");
	}

	/// <summary>
	/// Shows once, when the early chest phase has ended at 50 chests. Returning true suppresses the
	/// other prompts for this close.
	/// </summary>
	private static bool CheckForChestCostPopup() {
		if (IsTutorialEnabled(Struts.TutorialType.ChestCost) && !IsEarlyGameChestCalc()) {
			DisableTutorial(Struts.TutorialType.ChestCost);
			ResourceManager.PopupViewController.ShowPopupAfterDelay(new SimplePopup("Small Chest Scaling", "As you progress and unlock\nnew biomes the small chest\nwill become <color=orange>stronger</color> and\ndrop different blocks.\n\nThe cost of the small chest\nwill <color=orange>increase</color> as you gain PPS.",false), 2f, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// While permission has not been requested, each call counts down one chest and prompts once
	/// the count drops below 1, then waits three more chests. Starting from 1: the first call drops
	/// it to 0, and the second prompts and sets 3. The next calls go 3→2→1→0, and the call after
	/// those prompts.
	/// </summary>
	private static bool CheckForNotifPrompt() {
		if (!pushNotifPermRequested) { //have to ask
			if (pushNotifPermPromptChestsRemaining < 1) { //have to prompt
				pushNotifPermPromptChestsRemaining = 3; //come back after 3 chests
				ResourceManager.PopupViewController.ShowPopupAfterDelay(new NotifPermPopup(), 2f, false);
				return true;
			}
			pushNotifPermPromptChestsRemaining--;
		}
		return false;
	}

	/// <summary>
	/// Shown once, only off iPhone, after at least two chests, and only once Desert is unlocked.
	/// </summary>
	private static bool CheckForAMPPrompt() {
		if ((Application.platform == RuntimePlatform.IPhonePlayer) || (GameData.chestsOpened < 2) || !GameData.biomesUnlocked[(int)Struts.Biomes.Desert] || ampCodesPromptShown) {
			return false;
		}
		ampCodesPromptShown = true;
		ResourceManager.PopupViewController.ShowPopupAfterDelay(new AMPPopup(), 2f, false);
		return true;
	}

	/// <summary>
	/// A failed version check shows the mandatory update popup first. specialEventList is then
	/// parsed as comma-separated code:time pairs, and each code whose Unix time is still in the
	/// future is applied. Entries without exactly one colon, or with a time that is not all digits,
	/// are logged and skipped. An empty or "none" list leaves the season untouched.
	/// </summary>
	public static void ProcessEvents() {
		if (updateRequired) { //version check failed
			PFVersionCheck.ShowVersionPopup(true, "Now", "A required update to PickCrafter is now available. You must update to continue playing.");
		}
		if (!(string.IsNullOrEmpty(specialEventList) || specialEventList == "none")) { //we have special events
			// Clearing first means every pass applies the live codes again.
			specialEventListProcessed.Clear();
			DateTime now = DateTime.UtcNow;
			string[] events = specialEventList.Split(new char[] {','});
			Dictionary<string,string> potentialEvents = new Dictionary<string,string>();
			for (int i=0;i<events.Length;i++) {
				string[] kv = events[i].Split(new char[] {':'});
				if (kv.Length != 2) { 
					AppEventsLogger.LogError("ProcessEvents-malformed"); 
				} else if (!Fentetix.Common.IsDigitsOnly(kv[1])) {
					AppEventsLogger.LogError("ProcessEvents-nondigits"); 
				} else {
					potentialEvents.Add(kv[0],kv[1]); //store it for evaluation
				}
			}
			foreach (var kv in potentialEvents){ //check events for validity
				long unixnow = Fentetix.Common.ToUnixTime(now);
				long unixEvent = long.Parse(kv.Value);
				if (unixEvent > unixnow) { //valid event
					SetActiveEvent(kv.Key); 
				}
			}

			// If a season was active but none of the season codes came through in this pass, the
			// season ends. Seasonal item availability is then refreshed for whatever season
			// remains.
			if (ACTIVE_SEASON != Struts.SpecialEvent.None) { //are we still in a season?
				bool isSeasonalStillGood = false;
				foreach (string s in Struts.SEASON_LIST)
				{
					if (specialEventListProcessed.Contains(s)) { isSeasonalStillGood = true; }
				}
				if (!isSeasonalStillGood) { 
					ResetSeasons();
				}
			}
			Struts.populateSeasonalItemAvailability(ACTIVE_SEASON);
		}
	}

	/// <summary>
	/// Forces a season directly, bypassing the event list. Marking its code as processed stops
	/// SetActiveEvent from applying it again until the next ProcessEvents clears the list.
	/// </summary>
	public static void SetActiveEventTest(Struts.SpecialEvent season) {
		ResetSeasons();
		ACTIVE_SEASON = season;
		Inventory.ProcessSeasonalBlockLists();
		specialEventListProcessed.Add(Struts.SEASON_LIST[(int)season]);
		Struts.populateSeasonalItemAvailability(ACTIVE_SEASON);
		PickaxeController.UpdateSeasonalPickaxeInfo();
	}

	/// <summary>
	/// Applies each code once per pass. Winter and NewYear start snowfall when the player is in
	/// Snow or Winter. A welcome popup needs its seen flag unset and over 100 blocks broken, and
	/// every one except NewYear also needs a fixed calendar year. Unknown codes set no season but
	/// are still recorded, and the seasonal block lists and pickaxe info refresh either way.
	/// </summary>
	private static void SetActiveEvent(string eventCode) {
		if (!specialEventListProcessed.Contains(eventCode)) {
			switch (eventCode) {
			case "winter":
				ACTIVE_SEASON = Struts.SpecialEvent.Winter;
				if (GameData.currentBiome.biomeLocation == Struts.Biomes.Snow || GameData.currentBiome.biomeLocation == Struts.Biomes.Winter) {
					if (ResourceManager.particleSnowFall.isStopped) { ResourceManager.particleSnowFall.Play(); }
				} 
				if (!winter2016seen) { //if they haven't seen it then make them
					if (System.DateTime.UtcNow.Year == 2016 && totalBlocksBroken > 100) {
						ResourceManager.PopupViewController.ShowPopup(new WelcomeV218Popup(), true);
					}	
				}
				break;
			case "harvest":
				ACTIVE_SEASON = Struts.SpecialEvent.Harvest;
				if (!harvest2016seen) { //if they haven't seen it then make them
					if (System.DateTime.UtcNow.Year == 2016 && totalBlocksBroken > 100) {
						ResourceManager.PopupViewController.ShowPopup(new WelcomeV217Popup(), true);
					}
				}
				break;
			case "halloween":
				ACTIVE_SEASON = Struts.SpecialEvent.Halloween;
				if (!spooky2016seen) { //if they haven't seen it then make them
					if (System.DateTime.UtcNow.Year == 2016 && totalBlocksBroken > 100) {
						ResourceManager.PopupViewController.ShowPopup(new WelcomeV216Popup(), true);
					}
				}
				break;
			case "newyear":
				ACTIVE_SEASON = Struts.SpecialEvent.NewYear;
				if (GameData.currentBiome.biomeLocation == Struts.Biomes.Snow || GameData.currentBiome.biomeLocation == Struts.Biomes.Winter) {
					if (ResourceManager.particleSnowFall.isStopped) { ResourceManager.particleSnowFall.Play(); }
				}
				if (!newyear2017seen && totalBlocksBroken > 100)  { //if they haven't seen it then make them
					ResourceManager.PopupViewController.ShowPopup(new WelcomeV218_2Popup(), true);
				}
				break;

			default: break;
			}
			Inventory.ProcessSeasonalBlockLists();
			specialEventListProcessed.Add(eventCode);
			PickaxeController.UpdateSeasonalPickaxeInfo();
		}
	}
	/// <summary>
	/// Snowfall is stopped only if the particle system exists and is playing; the season then
	/// returns to None and the seasonal block lists are reset.
	/// </summary>
	private static void ResetSeasons() {
		if (ResourceManager.particleSnowFall != null && ResourceManager.particleSnowFall.isPlaying) { ResourceManager.particleSnowFall.Stop(); }
		ACTIVE_SEASON = Struts.SpecialEvent.None;
		Inventory.ResetSeasonalBlockLists();
	}

	/// <summary>
	/// Always resets the GUI and clears mobs. The transition starts only for an unlocked biome that
	/// differs from the current one, and biomeChangeInProgress stays set until setActiveBiome
	/// finishes.
	/// </summary>
	public static void setActiveBiomeWithEffect(Struts.Biomes biomeRequested, float delay = 0f) {
		ResourceManager.mainGUI.returnToDefaultGUI();
		ResourceManager.MobController.ClearMobs();

		if (biomesUnlocked[(int)biomeRequested]) {
			if (currentBiome == null || currentBiome.biomeLocation != biomeRequested) {
				biomeChangeInProgress = true;
				ResourceManager.psBiomeChange.changeBiome(biomeRequested, delay);
				ResourceManager.gameLogic.StartCoroutine(ResourceManager.gameLogic.BiomeSwitchPopupChecks());
			}
		}
	}

	/// <summary>
	/// Builds a new Biome object for the request and activates it, unless the biome is locked or
	/// already current. Snow becomes Winter during the Winter and NewYear seasons, so during a load
	/// ProcessEvents must run before this for the season to take effect. An unlisted value keeps
	/// currentBiome but still refreshes idle damage, the level and the event.
	/// </summary>
	public static void setActiveBiome(Struts.Biomes biomeRequested, bool isFirstLaunch = false) {
		if (!biomesUnlocked[(int)biomeRequested]) return; //biome unavailable

		if (isFirstLaunch) currentBiome.InitBlockData(); //have to init block data before trying to switch to a new biome.

		if (currentBiome == null || currentBiome.biomeLocation != biomeRequested) {
			switch (biomeRequested) {
			   case Struts.Biomes.Plain:
				currentBiome = new Plain();
				break;
			   case Struts.Biomes.Desert:
				currentBiome = new Desert();
				break;
			   case Struts.Biomes.Snow:
				if (ACTIVE_SEASON == Struts.SpecialEvent.Winter || ACTIVE_SEASON == Struts.SpecialEvent.NewYear) { currentBiome = new Winter(); ResourceManager.particleSnowFall.Play();
				} else { currentBiome = new Snow(); }
				break;
			   case Struts.Biomes.Cave:
				currentBiome = new Cave();
				break;
			   case Struts.Biomes.Nether:
				currentBiome = new Nether();
				break;
			   case Struts.Biomes.Mesa:
				currentBiome = new Mesa();
				break;
			   case Struts.Biomes.Jungle:
				currentBiome = new Jungle();
				break;
			   case Struts.Biomes.Ocean:
				currentBiome = new Ocean();
				break;
			   case Struts.Biomes.Moon:
				currentBiome = new Moon();
				break;
			   default:
				break;
			}
			// Idle hit damage depends on the new biome's threshold and max hit, so it is
			// recomputed right after the switch.
			updateIdleHitDamage();
			ResourceManager.BlockLevelManager.setActiveLevel(currentBiome);

			if (BiomeChange != null) {
				BiomeChange();
			}
			biomeChangeInProgress = false;
		}
	}


	public static void SignalBlockMaterialUpdate() {
		if (GameData.BlockMaterialUpdate != null) {
			GameData.BlockMaterialUpdate();
		}
	}



	/// <summary>
	/// Returns the last index of the leading run of unlocked biomes, stopping at the first locked
	/// one. Example: {true, true, false, true} gives 1. An array with index 0 locked gives 0.
	/// </summary>
	public static int TopBiomeIndex() {
		int maxIndex = 0;
		for (int i=0;i<biomesUnlocked.Length;i++) {
			if (biomesUnlocked[i]) {
				maxIndex = i;
			} else {
				return maxIndex;
			}
		}
		return maxIndex;
	}

	/// <summary>
	/// Levels 0 to 2 set both Unity's quality level and the frame rate: 0 runs at 30 fps, 1 at 60
	/// on iPhone and 45 elsewhere, and 2 at 60. An out-of-range value changes nothing except
	/// playing the click sound, and QualityChange fires only for valid levels.
	/// </summary>
	public static void SetGFXQualityLevel(int newLevel) {
		ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.TabSmallClick);
		if (newLevel >= 0 && newLevel <= 2) {
			gfxQualitySetting = newLevel;
			switch (newLevel) {
				case 0:
					QualitySettings.SetQualityLevel(0); //fastest setting
					SetTargetFrameRate(30);
					break;
				case 1:
					if (Application.platform == RuntimePlatform.IPhonePlayer) { SetTargetFrameRate(60); } else { SetTargetFrameRate(45); }
					QualitySettings.SetQualityLevel(1); //fast setting
					break;
				case 2:
					QualitySettings.SetQualityLevel(2); //fantastic setting
					SetTargetFrameRate(60);
					break;
				default:
					break;
			}
			if (QualityChange != null) {
				QualityChange();
			}
		}
	}

	public static void SetTargetFrameRate(int frameRateTarget) {
		Application.targetFrameRate = frameRateTarget;
	}

	/// <summary>
	/// Replaces the in-memory state with a save, and ignores a null save. Scalars come first, then
	/// prestige and runic, then ability levels and cooldowns, then arrays copied into the existing
	/// ones. newParametersMigration fixes older layouts, ProcessEvents sets the season before the
	/// biome is chosen, and updatePPS recomputes picksPS, which the idle reward then uses.
	/// </summary>
	public static void LoadData(EncryptPrefs encprefs, bool fromRecovery = false) {
		if (encprefs != null) {
			updateRequired = encprefs.updateRequired;
			totalPicks = encprefs.totalPicks;
			currentPicks = encprefs.currentPicks;
			truePicks = encprefs.truePicks;
			touchPicks = encprefs.touchPicks;
			critStrikes = encprefs.critStrikes;
			totalBlocks = encprefs.totalBlocks;
			picksPS = encprefs.picksPS;
			totalBlocksBroken = encprefs.totalBlocksBroken;
			chestsOpened = encprefs.chestsOpened;
			glassPicksBroken = encprefs.glassPicksBroken;
			onFireCount = encprefs.onFireCount;
			creepersExploded = encprefs.creepersExploded;
			ocelotsPetted = encprefs.ocelotsPetted;
			tumbleweedKilled = encprefs.tumbleweedKilled;
			starfishKilled = encprefs.starfishKilled;
			guardianKilled = encprefs.guardianKilled;
			asteroidKilled = encprefs.asteroidKilled;
			audioEnabled = encprefs.audioEnabled;
			// Audio is all or nothing: volume 1 when enabled, 0 otherwise.
			AudioListener.volume = ((audioEnabled) ? 1f : 0f);
			vibrateEnabled = encprefs.vibrate;
			shadowsEnabled = encprefs.shadowsEnabled;
			// Shadows are applied through DeferredDispatcher rather than immediately.
			DeferredDispatcher.Schedule( () => { 
				MasterLightScript.masterLightScriptReference.SetShadows(shadowsEnabled);
			});
			vibrateCreepEnabled = encprefs.vibrateCreepEnabled;
			chestNotifEnabled = encprefs.chestNotifEnabled;
			abilityNotifEnabled = encprefs.abilityNotifEnabled;
			// Going through SetGFXQualityLevel makes the saved level also set Unity's quality and
			// frame rate; an out-of-range saved level keeps the current one.
			SetGFXQualityLevel(encprefs.gfxQualitySetting);
			currentSMChestCost = encprefs.currentSMChestCost;
			currentSMChestCostText = encprefs.currentSMChestCostText;
			IsChestPending = encprefs.IsChestPending;
			rateDisabled = encprefs.rateDisabled;
			FuelMultiplier = encprefs.FuelMultiplier;
			LighterMultiplier = encprefs.LighterMultiplier;
			BlockDoublerLevel = encprefs.BlockDoublerLevel;
			HopperLevel = encprefs.HopperLevel;
			totalAdViews = encprefs.totalAdViews;
			lastAdDayOfTheYear = encprefs.lastAdDayOfTheYear;
			lastShareDayOfTheYear = encprefs.lastShareDayOfTheYear;
			accountSyncedFB = encprefs.accountSyncedFB;
			randPPSitem = encprefs.randPPSitem;
			randBlockPPSitemIndex = encprefs.randBlockPPSitemIndex;
			randPPSitemCost = encprefs.randPPSitemCost;
			UserAchievementAuth = encprefs.achievementAuth;
			AchievementPopUpReply = encprefs.achievementPopup;
			spooky2016seen = encprefs.spooky2016seen;
			harvest2016seen = encprefs.harvest2016seen;
			winter2016seen = encprefs.winter2016seen;
			newyear2017seen = encprefs.newyear2017seen;
			heartpick2017seen = encprefs.heartpick2017seen;
			CloudPopupReply = encprefs.CloudPopupReply;
			PickaxePowerController.SetCoolDown(encprefs.onFireCoolDown);
			ratePopUpDayOfYear = encprefs.lastRatePopUpDayOfTheYear;
			RateStatus = encprefs.ratePopupStatus;
			iAPsPurchased = encprefs.iAPsPurchased;
			validIAPsPurchased = encprefs.validIAPsPurchased;
			totalRunicEarned = encprefs.totalRunicEarned;
			totalRunicEarnedFromOfferwall = encprefs.totalRunicEarnedFromOfferwall;
			validatedIAPpurchased = encprefs.validatedIAPpurchased;
			runicSaleOffered = encprefs.runicSaleOffered;
			runicSaleEnabled = encprefs.runicSaleEnabled;
			totalRunicFoundOrganically = encprefs.totalRunicFound;
			chestMemPickaxe = encprefs.chestMemPickaxe;
			chestMemPickaxeLg = encprefs.chestMemPickaxeLg;
			chestMemUpgrade = encprefs.chestMemUpgrade;
			daysRewardedStreak = encprefs.daysRewardedStreak;
			lastDailyDayRewarded = encprefs.lastDailyDayRewarded;
			maxRewardStreak = encprefs.maxRewardStreak;
			lastGemReward = encprefs.lastGemReward;
			timeTravelCount = encprefs.timeTravelCount;
			pushNotifPermRequested = encprefs.pushNotifPermRequested;
			pushNotifPermPromptChestsRemaining = encprefs.pushNotifPermPromptChestsRemaining;
			ampCodesPromptShown = encprefs.ampCodesPromptShown;
			segmentsChecked = encprefs.segmentsChecked;
			statsPushed = encprefs.statsPushed;
			specialEventList = encprefs.specialEventList;
			// Uses the private setter. An empty saved id is filled by the getter once
			// loadSucceeded becomes true below.
			userID = encprefs.user_guid;
			CustomID = encprefs.customID;


			PrestigeController.SetupPrestige(encprefs.prestigeLevel);
			RunicDust.SetupRunic(encprefs.runicDust, encprefs.runicHash);

			PlayerController.Potion.SetLevel(encprefs.potionLevel);
			PlayerController.Potion.SetCoolDown(encprefs.potionCoolDown);

			PlayerController.EnchantSpell.SetLevel(encprefs.enchantLevel);
			PlayerController.EnchantSpell.SetCoolDown(encprefs.enchantCoolDown);

			PlayerController.TNT.SetLevel(encprefs.tntLevel);
			PlayerController.TNT.SetCoolDown(encprefs.tntCoolDown);

			PlayerController.Drill.SetLevel(encprefs.drillLevel);
			PlayerController.Drill.SetCoolDown(encprefs.drillCoolDown);

			AbilityPotionUsageCounter = encprefs.potionUsageCounter;
			AbilitySpellUsageCounter = encprefs.spellUsageCounter;
			AbilityTNTUsageCounter = encprefs.tntUsageCounter;
			AbilityDrillUsageCounter = encprefs.drillUsageCounter;
			AbilityPotionCritHitCounter = encprefs.critHitPotionCounter;

			// Array.Copy fills the existing arrays only up to the save's lengths. A shorter saved
			// array leaves the remaining entries at their defaults; for example, pickaxes beyond
			// the saved length stay locked.
			Array.Copy(encprefs.biomesUnlocked, biomesUnlocked, encprefs.biomesUnlocked.Length);
			Array.Copy(encprefs.activeBlockInventory, activeBlockInventory, encprefs.activeBlockInventory.Length);
			Array.Copy(encprefs.totalBlockInventory, totalBlockInventory, encprefs.totalBlockInventory.Length);
			Array.Copy(encprefs.pickAxesUnlocked, pickaxesUnlocked, encprefs.pickAxesUnlocked.Length);
			Array.Copy(encprefs.pickaxeLevels, pickaxeLevels, encprefs.pickaxeLevels.Length);
			Array.Copy(encprefs.ppsEquipmentLevels, ppsEquipmentLevels, encprefs.ppsEquipmentLevels.Length);
			Array.Copy(encprefs.ppsCompanionLevels, ppsCompanionLevels, encprefs.ppsCompanionLevels.Length);
			Array.Copy(encprefs.seasonalItemLevels, seasonalItemLevels, encprefs.seasonalItemLevels.Length);
			Array.Copy(encprefs.chestTreasures, chestTreasures, encprefs.chestTreasures.Length);
			Array.Copy(encprefs.seasonalTreasures, seasonalTreasures, encprefs.seasonalTreasures.Length);
			Array.Copy(encprefs.biomesUnlocked, biomesUnlocked, encprefs.biomesUnlocked.Length);
			Array.Copy(encprefs.biomeItems, biomeItems, encprefs.biomeItems.Length);
			Array.Copy(encprefs.achievementsEarned, achievementsEarned, encprefs.achievementsEarned.Length);
			Array.Copy(encprefs.GachievementsEarned, GachievementsEarned, encprefs.GachievementsEarned.Length);
			Array.Copy(encprefs.tutorialStates, tutorialStates, encprefs.tutorialStates.Length);

			newParametersMigration(encprefs);

			ProcessEvents();
			PluginController.SetOfferwallEligibility(encprefs.offerWallEligible);
			PickaxeGO_Controller.setActivePickaxe(encprefs.activePickaxe, false, false);
			// Passing true initialises the current biome's block data before any switch.
			setActiveBiome(encprefs.activeBiome, true);
			updatePPS();

			long fileTime;
			// Recovery loads skip this block, and so does an unparsable time, so neither gets an
			// idle reward or a cooldown catch-up.
			if (!fromRecovery && long.TryParse(encprefs.lastSaveTime, out fileTime)) {
				// The timestamp is stored as a Windows file time, not Unix seconds.
				lastSaveTime = DateTime.FromFileTimeUtc(fileTime);
				// When a welcome popup shows, no idle reward is granted. Cooldowns are still
				// advanced from the save's time.
				if (!ShowingNewVersionWelcomePopup(encprefs)) {
					HandleIdlePPSgain(lastSaveTime, encprefs.activeBiome);
				}
				PlayerController.UpdateCoolDownTimers(lastSaveTime);
				PickaxePowerController.UpdateCooldownFromResume(lastSaveTime);
			}

			mainGUI.ClearGUIState();
			ResourceManager.AbilityGUIController.UpdateUnlocks();

			// firstLaunch is parsed as a file time like lastSaveTime; an unparsable value keeps
			// the current date.
			if (long.TryParse(encprefs.firstLaunch, out fileTime)) {
				firstLaunchDate = DateTime.FromFileTimeUtc(fileTime);
			}

			// After an app version change, the rating prompt is re-enabled unless the player chose
			// Never.
			if (encprefs.AppVersion != Fentetix.Common.AppVersion && encprefs.ratePopupStatus != Struts.RatePopUp.Never) {
				rateDisabled = false;
			}
			PickaxeController.PreCachePickaxeTextures();
			// Set last: from here on the userID getter may create an id, and SaveSystem is told
			// the load is complete.
			loadSucceeded = true;
			SaveSystem.LoadCompleted();
		} 
	}

	/// <summary>
	/// Only players past the General tutorial can see a welcome popup, and at most one shows. The
	/// checks run in order: the oldest listed save version, which also grants 20 runic; then the
	/// listed older app versions; then the heart pickaxe popup, when it has not been seen and the
	/// current app version matches.
	/// </summary>
	private static bool ShowingNewVersionWelcomePopup(EncryptPrefs encPref) {
		if (!IsTutorialEnabled(Struts.TutorialType.General)) {
			if  (encPref.SaveVersion == "1.18") {
				RunicDust.AwardRunic(20, true);
				ResourceManager.PopupViewController.ShowPopup(new WelcomeV2Popup(), true);
				return true;
			} else if (encPref.AppVersion == "2.14.4" || encPref.AppVersion == "2.14.3" || encPref.AppVersion == "2.13") {
				ResourceManager.PopupViewController.ShowPopup(new WelcomeV215Popup(), true);
				return true;
			} else if (!encPref.heartpick2017seen && Fentetix.Common.AppVersion == "2.20") {
				ResourceManager.PopupViewController.ShowPopup(new WelcomeV220Popup(), true);
				return true;
			}
		} 
		return false;
	}

	/// <summary>
	/// Upgrades values from older saves after LoadData's copy. It moves some rate statuses on the
	/// save object to Pending and maps a legacy block doubler flag to level 1. It unlocks Glass if
	/// any glass pickaxes were broken, and it rebuilds the pickaxe arrays for saves IsOlderThenV2
	/// reports as older.
	/// </summary>
	private static void newParametersMigration(EncryptPrefs encPrefs) { //needed for save compatibility and data updates
		if (encPrefs.ratePopupStatus == Struts.RatePopUp.None || encPrefs.ratePopupStatus == Struts.RatePopUp.NotNow || encPrefs.ratePopupStatus == Struts.RatePopUp.RateDisabled) {
			encPrefs.ratePopupStatus = Struts.RatePopUp.Pending;
			encPrefs.rateDisabled = false;
		}

		if (encPrefs.blockDoublerEnabled && BlockDoublerLevel < 1) {
			BlockDoublerLevel = 1;
		}
		
		if (glassPicksBroken > 0 && PickaxeController.IsLocked(Pickaxe.Glass)) PickaxeController.UnlockPickaxe(Pickaxe.Glass, false);
		
		if (EncryptPrefs.IsOlderThenV2(encPrefs.SaveVersion)) {
			// Older saves stored pickaxes by position, and this map turns each old index into the
			// current enum. The copied levels are discarded, Wood is unlocked, and levels are
			// rebuilt by the loop below.
			Dictionary<int,Pickaxe> pickMap = new Dictionary<int, Pickaxe>() {
				{0,Pickaxe.Wood}, {1,Pickaxe.Stone}, {2,Pickaxe.Iron}, {3,Pickaxe.Gold}, {4,Pickaxe.Diamond}, {5,Pickaxe.Emerald}, 
				{6,Pickaxe.Ruby}, {7,Pickaxe.Glass}, {8,Pickaxe.Bone}, {9,Pickaxe.Cactus}, {10,Pickaxe.BlackAndWhite}, {11,Pickaxe.Chest}, 
				{12,Pickaxe.Fire}, {13,Pickaxe.Pumpkin}, {14,Pickaxe.Obsidian}, {15,Pickaxe.CookieStaff}, {16,Pickaxe.Torch}, {17,Pickaxe.Candy}
			};
			pickaxesUnlocked = new bool[Enum.GetNames(typeof(Pickaxe)).Length];
			pickaxeLevels = new int[Enum.GetNames(typeof(Pickaxe)).Length];
			pickaxesUnlocked[(int)Pickaxe.Wood] = true;
			for (int i=0;i<encPrefs.pickAxesUnlocked.Length;i++) {
				if (encPrefs.pickAxesUnlocked[i]) {
					Pickaxe tempPick = Pickaxe.Wood;
					if (pickMap.TryGetValue(i, out tempPick)) {
						pickaxesUnlocked[(int)tempPick] = true; //mark the pickaxe as unlocked;
					}
				}
			}
		}
		//migrate pickaxe upgrade levels
		for (int i=0;i < pickaxesUnlocked.Length;i++) {
			// Any unlocked pickaxe at level 0 becomes level 1, matching a new game.
			if (pickaxesUnlocked[i] && pickaxeLevels[i] == 0) { pickaxeLevels[i] = 1; }
		}
		
		// A legacy eight-entry gear array is moved onto the current level scale. For the first
		// four items, 2 becomes 3, 3 to 7 gain 3 (5 becomes 8), and 8 becomes 12. For the last
		// four, 2 to 6 gain 4 (3 becomes 7), and 7 becomes 12. Other values are kept. The result
		// overwrites the first eight equipment levels.
		int[] ppsEquipmentLvl = encPrefs.ppsItemLevels;
		if (ppsEquipmentLvl != null && ppsEquipmentLvl.Length == 8){ //already has it's own array
			for (int i=0;i<4;i++) {
				if (ppsEquipmentLvl[i] == 2) {
					ppsEquipmentLvl[i]++;
				} else if (ppsEquipmentLvl[i] > 2 && ppsEquipmentLvl[i] <= 7) {
					ppsEquipmentLvl[i]+=3;
				} else if (ppsEquipmentLvl[i] == 8) {
					ppsEquipmentLvl[i]+=4;
				}
			}
			for (int i=4;i<8;i++) {
				if (ppsEquipmentLvl[i] > 1 && ppsEquipmentLvl[i] <= 6) {
					ppsEquipmentLvl[i]+=4;
				} else if (ppsEquipmentLvl[i] == 7) {
					ppsEquipmentLvl[i]+=5;
				}
			}
			for (int i=0;i<8;i++) {
				ppsEquipmentLevels[i] = ppsEquipmentLvl[i];
			}
		} // else levels are already at 0 or previously correct values

		// A legacy combined array holds companion levels first and seasonal item levels after
		// them; extra entries are ignored. Example: with five companions and three seasonal items,
		// entry 6 fills seasonal item 1 and entry 8 is dropped. A new random offer is rolled
		// afterwards.
		int[] unlockablesArray = encPrefs.ppsUnlocksLevels;
		if (unlockablesArray != null)  {
			for (int i=0;i<unlockablesArray.Length;i++) {
				if (i < ppsCompanionLevels.Length) {
					ppsCompanionLevels[i] = unlockablesArray[i];
				} else if (i < (ppsCompanionLevels.Length + seasonalItemLevels.Length) && i >= ppsCompanionLevels.Length) {
					seasonalItemLevels[i-ppsCompanionLevels.Length] = unlockablesArray[i];
				}
			}
			GameData.generateRandomPPSForPurchase();
		}

		// Legacy treasure flags by position: entries 0 to 8 map to the named chest treasures and
		// entry 9 to JackOLantern. Entries 10 and 11 are used only when the array has at least 12
		// entries. The legacy magicCrumbs flag grants MagicCrumbs.
		bool[] upgradeItemsUnlocked = encPrefs.upgradeItemsUnlocked;
		if (upgradeItemsUnlocked != null && upgradeItemsUnlocked.Length > 0) {
			chestTreasures[(int)Struts.ChestTreasure.LuckyCharm] = upgradeItemsUnlocked[0];
			chestTreasures[(int)Struts.ChestTreasure.CompanionCube] = upgradeItemsUnlocked[1];
			chestTreasures[(int)Struts.ChestTreasure.MagnetBlock] = upgradeItemsUnlocked[2];
			chestTreasures[(int)Struts.ChestTreasure.SilverBanana] = upgradeItemsUnlocked[3];
			chestTreasures[(int)Struts.ChestTreasure.Block] = upgradeItemsUnlocked[4];
			chestTreasures[(int)Struts.ChestTreasure.Refuse] = upgradeItemsUnlocked[5];
			chestTreasures[(int)Struts.ChestTreasure.GemBlock] = upgradeItemsUnlocked[6];
			chestTreasures[(int)Struts.ChestTreasure.SoulBlock] = upgradeItemsUnlocked[7];
			chestTreasures[(int)Struts.ChestTreasure.ObsidianBlock] = upgradeItemsUnlocked[8];
			if (upgradeItemsUnlocked.Length > 9) seasonalTreasures[(int)Struts.SeasonalTreasure.JackOLantern] = upgradeItemsUnlocked[9];
			if (upgradeItemsUnlocked.Length > 11) {
				seasonalTreasures[(int)Struts.SeasonalTreasure.GingerBreadMan] = upgradeItemsUnlocked[10];
				seasonalTreasures[(int)Struts.SeasonalTreasure.YellowScarf] = upgradeItemsUnlocked[11];
			}
			if (encPrefs.magicCrumbs) seasonalTreasures[(int)Struts.SeasonalTreasure.MagicCrumbs] = true;
		}

		for (int i=0; i<encPrefs.biomesUnlocked.Length; i++) {//migrate this from v1.1->1.2
			// Ability i is unlocked when the save has biome i+1 unlocked, for abilities that exist
			// and are still locked.
			if (i < PlayerController.AbilityArray.Length && encPrefs.biomesUnlocked[(i+1)] && !PlayerController.AbilityArray[i].IsUnlocked()) {
				PlayerController.AbilityArray[i].UnlockAbility();
			}
		}
	}

	/// <summary>
	/// With checkHash set, a save that fails the hash check is dropped, with an error popup only
	/// for recovery. loadSucceeded is cleared before the fade, so no user id is created mid-load.
	/// The load runs in the fade callback: it first closes any open return reward screen and saves
	/// right after loading. For recovery, the notification flags are set after LoadData, so the
	/// loaded values do not overwrite them.
	/// </summary>
	public static void CloudLoadEncryptPrefs(EncryptPrefs encPrefs, bool checkHash = false, bool recovery = false) {
		if (encPrefs != null) {
			if (checkHash && !EncryptPrefs.checkHash(encPrefs)) {
                if (recovery) ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Error", "Unable to load from cloud.", false), false);
                return;
			}
			loadSucceeded = false;
            GeneralTutorial.KillTutorial();
            ResourceManager.FadeGUI.LoadWithAnimation(() => {
                if (ReturnRewardGUI.RewardGUIActive) { ReturnRewardGUI.CloudLoadOverideClose();}
                LoadData(encPrefs, recovery);
                ResourceManager.gameLogic.SaveRoutine();
                if (recovery) {
                    pushNotifPermRequested = true;
                    GameData.chestNotifEnabled = true;
                }                
            });
		} else if (recovery) {
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Error", "Unable to load from cloud.", false), false);
        }
    }
	
	/// <summary>
	/// Turns time away into picks and blocks. Nothing is earned after more than 360 days away or
	/// below 0.1 PPS. A clock that reads earlier than or equal to the save time counts as a time
	/// travel instead. Seconds are capped by the balance maximum, and at one hour when UnbiasedTime
	/// falls back to system time. Example: two hours away on system time is capped to 3,600 s,
	/// which at 2 PPS pays 7,200 picks when paid out directly.
	/// </summary>
	public static void HandleIdlePPSgain(DateTime lastSave, Struts.Biomes rewardBiome) {	//time vs pps
		DateTime now = UnbiasedTime.Instance.UtcNow();
		if (now > lastSave) {
			TimeSpan t = now.Subtract(lastSave);
			int secondsbetween = Math.Max(0,(int)t.TotalSeconds);
			if (t.TotalDays > 360d)                { return; }
			if (picksPS < 0.1)                { return; }
			if (secondsbetween > GameBalance.gameBalance.MaxBackgroundProductionSeconds)	{ secondsbetween = GameBalance.gameBalance.MaxBackgroundProductionSeconds; }
			if (UnbiasedTime.Instance.IsUsingSystemTime()) {
				secondsbetween = (secondsbetween > 60*60*1) ? 60*60*1 : secondsbetween; //if using system time limit to 1 hours
			}

			// A long enough absence goes to ReturnRewardGUI instead of a direct payout. Otherwise,
			// five minutes or more also awards background blocks from the current biome, with
			// their pops staggered half a second apart, while shorter gaps pay picks only.
			if (ReturnRewardGUI.EnoughSecondsToShow(secondsbetween)) {
				ReturnRewardGUI.CreateReward(secondsbetween, rewardBiome);
			} else if (secondsbetween >= 300) {
				currentBiome.BackgroundBlocks(secondsbetween, (Dictionary<BlockIndex,int> blockDict) => {
					if (blockDict != null) {
						float time = 0.5f;
						int counter = 1;
						foreach (BlockIndex bIndex in blockDict.Keys) {
							AddBlockToInventory (bIndex, blockDict[bIndex]);
							ResourceManager.inventoryPop.AddPopWithDelay (ResourceManager.GetBlockInventoryTexture (bIndex), counter * time);
							counter++;
						}
					}
				});
				// Picks are seconds times PPS. They are shown truncated to an int but earned in
				// full.
				double earnedPicks = secondsbetween * picksPS;
				ResourceManager.GUI_pointsHUD.displayPickPlus(((int)earnedPicks).ToString (), true, false);
				EarnPicks(earnedPicks);
			} else {
				double earnedPicks = secondsbetween * picksPS;
				ResourceManager.GUI_pointsHUD.displayPickPlus(((int)earnedPicks).ToString (), true, false);
				EarnPicks(earnedPicks);
			}
		} else {
			timeTravelCount++;
			AppEventsLogger.LogTimeTraveler();
		}

	}

}
