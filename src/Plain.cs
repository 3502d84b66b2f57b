/*
 * Defines each concrete biome; its constructor runs the base Biome constructor, which loads clips
 * and materials, and then InitBlockData. Most subclasses follow one pattern: set biomeLocation and
 * build a fresh block list and health-weighted ratio with BiomeStatCalculation. They then set
 * biomeIdleMaxHit to 3 percent of that ratio and CurrentPPSThresholdMax from MaxGearWeaponPPSValue
 * and the prestige level, and take the first block when none is current. Winter reads the Winter
 * block definitions while reporting itself as Snow. Yog builds an equal-chance table from all
 * biomes instead.
 */
using System.Collections.Generic;
using Biomes = Struts.Biomes;

public class Plain : Biome
{
    public Plain()
    {
        InitBlockData();
    }
    public override void InitBlockData()
    {
        this.biomeLocation = Biomes.Plain;
        // This starts at zero because BiomeStatCalculation adds to it rather than setting it.
        double blockHealthRarity = 0f;

        // A new list is needed because BiomeStatCalculation appends, and on RefreshBiome the old
        // list would hold each block twice.
        currentBlocks = new List<Block>();
        biomeIdleMaxHit = 10;
        BiomeStatCalculation(this.biomeLocation,ref blockHealthRarity,this.currentBlocks);
        this.BlockHealthRarityRatio = blockHealthRarity;
        
        // A ratio of 15 gives an idle maximum hit of 15 * 0.03 = 0.45.
        biomeIdleMaxHit = blockHealthRarity * Biome.IdleDamagePercentCap;
        // Twice the biome's gear value plus 26300 per prestige level: at level 2 Plain gets 48.5 *
        // 2 + 2 * 26300 = 52697.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[biomeLocation] * 2f + (PrestigeController.Level * MaxPPSValuePerPrestige);
        // A rebuild keeps the block already being hit; only the first build takes the first block
        // in the list.
        if (currentBlock == null)
        {
            currentBlock = currentBlocks[0];
        }
    }
}

public class Desert : Biome
{
    public Desert()
    {
        InitBlockData();
    }
    public override void InitBlockData()
    {
        this.biomeLocation = Biomes.Desert;
        double blockHealthRarity = 0f;

        currentBlocks = new List<Block>();
        biomeIdleMaxHit = 10;
        BiomeStatCalculation(this.biomeLocation, ref blockHealthRarity, this.currentBlocks);
        this.BlockHealthRarityRatio = blockHealthRarity;
        biomeIdleMaxHit = blockHealthRarity * Biome.IdleDamagePercentCap;
        // At prestige level 0 this is 128.5 * 2 = 257.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[biomeLocation] * 2f + (PrestigeController.Level * MaxPPSValuePerPrestige);
        if (currentBlock == null)
        {
            currentBlock = currentBlocks[0];
        }
    }
}

public class Snow : Biome
{
    public Snow()
    {
        InitBlockData();
    }
    public override void InitBlockData()
    {
        this.biomeLocation = Biomes.Snow;
        double blockHealthRarity = 0f;

        currentBlocks = new List<Block>();
        biomeIdleMaxHit = 10;
        BiomeStatCalculation(this.biomeLocation, ref blockHealthRarity, this.currentBlocks);
        this.BlockHealthRarityRatio = blockHealthRarity;
        biomeIdleMaxHit = blockHealthRarity * Biome.IdleDamagePercentCap;
        // At level 0 this is 421 * 2 = 842, and each prestige level adds 26300.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[biomeLocation] * 2f + (PrestigeController.Level * MaxPPSValuePerPrestige);
        if (currentBlock == null)
        {
            currentBlock = currentBlocks[0];
        }
    }
   
}

public class Cave : Biome
{
    public Cave()
    {
        InitBlockData();
    }
    public override void InitBlockData()
    {
        this.biomeLocation = Biomes.Cave;
        double blockHealthRarity = 0f;

        currentBlocks = new List<Block>();
        biomeIdleMaxHit = 10;
        BiomeStatCalculation(this.biomeLocation, ref blockHealthRarity, this.currentBlocks);
        this.BlockHealthRarityRatio = blockHealthRarity;
        biomeIdleMaxHit = blockHealthRarity * Biome.IdleDamagePercentCap;
        // At level 0 this is 3006 * 2 = 6012.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[biomeLocation] * 2f + (PrestigeController.Level * MaxPPSValuePerPrestige);
        if (currentBlock == null)
        {
            currentBlock = currentBlocks[0];
        }
    }
}

public class Nether : Biome
{
    public Nether()
    {
        InitBlockData();
    }
    public override void InitBlockData()
    {
        this.biomeLocation = Biomes.Nether;
        double blockHealthRarity = 0f;

        currentBlocks = new List<Block>();
        biomeIdleMaxHit = 10;
        BiomeStatCalculation(this.biomeLocation, ref blockHealthRarity, this.currentBlocks);
        this.BlockHealthRarityRatio = blockHealthRarity;
        biomeIdleMaxHit = blockHealthRarity * Biome.IdleDamagePercentCap;
        // At level 0 this is 3425 * 2 = 6850.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[biomeLocation] * 2f + (PrestigeController.Level * MaxPPSValuePerPrestige);
        if (currentBlock == null)
        {
            currentBlock = currentBlocks[0];
        }
    }
}

