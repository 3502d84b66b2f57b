/*
 * Keeps the catalogue of pickaxes and answers the game's queries about them: stats, unlock and
 * upgrade state, display text and textures. UpdatePickaxeStats runs from the static constructor.
 * It takes each entry from GameBalance, fills in its text, flags and rank, attaches localized
 * names and stores the result in pickaxeBlueprints, which later queries read. Per-player state
 * lives in GameData.pickaxeLevels and GameData.pickaxesUnlocked. Most stats are computed on demand
 * from a pickaxe's blueprint, its level and PrestigeController.Level. Vanity pickaxes have no
 * stats of their own and borrow those of the strongest owned non-vanity pickaxe at a matching
 * level, while textures are loaded through Resources and kept in per-path caches.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All state is static and shared, so the static constructor must be able to read
/// GameBalance.gameBalance and Translation the first time any member is touched.
/// </summary>
public static class PickaxeController
{
    /// <summary>
    /// Levels above this value get a glow. Texture levels wrap every this many levels, and glow
    /// colours advance one tier per this many levels. For example, level 10 is the first glowing
    /// level and reuses texture 1.
    /// </summary>
    private static readonly int pickaxeGlowStart = 9;
    /// <summary>
    /// The base str rank of this pickaxe (22, set below) is the amount each extra level adds to a
    /// pickaxe's rank in _getStrRank.
    /// </summary>
    private static readonly Pickaxe pickaxeStrTopRank = Pickaxe.Alien;
    /// <summary>
    /// Base of the damage penalty in _getDamageDecay: each level a pickaxe sits at or below the
    /// prestige level divides its damage by another factor of this value.
    /// </summary>
    private static readonly double pickaxeStrDecay = 10;
    /// <summary>
    /// Level thresholds for crit bonuses. _getCritChance counts how many entries after the first
    /// the level has reached. Because the first entry is skipped, level 1 gets no bonus and level
    /// 500 gets ten steps.
    /// </summary>
    private static readonly int[] critLevelMap = new int[] { 1, 2, 5, 10, 20, 40, 60, 80, 100, 200, 500 };

    /// <summary>
    /// The pickaxe currently equipped; setActivePickaxe assigns it only after checking that the
    /// pickaxe is unlocked.
    /// </summary>
    public static Pickaxe ActivePickaxe;

    /// <summary>
    /// Last result of _getBestPickaxe; null means it must be recomputed. UnlockPickaxe and
    /// UpgradePickaxe reset it to null.
    /// </summary>
    private static Pickaxe? _cachedBestPick = null;
    /// <summary>
    /// Returns the cached pickaxe, or computes and stores it on a miss. The setter discards what is
    /// assigned, so the cache changes only through _getBestPickaxe or the resets.
    /// </summary>
    public static Pickaxe CachedBestPick { get { return _cachedBestPick ?? GetBestPickaxe(); } set { } }

    /// <summary>
    /// Lazy results of CalcLongestPickaxeNames: one among pickaxes flagged longName and one among
    /// the rest, null until first computed.
    /// </summary>
    private static Pickaxe? longestNormPickName = null;
    private static Pickaxe? longestLongPickName = null;

    /// <summary>
    /// Copied from Wood's blueprint damage each time UpdatePickaxeStats runs.
    /// </summary>
    public static double baseDamage;

    /// <summary>
    /// Static definition of one pickaxe. Only the four fields with JsonProperty names take part in
    /// Json.NET serialization; each JsonIgnore field keeps its initializer or the value
    /// UpdatePickaxeStats writes.
    /// </summary>
    public class PickaxeBlueprint
    {
        /// <summary>
        /// Serialized under the short key paxe; the same value is the key of this blueprint in
        /// pickaxeBlueprints.
        /// </summary>
        [JsonProperty("paxe")]
        public Pickaxe pickaxe;
        /// <summary>
        /// Filled by the language loop at the end of UpdatePickaxeStats, not by the balance data.
        /// </summary>
        [JsonIgnore]
        public string name;
        [JsonIgnore]
        public string description;
        [JsonIgnore]
        public string lockedInfo;
        /// <summary>
        /// Dropable pickaxes that are still locked are what GetDropables returns.
        /// </summary>
        [JsonIgnore]
        public bool dropable;
        [JsonIgnore]
        public bool purchasable;
        [JsonIgnore]
        public BlockIndex currencyBlock;
        /// <summary>
        /// Price in units of currencyBlock; GetBlockCost returns 1 instead for Wood at level 1.
        /// </summary>
        [JsonProperty("bcost")]
        public int blockCost;
        /// <summary>
        /// Base rank at level 1. Non-vanity pickaxes get 1 to 22 in UpdatePickaxeStats. Vanity
        /// entries are never given one, since their rank is borrowed.
        /// </summary>
        [JsonIgnore]
        public int strRank;
        /// <summary>
        /// Damage before the prestige decay in _getDamage. For vanity entries it is bypassed,
        /// because _getDamage redirects to another pickaxe first.
        /// </summary>
        [JsonProperty("bdmg")]
        public double baseDamage;
        /// <summary>
        /// Starting crit chance as a fraction; _getCritString multiplies it by 100 for display.
        /// </summary>
        [JsonProperty("cchance")]
        public float critChance;
        /// <summary>
        /// Added to critChance once per reached critLevelMap threshold. With 0.01, level 10 reaches
        /// three thresholds and gains 0.03.
        /// </summary>
        [JsonIgnore]
        public float critChanceScalar = 0.01f;
        /// <summary>
        /// Returned unchanged by GetCritPicksBonus, and the damage value below by
        /// GetCritDamageBonus; no entry in UpdatePickaxeStats overrides either.
        /// </summary>
        [JsonIgnore]
        public float critPicksBonusMultipler = 1.5f;
        [JsonIgnore]
        public double critDamageBonusMultipler = 2;
        /// <summary>
        /// Marks a cosmetic pickaxe whose damage, crit and rank are taken from the strongest owned
        /// non-vanity pickaxe at a matching level. Such pickaxes are also skipped when choosing the
        /// best pickaxe.
        /// </summary>
        [JsonIgnore]
        public bool isVanity;
        /// <summary>
        /// Returned by GetPickMult; CookieStaff is the only entry that raises it, to 2.
        /// </summary>
        [JsonIgnore]
        public int pickMultiplier = 1;
        /// <summary>
        /// When true, the localized name is used alone instead of gaining the Pickaxe suffix.
        /// </summary>
        [JsonIgnore]
        public bool nameWithoutPickaxe = false;
        /// <summary>
        /// Empty unless an entry sets it; GetPassivePowerText returns it as is.
        /// </summary>
        [JsonIgnore]
        public string passivePowerText = string.Empty;
        /// <summary>
        /// Default power text; entries that leave it untouched show this one.
        /// </summary>
        [JsonIgnore]
        public string powerDescription = "- On Fire -\nBreak blocks with one strike";
        /// <summary>
        /// File name under the power icon folder, used by GetPowIcon. Entries without their own
        /// power keep this default icon.
        /// </summary>
        [JsonIgnore]
        public string powIconPath = "fire";
        /// <summary>
        /// Splits pickaxes into two groups for CalcLongestPickaxeNames.
        /// </summary>
        [JsonIgnore]
        public bool longName = false;
        /// <summary>
        /// Pickaxes with this flag have separate GUI and model images: GetImage appends _gui for
        /// GUI use, and GetModelImage loads the plain one.
        /// </summary>
        [JsonIgnore]
        public bool specialTexture = false;
        /// <summary>
        /// When set, the glow image path uses the pickaxe's own name instead of the shared default
        /// image.
        /// </summary>
        [JsonIgnore]
        public bool specialGlowTexture = false;
        [JsonIgnore]
        public Struts.Biomes biomeAffinity;
        /// <summary>
        /// One above the prestige cap, so a pickaxe can sit one level past the highest prestige
        /// level. GetImage and _getGlowTexture also treat any level beyond this as level 1.
        /// </summary>
        [JsonIgnore]
        public int maxLevel = PrestigeController.MaxLevel + 1;
        /// <summary>
        /// Read by isSeasonal, with season read by GetSeason; only Candy and Firework set these.
        /// </summary>
        [JsonIgnore]
        public bool seasonal = false;
        [JsonIgnore]
        public Struts.SpecialEvent season;
        [JsonIgnore]
        public string designerName = string.Empty;

        /// <summary>
        /// Sets only the pickaxe; the other fields keep their initializers until the balance data
        /// or UpdatePickaxeStats fills them.
        /// </summary>
        public PickaxeBlueprint(Pickaxe pick)
        {
            pickaxe = pick;
        }
    }

    /// <summary>
    /// Fixed display sequence mixing vanity and non-vanity pickaxes; it is independent of the str
    /// ranks assigned in UpdatePickaxeStats.
    /// </summary>
    public static Pickaxe[] PickaxeRenderOrder = new Pickaxe[]
    { 
        Pickaxe.Wood, 
        Pickaxe.Clay, 
        Pickaxe.Pumpkin, 
        Pickaxe.Cactus, 
        Pickaxe.Sandstone, 
        Pickaxe.Glass, 
        Pickaxe.Ice, 
        Pickaxe.Stone, 
        Pickaxe.Iron, 
        Pickaxe.Lapis, 
        Pickaxe.Gold, 
        Pickaxe.Diamond,
        Pickaxe.Emerald, 
        Pickaxe.Obsidian, 
        Pickaxe.Bedrock, 
        Pickaxe.Glowstone,
        Pickaxe.Ruby,
        Pickaxe.CookieStaff,
        Pickaxe.RedSandstone,
        Pickaxe.Topaz,
        Pickaxe.Flower,
        Pickaxe.Jade,
        Pickaxe.Coral,
        Pickaxe.Trident,
        Pickaxe.Pearl,
        Pickaxe.Moon,
        Pickaxe.Alien,
        Pickaxe.Bone,
        Pickaxe.BlackAndWhite,
        Pickaxe.CopperShard,
        Pickaxe.Creep,
        Pickaxe.Candy,
        Pickaxe.Torch,
        Pickaxe.Chest,
        Pickaxe.Heart,
        Pickaxe.Lightning,
        Pickaxe.Rainbow,
        Pickaxe.Laser,
        Pickaxe.MythicHammer,
        Pickaxe.Retro,
        Pickaxe.PaintBrush,
        Pickaxe.Fire,
        Pickaxe.Firework
    };
    /// <summary>
    /// Glow colours by tier. GetGlowColor picks one per nine-level band above pickaxeGlowStart and
    /// wraps around after the seventh.
    /// </summary>
    private static Color[] pickaxeGlowTiers = new Color[]
    {
        GUIUtil.hexToColor("#545454FF"),
        GUIUtil.hexToColor("#350785FF"),
        GUIUtil.hexToColor("#00188EFF"),
        GUIUtil.hexToColor("#0F3F15FF"),
        GUIUtil.hexToColor("#2E3800FF"),
        GUIUtil.hexToColor("#3F180085"),
        GUIUtil.hexToColor("#49000085"),
    };
    public static readonly float pickaxeGlowMaxAlpha = 0.5f;
    public static readonly float pickaxeGlowAniDuration = 1.5f;

    /// <summary>
    /// Blueprints keyed by pickaxe. The dictionary is replaced wholesale at the end of
    /// UpdatePickaxeStats and read by nearly every query below, so asking about a pickaxe without
    /// an entry throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<Pickaxe, PickaxeBlueprint> pickaxeBlueprints = new Dictionary<Pickaxe, PickaxeBlueprint>();

    /// <summary>
    /// Non-vanity pickaxes always pass. A vanity pickaxe passes only when its borrowed rank at the
    /// next level beats the current one, which needs an owned non-vanity pickaxe that has reached
    /// that next level. Otherwise the search falls back to the same pickaxe and level, and the
    /// ranks tie. Example: with its best non-vanity pickaxe at level 3, a vanity pickaxe at level 3
    /// cannot reach 4.
    /// </summary>
    private static bool VanityPickUpgradeCheck(Pickaxe pick)
    {
        return isVanity(pick) ? _getStrRank(pick, GetLevel(pick) + 1) > _getStrRank(pick, GetLevel(pick)) : true;
    }

    /// <summary>
    /// Prefix of pickaxe image paths; GetImage and _getGlowTexture append the name, level and
    /// suffixes.
    /// </summary>
    private static string imgPath = "Textures/Pickaxes/pickaxe_";
    /// <summary>
    /// Folder of power icons; GetPowIcon appends the blueprint's icon name.
    /// </summary>
    private static string powIconImgPath = "Textures/Pickaxes/PowerIcons/";
    /// <summary>
    /// Loaded once during type initialization, which runs field initializers before the static
    /// constructor body.
    /// </summary>
    public static Texture2D PickaxeStrIcon = Resources.Load("Textures/GUI/str-icon") as Texture2D;
    public static Texture2D PickaxeCritIcon = Resources.Load("Textures/GUI/crit-icon") as Texture2D;
    /// <summary>
    /// Image cache keyed by pickaxe; PreCachePickaxeTextures and GetPickaxeTexture fill it.
    /// </summary>
    private static Dictionary<Pickaxe, Texture2D> PickaxeTextures = new Dictionary<Pickaxe, Texture2D>();
    /// <summary>
    /// Glow and power caches are keyed by path, so pickaxes that resolve to the same file share one
    /// texture.
    /// </summary>
    private static Dictionary<string, Texture2D> PickaxeGlowTextures = new Dictionary<string, Texture2D>();
    private static Dictionary<string, Texture2D> PickaxePowTextures = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Runs once before the class is first used, so the catalogue exists before any query reads
    /// pickaxeBlueprints.
    /// </summary>
    static PickaxeController()
    {
        UpdatePickaxeStats();
    }

    /// <summary>
    /// Collects completed entries into a local dictionary and assigns it to pickaxeBlueprints at
    /// the end. Each pickaxe is added once; adding one twice would make Dictionary.Add throw. Text
    /// that depends on GameData.ACTIVE_SEASON is fixed when this runs, and
    /// UpdateSeasonalPickaxeInfo refreshes it later.
    /// </summary>
    public static void UpdatePickaxeStats()
    {
        Dictionary<Pickaxe, PickaxeBlueprint> d = new Dictionary<Pickaxe, PickaxeBlueprint>();

        // Each entry is fetched from the balance data and completed in place: the balance supplies
        // cost, damage and crit chance, while this method sets text, flags and rank.
        var pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Wood];
        pickaxeElement.pickaxe = Pickaxe.Wood;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = false;
        pickaxeElement.currencyBlock = BlockIndex.Wood;
        // The non-vanity entries below receive str ranks 1 to 22 in this order. That order decides
        // which owned pickaxe counts as best and which one a vanity pickaxe copies.
        pickaxeElement.strRank = 1;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe crafted from Wood";
        pickaxeElement.lockedInfo = "impossibru!";
        pickaxeElement.biomeAffinity = Struts.Biomes.Plain;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);
        // The only place the static baseDamage is written.
        baseDamage = pickaxeElement.baseDamage;

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Clay];
        pickaxeElement.pickaxe = Pickaxe.Clay;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Clay;
        pickaxeElement.strRank = 2;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe molded from Clay";
        pickaxeElement.lockedInfo = "Can be unlocked\n in the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Plain;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Cactus];
        pickaxeElement.pickaxe = Pickaxe.Cactus;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Cactus;
        pickaxeElement.strRank = 3;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Prickly Pickaxe carefully\ncrafted from Cactus";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Desert;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Sandstone];
        pickaxeElement.pickaxe = Pickaxe.Sandstone;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Sandstone;
        pickaxeElement.strRank = 4;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe masoned from Sandstone";
        pickaxeElement.lockedInfo = "Can be unlocked\n in the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Desert;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Ice];
        pickaxeElement.pickaxe = Pickaxe.Ice;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Ice;
        pickaxeElement.strRank = 5;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe carved from Ice";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Snow;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Stone];
        pickaxeElement.pickaxe = Pickaxe.Stone;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Stone;
        pickaxeElement.strRank = 6;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe crafted from Stone";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Snow;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Iron];
        pickaxeElement.pickaxe = Pickaxe.Iron;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Iron;
        pickaxeElement.strRank = 7;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe forged from Iron";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Cave;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Lapis];
        pickaxeElement.pickaxe = Pickaxe.Lapis;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Lapis;
        pickaxeElement.strRank = 8;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe forged from Lapis";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Cave;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Gold];
        pickaxeElement.pickaxe = Pickaxe.Gold;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Gold;
        pickaxeElement.strRank = 9;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe forged from Gold";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Cave;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Diamond];
        pickaxeElement.pickaxe = Pickaxe.Diamond;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Diamond;
        pickaxeElement.strRank = 10;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe forged from Diamond";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Cave;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Emerald];
        pickaxeElement.pickaxe = Pickaxe.Emerald;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Emerald;
        pickaxeElement.strRank = 11;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe forged from Emerald";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Cave;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Glowstone];
        pickaxeElement.pickaxe = Pickaxe.Glowstone;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.GlowStone;
        pickaxeElement.strRank = 12;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe lit with Glowstone";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        // Glowstone replaces the default power text and icon. Non-vanity entries that set neither
        // keep the fire defaults.
        pickaxeElement.powerDescription = "- It's Lit -\nBreak blocks with one strike";
        pickaxeElement.powIconPath = "glowstone";
        pickaxeElement.biomeAffinity = Struts.Biomes.Nether;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Ruby];
        pickaxeElement.pickaxe = Pickaxe.Ruby;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Ruby;
        pickaxeElement.strRank = 13;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe forged from Ruby";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Nether;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.RedSandstone];
        pickaxeElement.pickaxe = Pickaxe.RedSandstone;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        // One of the two entries flagged longName; the other is CopperShard.
        pickaxeElement.longName = true;
        pickaxeElement.currencyBlock = BlockIndex.RedSandstone;
        pickaxeElement.strRank = 14;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe crafted\nfrom Red Sandstone";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Mesa;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Topaz];
        pickaxeElement.pickaxe = Pickaxe.Topaz;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Topaz;
        pickaxeElement.strRank = 15;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe forged from Topaz";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Mesa;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Flower];
        pickaxeElement.pickaxe = Pickaxe.Flower;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.OrchidSeeds;
        pickaxeElement.strRank = 16;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe grown from Orchids";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.powerDescription = "- Fire Flower -\nBreak blocks with one strike";
        pickaxeElement.powIconPath = "flower";
        pickaxeElement.biomeAffinity = Struts.Biomes.Jungle;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Jade];
        pickaxeElement.pickaxe = Pickaxe.Jade;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Jade;
        pickaxeElement.strRank = 17;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe forged from Jade";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Jungle;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Coral];
        pickaxeElement.pickaxe = Pickaxe.Coral;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        // Coral, Trident and Alien are the non-vanity entries with their own glow image.
        pickaxeElement.specialGlowTexture = true;
        pickaxeElement.currencyBlock = BlockIndex.Coral;
        pickaxeElement.strRank = 18;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe formed from Coral";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.powerDescription = "- Starfish Outcry -\nSummon a school of starfish";
        pickaxeElement.powIconPath = "coral";
        pickaxeElement.biomeAffinity = Struts.Biomes.Ocean;
        pickaxeElement.designerName = "PlayerOne";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Trident];
        pickaxeElement.pickaxe = Pickaxe.Trident;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.specialGlowTexture = true;
        pickaxeElement.currencyBlock = BlockIndex.Prismarine;
        pickaxeElement.strRank = 19;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Oceanic Pickaxe\nforged from Prismarine";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.powerDescription = "- Tidal Wave -\nBreak blocks with one strike";
        pickaxeElement.powIconPath = "wave";
        pickaxeElement.biomeAffinity = Struts.Biomes.Ocean;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Pearl];
        pickaxeElement.pickaxe = Pickaxe.Pearl;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.Pearl;
        pickaxeElement.strRank = 20;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Pickaxe crafted from Pearl";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Ocean;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Moon];
        pickaxeElement.pickaxe = Pickaxe.Moon;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.MoonRock;
        pickaxeElement.strRank = 21;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        pickaxeElement.description = "Spacy Pickaxe\ncrafted from moon rocks";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.biomeAffinity = Struts.Biomes.Moon;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Alien];
        pickaxeElement.pickaxe = Pickaxe.Alien;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.specialGlowTexture = true;
        pickaxeElement.currencyBlock = BlockIndex.AlienOoze;
        // The highest base rank, and the pickaxe named by pickaxeStrTopRank, so 22 is the step
        // each level adds in _getStrRank.
        pickaxeElement.strRank = 22;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.baseDamage = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].baseDamage;
        pickaxeElement.critChance = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].critChance;
        // Doubles the crit gain per threshold: at level 10, Alien gains 3 × 0.02 = 0.06 over its
        // base chance.
        pickaxeElement.critChanceScalar = 0.02f;
        pickaxeElement.description = "Eerie Pickaxe forged\nfrom extraterrestrial elements";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.powerDescription = "- Alien Flame -\nBreak blocks with one strike";
        pickaxeElement.powIconPath = "alien";
        pickaxeElement.biomeAffinity = Struts.Biomes.Moon;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        /* is vanity */
        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Pumpkin];
        pickaxeElement.pickaxe = Pickaxe.Pumpkin;
        pickaxeElement.dropable = true;
        pickaxeElement.purchasable = true;
        // Vanity entries set none of strRank, baseDamage or critChance. Whatever the balance entry
        // holds for them is bypassed by the redirect in _getDamage, _getCritChance and
        // _getStrRank.
        pickaxeElement.isVanity = true;
        pickaxeElement.currencyBlock = BlockIndex.Pumpkin;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Tormented Pickaxe\ncrafted from Pumpkin";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store\n\nAlso found in chests";
        // The Halloween line is appended only if that season is active while this runs;
        // UpdateSeasonalPickaxeInfo rebuilds the text later.
        pickaxeElement.powerDescription = "- Spooky Flame -\nBreak blocks with one strike" + (GameData.ACTIVE_SEASON == Struts.SpecialEvent.Halloween ? "\nand collect Spooky Candy" : string.Empty);
        pickaxeElement.powIconPath = "pumpkin";
        pickaxeElement.biomeAffinity = Struts.Biomes.Plain;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Glass];
        pickaxeElement.pickaxe = Pickaxe.Glass;
        pickaxeElement.dropable = false;
        pickaxeElement.purchasable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.currencyBlock = BlockIndex.Glass;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Fragile Pickaxe\ncrafted from Glass";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.powerDescription = "- Shatter -\nBurst pickaxe into shards\nearning 10 glass blocks";
        pickaxeElement.powIconPath = "shatter";
        pickaxeElement.biomeAffinity = Struts.Biomes.Desert;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Obsidian];
        pickaxeElement.pickaxe = Pickaxe.Obsidian;
        pickaxeElement.dropable = true;
        pickaxeElement.purchasable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.currencyBlock = BlockIndex.Obsidian;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Pickaxe forged from Obsidian";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store\n\nAlso found in chests";
        pickaxeElement.biomeAffinity = Struts.Biomes.Cave;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Bedrock];
        pickaxeElement.pickaxe = Pickaxe.Bedrock;
        pickaxeElement.dropable = true;
        pickaxeElement.purchasable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.currencyBlock = BlockIndex.Bedrock;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Heavy Pickaxe forged from Bedrock";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store\n\nAlso found in chests";
        pickaxeElement.biomeAffinity = Struts.Biomes.Cave;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Bone];
        // Bone and the other chest-only entries that follow do not set purchasable, so it keeps
        // the value the balance entry already holds. Bone also leaves biomeAffinity as given.
        pickaxeElement.pickaxe = Pickaxe.Bone;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.specialGlowTexture = true;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Haunted Pickaxe\ncrafted from real Bones";
        pickaxeElement.passivePowerText = "Chance to find a Wolf on block break";
        pickaxeElement.lockedInfo = "Can be found in chests";
        pickaxeElement.powerDescription = "- Super Claw -\nBreak blocks in one strike";
        pickaxeElement.powIconPath = "bone";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.BlackAndWhite];
        pickaxeElement.pickaxe = Pickaxe.BlackAndWhite;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Monochromatic Pickaxe";
        pickaxeElement.passivePowerText = "May instant-break blocks";
        pickaxeElement.lockedInfo = "Can be found in chests";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Chest];
        pickaxeElement.pickaxe = Pickaxe.Chest;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        // specialTexture gives Chest separate GUI and model images; see GetImage and
        // GetModelImage.
        pickaxeElement.specialTexture = true;
        pickaxeElement.specialGlowTexture = true;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Lucky Pickaxe\ncrafted from a Large Chest";
        pickaxeElement.passivePowerText = "May net multiple blocks on break";
        pickaxeElement.lockedInfo = "Can be found in chests";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Torch];
        pickaxeElement.pickaxe = Pickaxe.Torch;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.specialTexture = true;
        pickaxeElement.specialGlowTexture = true;
        // Named by its localized name alone, without the Pickaxe suffix.
        pickaxeElement.nameWithoutPickaxe = true;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Magical Torch from\nthe depths of the cave";
        pickaxeElement.passivePowerText = "May ignite on impact";
        pickaxeElement.lockedInfo = "Can be found in chests";
        pickaxeElement.biomeAffinity = Struts.Biomes.Cave;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.CookieStaff];
        pickaxeElement.pickaxe = Pickaxe.CookieStaff;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.EndStone;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        // The only entry with a multiplier above 1; GetPickMult returns it.
        pickaxeElement.pickMultiplier = 2;
        pickaxeElement.description = "Crunchy Pickaxe\ncrafted from Cookies";
        pickaxeElement.passivePowerText = "x2 Picks with this Pickaxe";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store\n\nAlso found in chests";
        pickaxeElement.biomeAffinity = Struts.Biomes.Nether;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Creep];
        pickaxeElement.pickaxe = Pickaxe.Creep;
        pickaxeElement.dropable = false;
        pickaxeElement.isVanity = true;
        pickaxeElement.purchasable = true;
        pickaxeElement.currencyBlock = BlockIndex.GunPowder;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Creep Pickaxe\ncrafted from Gunpowder";
        pickaxeElement.lockedInfo = "Can be unlocked\nin the Store";
        pickaxeElement.passivePowerText = "Mobs appear more frequently\nwith this pickaxe equipped.\nOne-shots Creeps";
        pickaxeElement.powerDescription = "- Tsss -\nTrigger a blast causing\nan explosion of blocks";
        pickaxeElement.powIconPath = "explode";
        pickaxeElement.biomeAffinity = Struts.Biomes.Cave;
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Lightning];
        pickaxeElement.pickaxe = Pickaxe.Lightning;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.purchasable = false;
        pickaxeElement.specialGlowTexture = true;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Sparky Pickaxe\nforged with Lightning";
        pickaxeElement.lockedInfo = "Can be found in chests";
        pickaxeElement.powerDescription = "- Thunder Clap -\nBurst of lightning causing\nan explosion of blocks";
        pickaxeElement.designerName = "PlayerTwo";
        pickaxeElement.powIconPath = "lightning";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Rainbow];
        pickaxeElement.pickaxe = Pickaxe.Rainbow;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.purchasable = false;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        // The description carries Unity rich-text colour tags around single letters, so the UI
        // shows each letter in its own colour.
        pickaxeElement.description = "Brillant Pickaxe\nilluminated with <color=red>c</color><color=orange>o</color><color=yellow>l</color><color=#00CC00>o</color><color=blue>r</color><color=purple>s</color>";
        pickaxeElement.lockedInfo = "Can be found in chests";
        pickaxeElement.powerDescription = "- Rainbow Madness -\nVastly increases the Picks\nyou gain from picking";
        pickaxeElement.designerName = "PlayerThree";
        pickaxeElement.powIconPath = "rainbow";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Laser];
        pickaxeElement.pickaxe = Pickaxe.Laser;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.purchasable = false;
        pickaxeElement.specialTexture = true;
        pickaxeElement.specialGlowTexture = true;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Pulsing Pickaxe\nembodied with Light";
        pickaxeElement.lockedInfo = "Can be found in chests";
        pickaxeElement.powerDescription = "- Triple Beam -\nTap and hold to unleash\nyour overloaded laser";
        pickaxeElement.powIconPath = "laser";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.MythicHammer];
        pickaxeElement.pickaxe = Pickaxe.MythicHammer;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.purchasable = false;
        pickaxeElement.nameWithoutPickaxe = true;
        pickaxeElement.specialGlowTexture = true;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Fabled Hammer\nruned with magic";
        pickaxeElement.lockedInfo = "Can be found in chests";
        pickaxeElement.powerDescription = "- Dual Wield -\nBreak blocks in one strike\nwith greatly increased PPS";
        pickaxeElement.designerName = "PlayerFour and PlayerFive";
        pickaxeElement.powIconPath = "hammer";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Retro];
        pickaxeElement.pickaxe = Pickaxe.Retro;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.purchasable = false;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Retro Pickaxe\nadorn with nostalgia";
        pickaxeElement.lockedInfo = "Can be found in chests";
        pickaxeElement.powerDescription = "- Pixelate -\nBreak blocks in one strike";
        pickaxeElement.powIconPath = "retro";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.PaintBrush];
        pickaxeElement.pickaxe = Pickaxe.PaintBrush;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.purchasable = false;
        pickaxeElement.nameWithoutPickaxe = true;
        pickaxeElement.specialGlowTexture = true;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Magic Paintbrush\nsaturated with color";
        pickaxeElement.lockedInfo = "Can be found in chests";
        pickaxeElement.powerDescription = "- Splat! -\nPaint blocks in one strike";
        pickaxeElement.powIconPath = "paint";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.CopperShard];
        pickaxeElement.pickaxe = Pickaxe.CopperShard;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.purchasable = false;
        // The second longName entry, compared only against RedSandstone by
        // CalcLongestPickaxeNames.
        pickaxeElement.longName = true;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Icy Pickaxe\ncoated with ancient frost";
        pickaxeElement.lockedInfo = "Can be found in chests";
        pickaxeElement.powerDescription = "- Fossil Freeze -\nBurst of frost causing\nan explosion of blocks";
        pickaxeElement.powIconPath = "coppershard";
        pickaxeElement.designerName = "PlayerSix";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Heart];
        pickaxeElement.pickaxe = Pickaxe.Heart;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.purchasable = false;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Heart Pickaxe\nembraced with amour";
        pickaxeElement.lockedInfo = "Can be found in chests";
        pickaxeElement.powerDescription = "- Mob Attraction -\nSummon random mobs";
        pickaxeElement.powIconPath = "heart";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Fire];
        pickaxeElement.pickaxe = Pickaxe.Fire;
        pickaxeElement.dropable = true;
        pickaxeElement.isVanity = true;
        // Although Fire has a special texture, GetImage forces its GUI image to level 1 at every
        // level.
        pickaxeElement.specialTexture = true;
        pickaxeElement.specialGlowTexture = true;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Enflamed Pickaxe\nforged in Fire";
        pickaxeElement.lockedInfo = "Rare Pickaxe\n\nCan be found in chests";
        pickaxeElement.powerDescription = "- Blue Fire -\nBreak blocks in one strike\nwith +1 blocks on break";
        pickaxeElement.powIconPath = "bluefire";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Candy];
        pickaxeElement.pickaxe = Pickaxe.Candy;
        pickaxeElement.dropable = true;
        pickaxeElement.purchasable = true;
        pickaxeElement.seasonal = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.season = Struts.SpecialEvent.Winter;
        pickaxeElement.currencyBlock = BlockIndex.Candy;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Tasty Pickaxe\ncrafted from sweets";
        // The store message is shown during Winter or NewYear and the seasonal notice otherwise,
        // as evaluated when this runs.
        pickaxeElement.lockedInfo = GameData.ACTIVE_SEASON == Struts.SpecialEvent.Winter || GameData.ACTIVE_SEASON == Struts.SpecialEvent.NewYear ? "Can be unlocked\nin the Store\n\nAlso found in chests" : "Seasonal Pickaxe\nonly available in Winter";
        pickaxeElement.powerDescription = "- Blizzard -\nBreak blocks with one strike";
        pickaxeElement.powIconPath = "candy";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        pickaxeElement = GameBalance.gameBalance.PickaxeDef[Pickaxe.Firework];
        pickaxeElement.pickaxe = Pickaxe.Firework;
        pickaxeElement.dropable = true;
        pickaxeElement.seasonal = true;
        pickaxeElement.isVanity = true;
        pickaxeElement.season = Struts.SpecialEvent.NewYear;
        pickaxeElement.currencyBlock = BlockIndex.Runic;
        pickaxeElement.blockCost = GameBalance.gameBalance.PickaxeDef[pickaxeElement.pickaxe].blockCost;
        pickaxeElement.description = "Bursting Pickaxe\nglittering with sparkles";
        // The chest message appears only while NewYear is active at build time.
        pickaxeElement.lockedInfo = GameData.ACTIVE_SEASON == Struts.SpecialEvent.NewYear ? "Can be found in chests" : "Seasonal Pickaxe\nonly available during New Years";
        pickaxeElement.powerDescription = "- Celebration -\nBreak blocks with one strike";
        pickaxeElement.powIconPath = "firework";
        pickaxeElement.designerName = "PlayerSeven";
        d.Add(pickaxeElement.pickaxe, pickaxeElement);

        // Final language setup
        foreach (Pickaxe k in d.Keys)
        {
            // Set Final Pickaxe Language
            if (d[k].nameWithoutPickaxe)
            {
                // Torch, MythicHammer and PaintBrush take this branch.
                d[k].name = Translation.GetLocString(k);
            }
            else
            {
                // Everything else gets the localized name followed by the Pickaxe suffix.
                d[k].name = Translation.GetLocString(k) + " Pickaxe";
            }
        }

        // Assigned before the name scan, because CalcLongestPickaxeNames reads pickaxeBlueprints
        // rather than d.
        pickaxeBlueprints = d;
        // Recomputes the longest names so the lazy getters match the newly built names.
        CalcLongestPickaxeNames();
    }

    //Useful Methods

    public static bool setActivePickaxe(Pickaxe pick)
    {
        // Equips only pickaxes with a level above zero, then recomputes damage stats. Otherwise it
        // returns false and leaves the active pickaxe unchanged.
        if (IsUnlocked(pick))
        {
            ActivePickaxe = pick;
            Damage.UpdateCurrentStats();
            return true;
        }
        return false;
    }

    /* Get levels */
    public static int GetLevel(Pickaxe pick)
    {
        // Levels are indexed by the enum's integer value. A level of 0 means locked, which
        // IsUnlocked relies on.
        return GameData.pickaxeLevels[(int)pick];
    }

    public static double GetDamage(Pickaxe pick)
    {
        // Current damage at the player's level, including the vanity redirect and the prestige
        // decay.
        return _getDamage(pick, GetLevel(pick));
    }

    public static float GetCritChance(Pickaxe pick)
    {
        return _getCritChance(pick, GetLevel(pick));
    }

    public static float GetCritPicksBonus(Pickaxe pick)
    {
        // Flat blueprint values with no level scaling, as are the crit damage bonus and pick
        // multiplier below.
        return pickaxeBlueprints[pick].critPicksBonusMultipler;
    }

    public static double GetCritDamageBonus(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].critDamageBonusMultipler;
    }

    public static int GetPickMult(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].pickMultiplier;
    }

    public static int GetStrRank(Pickaxe pick)
    {
        // Rank at the current level; _getStrRank holds the formula.
        return _getStrRank(pick, GetLevel(pick));
    }

    public static Struts.Biomes GetBiomeAffinity(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].biomeAffinity;
    }

    public static Struts.SpecialEvent GetSeason(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].season;
    }

    public static Pickaxe GetBestPickaxe()
    {
        // Recomputes and refreshes the cache on every call, unlike CachedBestPick.
        return _getBestPickaxe();
    }

    public static double GetMaxDamage()
    {
        // Damage of the best owned non-vanity pickaxe at its own level.
        return GetDamage(GetBestPickaxe());
    }

    /// <summary>
    /// Vanity pickaxes are replaced by the pickaxe and level chosen in
    /// _getVanityStatsPickaxeForLevel before recursing. That pickaxe is never vanity, so the
    /// recursion stops after one step. Otherwise damage is baseDamage times the decay factor.
    /// </summary>
    private static double _getDamage(Pickaxe pick, int level)
    {
        if (pickaxeBlueprints[pick].isVanity)
        {
            Pickaxe p = _getVanityStatsPickaxeForLevel(ref level);
            return _getDamage(p, level);
        }
        return pickaxeBlueprints[pick].baseDamage * _getDamageDecay(pick, level);
    }
    /// <summary>
    /// Full damage only when the level is above the prestige level; at or below it, damage is
    /// divided by 10 raised to one plus the gap. Example: at prestige 3, level 4 gives 1, level 3
    /// gives 0.1 and level 1 gives 0.001.
    /// </summary>
    private static double _getDamageDecay(Pickaxe pick, int level)
    {
        if (level > PrestigeController.Level)
        {
            return 1;
        }
        int banked = PrestigeController.Level - level;
        return 1 / Math.Pow(pickaxeStrDecay, banked + 1);
    }

    private static float _getCritChance(Pickaxe pick, int level)
    {
        if (pickaxeBlueprints[pick].isVanity)
        {
            Pickaxe p = _getVanityStatsPickaxeForLevel(ref level);
            return _getCritChance(p, level);
        }
        // count ends as the highest index whose threshold the level meets, since the thresholds
        // rise. Example: level 7 meets 2 and 5 but not 10, so count is 2; levels 0 and 1 leave it
        // at 0.
        int count = 0;
        for (int i = 1; i < critLevelMap.Length; i++)
        {
            count = level >= critLevelMap[i] ? i : count;
        }

        float bonus = pickaxeBlueprints[pick].critChanceScalar * count;
        return pickaxeBlueprints[pick].critChance + bonus;
    }

    /// <summary>
    /// Above level 1, each level beyond the first adds Alien's base rank of 22. Example: Wood (rank
    /// 1) at level 3 gives 2 × 22 + 1 = 45, and Diamond (rank 10) at level 2 gives 32. Because the
    /// step exceeds every base rank, a non-vanity pickaxe one level higher outranks any pickaxe at
    /// the lower level.
    /// </summary>
    private static int _getStrRank(Pickaxe pick, int level)
    {
        if (isVanity(pick))
        {
            Pickaxe p = _getVanityStatsPickaxeForLevel(ref level);
            return _getStrRank(p, level);
        }

        // The recursive call takes the level 1 branch for pickaxeStrTopRank, returning its base
        // rank without further recursion. Levels 0 and 1 return the base rank unchanged.
        return level > 1 ? ((level - 1) * _getStrRank(pickaxeStrTopRank, 1) + pickaxeBlueprints[pick].strRank) : pickaxeBlueprints[pick].strRank;
    }

    /// <summary>
    /// Walks levels downward from the given one. At each level it keeps the highest-ranked
    /// non-vanity pickaxe whose own level reaches it, and it stops at the first level with any
    /// match. The chosen level is written back through ref, so callers evaluate that pickaxe at
    /// that level. Example: asked for level 4 with Diamond at 5 and Gold at 3, Diamond at level 4
    /// wins; with only Stone at 2, Stone is returned and level becomes 2.
    /// </summary>
    private static Pickaxe _getVanityStatsPickaxeForLevel(ref int level)
    {
        // If nothing matches, or the level is 0 or less, Wood is returned and the level is left
        // unchanged.
        Pickaxe p = Pickaxe.Wood;
        int sr = 0;
        for (int i = level; i > 0; i--)
        {
            foreach (Pickaxe k in pickaxeBlueprints.Keys)
            {
                // GetLevel(k) >= i also excludes locked pickaxes, whose level is 0, so only owned
                // pickaxes are borrowed from.
                if (!isVanity(k) && GetLevel(k) >= i && _getStrRank(k, i) > sr)
                {
                    sr = _getStrRank(k, i);
                    level = i;
                    p = k;
                }
            }
            if (sr != 0)
            {
                break;
            }
        }
        return p;
    }

    /// <summary>
    /// Scans the unlock flags by index, casting each index to the enum, and keeps the non-vanity
    /// pickaxe with the highest current rank; on a tie the lower index is kept. It falls back to
    /// Wood when no flag is set. Unlike IsUnlocked, this reads pickaxesUnlocked rather than levels;
    /// UnlockPickaxe sets both.
    /// </summary>
    private static Pickaxe _getBestPickaxe()
    {
        Pickaxe p = Pickaxe.Wood;
        int sr = 0;

        for (int i = 0; i < GameData.pickaxesUnlocked.Length; i++)
        {
            if (GameData.pickaxesUnlocked[i])
            {
                Pickaxe k = (Pickaxe)i;
                if (!pickaxeBlueprints[k].isVanity && GetStrRank(k) > sr)
                {
                    sr = GetStrRank(k);
                    p = k;
                }
            }
        }

        // Stored so that CachedBestPick can skip the scan until the next reset.
        _cachedBestPick = p;
        return p;
    }

    /* Unlock levels */
    public static bool IsUnlocked(Pickaxe pick)
    {
        // A level above zero counts as unlocked here; the pickaxesUnlocked flag is not consulted.
        return GetLevel(pick) > 0;
    }

    public static bool IsLocked(Pickaxe pick)
    {
        return !IsUnlocked(pick);
    }

    /// <summary>
    /// Marks the pickaxe unlocked and raises a level of 0 to 1, keeping any higher level, then
    /// resets the power cooldown. Vanity pickaxes unlocked with prestigeBump get their level set
    /// from the prestige level, and if active their stats and texture are refreshed. The
    /// best-pickaxe cache is cleared last.
    /// </summary>
    public static void UnlockPickaxe(Pickaxe pick, bool prestigeBump = false)
    {
        GameData.pickaxesUnlocked[(int)pick] = true;
        if (GameData.pickaxeLevels[(int)pick] < 1)
            GameData.pickaxeLevels[(int)pick] = 1;

        // Reset pickaxe power cooldown on unlock
        PickaxePowerController.ResetCoolDown();

        // For all vanity pickaxes, bump level up to max(1,prestigeLevel) on unlock if requested
        if (isVanity(pick) && prestigeBump)
        {
            // This replaces whatever level was set just above: with prestige 5 the vanity pickaxe
            // is at level 5, and with prestige 0 it is at 1.
            GameData.pickaxeLevels[(int)pick] = Math.Max(1, PrestigeController.Level);
            if (ActivePickaxe == pick)
            {
                Damage.UpdateCurrentStats();
                ResourceManager.PickaxeScript.UpdatePickaxeLevelTexture();
            }
        }

        // Flag for recalculation
        _cachedBestPick = null;
    }

    /* Get unlockables levels */
    public static bool isSeasonal(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].seasonal;
    }

    public static bool isVanity(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].isVanity;
    }

    private static bool HasSpecialTexture(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].specialTexture;
    }

    private static bool HasSpecialGlowTexture(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].specialGlowTexture;
    }

    /* Upgrade levels */
    public static bool IsAnUpgradablePickaxe(Pickaxe pick)
    {
        // maxLevel defaults to the prestige cap plus one and no entry changes it, so this
        // effectively checks that the cap is above zero.
        return pickaxeBlueprints[pick].maxLevel > 1;
    }

    public static bool IsUpgradableNow(Pickaxe pick)
    {
        // There are four conditions: unlocked, below maxLevel, level not above prestige, and the
        // vanity check. The prestige condition lets a pickaxe climb to one level past the prestige
        // level and no further. Example: prestige 2 allows levels 1 and 2 to upgrade, so 3 is the
        // top, which is also the first level free of damage decay.
        return IsUnlocked(pick) && GetLevel(pick) < pickaxeBlueprints[pick].maxLevel && PrestigeController.Level >= GetLevel(pick) && VanityPickUpgradeCheck(pick);
    }

    public static bool IsMaxLevel(Pickaxe pick)
    {
        // Requires an unlocked pickaxe sitting exactly at maxLevel.
        return IsUnlocked(pick) && GetLevel(pick) == pickaxeBlueprints[pick].maxLevel;
    }

    public static void UpgradePickaxe(Pickaxe pick, bool updateTextureNow = false)
    {
        // Only the cache reset below happens when IsUpgradableNow is false. When the upgraded
        // pickaxe is active, stats are recomputed, and the level texture is refreshed only if
        // updateTextureNow is set.
        if (IsUpgradableNow(pick))
        {
            GameData.pickaxeLevels[(int)pick] += 1;
            if (ActivePickaxe == pick)
            {
                Damage.UpdateCurrentStats();
                if (updateTextureNow)
                {
                    ResourceManager.PickaxeScript.UpdatePickaxeLevelTexture();
                }
            }
        }
        // Cleared even when no upgrade happened, so the next CachedBestPick read rescans.
        _cachedBestPick = null;
    }

    /* Unlock methods */
    public static bool IsPurchasable(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].purchasable;
    }

    public static BlockIndex GetPurchaseBlock(Pickaxe pick)
    {
        // The block type spent to buy the pickaxe; blockCost is counted in units of it.
        return pickaxeBlueprints[pick].currencyBlock;
    }

    public static int GetBlockCost(Pickaxe pick)
    {
        // Wood at level 1 costs a single block, whatever its balance cost is.
        if (pick == Pickaxe.Wood && GetLevel(pick) == 1)
        {
            return 1;
        }
        return pickaxeBlueprints[pick].blockCost;
    }

    public static List<Pickaxe> GetDropables()
    {
        // Collects dropable pickaxes that are still locked (level 0), in dictionary enumeration
        // order; the list is empty once all of them are owned.
        List<Pickaxe> l = new List<Pickaxe>();
        foreach (PickaxeBlueprint pb in pickaxeBlueprints.Values)
        {
            if (pb.dropable && IsLocked(pb.pickaxe))
                l.Add(pb.pickaxe);
        }
        return l;
    }

    /* Upgrade methods */
    public static List<Pickaxe> GetUpgradables()
    {
        // Lists each pickaxe that passes IsUpgradableNow at this moment, so the result changes
        // with prestige and with the levels of other pickaxes.
        List<Pickaxe> l = new List<Pickaxe>();
        foreach (PickaxeBlueprint pb in pickaxeBlueprints.Values)
        {
            if (IsUpgradableNow(pb.pickaxe))
                l.Add(pb.pickaxe);
        }
        return l;
    }

    // Other get queries
    public static bool HasUnlockedADropablePickaxe()
    {
        // Returns true as soon as one dropable pickaxe has a level above zero.
        foreach (PickaxeBlueprint pb in pickaxeBlueprints.Values)
        {
            if (pb.dropable && IsUnlocked(pb.pickaxe))
                return true;
        }
        return false;
    }

    public static string GetName(Pickaxe pick)
    {
        // The localized name built in UpdatePickaxeStats, in the language that was active when it
        // ran.
        return pickaxeBlueprints[pick].name;
    }

    public static string GetFlavorText(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].description;
    }

    public static string GetPassivePowerText(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].passivePowerText;
    }

    public static string GetPickaxePowerText(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].powerDescription;
    }

    public static string GetVanityInfo(Pickaxe pick)
    {
        // Vanity pickaxes get a green note explaining their borrowed stats; others get an empty
        // string.
        if (isVanity(pick))
        {
            return "<color=#00CC00>** Scaled stats based on\nstrongest Pickaxe of same level</color>";
        }
        return string.Empty;
    }

    public static string GetLockedInfo(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].lockedInfo;
    }

    public static string GetDesignerName(Pickaxe pick)
    {
        // Empty for entries that set no designer name.
        return pickaxeBlueprints[pick].designerName;
    }

    public static void GetStrAndCritStrings(Pickaxe pick, out string Str, out string Crit)
    {
        _getStrCritStrings(pick, GetLevel(pick), out Str, out Crit);
    }

    public static void GetNextLvlStrAndCritStrings(Pickaxe pick, out string Str, out string Crit)
    {
        // Passes level + 1 through the same path, so for vanity pickaxes it shows what the level
        // above would borrow.
        _getStrCritStrings(pick, GetLevel(pick) + 1, out Str, out Crit);
    }

    /// <summary>
    /// For vanity pickaxes, the pickaxe and level are swapped for the borrowed ones before
    /// formatting. The str and crit calls below then see a non-vanity pickaxe and do no second
    /// redirect. Borrowed values are wrapped in the same green colour tag as the vanity note.
    /// </summary>
    private static void _getStrCritStrings(Pickaxe pick, int level, out string Str, out string Crit)
    {
        bool vanity = false;
        if (isVanity(pick))
        {
            pick = _getVanityStatsPickaxeForLevel(ref level);
            vanity = true;
        }
        Str = _getStrRank(pick, level).ToString();
        Crit = _getCritString(pick, level);

        if (vanity)
        {
            Str = "<color=#00CC00>" + Str + "</color>";
            Crit = "<color=#00CC00>" + Crit + "</color>";
        }
    }

    private static string _getCritString(Pickaxe pick, int level)
    {
        // Converts the fraction to a percentage, rounds it to two decimals, then formats it with
        // at most one decimal place. Example: 0.05 gives 5% and 0.053 gives 5.3%.
        return string.Format("{0:0.#}", (Math.Round(_getCritChance(pick, level) * 100f, 2))) + "%";
    }

    public static bool GetLongNameStatus(Pickaxe pick)
    {
        return pickaxeBlueprints[pick].longName;
    }

    public static Pickaxe GetLongestNormPickaxeName()
    {
        // Runs the name scan on first request. Casting the nullable throws if no pickaxe of this
        // group exists.
        if (longestNormPickName == null)
            CalcLongestPickaxeNames();
        return (Pickaxe)longestNormPickName;
    }

    public static Pickaxe GetLongestLongPickaxeName()
    {
        if (longestLongPickName == null)
            CalcLongestPickaxeNames();
        return (Pickaxe)longestLongPickName;
    }

    /// <summary>
    /// One pass sorts each pickaxe into the longName group or the normal group and keeps, for each,
    /// the pickaxe whose name has the most characters. Strict comparison keeps the first one met on
    /// ties, in dictionary enumeration order. Lengths start at zero, so any non-empty name can win
    /// its group.
    /// </summary>
    private static void CalcLongestPickaxeNames()
    {
        int normSize = 0, longSize = 0;
        foreach (Pickaxe pick in pickaxeBlueprints.Keys)
        {
            if (pickaxeBlueprints[pick].longName && pickaxeBlueprints[pick].name.Length > longSize)
            {
                longSize = pickaxeBlueprints[pick].name.Length;
                longestLongPickName = pick;
            }
            else if (!pickaxeBlueprints[pick].longName && pickaxeBlueprints[pick].name.Length > normSize)
            {
                normSize = pickaxeBlueprints[pick].name.Length;
                longestNormPickName = pick;
            }
        }
    }

    public static void PreCachePickaxeTextures()
    {
        // Replaces the cache with one image per enum value at each pickaxe's current level. This
        // needs a blueprint and a level slot for every enum value, because GetImage reads both.
        PickaxeTextures = new Dictionary<Pickaxe, Texture2D>();
        foreach (Pickaxe pick in Enum.GetValues(typeof(Pickaxe)))
        {
            PickaxeTextures.Add(pick, GetImage(pick));
        }
    }

    /// <summary>
    /// fresh reloads the image and overwrites the cached one, as after a level change; otherwise
    /// the first load is kept.
    /// </summary>
    public static Texture2D GetPickaxeTexture(Pickaxe pick, bool fresh = false)
    {
        if (fresh)
        {
            PickaxeTextures[pick] = GetImage(pick);
        }
        if (PickaxeTextures.ContainsKey(pick))
        {
            return PickaxeTextures[pick];
        }
        PickaxeTextures.Add(pick, GetImage(pick));
        return PickaxeTextures[pick];
    }

    public static Texture2D GetModelImage(Pickaxe pick)
    {
        // Special-texture pickaxes load their non-GUI image directly on each call, bypassing the
        // cache that holds their GUI image. Others reload their single image and refresh the
        // cache.
        if (HasSpecialTexture(pick))
        {
            return GetImage(pick, GetLevel(pick), false);
        }
        return GetPickaxeTexture(pick, true);
    }

    /// <summary>
    /// Builds the Resources path from the lowercased enum name and a wrapped level. Example: Iron
    /// at level 12 wraps to 3 and loads Textures/Pickaxes/pickaxe_iron_3; a GUI request for a
    /// special-texture pickaxe adds _gui.
    /// </summary>
    private static Texture2D GetImage(Pickaxe pick, int? level = null, bool gui = true)
    {
        // A missing level means the player's current level.
        level = level != null ? level : GetLevel(pick);
        // Locked (0) and out-of-range levels fall back to the level 1 image.
        if (level == 0 || level > pickaxeBlueprints[pick].maxLevel)
        {
            level = 1;
        }
        // Fire's GUI icon stays on the level 1 image whatever its level.
        if (HasSpecialTexture(pick) && pick == Pickaxe.Fire && gui)
        {
            level = 1;
        }
        level = GetWrapAroundLevelForGlow((int)level);
        string path = imgPath + pick.ToString().ToLower() + "_" + level;
        if (HasSpecialTexture(pick) && gui)
        {
            path += "_gui";
        }

        return Resources.Load(path) as Texture2D;
    }

    /// <summary>
    /// Maps levels above 9 back into 1 to 9, giving 9 rather than 0 at exact multiples. Example: 10
    /// becomes 1, 18 becomes 9 and 19 becomes 1; 9 and below pass through unchanged.
    /// </summary>
    public static int GetWrapAroundLevelForGlow(int level)
    {
        if (level > pickaxeGlowStart)
        {
            level %= pickaxeGlowStart;
            if (level == 0)
                level = pickaxeGlowStart;
        }
        return level;
    }

    public static bool HasGlow(Pickaxe pick)
    {
        return _hasGlow(pick, GetLevel(pick));
    }

    /// <summary>
    /// Only the level matters; with pickaxeGlowStart at 9, level 10 is the first to glow.
    /// </summary>
    private static bool _hasGlow(Pickaxe pick, int level)
    {
        return level > pickaxeGlowStart;
    }

    public static Texture2D GetGlowTexture(Pickaxe pick)
    {
        return _getGlowTexture(pick, GetLevel(pick));
    }

    /// <summary>
    /// Returns null for levels that do not glow. Pickaxes without specialGlowTexture share the
    /// default glow image, while special ones use the enum name as written, not lowercased.
    /// </summary>
    private static Texture2D _getGlowTexture(Pickaxe pick, int level)
    {
        // Same fallback as GetImage: locked or too-high levels count as level 1, which never
        // glows.
        if (level == 0 || level > pickaxeBlueprints[pick].maxLevel)
        {
            level = 1;
        }
        if (!_hasGlow(pick, level))
        {
            return null;
        }

        string path = imgPath + (HasSpecialGlowTexture(pick) ? pick.ToString() : "default") + "_glow";
        if (PickaxeGlowTextures.ContainsKey(path))
        {
            return PickaxeGlowTextures[path];
        }
        // Resources.Load returns null for a missing file, and that null is cached as well, so the
        // load is not retried.
        PickaxeGlowTextures.Add(path, Resources.Load(path) as Texture2D);
        return PickaxeGlowTextures[path];
    }

    /// <summary>
    /// Picks a tier from the nine-level band above the glow start. t is the band index, reduced by
    /// one at exact multiples, so levels 10 to 18 map to tier 1 and 19 to 27 to tier 2. Past the
    /// last tier it wraps, so levels 64 to 72 give tier 0. Levels of 9 or less get white.
    /// </summary>
    public static Color GetGlowColor(Pickaxe pick)
    {
        if (GetLevel(pick) > pickaxeGlowStart)
        {
            int t = GetLevel(pick) / pickaxeGlowStart;
            if (GetLevel(pick) % pickaxeGlowStart == 0)
                t--;
            if (t >= pickaxeGlowTiers.Length)
                t = t % pickaxeGlowTiers.Length;
            return pickaxeGlowTiers[t];
        }

        return Color.white;
    }

    public static Texture2D GetPowIcon(Pickaxe pick, bool outline = false)
    {
        // The path is the icon folder plus the blueprint's icon name, with _outline appended for
        // the outline variant. Each path is loaded once and cached, including a null result.
        string path = powIconImgPath + pickaxeBlueprints[pick].powIconPath + (outline ? "_outline" : string.Empty);
        
        if (PickaxePowTextures.ContainsKey(path))
        {
            return PickaxePowTextures[path];
        }
        
        PickaxePowTextures.Add(path, Resources.Load(path) as Texture2D);
        return PickaxePowTextures[path];
    }

    //Event Controller

    public static event Action PickaxeUpgraded;

    /// <summary>
    /// Raises PickaxeUpgraded only when something has subscribed, because invoking a null delegate
    /// throws; nothing in this class raises it on its own.
    /// </summary>
    public static void SignalPickaxeUpgradeEvent()
    {
        if (PickaxeUpgraded != null)
        {
            PickaxeUpgraded();
        }
    }

    public static event Action PickaxeSwitched;

    /// <summary>
    /// Same null guard for PickaxeSwitched; setActivePickaxe does not raise it.
    /// </summary>
    public static void SignalPickaxeSwitchEvent()
    {
        if (PickaxeSwitched != null)
        {
            PickaxeSwitched();
        }
    }

    /// <summary>
    /// Rebuilds the three season-dependent strings with the same expressions UpdatePickaxeStats
    /// uses, for when GameData.ACTIVE_SEASON changes after the catalogue was built. Other blueprint
    /// fields are left untouched.
    /// </summary>
    public static void UpdateSeasonalPickaxeInfo()
    {
        pickaxeBlueprints[Pickaxe.Candy].lockedInfo = GameData.ACTIVE_SEASON == Struts.SpecialEvent.Winter || GameData.ACTIVE_SEASON == Struts.SpecialEvent.NewYear ? "Can be unlocked\nin the Store\n\nAlso found in chests" : "Seasonal Pickaxe\nonly available in Winter";
        pickaxeBlueprints[Pickaxe.Firework].lockedInfo = GameData.ACTIVE_SEASON == Struts.SpecialEvent.NewYear ? "Can be found in chests" : "Seasonal Pickaxe\nonly available during New Years";
        pickaxeBlueprints[Pickaxe.Pumpkin].powerDescription = "- Spooky Flame -\nBreak blocks with one strike" + (GameData.ACTIVE_SEASON == Struts.SpecialEvent.Halloween ? "\nand collect Spooky Candy" : string.Empty);
    }
}
