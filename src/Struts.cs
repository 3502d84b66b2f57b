using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The game's shared kinds and the small tables that go with them. Enums whose values index a
/// saved array (items, treasures, tutorials) only ever grow at the end.
/// </summary>
public static class Struts
{
    /// <summary>
    /// The nine real biomes come first and index biomesUnlocked; Winter (Snow in season) and Yog
    /// are variants.
    /// </summary>
    public enum Biomes
    {
        Plain,
        Desert,
        Snow,
        Cave,
        Nether,
        Mesa,
        Jungle,
        Ocean,
        Moon,
        Winter,
        Yog
    }

    public enum ItemType
    {
        Equipment,
        Companion,
        SeasonalItem,
        Treasure,
        SeasonalTreasure,
        BiomeSpecific,
        BiomeUnlock,
        Special,
        StorePowerup
    }

    /// <summary>
    /// Indexes SEASON_LIST.
    /// </summary>
    public enum SpecialEvent
    {
        None,
        Halloween,
        Harvest,
        Winter,
        NewYear
    }

    public enum SpecialItem
    {
        Fuel,
        Lighter,
        BlockDoubler,
        Hopper
    }

    /// <summary>
    /// Armour below PPSArmorWeaponSplit, weapons from it, each in the order of PPSGear's price
    /// arrays and rate rows.
    /// </summary>
    public enum PPSEquipment
    {
        Helmet,
        Chestplate,
        Leggings,
        Boots,
        Sword,
        Axe,
        Shovel,
        Hoe
    }

    public enum PPSCompanion
    {
        Wolf,
        Cat,
        Pig,
        Parrot,
        Horse,
        Llama
    }

    public enum SeasonalItem
    {
        Cornucopia,
        Pumpkin,
        Snowflake
    }

    public enum SeasonalTreasure
    {
        JackOLantern,
        YellowScarf,
        SantaHat,
        GingerBreadMan,
        MagicCrumbs,
        PumpkinPie,
        SnowGolem,
        CandyCorn
    }

    /// <summary>
    /// The value is the index in chestTreasures; the first nine follow the legacy save order.
    /// </summary>
    public enum ChestTreasure
    {
        LuckyCharm,
        CompanionCube,
        MagnetBlock,
        SilverBanana,
        Block,
        Refuse,
        GemBlock,
        SoulBlock,
        ObsidianBlock,
        TNT
    }

    /// <summary>
    /// Items bought with biome blocks, four or five per biome in biome order; see PPSBiomeItems.
    /// </summary>
    public enum BiomeItem
    {
        // Plain
        Flowerpot,
        Haybale,
        Bookshelf,
        Beehive,
        // Desert
        Sandcastle,
        Hourglass,
        DesertWell,
        Pyramid,
        // Snow
        Snowman,
        Igloo,
        Sled,
        FrostLantern,
        // Cave
        Lantern,
        Minecart,
        Anvil,
        Beacon,
        GemCluster,
        // Nether
        BrewingStand,
        SoulLantern,
        NetherPortal,
        CreeperHead,
        WitherSkull,
        // Mesa
        CowSkull,
        Wagon,
        Totem,
        DreamCatcher,
        // Jungle
        CoffeeMug,
        TreeHouse,
        Idol,
        Temple,
        // Ocean
        Anchor,
        ShipInABottle,
        Conduit,
        TreasureMap,
        // Moon
        MoonFlag,
        Telescope,
        LunarLander,
        SpaceHelmet,
        AsteroidKey
    }

    public enum ChestSize
    {
        none,
        small,
        smallgift,
        big
    }

    public enum Chest_state
    {
        None,
        EnableChest,
        DisableChest,
        smallChestBuyClicked,
        smallChestGifted,
        bigChestBuy,
        StartAnimation,
        OpenChest,
        ChestClose
    }

