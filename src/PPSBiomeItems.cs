/*
 * Prices and PPS rates of the biome gear come from one static table keyed by BiomeItem.
 * IsAvailable lets an item be sold once its biome is unlocked, and GetCost scales the base price
 * by the count owned in GameData.biomeItems. AttemptPurchase checks availability, pays through
 * GameData.AttemptToSpendCurrency, raises the owned count and then refreshes the PPS display and
 * total. GetPPSrateForItem is linear in the count, and GetIntIndexesForBiome lists a biome's items
 * in enum order.
 */
using System.Collections.Generic;
using Biomes = Struts.Biomes;
using BiomeItem = Struts.BiomeItem;

/// <summary>
/// Gear-store items of each biome, on sale once the biome is unlocked and bought with its blocks
/// (or with what its mobs drop). Every one owned adds its PPS; each next one costs one base price
/// more. The Asteroid Key is a single mystery item with no PPS.
/// </summary>
public static class PPSBiomeItems
{
    /// <summary>
    /// One table row: the biome whose unlock puts the item on sale, the block it is paid in, the
    /// price of the first one and the PPS each owned one adds.
    /// </summary>
    private class ItemDef
    {
        public Biomes biome;
        public BlockIndex currency;
        public int baseCost;
        public float pps;

        public ItemDef(Biomes biome, BlockIndex currency, int baseCost, float pps)
        {
            this.biome = biome;
            this.currency = currency;
            this.baseCost = baseCost;
            this.pps = pps;
        }
    }

    // Rates sit between the biome's gear and the next biome's; costs in rare or mob-dropped kinds
    // are a tenth of those in common blocks, as in the companion offer.
    private static readonly Dictionary<BiomeItem, ItemDef> items = new Dictionary<BiomeItem, ItemDef>()
    {
        { BiomeItem.Flowerpot, new ItemDef(Biomes.Plain, BlockIndex.Dirt, 200, 1f) },
        { BiomeItem.Haybale, new ItemDef(Biomes.Plain, BlockIndex.Grass, 300, 2f) },
        { BiomeItem.Bookshelf, new ItemDef(Biomes.Plain, BlockIndex.Wood, 400, 3f) },
        { BiomeItem.Beehive, new ItemDef(Biomes.Plain, BlockIndex.Clay, 500, 5f) },
        { BiomeItem.Sandcastle, new ItemDef(Biomes.Desert, BlockIndex.Sand, 300, 4f) },
        { BiomeItem.Hourglass, new ItemDef(Biomes.Desert, BlockIndex.Glass, 25, 6f) },
        { BiomeItem.DesertWell, new ItemDef(Biomes.Desert, BlockIndex.Sandstone, 400, 8f) },
        { BiomeItem.Pyramid, new ItemDef(Biomes.Desert, BlockIndex.Cactus, 500, 10f) },
        { BiomeItem.Snowman, new ItemDef(Biomes.Snow, BlockIndex.Snow, 400, 12f) },
        { BiomeItem.Igloo, new ItemDef(Biomes.Snow, BlockIndex.Ice, 500, 16f) },
        { BiomeItem.Sled, new ItemDef(Biomes.Snow, BlockIndex.Wood, 600, 20f) },
        { BiomeItem.FrostLantern, new ItemDef(Biomes.Snow, BlockIndex.Stone, 600, 25f) },
        { BiomeItem.Lantern, new ItemDef(Biomes.Cave, BlockIndex.Redstone, 400, 40f) },
        { BiomeItem.Minecart, new ItemDef(Biomes.Cave, BlockIndex.Iron, 500, 50f) },
        { BiomeItem.Anvil, new ItemDef(Biomes.Cave, BlockIndex.Obsidian, 300, 60f) },
        { BiomeItem.Beacon, new ItemDef(Biomes.Cave, BlockIndex.Gold, 50, 80f) },
        { BiomeItem.GemCluster, new ItemDef(Biomes.Cave, BlockIndex.Diamond, 25, 100f) },
        { BiomeItem.BrewingStand, new ItemDef(Biomes.Nether, BlockIndex.NetherQuartz, 500, 120f) },
        { BiomeItem.SoulLantern, new ItemDef(Biomes.Nether, BlockIndex.GlowStone, 500, 140f) },
        { BiomeItem.NetherPortal, new ItemDef(Biomes.Nether, BlockIndex.Obsidian, 800, 160f) },
        { BiomeItem.CreeperHead, new ItemDef(Biomes.Nether, BlockIndex.GunPowder, 25, 180f) },
        { BiomeItem.WitherSkull, new ItemDef(Biomes.Nether, BlockIndex.Ruby, 50, 200f) },
        { BiomeItem.CowSkull, new ItemDef(Biomes.Mesa, BlockIndex.RedSand, 600, 250f) },
        { BiomeItem.Wagon, new ItemDef(Biomes.Mesa, BlockIndex.HardenedClay, 600, 300f) },
        { BiomeItem.Totem, new ItemDef(Biomes.Mesa, BlockIndex.RedSandstone, 600, 350f) },
        { BiomeItem.DreamCatcher, new ItemDef(Biomes.Mesa, BlockIndex.TumbleWeed, 25, 400f) },
        { BiomeItem.CoffeeMug, new ItemDef(Biomes.Jungle, BlockIndex.CoffeeBeans, 700, 450f) },
        { BiomeItem.TreeHouse, new ItemDef(Biomes.Jungle, BlockIndex.JungleLog, 700, 500f) },
        { BiomeItem.Idol, new ItemDef(Biomes.Jungle, BlockIndex.Jade, 50, 550f) },
        { BiomeItem.Temple, new ItemDef(Biomes.Jungle, BlockIndex.Podzol, 800, 600f) },
        { BiomeItem.Anchor, new ItemDef(Biomes.Ocean, BlockIndex.Sponge, 800, 700f) },
        { BiomeItem.ShipInABottle, new ItemDef(Biomes.Ocean, BlockIndex.Coral, 800, 800f) },
        { BiomeItem.Conduit, new ItemDef(Biomes.Ocean, BlockIndex.Prismarine, 800, 900f) },
        { BiomeItem.TreasureMap, new ItemDef(Biomes.Ocean, BlockIndex.StarfishShard, 25, 1000f) },
        { BiomeItem.MoonFlag, new ItemDef(Biomes.Moon, BlockIndex.MoonRock, 900, 1200f) },
        { BiomeItem.Telescope, new ItemDef(Biomes.Moon, BlockIndex.Aluminum, 900, 1400f) },
        { BiomeItem.LunarLander, new ItemDef(Biomes.Moon, BlockIndex.Meteor, 900, 1600f) },
        { BiomeItem.SpaceHelmet, new ItemDef(Biomes.Moon, BlockIndex.AlienOoze, 50, 1800f) },
        { BiomeItem.AsteroidKey, new ItemDef(Biomes.Moon, BlockIndex.AsteroidShard, 100, 0f) },
    };

