/*
 * Holds one block's gameplay values, read from JSON, and attaches the runtime resources that go
 * with its type: dig and break audio, material, and a mesh for dropped items. The first
 * constructor call fills a static table that maps each block type to shared audio lists. After
 * BlockType and BlockBaseHealth are set, for example by deserialization, UpdateStats must be
 * called: it copies that type's audio, resolves the material through a lazy static cache, and
 * resets current health. CurrentBlockToRealBlock folds visual variants into one base type.
 * BlockMeshAndMaterial picks a mesh and material from ResourceManager for gem-like types and falls
 * back to a cube with the block's own material.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class Block
{
    /// <summary>
    /// Mesh and material pair returned by BlockMeshAndMaterial; as a struct, both fields start null
    /// and only the chosen switch case fills them.
    /// </summary>
    public struct BlockResourceDefinition
    {
        public Mesh mesh;
        public Material material;
    }

    /// <summary>
    /// Dig and break sound lists for one block type; several entries in BlockDefinitions point at
    /// the same list instances, so changing one list changes it for every type that shares it.
    /// </summary>
    public struct BlockData
    {
        public List<AudioClip> AudioDig;
        public List<AudioClip> AudioBreak;
    }

    /// <summary>
    /// Serialized under the key "bhealth"; UpdateStats copies this value into BlockCurrentHealth.
    /// </summary>
    [JsonProperty("bhealth")]
    public double BlockBaseHealth {get;set;}

    /// <summary>
    /// A public field without JsonIgnore, so Newtonsoft serializes it by default under its own
    /// name, unlike the renamed properties around it.
    /// </summary>
    public bool hasPlayerInteracted = false;

    /// <summary>
    /// Serialized as "bchance"; nothing in this class copies it into the runtime BlockChance
    /// property.
    /// </summary>
    [JsonProperty("bchance")]
    public double BlockBaseChance {get;set;}

    /// <summary>
    /// Serialized as "btype"; UpdateStats uses it as the key into BlockDefinitions, so the value
    /// must have an entry there.
    /// </summary>
    [JsonProperty("btype")]
    public BlockIndex BlockType { get; set; }

    /// <summary>
    /// Runtime-only values excluded from JSON; UpdateStats sets the material and both audio lists
    /// from BlockType.
    /// </summary>
    [JsonIgnore]
    public Material BlockMaterial { get; private set; }

    [JsonIgnore]
    public List<AudioClip> BlockAudioDig { get; private set; }

    [JsonIgnore]
    public List<AudioClip> BlockAudioBreak { get; private set; }

    /// <summary>
    /// Runtime health, reset to BlockBaseHealth whenever UpdateStats runs.
    /// </summary>
    [JsonIgnore]
    public double BlockCurrentHealth { get; set; }

    [JsonIgnore]
    public double BlockChance { get; set; }

    [JsonIgnore]
    public double[] BlockRange { get; set; }

    /// <summary>
    /// Per-type material cache filled on demand by BlockID_to_Material. A failed load stores null
    /// under that key, and later calls return that cached null instead of loading again.
    /// </summary>
    private static Dictionary<BlockIndex, Material> BlockIdToMaterialDict = new Dictionary<BlockIndex,Material>();

    /// <summary>
    /// Stays null until LoadBlockResources runs; each run replaces it with a new dictionary.
    /// </summary>
    public static Dictionary<BlockIndex,BlockData> BlockDefinitions;


    /// <summary>
    /// Newtonsoft builds objects through this parameterless constructor, so deserialized blocks
    /// also make sure the audio table exists before UpdateStats reads it.
    /// </summary>
    public Block()
    {
        // Only a null table triggers loading, so after the first Block is built the resources are
        // not reloaded unless something sets BlockDefinitions back to null.
        if(BlockDefinitions == null)
        {
             LoadBlockResources();
        }
    }


    /// <summary>
    /// Builds the type-to-audio table from clips loaded by Resources.Load under Audio/Blocks. A
    /// clip that is missing or of the wrong type becomes a null entry in its list, because of the
    /// "as" cast. Types not listed below, such as Sandstone, Prismarine, StoneBrick or SpookyCandy,
    /// get no entry, so UpdateStats throws for them.
    /// </summary>
    public static void LoadBlockResources()
    {
        // Each list is created once here and then shared by every table entry that uses it.
        List<AudioClip> dirtHit = new List<AudioClip>() { Resources.Load("Audio/Blocks/dirt1") as AudioClip, Resources.Load("Audio/Blocks/dirt2") as AudioClip, Resources.Load("Audio/Blocks/dirt3") as AudioClip, Resources.Load("Audio/Blocks/dirt4") as AudioClip};
        List<AudioClip> dirtBreak = new List<AudioClip>() { Resources.Load("Audio/Blocks/dirtbreak1") as AudioClip, Resources.Load("Audio/Blocks/dirtbreak2") as AudioClip, Resources.Load("Audio/Blocks/dirtbreak3") as AudioClip};

        List<AudioClip> grassHit = new List<AudioClip>() { Resources.Load("Audio/Blocks/grass1") as AudioClip, Resources.Load("Audio/Blocks/grass2") as AudioClip };
        List<AudioClip> grassBreak = new List<AudioClip>() { Resources.Load("Audio/Blocks/grassbreak1") as AudioClip, Resources.Load("Audio/Blocks/grassbreak2") as AudioClip };

        List<AudioClip> stoneHit = new List<AudioClip>() { Resources.Load("Audio/Blocks/stone1") as AudioClip, Resources.Load("Audio/Blocks/stone2") as AudioClip, Resources.Load("Audio/Blocks/stone3") as AudioClip, Resources.Load("Audio/Blocks/stone4") as AudioClip};
        List<AudioClip> stoneBreak = new List<AudioClip>() { Resources.Load("Audio/Blocks/stonebreak1") as AudioClip, Resources.Load("Audio/Blocks/stonebreak2") as AudioClip };

        List<AudioClip> woodHit = new List<AudioClip>() { Resources.Load("Audio/Blocks/wood1") as AudioClip, Resources.Load("Audio/Blocks/wood2") as AudioClip, Resources.Load("Audio/Blocks/wood3") as AudioClip, Resources.Load("Audio/Blocks/wood4") as AudioClip };
        List<AudioClip> woodBreak = new List<AudioClip>() { Resources.Load("Audio/Blocks/treebreak1") as AudioClip, Resources.Load("Audio/Blocks/treebreak2") as AudioClip, Resources.Load("Audio/Blocks/treebreak3") as AudioClip };

        List<AudioClip> sandHit = new List<AudioClip>() { Resources.Load("Audio/Blocks/sand1") as AudioClip, Resources.Load("Audio/Blocks/sand2") as AudioClip, Resources.Load("Audio/Blocks/sand3") as AudioClip, Resources.Load("Audio/Blocks/sand4") as AudioClip};
        List<AudioClip> sandBreak = new List<AudioClip>() { Resources.Load("Audio/Blocks/sandbreak1") as AudioClip, Resources.Load("Audio/Blocks/sandbreak2") as AudioClip };

        List<AudioClip> cactusHit = new List<AudioClip>() { Resources.Load("Audio/Blocks/cactus1") as AudioClip, Resources.Load("Audio/Blocks/cactus2") as AudioClip };
        List<AudioClip> cactusBreak = new List<AudioClip>() { Resources.Load("Audio/Blocks/cactusbreak1") as AudioClip, Resources.Load("Audio/Blocks/cactusbreak2") as AudioClip };

        // Glass has only a break list, which serves as both the dig and the break sound for Glass
        // and Ice.
        List<AudioClip> glassBreak = new List<AudioClip>() { Resources.Load("Audio/Blocks/glassbreak1") as AudioClip };

        List<AudioClip> snowHit = new List<AudioClip>() { Resources.Load("Audio/Blocks/snow1") as AudioClip, Resources.Load("Audio/Blocks/snow2") as AudioClip, Resources.Load("Audio/Blocks/snow3") as AudioClip, Resources.Load("Audio/Blocks/snow4") as AudioClip };
        List<AudioClip> snowBreak = new List<AudioClip>() { Resources.Load("Audio/Blocks/snowbreak1") as AudioClip, Resources.Load("Audio/Blocks/snowbreak2") as AudioClip };

        // The collection initializer calls Add for each pair, so a repeated key would throw
        // ArgumentException when the table is built. Sounds do not always follow the name: Grass
        // uses dirt sounds, GrassTop grass sounds, Clay cactus sounds, and Candy mixes grass hits
        // with glass breaks.
        BlockDefinitions = new Dictionary<BlockIndex, BlockData>() {
            { BlockIndex.Dirt, new BlockData(){AudioDig = dirtHit, AudioBreak = dirtBreak} },
            { BlockIndex.Grass, new BlockData(){AudioDig = dirtHit, AudioBreak = dirtBreak} },
            { BlockIndex.GrassTop, new BlockData(){AudioDig = grassHit, AudioBreak = grassBreak} },
            { BlockIndex.Wood, new BlockData(){AudioDig = woodHit, AudioBreak = woodBreak} },
            { BlockIndex.TreeSpruce, new BlockData(){AudioDig = woodHit, AudioBreak = woodBreak} },
         { BlockIndex.Pumpkin, new BlockData(){AudioDig = woodHit, AudioBreak = woodBreak} },
            { BlockIndex.Clay, new BlockData(){AudioDig = cactusHit, AudioBreak = cactusBreak} },
            { BlockIndex.Sand, new BlockData(){AudioDig = sandHit, AudioBreak = sandBreak} },
            { BlockIndex.Cactus, new BlockData(){AudioDig = cactusHit, AudioBreak = cactusBreak} },
            { BlockIndex.SandstoneSide, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.SandstoneCarved, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.SandstoneSmooth, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Glass, new BlockData(){AudioDig = glassBreak, AudioBreak = glassBreak} },    
            { BlockIndex.Snow, new BlockData(){AudioDig = snowHit, AudioBreak = snowBreak} },
            { BlockIndex.SnowSide, new BlockData(){AudioDig = dirtHit, AudioBreak = dirtBreak} }, // Snow Dirt
            { BlockIndex.Ice, new BlockData(){AudioDig = glassBreak, AudioBreak = glassBreak} },
            { BlockIndex.BirchWood, new BlockData(){AudioDig = woodHit, AudioBreak = woodBreak} }, // Birchy wood
            { BlockIndex.Stone, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
         { BlockIndex.Bedrock, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Gravel, new BlockData(){AudioDig = dirtHit, AudioBreak = dirtBreak} },
            { BlockIndex.Coal, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Diamond, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Emerald, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Gold, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Iron, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Redstone, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Lapis, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.NetherQuartz, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Hellrock, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Hellsand, new BlockData(){AudioDig = sandHit, AudioBreak = sandBreak} },
            { BlockIndex.EndStone, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Obsidian, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.NetherBrick, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.GlowStone, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Ruby, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.RedSand, new BlockData(){AudioDig = sandHit, AudioBreak = sandBreak} },
            { BlockIndex.RedSandstoneMix, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.RedSandstoneCarved, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.RedSandstoneSide, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.HardenedClay, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Topaz, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.CoffeeBeans, new BlockData(){AudioDig = woodHit, AudioBreak = woodBreak} },
            { BlockIndex.DandelionTree, new BlockData(){AudioDig = woodHit, AudioBreak = woodBreak} },
            { BlockIndex.DandelionDirt, new BlockData(){AudioDig = dirtHit, AudioBreak = dirtBreak} },
            { BlockIndex.PodzolTop, new BlockData(){AudioDig = dirtHit, AudioBreak = dirtBreak} },
            { BlockIndex.Podzol, new BlockData(){AudioDig = dirtHit, AudioBreak = dirtBreak} },
            { BlockIndex.JungleLog, new BlockData(){AudioDig = woodHit, AudioBreak = woodBreak} },
            { BlockIndex.OrchidDirt, new BlockData(){AudioDig = dirtHit, AudioBreak = dirtBreak} },
            { BlockIndex.OrchidTree, new BlockData(){AudioDig = woodHit, AudioBreak = woodBreak} },
            { BlockIndex.Jade, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Sponge, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Coral, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.PrismarineBricks, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.PrismarineDark, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.PrismarineRough, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.LiveRock, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Pearl, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.MoonRock, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Aluminum, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Diorite, new BlockData(){AudioDig = dirtHit, AudioBreak = dirtBreak} },
            { BlockIndex.AlienOoze, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Meteor, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Cheese, new BlockData(){AudioDig = stoneHit, AudioBreak = stoneBreak} },
            { BlockIndex.Candy, new BlockData(){AudioDig = grassHit, AudioBreak = glassBreak} },
            { BlockIndex.Runic, new BlockData(){AudioDig = stoneHit, AudioBreak = glassBreak} },
        };
    }

    /// <summary>
    /// Needs BlockType and BlockBaseHealth set first and BlockDefinitions loaded; calling it again
    /// mid-dig restores full health.
    /// </summary>
    public void UpdateStats()
	{
        // The indexer throws KeyNotFoundException when BlockType has no entry in the table.
        BlockData data = BlockDefinitions[this.BlockType];
        // Assigns the shared list instances from the table, not copies.
        this.BlockAudioDig = data.AudioDig;
        this.BlockAudioBreak = data.AudioBreak;

        // Set block material
        BlockMaterial = BlockID_to_Material(BlockType);
        // For example, with base health 5 and current health worn down to 2, a call sets current
        // health back to 5.
        BlockCurrentHealth = BlockBaseHealth;
	}

    /// <summary>
    /// Maps a visual variant to the base type it stands for; for example, GrassTop and SnowSide
    /// give Dirt and PodzolTop gives Podzol. Any value not listed, Grass included, comes back
    /// unchanged. Several results (Sandstone, RedSandstone, Prismarine, DandelionSeeds,
    /// OrchidSeeds) have no BlockDefinitions entry, so they cannot go through UpdateStats.
    /// </summary>
    public static BlockIndex CurrentBlockToRealBlock(BlockIndex currentBlock)
    {
        // Each value appears in exactly one branch, so the order of the checks does not change the
        // result.
        if (currentBlock == BlockIndex.Dirt || currentBlock == BlockIndex.GrassTop || currentBlock == BlockIndex.SnowSide)
        {
            return BlockIndex.Dirt;
        }
        else if (currentBlock == BlockIndex.BirchWood || currentBlock == BlockIndex.TreeSpruce)
        {
            return BlockIndex.Wood;
        }
        else if (currentBlock == BlockIndex.SandstoneCarved || currentBlock == BlockIndex.SandstoneSide || currentBlock == BlockIndex.SandstoneSmooth)
        {
            return BlockIndex.Sandstone;
        }
        else if (currentBlock == BlockIndex.StoneMoss1 || currentBlock == BlockIndex.StoneMoss2 || currentBlock == BlockIndex.StoneBrick || currentBlock == BlockIndex.StoneBrick2 || currentBlock == BlockIndex.StoneBrick3)
        {
            return BlockIndex.Stone;
        }
        else if (currentBlock == BlockIndex.PodzolTop)
        {
            return BlockIndex.Podzol;
        }
        else if (currentBlock == BlockIndex.RedSandstoneCarved || currentBlock == BlockIndex.RedSandstoneMix || currentBlock == BlockIndex.RedSandstoneSide)
        {
            return BlockIndex.RedSandstone;
        }
        else if(currentBlock == BlockIndex.DandelionDirt || currentBlock == BlockIndex.DandelionTree)
        {
            return BlockIndex.DandelionSeeds;
        }
        else if (currentBlock == BlockIndex.OrchidDirt || currentBlock == BlockIndex.OrchidTree)
        {
            return BlockIndex.OrchidSeeds;
        }
        else if (currentBlock == BlockIndex.PrismarineBricks || currentBlock == BlockIndex.PrismarineDark || currentBlock == BlockIndex.PrismarineRough)
        {
            return BlockIndex.Prismarine;
        }
        else
        {
            return currentBlock;
        }
    }

    /// <summary>
    /// Loads a material once per type and caches it. The path is built from the enum member's name,
    /// so BlockIndex.Stone loads "Textures/Materials/Stone_mat"; renaming an enum member changes
    /// which asset is loaded.
    /// </summary>
    public static Material BlockID_to_Material(BlockIndex blockid)
    {
        if (!BlockIdToMaterialDict.ContainsKey(blockid))
        {
            // Load material
            string materialPath = "Textures/Materials/" + blockid.ToString() + "_mat";
            // Resources.Load returns null when no asset exists at the path, and the "as" cast
            // gives null for a non-material asset; either way null is cached under this key.
            BlockIdToMaterialDict.Add(blockid, Resources.Load(materialPath) as Material);
        }

        return BlockIdToMaterialDict[blockid];
    }


    /// <summary>
    /// Chooses the mesh and material for a type. Gem-like types read both from ResourceManager's
    /// tables; every other type gets the Cube mesh with its own cached block material. Some meshes
    /// serve several types with different materials: Ingot for Gold, Iron, NetherBrick and
    /// Aluminum; Powder for Redstone, GlowStone and Runic; IngotSquare for Topaz and Jade; Petals
    /// for both seed types.
    /// </summary>
    public static BlockResourceDefinition BlockMeshAndMaterial(BlockIndex blockId)
    {
        BlockResourceDefinition resource = new BlockResourceDefinition();

        switch (blockId)
        {
            // CoffeeBeans pairs the Pellets mesh with its own CoffeeBeans material.
            case BlockIndex.CoffeeBeans:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Pellets];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.CoffeeBeans];
                break;
            case BlockIndex.Diamond:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Diamond];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Diamond];
                break;
            case BlockIndex.Coal:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Coal];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Coal];
                break;
            case BlockIndex.Ruby:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Ruby];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Ruby];
                break;
            case BlockIndex.Emerald:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Emerald];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Emerald];
                break;
            // Gold uses the shared Ingot mesh; only the material tells it apart from the other
            // ingot types.
            case BlockIndex.Gold:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Ingot];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Gold];
                break;
            case BlockIndex.Iron:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Ingot];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Iron];
                break;
            case BlockIndex.Lapis:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Lapis];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Lapis];
                break;
            case BlockIndex.NetherQuartz:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.NetherQuartz];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.NetherQuartz];
                break;
            case BlockIndex.NetherBrick:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Ingot];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.NetherBrick];
                break;
            case BlockIndex.Redstone:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Powder];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Redstone];
                break;
            case BlockIndex.GlowStone:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Powder];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.GlowStone];
                break;
            case BlockIndex.Runic:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Powder];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Runic];
                break;
            case BlockIndex.Aluminum:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Ingot];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Aluminum];
                break;
            case BlockIndex.Topaz:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.IngotSquare];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Topaz];
                break;
            case BlockIndex.Coral:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Coral];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Coral];
                break;
            // Stacked case labels: all three prismarine variants and the base Prismarine type get
            // the same Prismarine mesh and material.
            case BlockIndex.PrismarineBricks:
            case BlockIndex.PrismarineDark:
            case BlockIndex.PrismarineRough:
            case BlockIndex.Prismarine:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Prismarine];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Prismarine];
                break;
            case BlockIndex.Jade:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.IngotSquare];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Jade];
                break;
            case BlockIndex.MoonRock:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.MoonRock];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.MoonRock];
                break;
            case BlockIndex.Pearl:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Pearl];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Pearl];
                break;
            case BlockIndex.AlienOoze:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.AlienOozeDrop];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.AlienOozeDrop];
                break;
            // Seed types come from CurrentBlockToRealBlock for dandelion and orchid blocks; both
            // use the Petals mesh with their own flower material.
            case BlockIndex.DandelionSeeds:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Petals];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Dandelion];
                break;
            case BlockIndex.OrchidSeeds:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Petals];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.Orchid];
                break;
            case BlockIndex.SpookyCandy:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.SpookyCandy];
                resource.material = ResourceManager.gemMatierals[ResourceManager.Gems.SpookyCandy];
                break;
            // Fallback for every unlisted type; for example, Stone gets the Cube mesh and the
            // material from Textures/Materials/Stone_mat, loaded and cached on first use.
            default:
                resource.mesh = ResourceManager.gemMeshes[ResourceManager.Gems.Cube];
                resource.material = BlockID_to_Material(blockId);
                break;
        }
        return resource;
    }
}
