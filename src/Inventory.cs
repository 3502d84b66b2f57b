using System;
using System.Collections.Generic;
using Biomes = Struts.Biomes;

/// <summary>
/// What the blocks are worth and where they come from. The inventory arrays in GameData are
/// indexed by (int)BlockIndex; an "inventory index" here is a position in static_BlockIDs, the
/// list of kinds the inventory and statistics show (real kinds only, no variants, no Runic).
/// </summary>
public static class Inventory
{
    /// <summary>
    /// A price: this many of one block, or of Runic when currencyBlock is Runic.
    /// </summary>
    public class ItemCost
    {
        public BlockIndex currencyBlock;
        public int cost;

        public ItemCost()
        {
        }

        public ItemCost(BlockIndex currencyBlock, int cost)
        {
            this.currencyBlock = currencyBlock;
            this.cost = cost;
        }
    }

    // Per real biome, in Biomes order: the blocks chests and the companion offer use. Rares are the
    // gems; the biome's remaining ordinary blocks are common.
    private static readonly BlockIndex[][] commons = {
        new[] { BlockIndex.Dirt, BlockIndex.Grass, BlockIndex.Wood, BlockIndex.Clay },
        new[] { BlockIndex.Sand, BlockIndex.Cactus, BlockIndex.Sandstone },
        new[] { BlockIndex.Snow, BlockIndex.Ice, BlockIndex.Stone },
        new[] { BlockIndex.Gravel, BlockIndex.Coal, BlockIndex.Iron, BlockIndex.Redstone, BlockIndex.Lapis, BlockIndex.Obsidian },
        new[] { BlockIndex.NetherQuartz, BlockIndex.NetherBrick, BlockIndex.Hellrock, BlockIndex.Hellsand, BlockIndex.GlowStone },
        new[] { BlockIndex.RedSand, BlockIndex.RedSandstone, BlockIndex.HardenedClay },
        new[] { BlockIndex.CoffeeBeans, BlockIndex.DandelionSeeds, BlockIndex.Podzol, BlockIndex.JungleLog, BlockIndex.OrchidSeeds },
        new[] { BlockIndex.Sponge, BlockIndex.Coral, BlockIndex.Prismarine, BlockIndex.LiveRock },
        new[] { BlockIndex.MoonRock, BlockIndex.Aluminum, BlockIndex.Diorite, BlockIndex.Meteor },
    };
    private static readonly BlockIndex[][] rares = {
        new BlockIndex[0],
        new[] { BlockIndex.Glass },
        new BlockIndex[0],
        new[] { BlockIndex.Diamond, BlockIndex.Emerald, BlockIndex.Gold },
        new[] { BlockIndex.Ruby },
        new[] { BlockIndex.Topaz },
        new[] { BlockIndex.Jade },
        new[] { BlockIndex.Pearl },
        new[] { BlockIndex.AlienOoze },
    };
    // Kinds found only by mining, from mobs or in season, with the biome they belong to.
    private static readonly Dictionary<BlockIndex, Biomes> otherBlocks = new Dictionary<BlockIndex, Biomes>() {
        { BlockIndex.Pumpkin, Biomes.Plain }, { BlockIndex.SpookyCandy, Biomes.Plain }, { BlockIndex.GunPowder, Biomes.Plain },
        { BlockIndex.Candy, Biomes.Snow }, { BlockIndex.Bedrock, Biomes.Cave }, { BlockIndex.EndStone, Biomes.Nether },
        { BlockIndex.TumbleWeed, Biomes.Mesa }, { BlockIndex.StarfishShard, Biomes.Ocean },
        { BlockIndex.Cheese, Biomes.Moon }, { BlockIndex.AsteroidShard, Biomes.Moon },
    };
    // The seasonal blocks count as rare; in their season they join their biome's rare list.
    private static readonly List<BlockIndex> seasonalBlocks = new List<BlockIndex> { BlockIndex.Pumpkin, BlockIndex.SpookyCandy, BlockIndex.Candy };
    private static List<BlockIndex> activeSeasonalBlocks = new List<BlockIndex>();

    // Kinds drawn with their own item mesh rather than as a cube (see Block.BlockMeshAndMaterial).
    private static readonly HashSet<BlockIndex> customShapes = new HashSet<BlockIndex> {
        BlockIndex.CoffeeBeans, BlockIndex.Diamond, BlockIndex.Coal, BlockIndex.Ruby, BlockIndex.Emerald, BlockIndex.Gold,
        BlockIndex.Iron, BlockIndex.Lapis, BlockIndex.NetherQuartz, BlockIndex.NetherBrick, BlockIndex.Redstone,
        BlockIndex.GlowStone, BlockIndex.Runic, BlockIndex.Aluminum, BlockIndex.Topaz, BlockIndex.Coral, BlockIndex.Prismarine,
        BlockIndex.PrismarineBricks, BlockIndex.PrismarineDark, BlockIndex.PrismarineRough, BlockIndex.Jade, BlockIndex.MoonRock,
        BlockIndex.Pearl, BlockIndex.AlienOoze, BlockIndex.DandelionSeeds, BlockIndex.OrchidSeeds, BlockIndex.SpookyCandy,
    };

    public static readonly int[] static_BlockIDs;
    public static readonly int numOfBlocks;

