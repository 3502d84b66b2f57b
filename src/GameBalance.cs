/*
 * Holds the game's tunable numbers in one instance, published through the static gameBalance
 * field: pickaxe stats, per-biome block spawn chances and health, biome unlock costs, chest drop
 * ranges and a few chest and production limits. A replacement can come from a cloud script
 * (CheckCloudBalance) or from gb.json in GameData.StoragePath (CheckLocalBalance). In both paths
 * the JSON is parsed on a ThreadController worker and handed back through
 * UnityMainThreadDispatcher to InitGameBalance. That method accepts an instance only if its seed
 * matches a digest rebuilt from its own JSON and its major version matches. An accepted cloud
 * instance is re-hashed and saved to gb.json.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using Fentetix;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Every public instance field is serialized by Json.NET, both for saving and for building the salt
/// that the seed is checked against. Adding, renaming or reordering a public field therefore
/// changes the digest of every balance produced afterwards.
/// </summary>
public class GameBalance
{
    /// <summary>
    /// The live balance that the rest of the game reads. The static constructor fills it with the
    /// built-in defaults below, and only InitGameBalance replaces it, always on the main thread.
    /// </summary>
    public static GameBalance gameBalance;
    /// <summary>
    /// The major version this build accepts. InitGameBalance rejects any instance whose
    /// GameBalanceVersionString differs from this by exact string comparison.
    /// </summary>
    public static string CurrentGameBalanceVersionString = "5";
    /// <summary>
    /// Sent to the cloud script together with the major version, but InitGameBalance never compares
    /// it.
    /// </summary>
    public static int CurrentGameBalanceMinorVersionNumber = 1;

    /// <summary>
    /// Field initializers run before Json.NET fills the object, so a JSON document without this key
    /// is treated as matching the current version.
    /// </summary>
    public string GameBalanceVersionString = CurrentGameBalanceVersionString;
    /// <summary>
    /// Part of the serialized data and therefore of the salt, so changing it changes the expected
    /// seed.
    /// </summary>
    public int GameBalanceMinorVersionNumber = CurrentGameBalanceMinorVersionNumber;

    /// <summary>
    /// Stored digest of this instance's JSON, taken while this field is empty. An empty value makes
    /// IsValid fail at once. The built-in default instance therefore never passes IsValid.
    /// </summary>
    [JsonProperty("seed")]
    public string gameBalanceHash = string.Empty;

    /// <summary>
    /// Only serialized here, so its value takes part in the seed check like every other field.
    /// </summary>
    [JsonProperty("owoverride")]
    public bool offerwallOverride = false;

    /*
     * Pickaxe Definitions
     */
    public Dictionary<Pickaxe, PickaxeController.PickaxeBlueprint> PickaxeDef = new Dictionary<Pickaxe, PickaxeController.PickaxeBlueprint>()
    {
        { Pickaxe.Wood, new PickaxeController.PickaxeBlueprint(Pickaxe.Wood) { baseDamage = 10.0, critChance = 0.01f, blockCost = 25 } },
        { Pickaxe.Clay, new PickaxeController.PickaxeBlueprint(Pickaxe.Clay) { baseDamage = 15.0, critChance = 0.01f, blockCost = 100 } },
        { Pickaxe.Cactus, new PickaxeController.PickaxeBlueprint(Pickaxe.Cactus) { baseDamage = 20.0, critChance = 0.02f, blockCost = 250 } },
        { Pickaxe.Sandstone, new PickaxeController.PickaxeBlueprint(Pickaxe.Sandstone) { baseDamage = 25.0, critChance = 0.025f, blockCost = 500 } },
        { Pickaxe.Ice, new PickaxeController.PickaxeBlueprint(Pickaxe.Ice) { baseDamage = 30.0, critChance = 0.025f, blockCost = 500 } },
        { Pickaxe.Stone, new PickaxeController.PickaxeBlueprint(Pickaxe.Stone) { baseDamage = 35.0, critChance = 0.03f, blockCost = 500 } },
        { Pickaxe.Iron, new PickaxeController.PickaxeBlueprint(Pickaxe.Iron) { baseDamage = 40.0, critChance = 0.03f, blockCost = 300 } },
        { Pickaxe.Lapis, new PickaxeController.PickaxeBlueprint(Pickaxe.Lapis) { baseDamage = 45.0, critChance = 0.03f, blockCost = 500 } },
        { Pickaxe.Gold, new PickaxeController.PickaxeBlueprint(Pickaxe.Gold) { baseDamage = 50.0, critChance = 0.035f, blockCost = 300 } },
        { Pickaxe.Diamond, new PickaxeController.PickaxeBlueprint(Pickaxe.Diamond) { baseDamage = 55.0, critChance = 0.04f, blockCost = 250 } },
        { Pickaxe.Emerald, new PickaxeController.PickaxeBlueprint(Pickaxe.Emerald) { baseDamage = 60.0, critChance = 0.04f, blockCost = 100 } },
        { Pickaxe.Glowstone, new PickaxeController.PickaxeBlueprint(Pickaxe.Glowstone) { baseDamage = 63.0, critChance = 0.043f, blockCost = 100 } },
        { Pickaxe.Ruby, new PickaxeController.PickaxeBlueprint(Pickaxe.Ruby) { baseDamage = 65.0, critChance = 0.045f, blockCost = 100 } },
        { Pickaxe.RedSandstone, new PickaxeController.PickaxeBlueprint(Pickaxe.RedSandstone) { baseDamage = 70.0, critChance = 0.05f, blockCost = 500 } },
        { Pickaxe.Topaz, new PickaxeController.PickaxeBlueprint(Pickaxe.Topaz) { baseDamage = 75.0, critChance = 0.055f, blockCost = 100 } },
        { Pickaxe.Flower, new PickaxeController.PickaxeBlueprint(Pickaxe.Flower) { baseDamage = 77.0, critChance = 0.06f, blockCost = 250 } },
        { Pickaxe.Jade, new PickaxeController.PickaxeBlueprint(Pickaxe.Jade) { baseDamage = 80.0, critChance = 0.06f, blockCost = 100 } },
        { Pickaxe.Coral, new PickaxeController.PickaxeBlueprint(Pickaxe.Coral) { baseDamage = 83.0, critChance = 0.065f, blockCost = 500 } },
        { Pickaxe.Trident, new PickaxeController.PickaxeBlueprint(Pickaxe.Trident) { baseDamage = 85.0, critChance = 0.07f, blockCost = 500 } },
        { Pickaxe.Pearl, new PickaxeController.PickaxeBlueprint(Pickaxe.Pearl) { baseDamage = 90.0, critChance = 0.075f, blockCost = 100 } },
        { Pickaxe.Moon, new PickaxeController.PickaxeBlueprint(Pickaxe.Moon) { baseDamage = 95.0, critChance = 0.08f, blockCost = 1000 } },
        { Pickaxe.Alien, new PickaxeController.PickaxeBlueprint(Pickaxe.Alien) { baseDamage = 100.0, critChance = 0.1f, blockCost = 250 } },
        { Pickaxe.Pumpkin, new PickaxeController.PickaxeBlueprint(Pickaxe.Pumpkin) { blockCost = 100 } },
        { Pickaxe.Obsidian, new PickaxeController.PickaxeBlueprint(Pickaxe.Obsidian) { blockCost = 250 } },
        { Pickaxe.Bedrock, new PickaxeController.PickaxeBlueprint(Pickaxe.Bedrock) { blockCost = 100 } },
        { Pickaxe.Bone, new PickaxeController.PickaxeBlueprint(Pickaxe.Bone) { blockCost = 25 } },
        { Pickaxe.BlackAndWhite, new PickaxeController.PickaxeBlueprint(Pickaxe.BlackAndWhite) { blockCost = 25 } },
        { Pickaxe.Chest, new PickaxeController.PickaxeBlueprint(Pickaxe.Chest) { blockCost = 25 } },
        { Pickaxe.Torch, new PickaxeController.PickaxeBlueprint(Pickaxe.Torch) { blockCost = 25 } },
        { Pickaxe.CookieStaff, new PickaxeController.PickaxeBlueprint(Pickaxe.CookieStaff) { blockCost = 1000 } },
        { Pickaxe.Creep, new PickaxeController.PickaxeBlueprint(Pickaxe.Creep) { blockCost = 300 } },
        { Pickaxe.Fire, new PickaxeController.PickaxeBlueprint(Pickaxe.Fire) { blockCost = 25 } },
        { Pickaxe.Glass, new PickaxeController.PickaxeBlueprint(Pickaxe.Glass) { blockCost = 100 } },
        { Pickaxe.Candy, new PickaxeController.PickaxeBlueprint(Pickaxe.Candy) { blockCost = 100 } },
        { Pickaxe.Lightning, new PickaxeController.PickaxeBlueprint(Pickaxe.Lightning) { blockCost = 25 } },
        { Pickaxe.Laser, new PickaxeController.PickaxeBlueprint(Pickaxe.Laser) { blockCost = 25 } },
        { Pickaxe.Rainbow, new PickaxeController.PickaxeBlueprint(Pickaxe.Rainbow) { blockCost = 25 } },
        { Pickaxe.MythicHammer, new PickaxeController.PickaxeBlueprint(Pickaxe.MythicHammer) { blockCost = 25 } },
        { Pickaxe.Retro, new PickaxeController.PickaxeBlueprint(Pickaxe.Retro) { blockCost = 25 } },
        { Pickaxe.PaintBrush, new PickaxeController.PickaxeBlueprint(Pickaxe.PaintBrush) { blockCost = 25 } },
        { Pickaxe.CopperShard, new PickaxeController.PickaxeBlueprint(Pickaxe.CopperShard) { blockCost = 25 } },
        { Pickaxe.Firework, new PickaxeController.PickaxeBlueprint(Pickaxe.Firework) { blockCost = 25 } },
        { Pickaxe.Heart, new PickaxeController.PickaxeBlueprint(Pickaxe.Heart) { blockCost = 25 } },
    };

    /*
     * Biome Block Definitions
     */
    public Dictionary<Struts.Biomes, Dictionary<BlockIndex, Block>> BiomeDef = new Dictionary<Struts.Biomes, Dictionary<BlockIndex, Block>>()
    {
        { Struts.Biomes.Plain, new Dictionary<BlockIndex, Block>()
            {
                { BlockIndex.Dirt, new Block() { BlockType = BlockIndex.Dirt, BlockBaseChance = 16.0, BlockBaseHealth = 50.0 } },
                { BlockIndex.Grass, new Block() { BlockType = BlockIndex.Grass, BlockBaseChance = 16.0, BlockBaseHealth = 50.0 } },
                { BlockIndex.GrassTop, new Block() { BlockType = BlockIndex.GrassTop, BlockBaseChance = 13.0, BlockBaseHealth = 50.0 } },
                { BlockIndex.Wood, new Block() { BlockType = BlockIndex.Wood, BlockBaseChance = 20.0, BlockBaseHealth = 120.0 } },
                { BlockIndex.TreeSpruce, new Block() { BlockType = BlockIndex.TreeSpruce, BlockBaseChance = 10.0, BlockBaseHealth = 120.0 } },
                { BlockIndex.Pumpkin, new Block() { BlockType = BlockIndex.Pumpkin, BlockBaseChance = 1.0, BlockBaseHealth = 100.0 } },
                { BlockIndex.Clay, new Block() { BlockType = BlockIndex.Clay, BlockBaseChance = 24.0, BlockBaseHealth = 60.0 } },
                { BlockIndex.Runic, new Block() { BlockType = BlockIndex.Runic, BlockBaseChance = 0.01, BlockBaseHealth = 1200.0 } },
            }
        },
        { Struts.Biomes.Desert, new Dictionary<BlockIndex, Block>()
            {
                { BlockIndex.Sand, new Block() { BlockType = BlockIndex.Sand, BlockBaseChance = 59.0, BlockBaseHealth = 75.0 } },
                { BlockIndex.Cactus, new Block() { BlockType = BlockIndex.Cactus, BlockBaseChance = 20.0, BlockBaseHealth = 60.0 } },
                { BlockIndex.SandstoneSide, new Block() { BlockType = BlockIndex.SandstoneSide, BlockBaseChance = 8.0, BlockBaseHealth = 82.5 } },
                { BlockIndex.SandstoneCarved, new Block() { BlockType = BlockIndex.SandstoneCarved, BlockBaseChance = 6.0, BlockBaseHealth = 82.5 } },
                { BlockIndex.SandstoneSmooth, new Block() { BlockType = BlockIndex.SandstoneSmooth, BlockBaseChance = 6.0, BlockBaseHealth = 82.5 } },
                { BlockIndex.Glass, new Block() { BlockType = BlockIndex.Glass, BlockBaseChance = 1.0, BlockBaseHealth = 15.0 } },
                { BlockIndex.Runic, new Block() { BlockType = BlockIndex.Runic, BlockBaseChance = 0.015, BlockBaseHealth = 1800.0 } },
            }
        },
        { Struts.Biomes.Snow, new Dictionary<BlockIndex, Block>()
            {
                { BlockIndex.Snow, new Block() { BlockType = BlockIndex.Snow, BlockBaseChance = 35.0, BlockBaseHealth = 125.0 } },
                { BlockIndex.Dirt, new Block() { BlockType = BlockIndex.Dirt, BlockBaseChance = 10.0, BlockBaseHealth = 125.0 } },
                { BlockIndex.SnowSide, new Block() { BlockType = BlockIndex.SnowSide, BlockBaseChance = 10.0, BlockBaseHealth = 125.0 } },
                { BlockIndex.Ice, new Block() { BlockType = BlockIndex.Ice, BlockBaseChance = 20.0, BlockBaseHealth = 25.0 } },
                { BlockIndex.BirchWood, new Block() { BlockType = BlockIndex.BirchWood, BlockBaseChance = 15.0, BlockBaseHealth = 300.0 } },
                { BlockIndex.Stone, new Block() { BlockType = BlockIndex.Stone, BlockBaseChance = 10.0, BlockBaseHealth = 150.0 } },
                { BlockIndex.Runic, new Block() { BlockType = BlockIndex.Runic, BlockBaseChance = 0.02, BlockBaseHealth = 3000.0 } },
            }
        },
        { Struts.Biomes.Cave, new Dictionary<BlockIndex, Block>()
            {
                { BlockIndex.Bedrock, new Block() { BlockType = BlockIndex.Bedrock, BlockBaseChance = 1.0, BlockBaseHealth = 3000.0 } },
                { BlockIndex.Gravel, new Block() { BlockType = BlockIndex.Gravel, BlockBaseChance = 12.0, BlockBaseHealth = 180.0 } },
                { BlockIndex.Coal, new Block() { BlockType = BlockIndex.Coal, BlockBaseChance = 12.0, BlockBaseHealth = 180.0 } },
                { BlockIndex.Diamond, new Block() { BlockType = BlockIndex.Diamond, BlockBaseChance = 3.0, BlockBaseHealth = 400.0 } },
                { BlockIndex.Emerald, new Block() { BlockType = BlockIndex.Emerald, BlockBaseChance = 1.0, BlockBaseHealth = 400.0 } },
                { BlockIndex.Gold, new Block() { BlockType = BlockIndex.Gold, BlockBaseChance = 5.0, BlockBaseHealth = 400.0 } },
                { BlockIndex.Iron, new Block() { BlockType = BlockIndex.Iron, BlockBaseChance = 15.0, BlockBaseHealth = 400.0 } },
                { BlockIndex.Redstone, new Block() { BlockType = BlockIndex.Redstone, BlockBaseChance = 7.0, BlockBaseHealth = 400.0 } },
                { BlockIndex.Lapis, new Block() { BlockType = BlockIndex.Lapis, BlockBaseChance = 14.0, BlockBaseHealth = 400.0 } },
                { BlockIndex.Stone, new Block() { BlockType = BlockIndex.Stone, BlockBaseChance = 24.0, BlockBaseHealth = 180.0 } },
                { BlockIndex.Obsidian, new Block() { BlockType = BlockIndex.Obsidian, BlockBaseChance = 6.0, BlockBaseHealth = 1500.0 } },
                { BlockIndex.Runic, new Block() { BlockType = BlockIndex.Runic, BlockBaseChance = 0.025, BlockBaseHealth = 3600.0 } },
            }
        },
        { Struts.Biomes.Nether, new Dictionary<BlockIndex, Block>()
            {
                { BlockIndex.NetherQuartz, new Block() { BlockType = BlockIndex.NetherQuartz, BlockBaseChance = 11.0, BlockBaseHealth = 300.0 } },
                { BlockIndex.NetherBrick, new Block() { BlockType = BlockIndex.NetherBrick, BlockBaseChance = 8.0, BlockBaseHealth = 250.0 } },
                { BlockIndex.Hellrock, new Block() { BlockType = BlockIndex.Hellrock, BlockBaseChance = 25.0, BlockBaseHealth = 400.0 } },
                { BlockIndex.Hellsand, new Block() { BlockType = BlockIndex.Hellsand, BlockBaseChance = 34.5, BlockBaseHealth = 200.0 } },
                { BlockIndex.EndStone, new Block() { BlockType = BlockIndex.EndStone, BlockBaseChance = 0.5, BlockBaseHealth = 300.0 } },
                { BlockIndex.Obsidian, new Block() { BlockType = BlockIndex.Obsidian, BlockBaseChance = 5.0, BlockBaseHealth = 1500.0 } },
                { BlockIndex.GlowStone, new Block() { BlockType = BlockIndex.GlowStone, BlockBaseChance = 15.0, BlockBaseHealth = 100.0 } },
                { BlockIndex.Ruby, new Block() { BlockType = BlockIndex.Ruby, BlockBaseChance = 1.0, BlockBaseHealth = 600.0 } },
                { BlockIndex.Runic, new Block() { BlockType = BlockIndex.Runic, BlockBaseChance = 0.025, BlockBaseHealth = 7200.0 } },
            }
        },
        { Struts.Biomes.Mesa, new Dictionary<BlockIndex, Block>()
            {
                { BlockIndex.RedSand, new Block() { BlockType = BlockIndex.RedSand, BlockBaseChance = 29.5, BlockBaseHealth = 325.0 } },
                { BlockIndex.Cactus, new Block() { BlockType = BlockIndex.Cactus, BlockBaseChance = 15.0, BlockBaseHealth = 300.0 } },
                { BlockIndex.RedSandstoneCarved, new Block() { BlockType = BlockIndex.RedSandstoneCarved, BlockBaseChance = 5.0, BlockBaseHealth = 400.0 } },
                { BlockIndex.RedSandstoneMix, new Block() { BlockType = BlockIndex.RedSandstoneMix, BlockBaseChance = 5.0, BlockBaseHealth = 400.0 } },
                { BlockIndex.RedSandstoneSide, new Block() { BlockType = BlockIndex.RedSandstoneSide, BlockBaseChance = 10.0, BlockBaseHealth = 400.0 } },
                { BlockIndex.HardenedClay, new Block() { BlockType = BlockIndex.HardenedClay, BlockBaseChance = 26.5, BlockBaseHealth = 500.0 } },
                { BlockIndex.Stone, new Block() { BlockType = BlockIndex.Stone, BlockBaseChance = 8.0, BlockBaseHealth = 300.0 } },
                { BlockIndex.Topaz, new Block() { BlockType = BlockIndex.Topaz, BlockBaseChance = 1.0, BlockBaseHealth = 400.0 } },
                { BlockIndex.Runic, new Block() { BlockType = BlockIndex.Runic, BlockBaseChance = 0.025, BlockBaseHealth = 7800.0 } },
            }
        },
        { Struts.Biomes.Jungle, new Dictionary<BlockIndex, Block>()
            {
                { BlockIndex.CoffeeBeans, new Block() { BlockType = BlockIndex.CoffeeBeans, BlockBaseChance = 24.0, BlockBaseHealth = 500.0 } },
                { BlockIndex.DandelionDirt, new Block() { BlockType = BlockIndex.DandelionDirt, BlockBaseChance = 15.0, BlockBaseHealth = 375.0 } },
                { BlockIndex.DandelionTree, new Block() { BlockType = BlockIndex.DandelionTree, BlockBaseChance = 15.0, BlockBaseHealth = 375.0 } },
                { BlockIndex.Podzol, new Block() { BlockType = BlockIndex.Podzol, BlockBaseChance = 10.0, BlockBaseHealth = 375.0 } },
                { BlockIndex.PodzolTop, new Block() { BlockType = BlockIndex.PodzolTop, BlockBaseChance = 10.0, BlockBaseHealth = 375.0 } },
                { BlockIndex.JungleLog, new Block() { BlockType = BlockIndex.JungleLog, BlockBaseChance = 15.0, BlockBaseHealth = 500.0 } },
                { BlockIndex.OrchidDirt, new Block() { BlockType = BlockIndex.OrchidDirt, BlockBaseChance = 5.0, BlockBaseHealth = 375.0 } },
                { BlockIndex.OrchidTree, new Block() { BlockType = BlockIndex.OrchidTree, BlockBaseChance = 5.0, BlockBaseHealth = 375.0 } },
                { BlockIndex.Jade, new Block() { BlockType = BlockIndex.Jade, BlockBaseChance = 1.0, BlockBaseHealth = 500.0 } },
                { BlockIndex.Runic, new Block() { BlockType = BlockIndex.Runic, BlockBaseChance = 0.025, BlockBaseHealth = 9000.0 } },
            }
        },
        { Struts.Biomes.Ocean, new Dictionary<BlockIndex, Block>()
            {
                { BlockIndex.Sponge, new Block() { BlockType = BlockIndex.Sponge, BlockBaseChance = 20.5, BlockBaseHealth = 400.0 } },
                { BlockIndex.Coral, new Block() { BlockType = BlockIndex.Coral, BlockBaseChance = 27.0, BlockBaseHealth = 480.0 } },
                { BlockIndex.Sand, new Block() { BlockType = BlockIndex.Sand, BlockBaseChance = 19.0, BlockBaseHealth = 350.0 } },
                { BlockIndex.Dirt, new Block() { BlockType = BlockIndex.Dirt, BlockBaseChance = 7.0, BlockBaseHealth = 400.0 } },
                { BlockIndex.PrismarineBricks, new Block() { BlockType = BlockIndex.PrismarineBricks, BlockBaseChance = 3.0, BlockBaseHealth = 480.0 } },
                { BlockIndex.PrismarineDark, new Block() { BlockType = BlockIndex.PrismarineDark, BlockBaseChance = 3.0, BlockBaseHealth = 480.0 } },
                { BlockIndex.PrismarineRough, new Block() { BlockType = BlockIndex.PrismarineRough, BlockBaseChance = 4.0, BlockBaseHealth = 480.0 } },
                { BlockIndex.LiveRock, new Block() { BlockType = BlockIndex.LiveRock, BlockBaseChance = 15.5, BlockBaseHealth = 520.0 } },
                { BlockIndex.Pearl, new Block() { BlockType = BlockIndex.Pearl, BlockBaseChance = 1.0, BlockBaseHealth = 520.0 } },
                { BlockIndex.Runic, new Block() { BlockType = BlockIndex.Runic, BlockBaseChance = 0.025, BlockBaseHealth = 9600.0 } },
            }
        },
        { Struts.Biomes.Moon, new Dictionary<BlockIndex, Block>()
            {
                { BlockIndex.MoonRock, new Block() { BlockType = BlockIndex.MoonRock, BlockBaseChance = 33.999, BlockBaseHealth = 450.0 } },
                { BlockIndex.Aluminum, new Block() { BlockType = BlockIndex.Aluminum, BlockBaseChance = 30.0, BlockBaseHealth = 600.0 } },
                { BlockIndex.Gravel, new Block() { BlockType = BlockIndex.Gravel, BlockBaseChance = 10.0, BlockBaseHealth = 450.0 } },
                { BlockIndex.Diorite, new Block() { BlockType = BlockIndex.Diorite, BlockBaseChance = 20.0, BlockBaseHealth = 600.0 } },
                { BlockIndex.AlienOoze, new Block() { BlockType = BlockIndex.AlienOoze, BlockBaseChance = 1.0, BlockBaseHealth = 600.0 } },
                { BlockIndex.Meteor, new Block() { BlockType = BlockIndex.Meteor, BlockBaseChance = 5.0, BlockBaseHealth = 600.0 } },
                { BlockIndex.Cheese, new Block() { BlockType = BlockIndex.Cheese, BlockBaseChance = 0.001, BlockBaseHealth = 600.0 } },
                { BlockIndex.Runic, new Block() { BlockType = BlockIndex.Runic, BlockBaseChance = 0.025, BlockBaseHealth = 10800.0 } },
            }
        },
        { Struts.Biomes.Winter, new Dictionary<BlockIndex, Block>()
            {
                { BlockIndex.Snow, new Block() { BlockType = BlockIndex.Snow, BlockBaseChance = 35.0, BlockBaseHealth = 125.0 } },
                { BlockIndex.Candy, new Block() { BlockType = BlockIndex.Candy, BlockBaseChance = 3.0, BlockBaseHealth = 125.0 } },
                { BlockIndex.Dirt, new Block() { BlockType = BlockIndex.Dirt, BlockBaseChance = 10.0, BlockBaseHealth = 125.0 } },
                { BlockIndex.SnowSide, new Block() { BlockType = BlockIndex.SnowSide, BlockBaseChance = 10.0, BlockBaseHealth = 125.0 } },
                { BlockIndex.Ice, new Block() { BlockType = BlockIndex.Ice, BlockBaseChance = 18.0, BlockBaseHealth = 25.0 } },
                { BlockIndex.BirchWood, new Block() { BlockType = BlockIndex.BirchWood, BlockBaseChance = 14.0, BlockBaseHealth = 300.0 } },
                { BlockIndex.Stone, new Block() { BlockType = BlockIndex.Stone, BlockBaseChance = 10.0, BlockBaseHealth = 150.0 } },
                { BlockIndex.Runic, new Block() { BlockType = BlockIndex.Runic, BlockBaseChance = 0.02, BlockBaseHealth = 3000.0 } },
            }
        },
    };

    /*
     * Biome Unlock Costs
     */
    public Dictionary<Struts.Biomes, Inventory.ItemCost> BiomeCost = new Dictionary<Struts.Biomes, Inventory.ItemCost>()
    {
        { Struts.Biomes.Desert, new Inventory.ItemCost(BlockIndex.Dirt, 750) },
        { Struts.Biomes.Snow, new Inventory.ItemCost(BlockIndex.Sandstone, 750) },
        { Struts.Biomes.Cave, new Inventory.ItemCost(BlockIndex.Ice, 750) },
        { Struts.Biomes.Nether, new Inventory.ItemCost(BlockIndex.Obsidian, 400) },
        { Struts.Biomes.Mesa, new Inventory.ItemCost(BlockIndex.NetherBrick, 750) },
        { Struts.Biomes.Jungle, new Inventory.ItemCost(BlockIndex.RedSandstone, 750) },
        { Struts.Biomes.Ocean, new Inventory.ItemCost(BlockIndex.JungleLog, 750) },
        { Struts.Biomes.Moon, new Inventory.ItemCost(BlockIndex.Prismarine, 750) },
    };

    /*
     * Chest Drops
     */
    public ChestDrops ChestDef = new ChestDrops()
    {
        SMALL_CHEST_COMMON_MIN = 15,
        SMALL_CHEST_COMMON_MAX = 25,
        SMALL_CHEST_RARE_MIN = 9,
        SMALL_CHEST_RARE_MAX = 12,
        SMALL_CHEST_FUTURE_COMMON_MIN = 11,
        SMALL_CHEST_FUTURE_COMMON_MAX = 16,
        SMALL_CHEST_FUTURE_RARE_MIN = 2,
        SMALL_CHEST_FUTURE_RARE_MAX = 5,
        BIG_CHEST_COMMON_MIN = 80,
        BIG_CHEST_COMMON_MAX = 300,
        BIG_CHEST_RARE_MIN = 30,
        BIG_CHEST_RARE_MAX = 60,
        BIG_CHEST_FUTURE_COMMON_MIN = 60,
        BIG_CHEST_FUTURE_COMMON_MAX = 220,
        BIG_CHEST_FUTURE_RARE_MIN = 15,
        BIG_CHEST_FUTURE_RARE_MAX = 40,
        SMALL_FUTURE_BLOCK = 0.05,
        SMALL_FUTURE_RARE = 0.1,
        SMALL_CHEST_REMAINING_RARE = 0.03,
        BIG_CHEST_REMAINING_RARE = 0.1,
        SMALL_CHEST_PPS = 0.2,
        BIG_CHEST_PPS = 1.0,
        SMALL_CHEST_UPGRADE = 0.05,
        BIG_CHEST_UPGRADE = 0.4,
        SMALL_CHEST_PICKAXE = 0.005,
        BIG_CHEST_PICKAXE = 0.2
    };

    /// <summary>
    /// Json.NET reads and writes this field under the short key shown rather than the member name,
    /// so cloud and file data must use that key.
    /// </summary>
    [JsonProperty("lccost")]
    public int LargeChestCost = 100;

    /// <summary>
    /// Like the field above, it travels under its short key. Nothing in this class reads it apart
    /// from serialization.
    /// </summary>
    [JsonProperty("lcscost")]
    public int LargeChestSaleCost = 50;

    /// <summary>
    /// Serialized and hashed under the short key. Nothing in this class reads it apart from
    /// serialization.
    /// </summary>
    [JsonProperty("sccbrate")]
    public double SmallChestCostBaseRate = 7200.0;

    /// <summary>
    /// 86400 seconds is 24 hours. Nothing in this class reads it apart from serialization and
    /// hashing.
    /// </summary>
    [JsonProperty("bkprodmax")]
    public int MaxBackgroundProductionSeconds = 86400;

    /// <summary>
    /// Runs once before the first use of the type, so gameBalance is never null when other code
    /// reads it. The null check always takes the branch on that single run.
    /// </summary>
    static GameBalance()
    {
        if (gameBalance == null)
        {
            gameBalance = new GameBalance();
        }
    }

    /// <summary>
    /// Json.NET needs a public parameterless constructor. Field initializers still run first, so
    /// any key missing from the JSON keeps the default shown above.
    /// </summary>
    public GameBalance()
    {

    }

    /// <summary>
    /// Recomputes the digest over the instance's own JSON and compares it with the stored seed. The
    /// order matters: the seed is blanked before hashing, because it is itself serialized and would
    /// otherwise become part of its own salt.
    /// </summary>
    public bool IsValid()
    {
        // A missing or blank seed fails without hashing. An instance without a seed key also lands
        // here, because the field initializer leaves it empty.
        if (gameBalanceHash == string.Empty)
            return false;

        // The stored value is kept aside so it can be compared after the field is blanked for
        // hashing.
        var gameBalanceHashTemp = gameBalanceHash;
        // Leaves the object in the same state SetHashAndVersion hashed it in, so the same data
        // yields the same salt.
        gameBalanceHash = string.Empty;

        // GenerateSalt serializes the object as it now stands, with the seed empty.
        string gbSHA = Fentetix.Encryption.GenerateSHA256HashFromSalt(GenerateSalt());

        // Plain string equality, so any change to any serialized value, or to how Json.NET orders
        // it, gives a mismatch.
        if (gameBalanceHashTemp == gbSHA)
        {
            // The seed is restored only on success. On the failing path below it stays empty.
            gameBalanceHash = gameBalanceHashTemp;
            return true;
        }
        else
        {
            // The instance is left with an empty seed here. InitGameBalance drops such an instance
            // anyway.
            return false;
        }
    }

    // Call to initialize the hash
    public void SetHashAndVersion()
    {
        // Clearing first makes the hash cover exactly the JSON that IsValid rebuilds, where the
        // seed is also empty. Only the hash is set here; the version fields keep whatever values
        // the instance already has.
        gameBalanceHash = string.Empty;
        // Same salt-and-hash call as IsValid, so a later IsValid on unchanged data returns true.
        string gbSHA = Fentetix.Encryption.GenerateSHA256HashFromSalt(GenerateSalt());
        gameBalanceHash = gbSHA;
    }

    /// <summary>
    /// Builds the salt text from the full JSON of this instance, including the seed field as it
    /// stands at call time. Callers blank the seed before calling.
    /// </summary>
    private string GenerateSalt()
    {
        // A fixed suffix is appended to the JSON, so the salt depends on this constant as well as
        // on the data.
        string balanceToString = JsonConvert.SerializeObject(this) + "SALT_PLACEHOLDER";
        // Encodes the joined text as UTF-8 bytes and then Base64, so the string passed to the hash
        // helper holds only Base64 characters.
        return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(balanceToString));
    }

    /// <summary>
    /// Runs the three content checks in order: biomes, pickaxes, then costs. The &amp;&amp; stops
    /// at the first failure.
    /// </summary>
    public bool IsGameBalanceValidator()
    {
        // Fails when any one check fails. Empty dictionaries pass every check, because none of the
        // loops run.
        if (checkBiomeDefValidator() && checkPickaxeDefValidator() && checkBiomeCostValidator())
            return true;
        else
            return false;
    }

    /// <summary>
    /// For each biome, sums the spawn chances of every block except Runic and requires exactly 100.
    /// For example, the Plain biome gives 16 + 16 + 13 + 20 + 10 + 1 + 24 = 100, and its Runic 0.01
    /// is ignored.
    /// </summary>
    private bool checkBiomeDefValidator()
    {
        // A biome whose block dictionary is empty sums to 0 and fails.
        foreach(var entry in BiomeDef)
        {
            // The sum restarts for each biome, so one biome's surplus cannot offset another's
            // shortfall.
            double totalSpawnChance = 0.0;
            // Each block's BlockBaseChance is read as a percentage weight toward the 100 total.
            foreach(var entry2 in entry.Value)
            {
                // Runic chances are left out, so they can be tuned without rebalancing the other
                // blocks.
                if (entry2.Key != BlockIndex.Runic)
                    totalSpawnChance += entry2.Value.BlockBaseChance;
            }

            // Total must add up to 100%. No less, no more.
            if (totalSpawnChance != 100.0)
            {
                // Validation failed.
                return false;
            }
        }

        // Validation Passed.
        return true;
    }

    /// <summary>
    /// Rejects a pickaxe entry with negative damage, negative block cost, or a crit chance outside
    /// 0 to 100 inclusive. Upper bounds on damage and cost are not checked.
    /// </summary>
    private bool checkPickaxeDefValidator()
    {
        // Checks every entry, including those that set only blockCost and keep the blueprint's
        // other defaults.
        foreach(var entry in PickaxeDef)
        {
            // crit 0 and crit 100 both pass, since only values strictly outside the range are
            // rejected.
            if (entry.Value.baseDamage < 0.0 ||
                entry.Value.blockCost < 0.0f ||
                entry.Value.critChance < 0.0f ||
                entry.Value.critChance > 100.0f)
            {
                // Returns at the first bad entry, so later entries are not examined.
                return false;
            }
        }

        // Validation Passed
        return true;
    }

    /// <summary>
    /// Every unlock cost must be strictly positive, so a zero-cost biome fails. Biomes absent from
    /// BiomeCost, such as Plain and Winter, are not checked here.
    /// </summary>
    private bool checkBiomeCostValidator()
    {
        // Only the amount is checked. The block type in each ItemCost is not compared with
        // BiomeDef.
        foreach(var entry in BiomeCost)
        {
            // A cost of zero fails as well as a negative one.
            if (entry.Value.cost <= 0)
                return false;
        }

        // Validation Passed
        return true;
    }

    /// <summary>
    /// Asks the RetrieveGameBalance cloud script for a balance, sending the current major and minor
    /// versions. The answer is handled asynchronously by OnCloudBalanceCheckResult.
    /// </summary>
    public static void CheckCloudBalance(bool retryCall = false)
    {
        // Auth was found to be expired by the monitoring thread. we may not be logged in yet.
        if (!PlayFabClientAPI.IsClientLoggedIn())
        {
            // Only the first call asks for re-authentication, with a callback that calls back with
            // retryCall true. If the client is still logged out on that second call, it returns
            // without asking again, so one failed login cannot loop.
            if (retryCall == false)
            {
                // The callback is handed to PFAuthController, and this method returns without
                // waiting for it.
                PFAuthController.AuthRetryWithCallback(new System.Action(() =>
                {
                    // Passing true marks the call as the single retry.
                    CheckCloudBalance(true);
                }));
            }

            // Nothing is requested while the client is logged out. The retry, if one was
            // scheduled, makes the request later.
            return;
        }

        // The anonymous object is serialized as the script's argument object, so its member names
        // are the keys the script reads.
        var request = new ExecuteCloudScriptRequest()
        {
            FunctionName = "RetrieveGameBalance",
            FunctionParameter = new
            {
                gbverstr = gameBalance.GameBalanceVersionString,
                gbvermin = gameBalance.GameBalanceMinorVersionNumber
            }
        };

        // Transport or API failures go to the lambda and are only logged. Script-level errors
        // arrive in the success callback, which checks result.Error.
        PlayFabClientAPI.ExecuteCloudScript(request, OnCloudBalanceCheckResult,
            (PlayFab.PlayFabError e) =>
        {
            // The live balance is unchanged when the call fails.
            AppEventsLogger.LogPFError("RetrieveGameBalance", e);
        });
    }

    /// <summary>
    /// Sorts out the cloud script result. Script errors are logged, an empty result is ignored, and
    /// anything else is parsed on a worker thread.
    /// </summary>
    private static void OnCloudBalanceCheckResult(ExecuteCloudScriptResult result)
    {
        // A CloudScript error counts as a successful API call, so it has to be checked here rather
        // than in the error lambda.
        if (result.Error != null)
        {
            // Logs the error. The current balance stays in place.
            AppEventsLogger.LogError("OnCloudBalanceCheckResult-Error:" + result.Error.Message);
        }
        else
        {
            // A null result means the script returned nothing. It is dropped without logging and
            // the current balance stays.
            if (result.FunctionResult == null)
                return;

            // JSON parsing of the large balance runs off the main thread.
            ThreadController.QueueThread(
                new System.Action(() => {

                    // Runs on the worker thread. Applying the result is sent back to the main
                    // thread inside this call.
                    deserializeCloudGameBalance(result);

                }));
        }
    }

    /// <summary>
    /// Converts the script's FunctionResult to text and parses it into a new GameBalance. Success
    /// and failure are both passed back to the Unity main thread, where InitCloudGameBalance or the
    /// logger runs.
    /// </summary>
    private static void deserializeCloudGameBalance(ExecuteCloudScriptResult result)
    {
        // Parse errors and the null case below end in the same catch.
        try
        {
            // FunctionResult.ToString() must produce JSON text for this to parse. Any other text
            // throws and is logged by the catch below.
            GameBalance gbInstance = JsonConvert.DeserializeObject<GameBalance>(result.FunctionResult.ToString());
            // Json.NET returns null for JSON null, which is treated as a failure rather than
            // applied.
            if (gbInstance != null)
            {
                // initialize game balance from thread.
                UnityMainThreadDispatcher.Instance().Enqueue(new System.Action(() =>
                {
                    // Validation and replacement take place here, on the main thread, because they
                    // refresh game objects and UI.
                    InitCloudGameBalance(gbInstance);
                }));
            }
            else
            {
                // Routes the null case into the catch so both failures are logged the same way.
                throw new Exception("GB was null");
            }
        }
        catch (Exception deserr)
        {
            // The log call is queued on the main thread, as the success path is.
            UnityMainThreadDispatcher.Instance().Enqueue(new System.Action(() =>
            {
                // Logs only the message. The current balance is unchanged.
                AppEventsLogger.LogError("OnCloudBalanceCheckResult:" + deserr.Message);
            }));
        }
    }

    /// <summary>
    /// Applies a cloud-supplied balance and saves it to disk only if InitGameBalance accepted it. A
    /// rejected instance leaves gb.json untouched.
    /// </summary>
    private static void InitCloudGameBalance(GameBalance gbInstance)
    {
        // The instance must already have a seed matching its content, or it is discarded here
        // without being saved.
        if (GameBalance.InitGameBalance(gbInstance))
        {
            // valid balance set, save it to local file.
            GameBalance.SaveGameBalanceData(gbInstance);
        }
    }

    /// <summary>
    /// Loads a previously saved balance from gb.json in GameData.StoragePath, if that file exists.
    /// It is a no-op when the file is absent.
    /// </summary>
    public static void CheckLocalBalance()
    {
        // Same path SaveGameBalanceData writes, so a saved cloud balance is what gets read back.
        string saveStatePath = System.IO.Path.Combine(GameData.StoragePath, "gb.json");

        // This catch only covers the existence check and the queueing. Read and parse errors are
        // caught on the worker thread.
        try
        {
            // Only the existence check runs on the calling thread. Reading the file happens on the
            // worker.
            if (System.IO.File.Exists(saveStatePath))
            {
                // The queued action captures the path computed above.
                ThreadController.QueueThread(
                    new System.Action(() =>
                    {
                        // Runs on the worker. Its result is applied on the main thread.
                        deserializeLocalGameBalance(saveStatePath);
                    }));
            }
        }
        catch(Exception e)
        {
            // Logged with the file I/O prefix, and the current balance stays.
            AppEventsLogger.LogError("CheckLocalBalanceFileIO:" + e.Message);
        }
    }

    /// <summary>
    /// Reads and parses the saved file on a worker thread, then queues InitGameBalance on the main
    /// thread. The result is not saved again, since it came from this file.
    /// </summary>
    private static void deserializeLocalGameBalance(string filePath)
    {
        // Read failures and parse failures are both logged through the main-thread dispatcher
        // below.
        try
        {
            // Reads the whole file as text in one call.
            string gbText = System.IO.File.ReadAllText(filePath);

            // Missing keys keep the built-in defaults, because field initializers run first.
            GameBalance gbInstance = JsonConvert.DeserializeObject<GameBalance>(gbText);
            // A file containing only JSON null lands in the else branch.
            if (gbInstance != null)
            {
                // got a valid instance, set it.
                UnityMainThreadDispatcher.Instance().Enqueue(new System.Action(() =>
                {
                    // A tampered or outdated file fails inside InitGameBalance and is ignored
                    // silently. The bool result is not used here.
                    InitGameBalance(gbInstance);
                }));
            }
            else
            {
                // Sends the null case to the catch so it is logged.
                throw new Exception("GB was null");
            }
        }
        catch (Exception deserr)
        {
            // The log call is queued on the main thread, like the success path.
            UnityMainThreadDispatcher.Instance().Enqueue(new System.Action(() =>
            {
                // The prefix tells local-file failures apart from cloud ones in the log.
                AppEventsLogger.LogError("CheckLocalBalanceThread:" + deserr.Message);
            }));
        }
    }

    // Initializes the game Balance
    private static bool InitGameBalance(GameBalance gameBalanceInstance)
    {
        // Both the seed check and the exact major-version match must pass. IsValid runs first, and
        // the version string is compared only if the seed matches.
        if (gameBalanceInstance.IsValid()
            && gameBalanceInstance.GameBalanceVersionString == CurrentGameBalanceVersionString)
        {
            // Published before the refresh calls below, so each of them reads the new values
            // through gameBalance.
            gameBalance = gameBalanceInstance;

            //Update BlockData
            GameData.currentBiome.InitBlockData();

            //Go through our player's pickaxes and update the stats(only if not bought yet)
            PickaxeController.UpdatePickaxeStats();

            //This will Update the CurrentDamage{} variable.
            Damage.UpdateCurrentStats();

            //Signalling Scroll refresh to update block costs.
            ResourceManager.mainGUI.signalResetScrollViews();

            //update Chest cost
            GameData.UpdateChestCostData();

            // Runs last, after blocks, pickaxes, damage, UI and chest costs have been refreshed
            // from the new balance.
            GameData.updatePPS();

            // The true result is what lets InitCloudGameBalance save the instance to disk.
            return true;
        }
        else
        {
            // The previous balance stays live, and none of the refresh calls run.
            return false;
        }
    }

    /// <summary>
    /// Re-hashes the instance on the calling thread, then writes it to gb.json on a worker. The
    /// hash is set before the write is queued, so the file always contains the seed.
    /// </summary>
    private static void SaveGameBalanceData(GameBalance gbInstance)
    {
        // Same file that CheckLocalBalance reads.
        string saveStatePath = System.IO.Path.Combine(GameData.StoragePath, "gb.json");

        // Changes the seed field of the object that gameBalance may now point to. Recomputing over
        // unchanged data gives the same value IsValid just accepted.
        gbInstance.SetHashAndVersion();

        // Only the serialize-and-write step goes to the worker.
        ThreadController.QueueThread(
                new System.Action(() => {

                    // The worker serializes the same object instance, not a snapshot. It reflects
                    // any change made to that instance before the worker runs.
                    serializeGameBalance(gbInstance, saveStatePath);
                }));

    }

    /// <summary>
    /// Serializes the instance, seed included, and replaces the file's contents. An error is logged
    /// on the main thread and otherwise ignored.
    /// </summary>
    private static void serializeGameBalance(GameBalance gbInstance, string saveStatePath)
    {
        // Covers both serialization and the file write.
        try
        {
            // Uses the same serializer settings as GenerateSalt, so a file read back passes
            // IsValid if it is unchanged.
            string gbValue = JsonConvert.SerializeObject(gbInstance);

            // WriteAllText creates the file or overwrites any existing one in full.
            System.IO.File.WriteAllText(saveStatePath, gbValue);
        }
        catch (Exception sarerr)
        {
            // Errors are reported on the main thread, as in the other worker paths.
            UnityMainThreadDispatcher.Instance().Enqueue(new System.Action(() =>
            {
                // A failed save leaves the accepted balance live in memory for this session. The
                // next CheckLocalBalance reads whatever file is on disk.
                AppEventsLogger.LogError("SaveGameBalanceData:" + sarerr.Message);
            }));
        }
    }
}