    public static bool IsAvailable(BiomeItem item)
    {
        // Once one Asteroid Key is owned, it is never offered again. Every other item can be
        // bought again and again.
        if (item == BiomeItem.AsteroidKey && GameData.biomeItems[(int)item] > 0)
        {
            return false;
        }
        // The lookup throws KeyNotFoundException for a BiomeItem with no row in the table. The
        // row's biome, taken as an int, indexes biomesUnlocked.
        return GameData.biomesUnlocked[(int)items[item].biome];
    }

    /// <summary>
    /// The PPS of this many owned; 0 for none.
    /// </summary>
    public static float GetPPSrateForItem(BiomeItem item, int level)
    {
        ItemDef def;
        // A count of zero or less, or an item with no row, gives 0 instead of throwing.
        if (level < 1 || !items.TryGetValue(item, out def))
        {
            return 0f;
        }
        // The rate is linear in the count. For example, 3 Haybales give 2 × 3 = 6. The Asteroid
        // Key's rate of 0 keeps it at 0 at any count.
        return def.pps * level;
    }

    /// <summary>
    /// The price of the next one.
    /// </summary>
    public static Inventory.ItemCost GetCost(BiomeItem item)
    {
        ItemDef def = items[item];
        // The next price is the base times (owned + 1). For example, with 2 Flowerpots owned the
        // third costs 200 × 3 = 600 Dirt. This is integer arithmetic.
        return new Inventory.ItemCost(def.currency, def.baseCost * (GameData.biomeItems[(int)item] + 1));
    }

    public static bool AttemptPurchase(BiomeItem item)
    {
        // && short-circuits, so no spend is attempted for an item that is not on sale.
        if (IsAvailable(item) && GameData.AttemptToSpendCurrency(GetCost(item), item.ToString()))
        {
            // The count rises only after the payment call returned true. It is raised before
            // updatePPS is called.
            GameData.biomeItems[(int)item]++;
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.PPSGearBuy, 0f);
            ResourceManager.mainGUI.pulsePPSText();
            GameData.updatePPS();
            return true;
        }
        // Both failures, not on sale and payment refused, play the same sound and return false.
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds, 0f);
        return false;
    }

    /// <summary>
    /// The items of a biome as BiomeItem values, in store order; none for Winter or Yog.
    /// </summary>
    public static int[] GetIntIndexesForBiome(Biomes biome)
    {
        List<int> indexes = new List<int>();
        // Enum.GetValues yields the values sorted by their numeric value, so the store order
        // follows the enum's numbering. An enum value with no row in the table makes items[item]
        // throw. A biome with no rows gives an empty array.
        foreach (BiomeItem item in System.Enum.GetValues(typeof(BiomeItem)))
        {
            if (items[item].biome == biome)
            {
                indexes.Add((int)item);
            }
        }
        return indexes.ToArray();
    }
}