public class Mesa : Biome
{
    public Mesa()
    {
        InitBlockData();
    }

    public override void InitBlockData()
    {
        this.biomeLocation = Biomes.Mesa;
        double blockHealthRarity = 0f;

        currentBlocks = new List<Block>();
        biomeIdleMaxHit = 10;
        BiomeStatCalculation(this.biomeLocation, ref blockHealthRarity, this.currentBlocks);
        this.BlockHealthRarityRatio = blockHealthRarity;
        biomeIdleMaxHit = blockHealthRarity * Biome.IdleDamagePercentCap;
        // At level 0 this is 5375 * 2 = 10750.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[biomeLocation] * 2f + (PrestigeController.Level * MaxPPSValuePerPrestige);
        if (currentBlock == null)
        {
            currentBlock = currentBlocks[0];
        }
    }
}

public class Jungle : Biome
{
    public Jungle()
    {
        InitBlockData();
    }
    public override void InitBlockData()
    {
        this.biomeLocation = Biomes.Jungle;
        double blockHealthRarity = 0f;

        currentBlocks = new List<Block>();
        biomeIdleMaxHit = 10;
        BiomeStatCalculation(this.biomeLocation, ref blockHealthRarity, this.currentBlocks);
        this.BlockHealthRarityRatio = blockHealthRarity;
        biomeIdleMaxHit = blockHealthRarity * Biome.IdleDamagePercentCap;
        // At level 0 this is 3605 * 2 = 7210.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[biomeLocation] * 2f + (PrestigeController.Level * MaxPPSValuePerPrestige);
        if (currentBlock == null)
        {
            currentBlock = currentBlocks[0];
        }
    }
}

public class Ocean : Biome
{
    public Ocean()
    {
        InitBlockData();
    }
    public override void InitBlockData()
    {
        this.biomeLocation = Biomes.Ocean;
        double blockHealthRarity = 0f;

        currentBlocks = new List<Block>();
        biomeIdleMaxHit = 10;
        BiomeStatCalculation(this.biomeLocation, ref blockHealthRarity, this.currentBlocks);
        this.BlockHealthRarityRatio = blockHealthRarity;
        biomeIdleMaxHit = blockHealthRarity * Biome.IdleDamagePercentCap;
        // At level 0 this is 9440 * 2 = 18880.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[biomeLocation] * 2f + (PrestigeController.Level * MaxPPSValuePerPrestige);
        if (currentBlock == null)
        {
            currentBlock = currentBlocks[0];
        }
    }
}

public class Moon : Biome
{
    public Moon()
    {
        InitBlockData();
    }
    public override void InitBlockData()
    {
        this.biomeLocation = Biomes.Moon;
        double blockHealthRarity = 0f;

        currentBlocks = new List<Block>();
        biomeIdleMaxHit = 10;
        BiomeStatCalculation(this.biomeLocation, ref blockHealthRarity, this.currentBlocks);
        this.BlockHealthRarityRatio = blockHealthRarity;
        biomeIdleMaxHit = blockHealthRarity * Biome.IdleDamagePercentCap;
        // At level 0 this is 13150 * 2 = 26300, the same amount one prestige level adds.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[biomeLocation] * 2f + (PrestigeController.Level * MaxPPSValuePerPrestige);
        if (currentBlock == null)
        {
            currentBlock = currentBlocks[0];
        }
    }
}



public class Winter : Biome
{
  
    public Winter()
    {
        InitBlockData();
    }


    public override void InitBlockData()
    {
        // The biome reports itself as Snow, so getBiomeType and the PPS lookup below use Snow,
        // while its blocks come from the Winter definitions.
        this.biomeLocation = Biomes.Snow;
        double blockHealthRarity = 0f;

        currentBlocks = new List<Block>();
        biomeIdleMaxHit = 10;
        BiomeStatCalculation(Biomes.Winter, ref blockHealthRarity, this.currentBlocks);
        this.BlockHealthRarityRatio = blockHealthRarity;
        biomeIdleMaxHit = blockHealthRarity * Biome.IdleDamagePercentCap;
        // MaxGearWeaponPPSValue has no Winter entry; the Snow value gives 842 at level 0.
        CurrentPPSThresholdMax = MaxGearWeaponPPSValue[biomeLocation] * 2f + (PrestigeController.Level * MaxPPSValuePerPrestige);
        if (currentBlock == null)
        {
            currentBlock = currentBlocks[0];
        }
    }
}

public class Yog : Biome
{
    public Yog()
    {
        InitBlockData();
    }
    public override void InitBlockData()
    {
        this.biomeLocation = Biomes.Yog;
        double blockHealthRarity = 0f;
        
        // BiomeYogCreate replaces currentBlocks with blocks from each defined biome and gives them
        // equal ranges.
        BiomeYogCreate();
        biomeIdleMaxHit = 10;
        // No health-weighted total is computed for Yog, so the ratio and biomeIdleMaxHit are both
        // 0, and CurrentPPSThresholdMax is not assigned here.
        this.BlockHealthRarityRatio = blockHealthRarity;
        biomeIdleMaxHit = blockHealthRarity * Biome.IdleDamagePercentCap;
    
        if (currentBlock == null)
        {
            // On the first build, the first block collected, from the lowest-numbered defined
            // biome, becomes current.
            currentBlock = currentBlocks[0];
        }
    }
}
