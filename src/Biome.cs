/*
 * Holds one biome's weighted table of blocks and the block the player is hitting, and draws the
 * next block by matching a random number in [0,1) against each block's BlockRange. The static
 * BiomeStatCalculation builds those ranges and a health-weighted average from the shared
 * GameBalance definitions, and subclasses call it from InitBlockData. BiomeYogCreate instead
 * builds an equal-width table from all biomes. BackgroundBlocks repeats the same draws on a worker
 * thread to count blocks mined while away, stops them with a watchdog and hands results back to
 * the main thread.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Biomes = Struts.Biomes;

public class Biome
{
    #region Variables
    public Block currentBlock;//currentblock being hit
    public Biomes biomeLocation;
    public List<Block> currentBlocks = new List<Block>();
    public List<AudioClip> currentBlockPickUpAudio = new List<AudioClip>();

    public double biomeIdleMaxHit;
    public double BlockHealthRarityRatio;
    public float CurrentPPSThresholdMax;
    public Dictionary<Biomes, float> MaxGearWeaponPPSValue = new Dictionary<Biomes, float>()
    {
        { Biomes.Plain,48.5f },
        { Biomes.Desert,128.5f },
        { Biomes.Snow,421f },
        { Biomes.Cave,3006f },
        { Biomes.Nether,3425f },
        { Biomes.Mesa,5375f },
        { Biomes.Jungle,3605f },
        { Biomes.Ocean, 9440f },
        { Biomes.Moon, 13150f }
    };


    private Material Grass;
    private Material Dirt;
    private Material Snow;
    private Material Podzol;
    private Material PodzolSide;
    private Material PodzolSideDirt;

    /// <summary>
    /// Added to CurrentPPSThresholdMax once per prestige level in the subclasses.
    /// </summary>
    public static float MaxPPSValuePerPrestige = 26300f;
    /// <summary>
    /// The fraction of BlockHealthRarityRatio that subclasses use as biomeIdleMaxHit: a ratio of
    /// 200 gives 6.
    /// </summary>
    public static float IdleDamagePercentCap = .030f;
    #endregion
    #region Functions
    /// <summary>
    /// This runs before each subclass constructor, so clips and materials are loaded before
    /// InitBlockData builds the block table.
    /// </summary>
    public Biome()
    {
        currentBlockPickUpAudio.Add(Resources.Load("Audio/Blocks/blockpickup1") as AudioClip);
        currentBlockPickUpAudio.Add(Resources.Load("Audio/Blocks/blockpickup2") as AudioClip);

        Grass = Resources.Load("Textures/Materials/grasstop_mat") as Material;
        Dirt = Resources.Load("Textures/Materials/dirt_mat") as Material;
        Snow = Resources.Load("Textures/Materials/snow_mat") as Material;
        Podzol = Resources.Load("Textures/Materials/podzol_mat") as Material;
        PodzolSide = Resources.Load("Textures/Materials/podzol_side_mat") as Material;
        PodzolSideDirt = Resources.Load("Textures/Materials/podzol_side_dirt_mat") as Material;
    }

    public void BackgroundBlocks(int seconds, Action<Dictionary<BlockIndex,int>> actionReference)
    {
        // Seconds are scaled by hopper efficiency and truncated, so 100 seconds at 0.85 become 85,
        // and 1 second at 0.5 becomes 0.
        seconds = (int)(seconds * SpecialItems.GetHopperEfficiency());
        ThreadController.QueueThread(() => beginBackgroundBlockCollection(seconds, actionReference));
    }

    private void beginBackgroundBlockCollection(int seconds, Action<Dictionary<BlockIndex,int>> callback)
    {
        try
        {
            // Watchdog: the lambdas capture this flag, the main thread sets it after a delay of 5
            // through StartCoroutineWithDelay, and the loop below polls it and then hands back
            // whatever it has counted.
            var watchDogExpired = false;
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                ResourceManager.gameLogic.StartCoroutineWithDelay(() => watchDogExpired = true,
                5);
            });

            Dictionary<BlockIndex, int> blocksDictionary = new Dictionary<BlockIndex,int>();
            // The draws use their own generator: System.Random is not safe across threads.
            System.Random backgroundRand = new System.Random();

            //Begin Background Blocks
            double remainingDam = GameData.ppsIdleHitDamage * seconds;
            // With no idle damage there is nothing to count, and the callback gets null, as it
            // does for the other empty results.
            if (remainingDam <= 0)
            {//block the thread quick, possibly 0 pps.
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    callback(null);
                });
               
                return;
            }
            // Worked example: 10 damage per second for 30 seconds gives 300; blocks of health 100
            // are counted at 300, 200 and 100 left, and the loop ends at 0. A block that costs
            // more than what is left is not counted but still uses up the rest.
            while (remainingDam > 0)
            {
                if (watchDogExpired)
                {
                    if (blocksDictionary.Count> 0)
                    {
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            callback(blocksDictionary);
                        });
                    }
                    else
                    {
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            callback(null);
                        });
                    }
                    
                    return;
                }
                // A background draw leaves currentBlock, the block the player is hitting, alone.
                var nextBlock = getNextLevel(backgroundRand);
                // Counts are keyed by the type from Block.CurrentBlockToRealBlock, not by the
                // drawn type.
                var blockType = Block.CurrentBlockToRealBlock(nextBlock.BlockType);
                // Runic draws are skipped without using up any damage.
                if (nextBlock.BlockType == BlockIndex.Runic)
                    continue;
                if (remainingDam >= nextBlock.BlockBaseHealth)
                {
                    if(blocksDictionary.ContainsKey(blockType))
                    {
                        blocksDictionary[blockType] += 1;
                    }
                    else
                    {
                        blocksDictionary.Add(blockType, 1);
                    }
                }
                // A block with zero health would never lower the total, so the total is zeroed to
                // end the loop.
                if (nextBlock.BlockBaseHealth <= 0)
                    remainingDam = 0;
                remainingDam -= nextBlock.BlockBaseHealth;
            }
            
            if(blocksDictionary.Count == 0)
            {
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    callback(null);
                });
                return;
            }
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                callback(blocksDictionary);
            });
        }
        catch (Exception e)
        {
            // A failure still answers the caller with null and then logs the message; both are
            // queued to the main thread in that order.
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                callback(null);
            });
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                AppEventsLogger.LogError("BackgroundBlockException:" + e.Message);
            });
        }
    }

    public void RefreshBiome()
    {
        //create a new block collection. Mainly for changing game balamce.
        if (currentBlock != null)
        {
            // Subclass InitBlockData picks a block only when currentBlock is null, and
            // BiomeYogCreate replaces the list. Saving and restoring keeps the block being hit
            // across the rebuild; with no current block nothing is rebuilt.
            var t = currentBlock;
            this.InitBlockData();
            currentBlock = t;
        }
    }

    /// <summary>
    /// Each biome overrides this to set its type, block list, ratios and thresholds.
    /// </summary>
    public virtual void InitBlockData()
    {
    }
   
    
    public void CalculateBlockHealthRarity(float[,] blockHealthChances)
    {
        //let's find the average block rarity with this calculation. Everything is out of 100 percent. 
        this.BlockHealthRarityRatio = 0;
        // Length of a [rows,2] array counts both columns, so halving it gives the row count.
        // Column 0 is a percentage weighting column 1: rows {60,10} and {40,50} give 0.6*10 +
        // 0.4*50 = 26.
        for (int i = 0; i < blockHealthChances.Length / 2; i++)
        {
            this.BlockHealthRarityRatio += (blockHealthChances[i, 0] / 100) * blockHealthChances[i, 1];
        }
    }

    public AudioClip getBlockDigAudio()
    {
        // Random.Range with int bounds excludes the upper bound, so each clip in the list has the
        // same chance.
        int rand = UnityEngine.Random.Range(0, currentBlock.BlockAudioDig.Count);
        return currentBlock.BlockAudioDig[rand];
    }

    public AudioClip getBlockBreakAudio()
    {
        int rand = UnityEngine.Random.Range(0, currentBlock.BlockAudioBreak.Count);
        return currentBlock.BlockAudioBreak[rand];
    }

    public AudioClip getBlockPickUpAudio()
    {
        int rand = UnityEngine.Random.Range(0, currentBlockPickUpAudio.Count);
        return currentBlockPickUpAudio[rand];
    }
    /// <summary>
    /// A background count (on a worker thread) passes its own generator: its draws then only
    /// return a block, and leave currentBlock and its state alone.
    /// </summary>
    public Block getNextLevel(System.Random backgroundRand = null)
    {//new block, let's setup the current block and reset all needed state values.
        // Only a foreground draw resets the outgoing block's health and interaction flag; the
        // Block objects are shared, so this readies that instance for the next time it is drawn.
        if (backgroundRand == null)
        {
            currentBlock.BlockCurrentHealth = currentBlock.BlockBaseHealth;
            currentBlock.hasPlayerInteracted = false;
        }
        //get a new random block
        double draw = (backgroundRand ?? ResourceManager.rand).NextDouble();
        for (int i = 0; i < currentBlocks.Count; i++)
        {
            if (draw >= currentBlocks[i].BlockRange[0] & draw <= currentBlocks[i].BlockRange[1])
            {
                if (backgroundRand == null)
                    currentBlock = currentBlocks[i];
                return currentBlocks[i];
            }
        }
        // If no range holds the draw, for instance when the chances add up to less than 100, the
        // first non-Runic of the first two blocks is returned. In that case currentBlock is left
        // unchanged, even in a foreground draw.
        if (currentBlocks[0].BlockType != BlockIndex.Runic)
            return currentBlocks[0];
        else
            return currentBlocks[1];
    }

    public Material getSpecialGrassLevel()
    {
        return Grass;
    }

    public Material getSpecialDirtLevel()
    {
        return Dirt;
    }

    public Material getSpecialPodzolDirtLevel()
    {
        return PodzolSideDirt;
    }

    public Material getSpecialPodzolLevel()
    {
        return Podzol;
    }
    public Material getSpecialPodzolSideLevel()
    {
        return PodzolSide;
    }

    public Material getSpecialSnowLevel()
    {
        return Snow;
    }

    public Material getCurrentBlockMaterial()
    {
        return currentBlock.BlockMaterial;
    }

    public void hitCurrentBlockHealth(double hit, bool isPassiveHit)
    {
        currentBlock.BlockCurrentHealth -= hit;
        // Only an active hit sets hasPlayerInteracted, and passive hits never clear it, so it
        // stays true until getNextLevel resets it.
        if (!isPassiveHit)
        {
            if (this.currentBlock.hasPlayerInteracted == false)
                this.currentBlock.hasPlayerInteracted = !isPassiveHit;
        }
    }

    public double getCurrentBlockHealth()
    {
        return currentBlock.BlockCurrentHealth;
    }

    public double getCurrentBlockBaseHealth()
    {
        return currentBlock.BlockBaseHealth;
    }

    public Biomes getBiomeType()
    {
        return biomeLocation;
    }
    /// <summary>
    /// Appends to currentBlocks and adds to blockHealthRarity rather than resetting either, so
    /// callers pass a new list and a zeroed total. It writes BlockChance and BlockRange onto the
    /// Block objects held in GameBalance.gameBalance.BiomeDef.
    /// </summary>
    public static void BiomeStatCalculation(Biomes  biomeKey, ref double blockHealthRarity, List<Block> currentBlocks)
    {
        double rangeWeight = 0.0f;
        double currentHighestBlockValue = 0.0f;
        BlockIndex mostCommonBlock = BlockIndex.Runic;
        double runicRangeWeight = 0.0d;

        // Each chance is reset to its base first, so repeated calls do not keep subtracting.
        if (RunicDust.runicCurrentlyDisabled)
        {
            foreach (KeyValuePair<BlockIndex, Block> blocks in GameBalance.gameBalance.BiomeDef[biomeKey])
            {
                GameBalance.gameBalance.BiomeDef[biomeKey][blocks.Key].BlockChance = GameBalance.gameBalance.BiomeDef[biomeKey][blocks.Key].BlockBaseChance;
            }
            //if our dict contains the runic key, set its chance to 0;
            if(GameBalance.gameBalance.BiomeDef[biomeKey].ContainsKey(BlockIndex.Runic))
                GameBalance.gameBalance.BiomeDef[biomeKey][BlockIndex.Runic].BlockChance = 0;
        }
        else
        {
            foreach (KeyValuePair<BlockIndex, Block> blocks in GameBalance.gameBalance.BiomeDef[biomeKey])
            {
                // Runic's base chance is taken from the most common other block, so the chances
                // sum as the other blocks did alone: Stone 70, Dirt 30 and Runic 5 become Stone
                // 65, Dirt 30 and Runic 5.
                if (blocks.Value.BlockType == BlockIndex.Runic)
                {
                    runicRangeWeight = blocks.Value.BlockBaseChance;
                }
                //set our biggest range weight.
                else if (blocks.Value.BlockBaseChance > currentHighestBlockValue)
                {
                    mostCommonBlock = blocks.Value.BlockType;
                    currentHighestBlockValue = blocks.Value.BlockBaseChance;
                }

                GameBalance.gameBalance.BiomeDef[biomeKey][blocks.Key].BlockChance = GameBalance.gameBalance.BiomeDef[biomeKey][blocks.Key].BlockBaseChance;
            }
            GameBalance.gameBalance.BiomeDef[biomeKey][mostCommonBlock].BlockChance -= runicRangeWeight;
        }

        // Ranges are laid end to end in the dictionary's enumeration order; in that order the
        // chances above give Stone [0, 0.65], Dirt [0.65, 0.95] and Runic [0.95, 1]. UpdateStats
        // runs before health is read, and healths of 10, 20 and 50 give 6.5 + 6 + 2.5 = 15.
        foreach (KeyValuePair<BlockIndex, Block> blocks in GameBalance.gameBalance.BiomeDef[biomeKey])
        {
            GameBalance.gameBalance.BiomeDef[biomeKey][blocks.Value.BlockType].UpdateStats();
            blockHealthRarity += blocks.Value.BlockBaseHealth * (blocks.Value.BlockChance / 100);
            double[] range = { rangeWeight, ((blocks.Value.BlockChance / 100) + rangeWeight) };
            rangeWeight = range[1];

            GameBalance.gameBalance.BiomeDef[biomeKey][blocks.Value.BlockType].BlockRange = range;
            currentBlocks.Add(GameBalance.gameBalance.BiomeDef[biomeKey][blocks.Value.BlockType]);
        }
    }

    public void BiomeYogCreate()
    {
        currentBlocks = new List<Block>();
        List<BlockIndex> weirdBlocks = new List<BlockIndex>();
        List<Biomes> biomes = new List<Biomes>();
        // Each value from 0 up to the enum's name count minus one is cast to Biomes, and biomes
        // with no entry in BiomeDef are skipped.
        for (int i = 0; i < Enum.GetNames(typeof(Biomes)).Length; i++)
        {
            biomes.Add((Biomes)i);
        }
        
        for (int i = 0; i < biomes.Count; i++)
        {
            if (!GameBalance.gameBalance.BiomeDef.ContainsKey(biomes[i]))
            {
                continue;
            }
        
            foreach (KeyValuePair<BlockIndex, Block> blocks in GameBalance.gameBalance.BiomeDef[biomes[i]])
            {
                // Non-Runic entries are always added, one for each biome that defines them, while
                // a Runic entry is added only the first time it appears.
                if (blocks.Key != BlockIndex.Runic || !weirdBlocks.Contains(blocks.Key))
                {
                    weirdBlocks.Add(blocks.Key);
                    currentBlocks.Add(blocks.Value);
                    GameBalance.gameBalance.BiomeDef[biomes[i]][blocks.Value.BlockType].UpdateStats();
                }
            }
        }

        double rangeWeight = 0.0f;
        // Chances are ignored here: each of n blocks gets an equal slice, so four blocks get [0,
        // 0.25], [0.25, 0.5], [0.5, 0.75] and [0.75, 1].
        for(int i = 0; i<currentBlocks.Count;i++)
        {
            currentBlocks[i].UpdateStats();
            currentBlocks[i].BlockRange = new double[2] { rangeWeight, (100d/ currentBlocks.Count*(i+1)/100d) };
           
            rangeWeight = ((100d/currentBlocks.Count)*(i+1)) / 100d;
        }
    }


    #endregion
}
