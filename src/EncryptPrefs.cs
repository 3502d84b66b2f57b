/*
 * Takes a snapshot of the game's current state from GameData and several static controllers,
 * writes it out as XML bytes or JSON, and reads it back from a file, bytes or JSON. A loaded
 * object is returned only when a digest recomputed from its fields matches its stored finalHash.
 * The snapshot constructor copies the values and computes finalHash last. The loaders build the
 * object through the parameterless constructor, so ResetNewVariables supplies defaults for
 * elements an older save lacks, and then they call checkHash, which rebuilds the digest with
 * EncryptSalt. EncryptSalt joins a fixed block of fields with version-dependent tails chosen by
 * SaveVersion, so its field order and formatting must match whatever produced each stored hash.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using System.Globalization;

/// <summary>
/// XmlSerializer checks that the root element is named Prefs, so renaming it would stop existing
/// XML saves from deserializing.
/// </summary>
[XmlRootAttribute("Prefs")]
public class EncryptPrefs{

	[XmlElementAttribute ("TotalPicks")] 					public double 	totalPicks;						//Total Picks PS picked
	[XmlElementAttribute ("TotalBlocks")] 					public double 	totalBlocks;					//Amount of blocks of any time ever picked
	[XmlElementAttribute ("CurrentPicks")] 					public double 	currentPicks;					//Current picks, used to spend on upgrades
	[XmlElementAttribute ("TruePicks")]						public double 	truePicks;						//True picks, the amount of picks they have per click
	public double	touchPicks;						//So we can save the run total after the game closes
	public double 	critStrikes;					//Used to determine the bonus from critical strikes
	public Pickaxe 	activePickaxe;					//Active pickaxe at the time of saving
	public Struts.Biomes 	activeBiome;					//Active biome at the time of saving
	public Struts.RatePopUp	ratePopupStatus;				//Rate popup status
	public int[] 	activeBlockInventory;			//Active blocks in inventory
	public int[] 	totalBlockInventory;			//Total blocks in inventory
	public bool[] 	achievementsEarned;				//determines which achievments have been earned and which have not
	public bool[]	GachievementsEarned;			//The same as achievmentsEarned but for Google achievments
	public double	picksPS;						//Picks per second
	public bool[] 	biomesUnlocked;					//Which biomes are unlocked
	public int[] 	biomeItems;						//Number of each item from each biome
	public bool[] 	pickAxesUnlocked;				//Determine which pick axes have been unlocked
	public int[] 	ppsEquipmentLevels;				//Used for determining which expansions the player has
	public int[] 	ppsCompanionLevels;				//Used to determine which companions the player has
	public int[]	seasonalItemLevels;				//Used to determine levels of SeasonalItems

	//chest memory
	public bool[]	chestTreasures;					//Used to determine which chest Treasures we need
	public bool[]	seasonalTreasures;				//Used to determine which Seasonal Treasures we need

	//Misc stats
	public double 	totalBlocksBroken;				//Total blocks broken
	public int 		chestsOpened;					//Total chests we have opened
	public int 		glassPicksBroken;				//Total number of glass picks broken
	public int 		onFireCount;					//Total number of times wee were on fire
	public int 		creepersExploded;				//Total number of creepers killed
	public int 		ocelotsPetted;					//Total number of ocelots petted
	public int 		tumbleweedKilled;				//Total number of tumbleweeds killed
	public int 		starfishKilled;					//Total number of starfish killed
	public int 		guardianKilled;					//Total number of guardians killed
	public int 		asteroidKilled;					//Total number of asteroids killed
		
	public bool 	vibrate;						//The players vibration option
	public bool 	shadowsEnabled;					//The players shadows option
	public bool 	audioEnabled;					//The players audio option
	public bool 	vibrateCreepEnabled;			//The player will / will not be vibrated upon creeper explotion
	public bool 	chestNotifEnabled;
	public bool 	abilityNotifEnabled;

	public int gfxQualitySetting;


	/// <summary>
	/// Indexed by Struts.TutorialType; a save holding null or fewer than two entries is rebuilt by
	/// TutorialMigrations from the legacy per-tutorial bools declared further down.
	/// </summary>
	public bool[] tutorialStates;
	public double currentSMChestCost;
	public string currentSMChestCostText;
	public bool IsChestPending;
	public bool updateRequired;


	public bool rateDisabled;

	public float FuelMultiplier;
	public float LighterMultiplier;
	public int BlockDoublerLevel;
	public int HopperLevel;
	/// <summary>
	/// Chooses where the version chain in EncryptSalt starts; the snapshot constructor writes 2.20,
	/// while a loaded save keeps the version string it was written with.
	/// </summary>
	public string SaveVersion;
	public string AppVersion;
	public int totalAdViews;

	public int lastAdDayOfTheYear;	//Stores the day of the year when we should have last reset our amount of AdViews remaining
	public int lastShareDayOfTheYear;//Stores the day of the year when we should have last reset our amount of Ad shares remaining
	public int lastRatePopUpDayOfTheYear;

	public int randPPSitem;
	public int randBlockPPSitemIndex;
	public int randPPSitemCost;

	public bool achievementAuth;
	public bool achievementPopup;
	public bool CloudPopupReply;

	public bool spooky2016seen;
	public bool harvest2016seen;
	public bool winter2016seen;
	public bool newyear2017seen;
	public bool heartpick2017seen;

	public float onFireCoolDown;

	/// <summary>
	/// Both hold the ToFileTimeUtc tick count as text, and that exact text enters the digest, so
	/// any reformatting would change it.
	/// </summary>
	public string firstLaunch;
	public string lastSaveTime;
	public bool pushNotifPermRequested;
	public int pushNotifPermPromptChestsRemaining;
	public bool ampCodesPromptShown;
	public string specialEventList;
	public RuntimePlatform platformID;

	public string customID; // GUID

	public bool accountSyncedFB;

	/// <summary>
	/// XmlElement names set the element names in the XML, and Json.NET ignores them. The C# field
	/// can be renamed, but changing an element name makes existing XML files load that field at its
	/// default.
	/// </summary>
	[XmlElementAttribute ("Oick")] 		public bool offerWallEligible;
	[XmlElementAttribute ("Tick")] 		public int totalRunicEarned;					// Total Runic Earned
	[XmlElementAttribute ("Gick")] 		public int totalRunicEarnedFromOfferwall;					// Total Runic Earned from the offerwall
	//Stats 
	[XmlElementAttribute ("Blick")] 	public int iAPsPurchased;				// the total amount of IAP's ever made
	[XmlElementAttribute ("Plick")] 	public int validIAPsPurchased;				// the total amount of Validated IAP's ever made
	[XmlElementAttribute ("Flick")] 	public int timeTravelCount;				// Total amount of times we use timetravel method

	[XmlElementAttribute ("Mick")]		public bool validatedIAPpurchased;				// were recent iaps validated, if not, check when reconnected

	[XmlElementAttribute ("Yick")] 		public bool runicSaleOffered;						// Was the Mystery Gems Offer Presented Before?
	[XmlElementAttribute ("Wick")] 		public bool runicSaleEnabled;						
	[XmlElementAttribute ("Kick")]  	public int runicDust;						// Current Amount of Runic Dust In game
	[XmlElementAttribute ("Stick")] 	public string runicHash;						// Current Hash of runic dust
	public int totalRunicFound;
	/// <summary>
	/// rnt and rntf are hashed in the 2.14 tail; runicThreshold is formatted there with the
	/// invariant culture.
	/// </summary>
	[XmlElementAttribute ("rnt")]		public DateTime runicThreshold;
	public DateTime segmentsChecked;
	public DateTime statsPushed;
	[XmlElementAttribute ("rntf")]		public int runicFoundInThreshold;

	public int[] pickaxeLevels;

	public int prestigeLevel;

	public int chestMemPickaxe;
	public int chestMemPickaxeLg;
	public int chestMemUpgrade;


	//Expanded abilities
	public int potionLevel;
	public int enchantLevel;
	public int tntLevel;
	public int drillLevel;
	public int potionCoolDown;
	public int enchantCoolDown;
	public int tntCoolDown;
	public int drillCoolDown;
	public int potionUsageCounter;
	public int spellUsageCounter;
	public int tntUsageCounter;
	public int drillUsageCounter;
	public float critHitPotionCounter;

	//Daily Rewards
	public int daysRewardedStreak;
	public int lastDailyDayRewarded;
	public int maxRewardStreak;

	public int lastGemReward;	//What block number did we give as the last crystal reward?

	//hashes
	[XmlElementAttribute ("Slick")] 	public string user_guid;				// user id
	/// <summary>
	/// Digest computed by EncryptSalt when the snapshot is built; checkHash compares it against a
	/// fresh digest of the fields as loaded.
	/// </summary>
	[XmlElementAttribute ("NotAHash")] 	public string finalHash;				// validate user
	/// <summary>
	/// salt and pepper are private, so neither XmlSerializer nor Json.NET writes them. They are
	/// mixed into the base block of every digest, so changing either value changes the digest for
	/// every save.
	/// </summary>
	private string salt = "SALT_PLACEHOLDER";							// salting the encrypted keys
	private string pepper = "PEPPER_PLACEHOLDER";						// peppering the encrypted keys       [these are for our side of ecryption]
	/// <summary>
	/// Assigned from scratch at the start of each EncryptSalt call, so nothing from an earlier call
	/// carries over.
	/// </summary>
	private string beforeHash;								// Working before vars... This allows us to control what is encrypted


	/// <summary>
	/// The snapshot constructor assigns none of the fields from here down, so new snapshots carry
	/// their C# defaults. pendingPicks, blockDoublerEnabled, magicCrumbs, processingPendingIAPS and
	/// the three null-checked arrays still feed the digest.
	/// </summary>
	public bool betaPFSaveBackup;
	public double pendingPicks;
	public bool tutorialEnabled;
	public bool chestTutorialEnabled;
	public bool ppsTutorialEnabled;
	public bool pickaxeStoreTutEnabled;
	public bool biomeMenuTutEnabled;

	public bool[] upgradeItemsUnlocked;
	public int[] ppsItemLevels;
	public int[] ppsUnlocksLevels;

	public bool gamingPlatformLinked;
	public bool facebookLinked;
	public bool magicCrumbs;

	public bool blockDoublerEnabled;

	public int rateDismissCount;

	[XmlElementAttribute ("Nick")]
	public bool processingPendingIAPS;


	/// <summary>
	/// Used by XmlSerializer and Json.NET when loading: defaults are set first, then each matching
	/// element in the data overwrites its field.
	/// </summary>
	public EncryptPrefs(){
		ResetNewVariables();
	}

	/// <summary>
	/// Copies the current game values into the fields. SaveVersion is set to 2.20 before finalHash,
	/// so EncryptSalt walks the whole version chain. finalHash must remain the last assignment
	/// because the digest covers only values already set.
	/// </summary>
	public EncryptPrefs(bool activeMode){
		//Initialize a new Prefs with current game data
		platformID = Application.platform;
		user_guid = GameData.userID;
		customID = GameData.CustomID;
		accountSyncedFB = GameData.accountSyncedFB;
		totalPicks = GameData.totalPicks;
		currentPicks = GameData.currentPicks;
		truePicks = GameData.truePicks;
		touchPicks = GameData.touchPicks;
		critStrikes = GameData.critStrikes;
		activePickaxe = PickaxeController.ActivePickaxe;
		activeBiome = GameData.currentBiome.biomeLocation;
		totalBlocks = GameData.totalBlocks;
		activeBlockInventory = GameData.activeBlockInventory;
		totalBlockInventory = GameData.totalBlockInventory;
		picksPS = GameData.picksPS;
		
		ppsEquipmentLevels = GameData.ppsEquipmentLevels;
		achievementsEarned = GameData.achievementsEarned;
		GachievementsEarned = GameData.GachievementsEarned;
		pickAxesUnlocked = GameData.pickaxesUnlocked;
		pickaxeLevels = GameData.pickaxeLevels;

		biomesUnlocked = GameData.biomesUnlocked;
		biomeItems = GameData.biomeItems;
		ppsCompanionLevels = GameData.ppsCompanionLevels;
		seasonalItemLevels = GameData.seasonalItemLevels;
		chestTreasures = GameData.chestTreasures;
		seasonalTreasures = GameData.seasonalTreasures;
		spooky2016seen = GameData.spooky2016seen;
		harvest2016seen = GameData.harvest2016seen;
		winter2016seen = GameData.winter2016seen;
		newyear2017seen = GameData.newyear2017seen;
		heartpick2017seen = GameData.heartpick2017seen;
		totalBlocksBroken = GameData.totalBlocksBroken;
		chestsOpened = GameData.chestsOpened;
		glassPicksBroken = GameData.glassPicksBroken;
		onFireCount = GameData.onFireCount;
		creepersExploded = GameData.creepersExploded;
		ocelotsPetted = GameData.ocelotsPetted;
		tumbleweedKilled = GameData.tumbleweedKilled;
		starfishKilled = GameData.starfishKilled;
		guardianKilled = GameData.guardianKilled;
		asteroidKilled = GameData.asteroidKilled;
		totalAdViews = GameData.totalAdViews;

		iAPsPurchased = GameData.iAPsPurchased;
		validIAPsPurchased = GameData.validIAPsPurchased;
		validatedIAPpurchased = GameData.validatedIAPpurchased;

		timeTravelCount = GameData.timeTravelCount;
		
		currentSMChestCost = GameData.currentSMChestCost;
		currentSMChestCostText = GameData.currentSMChestCostText;
		IsChestPending = GameData.IsChestPending;
		
		BlockDoublerLevel = GameData.BlockDoublerLevel;
		FuelMultiplier = GameData.FuelMultiplier;
		LighterMultiplier = GameData.LighterMultiplier;
		HopperLevel = GameData.HopperLevel;
		
		lastAdDayOfTheYear = GameData.lastAdDayOfTheYear;
		lastShareDayOfTheYear = GameData.lastShareDayOfTheYear;
		
		randPPSitem = GameData.randPPSitem;
		randBlockPPSitemIndex = GameData.randBlockPPSitemIndex;
		randPPSitemCost = GameData.randPPSitemCost;
		// Converted to UTC file-time ticks and stored as a decimal string; EncryptSalt
		// concatenates this string unchanged.
		lastSaveTime = GameData.lastSaveTime.ToFileTimeUtc().ToString();
		firstLaunch = GameData.firstLaunchDate.ToFileTimeUtc().ToString();
		
		potionLevel = PlayerController.Potion.Level;
		potionCoolDown = PlayerController.Potion.CoolDown;
		
		enchantLevel = PlayerController.EnchantSpell.Level;
		enchantCoolDown = PlayerController.EnchantSpell.CoolDown;
		
		tntLevel = PlayerController.TNT.Level;
		tntCoolDown = PlayerController.TNT.CoolDown;
		
		drillLevel = PlayerController.Drill.Level;
		drillCoolDown = PlayerController.Drill.CoolDown;
		
		potionUsageCounter = GameData.AbilityPotionUsageCounter;
		spellUsageCounter = GameData.AbilitySpellUsageCounter;
		tntUsageCounter = GameData.AbilityTNTUsageCounter;
		drillUsageCounter = GameData.AbilityDrillUsageCounter;
		critHitPotionCounter = GameData.AbilityPotionCritHitCounter;

		specialEventList = GameData.specialEventList;
		updateRequired = GameData.updateRequired;
		
		// Fills runicDust and runicHash together through out parameters; both enter the 2.00 tail
		// of the digest.
		RunicDust.GetRunicAndHash(out runicDust, out runicHash);
		totalRunicEarned = GameData.totalRunicEarned;
		totalRunicEarnedFromOfferwall = GameData.totalRunicEarnedFromOfferwall;
		prestigeLevel = PrestigeController.Level;
		
		runicSaleOffered = GameData.runicSaleOffered;
		runicSaleEnabled = GameData.runicSaleEnabled;

		totalRunicFound = GameData.totalRunicFoundOrganically;

		runicThreshold = RunicDust.lastRunicThresholdDate;
		runicFoundInThreshold = RunicDust.totalRunicReceivedInThreshold;

		chestMemPickaxe = GameData.chestMemPickaxe;
		chestMemPickaxeLg = GameData.chestMemPickaxeLg;
		chestMemUpgrade = GameData.chestMemUpgrade;

		daysRewardedStreak = GameData.daysRewardedStreak;
		lastDailyDayRewarded = GameData.lastDailyDayRewarded;
		maxRewardStreak = GameData.maxRewardStreak;

		lastGemReward = GameData.lastGemReward;

		// Must match a case label in EncryptSalt; a version with no case sends hashing to the
		// default branch.
		SaveVersion = "2.20";
		AppVersion = Fentetix.Common.AppVersion;
		
		audioEnabled = GameData.audioEnabled;
		vibrate = GameData.vibrateEnabled;
		vibrateCreepEnabled = GameData.vibrateCreepEnabled;
		
		shadowsEnabled = GameData.shadowsEnabled;
		
		abilityNotifEnabled = GameData.abilityNotifEnabled;
		chestNotifEnabled= GameData.chestNotifEnabled;

		gfxQualitySetting = GameData.gfxQualitySetting;
		tutorialStates = GameData.tutorialStates;

		pushNotifPermRequested = GameData.pushNotifPermRequested;
		pushNotifPermPromptChestsRemaining = GameData.pushNotifPermPromptChestsRemaining;
		ampCodesPromptShown = GameData.ampCodesPromptShown;
		statsPushed = GameData.statsPushed;
		segmentsChecked = GameData.segmentsChecked;
		rateDisabled = GameData.rateDisabled;
		lastRatePopUpDayOfTheYear = GameData.ratePopUpDayOfYear;
		ratePopupStatus = GameData.RateStatus;

		achievementAuth = GameData.UserAchievementAuth;
		achievementPopup = GameData.AchievementPopUpReply;
		CloudPopupReply = GameData.CloudPopupReply;

		onFireCoolDown = PickaxePowerController.CurrentCooldown;
		offerWallEligible = IronSourceObjectScript.isOfferwallEligible;
		// Computed on the fully populated instance; as a side effect, EncryptSalt also leaves the
		// assembled input in beforeHash.
		finalHash = EncryptSalt();
	}

    /// <summary>
    /// Upon creating a new file, these hard variables being null or zero are known to cause crashes.
    /// </summary>
    void ResetNewVariables()
    {
        // EncryptSalt's default branch also calls this method, so on an already loaded instance
        // whose SaveVersion has no case it overwrites these fields as well.
        user_guid = null;
		iAPsPurchased = blockDoublerEnabled ? 1 : 0;
		validIAPsPurchased = timeTravelCount = 0;
        totalAdViews = 0;
        daysRewardedStreak = lastDailyDayRewarded = maxRewardStreak = 0;
        updateRequired = validatedIAPpurchased = chestNotifEnabled = runicSaleOffered = runicSaleEnabled = offerWallEligible = false;
        magicCrumbs = accountSyncedFB  = false;
        gfxQualitySetting = 2;
        pendingPicks = touchPicks = 0d;
		critStrikes = 0d;

		// Each array is sized by the number of names in its enum, so a new save holds one zero or
		// false entry per member; for example, an enum with six names gives an int[6] of zeros.
		pickaxeLevels = new int[Enum.GetNames(typeof(Pickaxe)).Length];
        biomeItems = new int[Enum.GetNames(typeof(Struts.BiomeItem)).Length];
        ppsEquipmentLevels = new int[Enum.GetNames(typeof(Struts.PPSEquipment)).Length];
        ppsCompanionLevels = new int[Enum.GetNames(typeof(Struts.PPSCompanion)).Length];
        seasonalItemLevels = new int[Enum.GetNames(typeof(Struts.SeasonalItem)).Length];
        chestTreasures = new bool[Enum.GetNames(typeof(Struts.ChestTreasure)).Length];
        seasonalTreasures = new bool[Enum.GetNames(typeof(Struts.SeasonalTreasure)).Length];
        tutorialStates = new bool[Enum.GetNames(typeof(Struts.TutorialType)).Length];
        tntLevel = 
			potionLevel =
			enchantLevel =
			drillLevel = 0;
        
		tntCoolDown = 
			potionCoolDown =
			enchantCoolDown =
			drillCoolDown = 0;
        
		runicDust = BlockDoublerLevel = prestigeLevel = totalRunicEarned = HopperLevel = totalRunicEarnedFromOfferwall = 0;

        ocelotsPetted = tumbleweedKilled = starfishKilled = guardianKilled = asteroidKilled = 0;
        potionUsageCounter = spellUsageCounter = tntUsageCounter = drillUsageCounter = 0;

        chestMemPickaxe = chestMemUpgrade = chestMemPickaxeLg = 0;
        spooky2016seen = harvest2016seen = winter2016seen = newyear2017seen = heartpick2017seen = false;
	runicHash = customID = AppVersion = specialEventList = string.Empty;
	totalRunicFound = runicFoundInThreshold = 0;
	runicThreshold = DateTime.MinValue;
	segmentsChecked = DateTime.MinValue;
	statsPushed = DateTime.MinValue;
    }
	
	
	/// <summary>
	/// Returns null when the file is missing, when the digest check fails (logged as a hash
	/// failure), or when opening, parsing or hashing throws (not logged).
	/// </summary>
	public static EncryptPrefs LoadSingleFileFromDisk(string filePath){
		
		
		XmlSerializer serializer = new XmlSerializer (typeof(EncryptPrefs));
		EncryptPrefs encPrefs = null; 
		
		try{
			if(File.Exists(filePath)){
				// A FileStream given only a FileMode opens for reading and writing, so a file that
				// can only be read throws here, and the catch returns null.
				using (FileStream fs = new FileStream (filePath, FileMode.Open)) {
					encPrefs = (serializer.Deserialize (fs) as EncryptPrefs);
				}
				
				// If Deserialize yields null, checkHash throws on it, and the catch below turns
				// that into a null result.
				if(!checkHash(encPrefs)){
					encPrefs = null;
					//error log it
					AppEventsLogger.LogHashFailure("EncryptPrefs");
					return null;
				}
				else{
					return encPrefs;
				}	
			}
			else{
				return null;
			}	
		}
		catch(Exception){
			return null;
		}
	}
	
	/// <summary>
	/// Recomputes the digest from e's current fields and compares it with e.finalHash using ordinal
	/// string equality; e must not be null. For an unlisted SaveVersion the recomputation takes the
	/// default branch, which also resets fields on e.
	/// </summary>
	public static bool checkHash(EncryptPrefs e){

		if(e.EncryptSalt() != e.finalHash){
			return false;
		}
		else{
			return true;
		}
	}
	
	/// <summary>
	/// Builds one long string from fields plus the private salt and pepper, with no separator
	/// between values, and returns SecurityController.SHAEncrypt of it. Reordering, reformatting or
	/// removing a term changes the digest of every existing save; later fields are added in a new
	/// case that falls through to the older ones.
	/// </summary>
	private string EncryptSalt()
	{
		// Arrays become comma-joined text: {3,0,12} gives 3,0,12 and {true,false} gives
		// True,False. Ints use the invariant culture, and bools print True or False in any
		// culture. These unguarded arrays must be non-null, because new List<T>(null) throws
		// ArgumentNullException.
		string b_activeBlockList = string.Join(",",new List<int>(activeBlockInventory).ConvertAll(i => i.ToString(CultureInfo.InvariantCulture)).ToArray());
		string b_achieveBlockList = string.Join(",",new List<bool>(achievementsEarned).ConvertAll(i => i.ToString()).ToArray());
		string b_totalBlockList = string.Join(",",new List<int>(totalBlockInventory).ConvertAll(i => i.ToString(CultureInfo.InvariantCulture)).ToArray());
		string b_GachieveBlockList = string.Join(",",new List<bool>(GachievementsEarned).ConvertAll(i => i.ToString()).ToArray());

		string b_biomesUnlBlockList = string.Join(",",new List<bool>(biomesUnlocked).ConvertAll(i => i.ToString()).ToArray());
		string b_biomeItemBlockList = string.Join(",",new List<int>(biomeItems).ConvertAll(i => i.ToString(CultureInfo.InvariantCulture)).ToArray());
		string b_PickAxeBlockList = string.Join(",",new List<bool>(pickAxesUnlocked).ConvertAll(i => i.ToString()).ToArray());

		string b_PickaxeLevelList = string.Join(",",new List<int>(pickaxeLevels).ConvertAll(i => i.ToString(CultureInfo.InvariantCulture)).ToArray());
		
		string b_PPSEquipmentLevelsList = string.Join(",",new List<int>(ppsEquipmentLevels).ConvertAll(i => i.ToString(CultureInfo.InvariantCulture)).ToArray());
		string b_PPSCompanionLevelsList = string.Join(",",new List<int>(ppsCompanionLevels).ConvertAll(i => i.ToString(CultureInfo.InvariantCulture)).ToArray());
		string b_SeasonalItemLevelsList = string.Join(",",new List<int>(seasonalItemLevels).ConvertAll(i => i.ToString(CultureInfo.InvariantCulture)).ToArray());
		string b_ChestTreasureList = string.Join(",",new List<bool>(chestTreasures).ConvertAll(i => i.ToString()).ToArray());
		string b_SeasonalTreasureList = string.Join(",",new List<bool>(seasonalTreasures).ConvertAll(i => i.ToString()).ToArray());
		
		// The snapshot constructor never sets these three arrays, so each may be null and then
		// adds an empty segment instead of throwing.
		string b_PPSUpgradeItemsUnlockedList = string.Empty;
		string b_PPSUnlocksList = string.Empty;
		string b_PPSItemLevels = string.Empty;
		
		if (ppsUnlocksLevels != null) {
            b_PPSUnlocksList = string.Join (",", new List<int> (ppsUnlocksLevels).ConvertAll (i => i.ToString (CultureInfo.InvariantCulture)).ToArray ());
        } 
		if (upgradeItemsUnlocked != null) {
            b_PPSUpgradeItemsUnlockedList = string.Join (",", new List<bool> (upgradeItemsUnlocked).ConvertAll (i => i.ToString ()).ToArray ());
        }
		if (ppsItemLevels != null) {
            b_PPSItemLevels = string.Join (",", new List<int> (ppsItemLevels).ConvertAll (i => i.ToString (CultureInfo.InvariantCulture)).ToArray ());
        }
		// Base block hashed for every version. totalPicks enters offset by -122 and picksPS by
		// +42, numbers use the invariant culture, and enums enter through ToString, which gives
		// the member name for a defined value.
		beforeHash = (totalPicks - 122).ToString(CultureInfo.InvariantCulture) + 
            currentPicks.ToString(CultureInfo.InvariantCulture) + 
            salt + pepper + pepper + salt +
            truePicks.ToString (CultureInfo.InvariantCulture) + 
            activePickaxe.ToString () + 
            b_PPSItemLevels +
            firstLaunch + 
            (picksPS + 42).ToString(CultureInfo.InvariantCulture) + 
            lastSaveTime + 
            totalBlocks.ToString(CultureInfo.InvariantCulture) + 
            lastAdDayOfTheYear.ToString(CultureInfo.InvariantCulture) + 
            b_activeBlockList + 
            b_achieveBlockList + 
            lastShareDayOfTheYear.ToString(CultureInfo.InvariantCulture) + 
            b_totalBlockList + 
            b_GachieveBlockList + 
            b_biomesUnlBlockList +
            randPPSitem.ToString(CultureInfo.InvariantCulture) +
            platformID.ToString() + 
            b_PickAxeBlockList +
            b_PPSUpgradeItemsUnlockedList +
            b_PPSUnlocksList +
            randBlockPPSitemIndex.ToString(CultureInfo.InvariantCulture) + 
            randPPSitemCost.ToString(CultureInfo.InvariantCulture) + 
            totalBlocksBroken.ToString(CultureInfo.InvariantCulture) + 
            chestsOpened.ToString(CultureInfo.InvariantCulture) +
            glassPicksBroken.ToString(CultureInfo.InvariantCulture) + 
            onFireCount.ToString(CultureInfo.InvariantCulture) + 
            creepersExploded.ToString(CultureInfo.InvariantCulture) +
            currentSMChestCostText +
            currentSMChestCost.ToString(CultureInfo.InvariantCulture) + 
            IsChestPending.ToString() + 
            blockDoublerEnabled.ToString () +
            FuelMultiplier.ToString(CultureInfo.InvariantCulture)+
            LighterMultiplier.ToString(CultureInfo.InvariantCulture)+
            onFireCoolDown.ToString(CultureInfo.InvariantCulture);

		// Each case appends its own tail and jumps with goto to the next older case until 1.06
		// breaks. A 2.19 save appends ocelotsPetted, then the 2.18, 2.15, 2.14, 2.00, 1.15, 1.13,
		// 1.09 and 1.06 tails; a 1.10 save appends only the 1.09 and 1.06 tails. Cases holding
		// only a goto add nothing themselves.
		switch (this.SaveVersion) {
			case "2.20":
			goto case "2.19";
			case "2.19":
			beforeHash += ocelotsPetted.ToString(CultureInfo.InvariantCulture);
			goto case "2.18";
			case "2.18":
			// The three reward counters are summed before formatting, so 3 + 120 + 7 enters as 130
			// and only their total is covered.
			beforeHash += (customID + totalRunicEarnedFromOfferwall.ToString(CultureInfo.InvariantCulture)) + (daysRewardedStreak + lastDailyDayRewarded + maxRewardStreak).ToString(CultureInfo.InvariantCulture);
			goto case "2.15";
			case "2.15":

			beforeHash += chestMemPickaxeLg.ToString (CultureInfo.InvariantCulture) + HopperLevel.ToString (CultureInfo.InvariantCulture);
			goto case "2.14";
			case "2.14":
			// The usage counters summed in this tail leave out drillUsageCounter, which the 2.00
			// tail formats on its own.
			beforeHash += totalRunicFound.ToString (CultureInfo.InvariantCulture) + runicFoundInThreshold.ToString (CultureInfo.InvariantCulture) + validIAPsPurchased.ToString (CultureInfo.InvariantCulture) +
			runicThreshold.ToString (CultureInfo.InvariantCulture) + chestMemPickaxe.ToString (CultureInfo.InvariantCulture) + chestMemUpgrade.ToString (CultureInfo.InvariantCulture) + totalAdViews.ToString (CultureInfo.InvariantCulture) +
			(potionUsageCounter + spellUsageCounter + tntUsageCounter).ToString (CultureInfo.InvariantCulture) + touchPicks.ToString (CultureInfo.InvariantCulture) + critStrikes.ToString (CultureInfo.InvariantCulture);

			goto case "2.00";
			
			case "2.00":
			
			// The four kill counters and the four cooldowns are each summed first, so only their
			// totals are covered, while the four ability levels enter one by one.
			beforeHash += runicSaleOffered.ToString () + runicSaleEnabled.ToString () + 
			critHitPotionCounter.ToString (CultureInfo.InvariantCulture) + drillUsageCounter.ToString (CultureInfo.InvariantCulture) + (tumbleweedKilled + starfishKilled + guardianKilled + asteroidKilled).ToString (CultureInfo.InvariantCulture) +
			pendingPicks.ToString (CultureInfo.InvariantCulture) + b_PickaxeLevelList + b_PPSEquipmentLevelsList +
			b_PPSCompanionLevelsList +
			b_SeasonalItemLevelsList +
			b_ChestTreasureList +
			b_SeasonalTreasureList +
			prestigeLevel.ToString (CultureInfo.InvariantCulture) + BlockDoublerLevel.ToString (CultureInfo.InvariantCulture) +
			tntLevel.ToString (CultureInfo.InvariantCulture) + potionLevel.ToString (CultureInfo.InvariantCulture) + enchantLevel.ToString (CultureInfo.InvariantCulture) + drillLevel.ToString (CultureInfo.InvariantCulture) +
			(tntCoolDown + potionCoolDown + enchantCoolDown + drillCoolDown).ToString (CultureInfo.InvariantCulture) +
			b_biomeItemBlockList + totalRunicEarned.ToString (CultureInfo.InvariantCulture) +
			runicDust.ToString (CultureInfo.InvariantCulture) + runicHash + AppVersion;

			goto case "1.18";
			
			case "1.18":
			goto case "1.17";

			case "1.17":
			goto case "1.16";

			case "1.16":
			goto case "1.15";

			case "1.15":
			beforeHash += validatedIAPpurchased.ToString() + processingPendingIAPS.ToString();
			goto case "1.14";
			
			case "1.14":
			goto case "1.13";
			
			case "1.13":
			// user_guid is concatenated directly, so a null value adds nothing; updateRequired
			// enters as True or False.
			beforeHash += user_guid + 
			updateRequired+specialEventList;
			goto case "1.12";

			case "1.12":
			goto case "1.11";
			
			case "1.11":
			goto case "1.10";
			
			case "1.10":
			goto case "1.09";
			
			case "1.09":
			beforeHash +=  magicCrumbs.ToString();
			goto case "1.08";

			case "1.08":
			goto case "1.07";
			
			case "1.07":
			goto case "1.06";
			
			case "1.06":
			// SaveVersion is part of the oldest tail, and every listed case reaches it, so each
			// recognised version's digest covers its own version string.
			beforeHash +=  SaveVersion + iAPsPurchased.ToString(CultureInfo.InvariantCulture) + timeTravelCount.ToString(CultureInfo.InvariantCulture);
			break;
			// Reached for an unlisted or null SaveVersion: only the base block is hashed, and
			// ResetNewVariables then overwrites fields on this instance.
			default:
			ResetNewVariables();
			break;
		}
		
		return SecurityController.SHAEncrypt(beforeHash);
	}
	
	/// <summary>
	/// Serializes a fresh snapshot with Json.NET, which writes public fields under their C# names,
	/// finalHash among them, but not the private salt, pepper or beforeHash. Any exception is
	/// logged with its message and null is returned.
	/// </summary>
	public static string PrepareSaveDataForPF()
	{
		try
		{
			var dataSave = new EncryptPrefs(false);
			
			return Newtonsoft.Json.JsonConvert.SerializeObject(dataSave);
		}
		catch(Exception e)
		{
			AppEventsLogger.LogError("SaveToPlayfab Serialize Error: " + e.Message);
			return null;
		}
	}
	
	/// <summary>
	/// Reverses PrepareSaveDataForPF. Json.NET uses the parameterless constructor, so missing keys
	/// keep the ResetNewVariables defaults. A null result or a failed digest check logs a hash
	/// failure, and an exception logs its message; both paths return null.
	/// </summary>
	public static EncryptPrefs CreateFromJson(string jsonSave)
	{
		try
		{
			EncryptPrefs encPrefs = Newtonsoft.Json.JsonConvert.DeserializeObject<EncryptPrefs>(jsonSave);
			if(encPrefs == null || !checkHash(encPrefs)){
				AppEventsLogger.LogHashFailure("EncryptPrefs");
				return null;
			}
			return encPrefs;
		}
		catch(Exception e)
		{
			AppEventsLogger.LogError("Json Deserialize Save: " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// Returns XML bytes of a fresh snapshot in the same format the file loader reads; any
	/// exception yields null and is not logged.
	/// </summary>
	public static byte[] GetSaveFileInBytes()
	{
		try
		{
			var save = new EncryptPrefs(true);
			XmlSerializer serializer = new XmlSerializer (typeof(EncryptPrefs));
			using (MemoryStream ms = new MemoryStream())
			{
				serializer.Serialize (ms, save);
				return ms.ToArray();
			}
		}
		catch(Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Parses XML bytes and verifies the digest. Null bytes, malformed XML and hash failures all
	/// yield null, and only a hash failure is logged.
	/// </summary>
	public static EncryptPrefs CreateFromBytes(byte[] bytes)
	{
		try
		{
			XmlSerializer serializer = new XmlSerializer (typeof(EncryptPrefs));
			using (MemoryStream memStream = new MemoryStream(bytes))
			{
				EncryptPrefs encPrefs = (serializer.Deserialize(memStream) as EncryptPrefs);
				if(encPrefs == null || !checkHash(encPrefs)){
					AppEventsLogger.LogHashFailure("EncryptPrefs");
					return null;
				}
				return encPrefs;
			}
		}
		catch(Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Wall-clock time on the local clock since GameData.firstLaunchDate, not a sum of session
	/// lengths.
	/// </summary>
	public static TimeSpan GetTotalPlayTime()
	{
		return DateTime.Now - GameData.firstLaunchDate;
	}

	public static void TutorialMigrations(EncryptPrefs enc)
	{
		// Runs only when tutorialStates is null or has fewer than two entries, for example in a
		// save written before the array existed; arrays with two or more entries are left
		// untouched.
		if(enc.tutorialStates == null || (enc.tutorialStates != null && enc.tutorialStates.Length < 2))
		{
			// Each entry starts true, and four of them then take the legacy bools, so the
			// remaining tutorial types stay true.
			enc.tutorialStates = new bool[Enum.GetNames(typeof(Struts.TutorialType)).Length];
			for(int i = 0; i < enc.tutorialStates.Length; i++)
			{
				enc.tutorialStates[i] = true;
			}

			enc.tutorialStates[(int)Struts.TutorialType.AutoPick] = enc.tutorialEnabled;
			enc.tutorialStates[(int)Struts.TutorialType.PPS] = enc.ppsTutorialEnabled;
			enc.tutorialStates[(int)Struts.TutorialType.ChestPosition] = enc.chestTutorialEnabled;
			enc.tutorialStates[(int)Struts.TutorialType.BiomeMenu] = enc.biomeMenuTutEnabled;
		}
	}

	/// <summary>
	/// True only for the exact strings 1.06 through 1.18. Null, any 2.x version and anything else
	/// return false, and the ordinal comparison means 1.6 is not recognised.
	/// </summary>
	public static bool IsOlderThenV2(string SaveVersion)
	{
		return SaveVersion == "1.06" || SaveVersion == "1.07" || SaveVersion == "1.08" || 
			SaveVersion == "1.09" || SaveVersion == "1.10" || SaveVersion == "1.11" ||	
			SaveVersion == "1.12" || SaveVersion == "1.13" || SaveVersion == "1.14" || 
			SaveVersion == "1.15" || SaveVersion == "1.16" || SaveVersion == "1.17" ||
			SaveVersion == "1.18";
	}
}
