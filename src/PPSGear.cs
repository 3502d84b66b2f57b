/*
 * Computes the harvest rate, display name, textures, glow and purchase cost of each upgradable
 * equipment item from a single level number. The static constructor runs SetupData once; it fills
 * the rate table, the per-level material names and block currencies, the enchant tier names and
 * colours read from a text resource, and the glow map. After that, the public methods only read
 * these tables. GetTierAndTailForLevel splits each level into a tier and a tail of 1..20, and
 * every lookup indexes its tables by those two values. Levels that are exact multiples of 20 are
 * research steps, which reuse the previous level's rate and, outside the store, its name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.Linq;

public static class PPSGear
{
    /// <summary>
    /// Base price per armor item, indexed by the item's enum value; the amount does not change with
    /// level except on the first research step.
    /// </summary>
    private static readonly int[] armorPriceArray = new int[] { 100, 50, 25, 10 };
    /// <summary>
    /// Base price per weapon item, indexed by the enum value minus Struts.PPSArmorWeaponSplit, so
    /// weapons count from 0 here.
    /// </summary>
    private static readonly int[] wepPriceArray = new int[] { 225, 175, 125, 75 };
    /// <summary>
    /// Harvest rate table: the row is the item's enum value and the column is level 0..19. Column 0
    /// is 0, and levels from 20 up are derived from column 19 in GetPPSrateForItem.
    /// </summary>
    private static float[,] itemDamage;

    /// <summary>
    /// Per item, maps a tail value 0..20 to the number of the glow texture drawn over the base
    /// image; each array needs 21 entries because research levels produce tail 20.
    /// </summary>
    private static Dictionary<Struts.PPSEquipment, int[]> glowMap;

    // after this many tiers, show '+' tier (tailLevel) to indiciate number of total equip iterations
    public static readonly int maxPPSTierLevel = 20;


    // paths to resources
    public static readonly string equipTexPath = "Textures/Items/Equipment/";
    public static readonly string companTexPath = "Textures/Items/Companions/";
    public static readonly string treasureTexPath = "Textures/Items/Treasures/";
    public static readonly string biomeTexPath = "Textures/Items/Biome/";
    public static readonly string seasonTexPath = "Textures/Items/Seasonal/";


    // armor type = 0
    private static string[] armorPrefix;
    // weapon type = 1
    private static string[] wepPrefix;

    // building blocks per wearer
    private static BlockIndex[] armorBlocks;
    /// <summary>
    /// Both block arrays are indexed by tail 0..20 and give the block type charged at that level;
    /// see GetCostForPPS.
    /// </summary>
    private static BlockIndex[] wepBlocks;

    // enchant tiers for all equipment
    private static string[] tierPrefix;
    /// <summary>
    /// Tier names and hex colours, one per line of the EnchantData text and padded to 35 entries;
    /// the index is the tier from GetTierAndTailForLevel.
    /// </summary>
    private static string[] tierColors;


    static PPSGear()
    {
        // Runs once before any member is used, so every table is filled before the first lookup.
        SetupData();
    }




    // for modifying data structure below
    private static void SetupEquipDataLevel(string[] prefixArray, BlockIndex[] blockArray, int index, string prefix, BlockIndex block)
    {
        // Writes the same index into both arrays so a level's material name and block currency
        // stay paired.
        blockArray[index] = block;
        prefixArray[index] = prefix;
    }


    /// <summary>
    /// Levels 1..19 come straight from itemDamage. Above that, each full tier adds the level-19
    /// rate once and the tail adds its own table rate. For row 0 at level 45: tier 2 and tail 5, so
    /// 2 × 4800 + 50 = 9650.
    /// </summary>
    public static float GetPPSrateForItem(Struts.PPSEquipment item, int level)
    {
        // Level 0, the unowned state, and negative levels yield no rate.
        if (level < 1)
        {
            return 0f;
        }

        // up to first tier we return expected arrays
        if (level < maxPPSTierLevel)
        {
            return itemDamage[(int)item, level];
        }

        // research levels keep the rate of the level before
        if (level % maxPPSTierLevel == 0)
        {
            // A research level (20, 40, ...) has no rate of its own. Level 40 recurses to 39,
            // which is tier 1 with tail 19, giving 4800 + 4800 for row 0.
            return GetPPSrateForItem(item, level - 1);
        }

        int tier, tail;

        GetTierAndTailForLevel(item, level, out tier, out tail);

        // Level 19 is below maxPPSTierLevel, so this recursion ends in the table branch.
        float tierDamage = GetPPSrateForItem(item, maxPPSTierLevel - 1);
        float tierBonus = tier * tierDamage;

        // The tail is 1..19 here, since the multiple-of-20 case has already returned.
        float tailDamage = GetPPSrateForItem(item, tail);

        return (tierBonus + tailDamage);

    }

    /// <summary>
    /// Splits a level into a tier and a tail in 1..20 rather than 0..19, so an exact multiple of 20
    /// stays in the lower tier with tail 20. Level 41 gives tier 2, tail 1; level 40 gives tier 1,
    /// tail 20; level 20 gives tier 0, tail 20. The tail indexes the 21-entry name, block and glow
    /// arrays, and the tier indexes tierPrefix and tierColors.
    /// </summary>
    public static void GetTierAndTailForLevel(Struts.PPSEquipment item, int level, out int tier, out int tail)
    {
        // Level 0 maps to tier 0, tail 0, which selects entry 0 of each per-tail array.
        if (level == 0)
        {
            tier = 0;
            tail = 0;
            return;
        }

        tail = level % maxPPSTierLevel;

        // A non-zero remainder converts to true.
        Boolean useRemainder = Convert.ToBoolean(tail);

        if (useRemainder)
        {
            tier = level / maxPPSTierLevel;
        }
        else
        {
            tier = (level / maxPPSTierLevel) - 1;
            tail = maxPPSTierLevel;
        }

    }

    public static int FinalLevelForItem(Struts.PPSEquipment itemType)
    {
        // 20 × 35 − 1 = 699, the last level before tier 35; at 699 the tier is 34, the last index
        // of the 35-entry tierPrefix.
        int maximumLevel = maxPPSTierLevel * 35 - 1;

        return maximumLevel;
    }



    /// <summary>
    /// Picks the base image by tail and, from tier 1 up, a glow overlay chosen through glowMap and
    /// tinted with the tier colour. Level 45 loads the tail-5 image with glow glowMap[item][5] and
    /// colour tierColors[2]. Research levels show the tail-20 image with no glow. The inventory is
    /// the exception: there they show the tail-19 image, plus, from level 40 on, the glow of tail
    /// entry 20.
    /// </summary>
    public static void GetTextures(Struts.PPSEquipment iType, int level, out Texture2D img, out Texture2D glowImg, out Color glowColor, Boolean isInventory = false)
    {
        int tier, tail;
        GetTierAndTailForLevel(iType, level, out tier, out tail);

        // Level 0 has tail 0, so image 1 is loaded instead, and an unowned item still gets a
        // picture.
        int tailLevel = (level == 0) ? 1 : tail;

        // set base texture
        img = GetPPSTexture(iType, tailLevel);

        // Exact multiples of 20 are research levels.
        if (level != 0 && !Convert.ToBoolean(level % maxPPSTierLevel))
        {
            if (!isInventory)
            {
                img = GetPPSTexture(iType, maxPPSTierLevel);
                glowImg = null;
                glowColor = Color.white;
                return;
            }
            else
            {
                // inventory
                img = GetPPSTexture(iType, maxPPSTierLevel - 1);

            }

        }


        // set glow color
        if (tier > 0)
        {
            // The tail can be 20 here when an inventory research level falls through; glowMap's
            // 21-entry arrays cover it.
            glowImg = GetGlowImage(iType, tail);
            glowColor = GetPPSGlowColor(tier);
        }
        else
        {
            glowImg = null;
            glowColor = Color.white;
        }
    }

    public static Texture2D GetPPSTexture(Struts.PPSEquipment iType, int tail)
    {
        // The resource name is the folder, the enum name and the number, for example Axe5.
        // Resources.Load returns null when nothing is found, and the cast gives null for an asset
        // that is not a texture.
        return Resources.Load(equipTexPath + iType.ToString() + tail.ToString()) as Texture2D;
    }

    public static Texture2D GetGlowImage(Struts.PPSEquipment iType, int tailLevel)
    {
        // Boots and Helmet map every tail to glow 0. An item without a glowMap entry throws
        // KeyNotFoundException.
        int glowIndex = glowMap[iType][tailLevel];

        return Resources.Load(equipTexPath + iType.ToString() + "-glow" + glowIndex.ToString()) as Texture2D;
    }

    public static Color GetPPSGlowColor(int tier)
    {
        // Tier 0 and tiers beyond the colour table fall back to white.
        if (tierColors.Length > tier && tier > 0)
        {
            return GUIUtil.hexToColor(tierColors[tier]);
        }
        return Color.white;
    }


    public static string GetName(Struts.PPSEquipment itemType)
    {
        // Uses the player's current stored level for this item and the non-store wording.
        return GetNameForLevel(itemType, GameData.ppsEquipmentLevels[(int)itemType], false);
    }

    public static string GetStoreNameForLevel(Struts.PPSEquipment itemType, int level)
    {
        return GetNameForLevel(itemType, level, true);
    }

    /// <summary>
    /// Joins the tier name, the material for the tail and the item's enum name, e.g. tierPrefix[2],
    /// the tail-5 material and the name at level 45.
    /// </summary>
    private static string GetNameForLevel(Struts.PPSEquipment itemType, int level, bool isStore = false)
    {
        StringBuilder name = new StringBuilder();

        int tier, tail;
        GetTierAndTailForLevel(itemType, level, out tier, out tail);

        // if we have exceeded 20 levels, alter store for next tier
        if (level != 0 && !Convert.ToBoolean(level % maxPPSTierLevel))
        {
            if (isStore)
            {
                // tier + 1 must index tierPrefix. With 35 entries, the research level at tier 34
                // (level 700) returns an empty name.
                if (tierPrefix.Length - 2 < tier)
                {
                    return string.Empty;
                }

                // The store offers the next tier: level 20 (tier 0) shows "Research", a line
                // break, tierPrefix[1] and the item name.
                name.Append("Research\n").Append(tierPrefix[tier + 1]).Append(" ").Append(itemType.ToString());

                // Pluralises by appending 's' unless the text already ends in 's'.
                if (!name.ToString()[name.ToString().Length - 1].Equals('s'))
                {
                    name.Append("s");
                }
                return name.ToString();
            }
            else
            {
                // Outside the store, a research level keeps the previous level's name, so level 40
                // is named as level 39.
                return GetNameForLevel(itemType, level - 1);
            }
        }

        // A tierPrefix entry left null by a malformed EnchantData line appends nothing here.
        name.Append(tierPrefix[tier]).Append(" ");

        // Enum values below Struts.PPSArmorWeaponSplit take armor material names; the rest take
        // weapon ones.
        if ((int)itemType < Struts.PPSArmorWeaponSplit)
        {
            name.Append(armorPrefix[tail]).Append(" ").Append(itemType.ToString());
        }
        else
        {
            name.Append(wepPrefix[tail]).Append(" ").Append(itemType.ToString());
        }

        return name.ToString();
    }


    /// <summary>
    /// The block type follows the tail, so each level inside a tier asks for a different material,
    /// while the amount is the item's fixed base price. Level 25 (tail 5) pays in Ice for armor or
    /// weapon, and level 0 (tail 0) pays in Dirt.
    /// </summary>
    public static Inventory.ItemCost GetCostForPPS(Struts.PPSEquipment item, int level)
    {
        Inventory.ItemCost currency = new Inventory.ItemCost();

        int tier, tail;
        GetTierAndTailForLevel(item, level, out tier, out tail);

        if ((int)item < Struts.PPSArmorWeaponSplit)
        {
            currency.currencyBlock = armorBlocks[tail];
            currency.cost = armorPriceArray[(int)item];
        }
        else
        {
            currency.currencyBlock = wepBlocks[tail];
            currency.cost = wepPriceArray[(int)item - Struts.PPSArmorWeaponSplit];
        }

        // the first tier research upgrade always costs 1
        if (tail == maxPPSTierLevel && tier == 0)
        {
            // Level 20 gives tier 0 and tail 20, so it costs 1 Runic block; level 40 has tier 1
            // and pays the full price.
            currency.cost = 1;
        }


        return currency;
    }



    /// <summary>
    /// Fills every lookup table; called once from the static constructor. The EnchantData text
    /// supplies one name and colour pair per line, separated by a comma.
    /// </summary>
    private static void SetupData()
    {
        /////////////////////
        //
        //      PPS BASE RATE HARVEST
        //
        //        col 0 - 19 = level
        //        row# = equipment from Struts.PPSEquipment
        /////////////////////
        itemDamage = new float[, ] {
            {0, 2.5f,7.5f,15f,30f,50f,90f,150f,240f,360f,520f,730f,1000f,1300f,1700f,2150f,2700f,3300f,4000f,4800f},
            {0, 1.5f,4.5f,9f,18f,30f,55f,95f,150f,230f,335f,475f,660f,890f,1190f,1550f,2000f,2500f,3100f,3800f},
            {0, 1f,3f,6f,12f,22f,36f,62f,100f,150f,220f,320f,440f,600f,800f,1050f,1350f,1700f,2150f,2700f},
            {0, 0.5f,1.5f,3f,5f,10f,18f,30f,50f,75f,110f,160f,220f,300f,395f,510f,660f,830f,1050f,1300f},
            {0, 3.5f,10.5f,22f,35f,70f,130f,220f,350f,530f,780f,1100f,1530f,2080f,2750f,3600f,4600f,5850f,7300f,9001f},
            {0, 3f,9f,18f,30f,60f,110f,190f,300f,450f,670f,950f,1300f,1750f,2350f,3080f,3950f,5020f,6300f,7800f},
            {0, 2.5f,7.5f,15f,26f,50f,90f,150f,240f,360f,520f,730f,1000f,1300f,1700f,2150f,2700f,3300f,4000f,4900f},
            {0, 2f,6f,12f,22f,40f,70f,120f,200f,300f,450f,630f,880f,1160f,1520f,1920f,2400f,2950f,3600f,4400f},
            };
        /////////////////////
        //
        //      PPS ARRAYS END
        //
        /////////////////////
        //
        //      PPS NAMES / BLOCK CURRENCY START
        //
        /////////////////////
        armorPrefix = new string[maxPPSTierLevel + 1];
        // Index 0 serves level 0 and indexes 1..20 serve each tail; index 20 pairs with the
        // research step.
        armorBlocks = new BlockIndex[maxPPSTierLevel + 1];
        SetupEquipDataLevel(armorPrefix, armorBlocks, 0, "Cloth", BlockIndex.Dirt);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 1, "Cloth", BlockIndex.Dirt);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 2, "Clay", BlockIndex.Clay);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 3, "Leather", BlockIndex.Sand);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 4, "Cactus", BlockIndex.Cactus);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 5, "Ice", BlockIndex.Ice);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 6, "Chain", BlockIndex.Stone);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 7, "Iron", BlockIndex.Iron);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 8, "Gold", BlockIndex.Gold);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 9, "Diamond", BlockIndex.Diamond);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 10, "Emerald", BlockIndex.Emerald);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 11, "Nether", BlockIndex.NetherBrick);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 12, "Ruby", BlockIndex.Ruby);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 13, "Crimson", BlockIndex.RedSandstone);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 14, "Topaz", BlockIndex.Topaz);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 15, "Jade", BlockIndex.Jade);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 16, "Prismarine", BlockIndex.Prismarine);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 17, "Pearl", BlockIndex.Pearl);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 18, "Lunar", BlockIndex.MoonRock);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 19, "Alien", BlockIndex.AlienOoze);
        SetupEquipDataLevel(armorPrefix, armorBlocks, 20, "Enchant", BlockIndex.Runic);

        // make weapon equivalents, swap titles
        wepPrefix = new string[maxPPSTierLevel + 1];
        // Same indexes as the armor arrays with weapon names; the block types differ only at
        // entries 1, 3 and 4.
        wepBlocks = new BlockIndex[maxPPSTierLevel + 1];

        SetupEquipDataLevel(wepPrefix, wepBlocks, 0, "Wooden", BlockIndex.Dirt);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 1, "Wooden", BlockIndex.Wood);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 2, "Clay", BlockIndex.Clay);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 3, "Cactus", BlockIndex.Cactus);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 4, "Sandstone", BlockIndex.Sandstone);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 5, "Ice", BlockIndex.Ice);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 6, "Stone", BlockIndex.Stone);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 7, "Iron", BlockIndex.Iron);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 8, "Gold", BlockIndex.Gold);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 9, "Diamond", BlockIndex.Diamond);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 10, "Emerald", BlockIndex.Emerald);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 11, "Nether", BlockIndex.NetherBrick);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 12, "Ruby", BlockIndex.Ruby);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 13, "Crimson", BlockIndex.RedSandstone);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 14, "Topaz", BlockIndex.Topaz);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 15, "Jade", BlockIndex.Jade);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 16, "Prismarine", BlockIndex.Prismarine);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 17, "Pearl", BlockIndex.Pearl);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 18, "Lunar", BlockIndex.MoonRock);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 19, "Alien", BlockIndex.AlienOoze);
        SetupEquipDataLevel(wepPrefix, wepBlocks, 20, "Enchant", BlockIndex.Runic);

        /////////////////////
        //
        //      PPS NAMES / BLOCK CURRENCY END
        //
        /////////////////////
        //
        //      ENCHANT TIERS/ COLORS START
        //
        /////////////////////
        TextAsset txt = Resources.Load("Text/EnchantData") as TextAsset;
        // Splits on both CRLF and LF so either line ending works. Empty entries are kept, so array
        // index i is line i and therefore tier i.
        string[] equipData = txt.text.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
        tierPrefix = new string[equipData.Length];
        tierColors = new string[equipData.Length];
        for (int i = 0; i < equipData.Length; i++)
        {
            string[] s = equipData[i].Split(',');

            // Lines without exactly one comma stay null in both arrays.
            if (s.Length == 2)
            {
                tierPrefix[i] = s[0];
                tierColors[i] = s[1];
            }
        }

        // pad the tier data up to the full tier count
        if (tierPrefix.Length != 35)
        {
            // Any other count is resized to 35 entries, copying at most 35 of the read ones.
            string[] newPrefixArray = new string[35];
            string[] newColorArray = new string[35];
            Array.Copy(tierPrefix, newPrefixArray, Math.Min(tierPrefix.Length, 35));
            Array.Copy(tierColors, newColorArray, Math.Min(tierColors.Length, 35));

            // Filling starts at the last read index, so that entry is replaced too. With 30 lines,
            // indexes 29..34 become "Tier 30".."Tier 35" with colour #FFFFFF. With more than 35
            // lines, the loops do not run and the extra lines are dropped.
            for (int i = tierPrefix.Length - 1; i <= (35 - 1); i++)
            {
                newPrefixArray[i] = "Tier " + (i + 1);
            }
            for (int j = tierPrefix.Length - 1; j <= (35 - 1); j++)
            {
                newColorArray[j] = "#FFFFFF";
            }

            tierPrefix = newPrefixArray;
            tierColors = newColorArray;
        }

        /////////////////////
        //
        //      ENCHANT TIERS/ COLORS END
        //
        /////////////////////
        //
        //      GLOW MAPPING START
        //
        /////////////////////
        glowMap = new Dictionary<Struts.PPSEquipment, int[]>();
        // Axe and Hoe share one pattern, Shovel and Sword another, and Chestplate and Leggings a
        // third.
        glowMap[Struts.PPSEquipment.Axe] = new int[] { 0, 0, 0, 0, 0, 1, 0, 1, 2, 3, 3, 0, 3, 0, 3, 3, 2, 2, 1, 2, 2 };
        glowMap[Struts.PPSEquipment.Boots] = new int[21];
        glowMap[Struts.PPSEquipment.Chestplate] = new int[] { 0, 0, 0, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        glowMap[Struts.PPSEquipment.Helmet] = new int[21];
        glowMap[Struts.PPSEquipment.Hoe] = new int[] { 0, 0, 0, 0, 0, 1, 0, 1, 2, 3, 3, 0, 3, 0, 3, 3, 2, 2, 1, 2, 2 };
        glowMap[Struts.PPSEquipment.Leggings] = new int[] { 0, 0, 0, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        glowMap[Struts.PPSEquipment.Shovel] = new int[] { 0, 0, 1, 1, 1, 2, 1, 2, 3, 4, 4, 1, 4, 1, 4, 4, 3, 3, 2, 3, 3 };
        glowMap[Struts.PPSEquipment.Sword] = new int[] { 0, 0, 1, 1, 1, 2, 1, 2, 3, 4, 4, 1, 4, 1, 4, 4, 3, 3, 2, 3, 3 };
        /////////////////////
        //
        //      GLOW MAPPING END
        //
        /////////////////////
    }

    /// <summary>
    /// Pauses the Unity editor through Debug.Break when any item rate at levels 1..19 is below 0.5.
    /// itemDamage needs a row for every enum name, or the index throws.
    /// </summary>
    private static void DataValidation()
    {
        int count = Enum.GetNames(typeof(Struts.PPSEquipment)).Length;
        for (int itemType = 0; itemType < count; itemType++)
        {
            for (int tier = 1; tier < maxPPSTierLevel; tier++)
            {
                if (itemDamage[itemType, tier] < 0.5f)
                {
                    Debug.Break();
                }
            }
        }
    }




}