    private static readonly Dictionary<string, string> shortNames = new Dictionary<string, string>() {
        { "Red Sandstone", "R.Sandstone" }, { "Hardened Clay", "H.Clay" }, { "Nether Quartz", "Quartz" },
        { "Nether Brick", "N.Brick" }, { "Dandelion Seeds", "Dandelion" }, { "Orchid Seeds", "Orchid" },
        { "Coffee Beans", "Coffee" }, { "Starfish Shard", "Starfish" }, { "Asteroid Shard", "Asteroid" },
        { "Spooky Candy", "S.Candy" },
    };

    static Inventory()
    {
        List<int> ids = new List<int>();
        foreach (BlockIndex b in Enum.GetValues(typeof(BlockIndex)))
        {
            if (b != BlockIndex.Runic && Block.CurrentBlockToRealBlock(b) == b)
            {
                ids.Add((int)b);
            }
        }
        static_BlockIDs = ids.ToArray();
        numOfBlocks = static_BlockIDs.Length;
    }

    /// <summary>
    /// A fresh list of the biome's common blocks; empty for a biome that is not a real one.
    /// </summary>
    public static List<BlockIndex> Common_FromBiome(Biomes biome)
    {
        return Struts.IsRealBiome(biome) ? new List<BlockIndex>(commons[(int)biome]) : new List<BlockIndex>();
    }

    public static List<BlockIndex> Common_UpToBiome(Biomes biome)
    {
        return UpTo(commons, biome);
    }

    /// <summary>
    /// A fresh list of the rares of every biome up to this one, with the season's blocks.
    /// </summary>
    public static List<BlockIndex> Rare_UpToBiome(Biomes biome)
    {
        List<BlockIndex> list = UpTo(rares, biome);
        foreach (BlockIndex b in activeSeasonalBlocks)
        {
            if (BiomeIndexForBlock(b) <= (int)biome && !list.Contains(b))
            {
                list.Add(b);
            }
        }
        return list;
    }

    private static List<BlockIndex> UpTo(BlockIndex[][] table, Biomes biome)
    {
        List<BlockIndex> list = new List<BlockIndex>();
        for (int i = 0; i <= Math.Min((int)biome, table.Length - 1); i++)
        {
            foreach (BlockIndex b in table[i])
            {
                if (!list.Contains(b))
                {
                    list.Add(b);
                }
            }
        }
        return list;
    }

    public static bool IsBlockRare(BlockIndex block)
    {
        BlockIndex real = Block.CurrentBlockToRealBlock(block);
        if (seasonalBlocks.Contains(real))
        {
            return true;
        }
        foreach (BlockIndex[] biomeRares in rares)
        {
            if (Array.IndexOf(biomeRares, real) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsBlockCustomShape(BlockIndex block)
    {
        return customShapes.Contains(block);
    }

    /// <summary>
    /// The first biome the block comes from; 0 for one that is not tied to a biome.
    /// </summary>
    public static int BiomeIndexForBlock(BlockIndex block)
    {
        BlockIndex real = Block.CurrentBlockToRealBlock(block);
        for (int i = 0; i < commons.Length; i++)
        {
            if (Array.IndexOf(commons[i], real) >= 0 || Array.IndexOf(rares[i], real) >= 0)
            {
                return i;
            }
        }
        Biomes biome;
        return otherBlocks.TryGetValue(real, out biome) ? (int)biome : 0;
    }

    /// <summary>
    /// The block's position in static_BlockIDs (a variant counts as its real kind); -1 for Runic.
    /// </summary>
    public static int GetInventoryIndexForBlock(BlockIndex block)
    {
        return Array.IndexOf(static_BlockIDs, (int)Block.CurrentBlockToRealBlock(block));
    }

    public static string getName(int inventoryIndex)
    {
        return Translation.GetLocString(BlockAt(inventoryIndex));
    }

    public static string getShortName(int inventoryIndex)
    {
        string name = getName(inventoryIndex);
        string shortName;
        return shortNames.TryGetValue(name, out shortName) ? shortName : name;
    }

    private static BlockIndex BlockAt(int inventoryIndex)
    {
        return (inventoryIndex >= 0 && inventoryIndex < numOfBlocks) ? (BlockIndex)static_BlockIDs[inventoryIndex] : BlockIndex.Runic;
    }

    /// <summary>
    /// Puts the active season's blocks into the rare lists: pumpkins at Harvest, pumpkins and spooky
    /// candy at Halloween, candy in Winter and at New Year.
    /// </summary>
    public static void ProcessSeasonalBlockLists()
    {
        switch (GameData.ACTIVE_SEASON)
        {
            case Struts.SpecialEvent.Halloween:
                activeSeasonalBlocks = new List<BlockIndex> { BlockIndex.Pumpkin, BlockIndex.SpookyCandy };
                break;
            case Struts.SpecialEvent.Harvest:
                activeSeasonalBlocks = new List<BlockIndex> { BlockIndex.Pumpkin };
                break;
            case Struts.SpecialEvent.Winter:
            case Struts.SpecialEvent.NewYear:
                activeSeasonalBlocks = new List<BlockIndex> { BlockIndex.Candy };
                break;
            default:
                activeSeasonalBlocks = new List<BlockIndex>();
                break;
        }
    }

    public static void ResetSeasonalBlockLists()
    {
        activeSeasonalBlocks = new List<BlockIndex>();
    }
}