    /// <summary>
    /// Indexes the saved tutorialStates.
    /// </summary>
    public enum TutorialType
    {
        General,
        AutoPick,
        PPS,
        ChestPosition,
        BiomeMenu,
        PickaxeUnlock,
        Chest,
        ChestCost,
        Biome,
        AbilityUpgrade,
        Offerwall
    }

    public enum RatePopUp
    {
        None,
        Pending,
        NotNow,
        Never,
        RateDisabled,
        PendingFiveStar,
        FiveStarYes,
        FiveStarNo,
        FeedbackYes,
        FeedbackNo
    }

    public enum StorePowerups
    {
        CooldownRefresh,
        InstantMob
    }

    public enum IAP
    {
        RunicSmall,
        RunicMed,
        RunicLarge,
        RunicXLarge,
        RunicXXLarge
    }

    public const int PPSArmorWeaponSplit = 4;

    /// <summary>
    /// The server's event codes, indexed by SpecialEvent.
    /// </summary>
    public static readonly string[] SEASON_LIST = { "none", "halloween", "harvest", "winter", "newyear" };

    // Chest loot lists; the available lists follow the active season.
    public static List<SeasonalItem> SeasonalItem_availableList = new List<SeasonalItem>();
    public static List<SeasonalTreasure> SeasonalTreasure_availableList = new List<SeasonalTreasure>();
    public static readonly List<SeasonalItem> SeasonalItem_unstackables = new List<SeasonalItem> { SeasonalItem.Cornucopia };
    public static readonly List<SeasonalItem> SeasonalItem_smChestBlacklist = new List<SeasonalItem> { SeasonalItem.Cornucopia };
    public static readonly List<SeasonalItem> SeasonalItem_ChestBlacklist = new List<SeasonalItem>();
    // Bought in the store or found another way, never from a chest.
    public static readonly List<SeasonalTreasure> SeasonalTreasure_ChestBlacklist = new List<SeasonalTreasure> {
        SeasonalTreasure.SantaHat, SeasonalTreasure.MagicCrumbs, SeasonalTreasure.PumpkinPie, SeasonalTreasure.SnowGolem, SeasonalTreasure.CandyCorn
    };
    public static readonly List<ChestTreasure> ChestTreasureRares = new List<ChestTreasure> { ChestTreasure.GemBlock, ChestTreasure.SoulBlock, ChestTreasure.TNT };

    public static void populateSeasonalItemAvailability(SpecialEvent season)
    {
        SeasonalItem_availableList = new List<SeasonalItem>();
        SeasonalTreasure_availableList = new List<SeasonalTreasure>();
        switch (season)
        {
            case SpecialEvent.Halloween:
                SeasonalItem_availableList.Add(SeasonalItem.Pumpkin);
                SeasonalTreasure_availableList.AddRange(new[] { SeasonalTreasure.JackOLantern, SeasonalTreasure.CandyCorn });
                break;
            case SpecialEvent.Harvest:
                SeasonalItem_availableList.AddRange(new[] { SeasonalItem.Cornucopia, SeasonalItem.Pumpkin });
                SeasonalTreasure_availableList.Add(SeasonalTreasure.PumpkinPie);
                break;
            case SpecialEvent.Winter:
            case SpecialEvent.NewYear:
                SeasonalItem_availableList.Add(SeasonalItem.Snowflake);
                SeasonalTreasure_availableList.AddRange(new[] { SeasonalTreasure.GingerBreadMan, SeasonalTreasure.YellowScarf, SeasonalTreasure.SantaHat, SeasonalTreasure.SnowGolem });
                break;
        }
    }

    /// <summary>
    /// A fresh list of the enum's values as ints.
    /// </summary>
    public static List<int> GetEnumValues(Type enumType)
    {
        List<int> values = new List<int>();
        foreach (object v in Enum.GetValues(enumType))
        {
            values.Add(Convert.ToInt32(v));
        }
        return values;
    }

    public static bool IsRealBiome(Biomes biome)
    {
        return biome >= Biomes.Plain && biome <= Biomes.Moon;
    }

    /// <summary>
    /// Fraction added to the PPS multiplier, e.g. 0.05 is +5% PPS.
    /// </summary>
    public static double getTreasureStrength(ChestTreasure treasure)
    {
        switch (treasure)
        {
            case ChestTreasure.Refuse: return 0.02;
            case ChestTreasure.SilverBanana:
            case ChestTreasure.ObsidianBlock: return 0.1;
            case ChestTreasure.GemBlock:
            case ChestTreasure.SoulBlock: return 0.15;
            case ChestTreasure.TNT: return 0.2;
            default: return 0.05;
        }
    }

    public static double getSeasonalTreasureStrength(SeasonalTreasure treasure)
    {
        switch (treasure)
        {
            case SeasonalTreasure.MagicCrumbs: return 0.05;
            case SeasonalTreasure.PumpkinPie:
            case SeasonalTreasure.CandyCorn: return 0.15;
            case SeasonalTreasure.SantaHat:
            case SeasonalTreasure.SnowGolem: return 0.25;
            default: return 0.1;
        }
    }

    /// <summary>
    /// PPS for each one owned.
    /// </summary>
    public static double getPPSCompanionStrength(PPSCompanion companion)
    {
        switch (companion)
        {
            case PPSCompanion.Wolf: return 2.0;
            case PPSCompanion.Cat: return 3.0;
            case PPSCompanion.Pig: return 4.0;
            case PPSCompanion.Parrot: return 5.0;
            case PPSCompanion.Horse: return 6.0;
            default: return 8.0;
        }
    }

    public static double getSeasonalItemStrength(SeasonalItem item)
    {
        switch (item)
        {
            case SeasonalItem.Cornucopia: return 100.0;
            case SeasonalItem.Pumpkin: return 10.0;
            default: return 5.0;
        }
    }

    // IAP tables: product id, price in US cents, runic granted.
    private static readonly string[] iapProductIDs = {
        UnityIAPs.RUNIC_SMALL_PRODUCT_ID, UnityIAPs.RUNIC_MED_PRODUCT_ID, UnityIAPs.RUNIC_LARGE_PRODUCT_ID,
        UnityIAPs.RUNIC_XLARGE_PRODUCT_ID, UnityIAPs.RUNIC_XXLARGE_PRODUCT_ID
    };
    private static readonly int[] iapCosts = { 99, 499, 999, 1999, 4999 };
    private static readonly int[] iapRunic = { 50, 300, 700, 1500, 4000 };
    // The store's localized prices replace the USD ones once it reports them.
    private static readonly Dictionary<IAP, string> localizedCosts = new Dictionary<IAP, string>();

    public static int CostIntForIAP(IAP iap)
    {
        return iapCosts[(int)iap];
    }

    public static float PurchaseIntToFloat(int cents)
    {
        return cents / 100f;
    }

    public static string CostStringForIAP(IAP iap)
    {
        string cost;
        if (localizedCosts.TryGetValue(iap, out cost))
        {
            return cost;
        }
        return "$" + PurchaseIntToFloat(CostIntForIAP(iap)).ToString("0.00", CultureInfo.InvariantCulture);
    }

    public static void UpdateCurrencyData(IAP iap, string localizedPrice)
    {
        if (!string.IsNullOrEmpty(localizedPrice))
        {
            localizedCosts[iap] = localizedPrice;
        }
    }

    public static string ProductIDforIAP(IAP iap)
    {
        return iapProductIDs[(int)iap];
    }

    public static IAP? IAPforProductID(string productID)
    {
        int i = Array.IndexOf(iapProductIDs, productID);
        return i < 0 ? (IAP?)null : (IAP)i;
    }

    public static int RunicRewardForIAP(IAP iap)
    {
        return iapRunic[(int)iap];
    }
}
