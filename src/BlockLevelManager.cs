/*
 * Tracks damage to the current biome block, rolls chance-based pickaxe effects, and runs the break
 * sequence when the block's health reaches zero. blockLevelHit is the entry point. It adjusts the
 * damage and applies it to the Biome. It then either animates a partial crack, or, on a break,
 * sets nextLevelInProgress, awards items, rolls seasonal drops and starts the crack-reset and
 * changeLevel coroutines. changeLevel plays the break effects, swaps the quad material, raises the
 * events and clears nextLevelInProgress, so no second break can start until it finishes. The
 * enchant flag applies to one break and is cleared right after it.
 */
using UnityEngine;
using System;
using System.Collections;

public class BlockLevelManager : MonoBehaviour {
	
	public event Action BlockChange;
	/// <summary>
	/// Raised only on an explode change, and only when the broken block reports that the player
	/// interacted with it; it fires before BlockChange.
	/// </summary>
	public event Action BlockInteractiveChange;
	/// <summary>
	/// Raised when the BlackAndWhite pickaxe roll turns a hit into an instant break.
	/// </summary>
	public event Action BWEffect;
	
    /// <summary>
    /// Each chance is compared with a NextDouble result in [0, 1) using &lt;=, so 0.015 gives about
    /// a 1.5% chance per hit.
    /// </summary>
    private const float TORCH_CHANCE_FIRE = 0.015f;
    private const float BW_CHANCE_INSTANTBREAK = 0.05f;
    private const float CHEST_CHANCE_DOUBLEBLOCK = 0.08f;
    private int currentBlockHealth;
    private bool isNextBlockEnchanted;
    private Renderer blockBreakObjRenderer;
    /// <summary>
    /// Index of the next crack material to show. It advances as damage accumulates and is reset to
    /// 0 on a break or by resetCrack.
    /// </summary>
    private int lastBreakIndex;
    /// <summary>
    /// Set when a break starts and cleared at the end of changeLevel; while it is true, health at
    /// or below zero does not trigger another break.
    /// </summary>
    private bool nextLevelInProgress;
	/// <summary>
	/// Resource names under Textures/Materials. Index 0 is the look restored after a break or
	/// reset, and later entries are shown as damage grows.
	/// </summary>
	private string[] blockCrack = new string[] {	"destroy_mat",
													"destroy0_mat",
													"destroy1_mat",
													"destroy2_mat",
													"destroy3_mat",
													"destroy4_mat",
													"destroy5_mat",
													"destroy6_mat",
													"destroy7_mat",
													"destroy8_mat",
													"destroy9_mat"};

	/// <summary>
	/// Sized to match the 11 names in blockCrack; Start fills it, so it must run before any crack
	/// animation reads it.
	/// </summary>
	private Material[] blockCrackMat = new Material[11];
	
	private void Awake()
	{
        // If no active object named BlockCrack exists, Find returns null and the GetComponent call
        // throws.
        this.blockBreakObjRenderer = GameObject.Find("BlockCrack").GetComponent<Renderer>();
	}
	
	private void Start()
	{
		for (int i = 0; i < this.blockCrack.Length; ++i) {
			this.blockCrackMat[i] = Resources.Load("Textures/Materials/" + this.blockCrack[i]) as Material;
		}		
	}
	
	/// <summary>
	/// Marks only the next break as enchanted; blockLevelHit reads the flag on a break and then
	/// calls DisenchantBlock.
	/// </summary>
	public void EnchantBlock()
	{
		this.isNextBlockEnchanted = true;
	}
	
	public void DisenchantBlock()
	{
		this.isNextBlockEnchanted = false;
	}
	
	public bool IsBlockEnchanted()
	{
		return this.isNextBlockEnchanted;
	}
	
	/// <summary>
	/// Passes explode as false, so changeLevel plays no effects and raises no events; it only
	/// waits, swaps the material and clears nextLevelInProgress.
	/// </summary>
	public void setActiveLevel(Biome b)
	{
        base.StartCoroutine(this.changeLevel(b, b.currentBlock.BlockType, false, false, 1, false));
	}

    /// <summary>
    /// iteration is the number of blocks the break awarded, so with explode true one effect plays
    /// per awarded block, for example three for a triple break.
    /// </summary>
    private IEnumerator changeLevel(Biome b, BlockIndex blockIndex, bool explode, bool isEnchanted = false, int iteration = 1, bool playerHasInteractedWithBlock = false)
    {
        // Waits 0.05 s before the block swaps.
        yield return new WaitForSeconds(0.05f);
        for (int a = 0; a < iteration; a++)
        {
            if (explode)
            {
                blockExplosionEffect(b, blockIndex, isEnchanted);
            }
        }
        // Runs for both breaks and plain level sets, so the shown block always follows the biome's
        // current block.
        ResourceManager.ActiveQuadManager.changeMat(b);
        if (explode)
        {
            if (playerHasInteractedWithBlock && this.BlockInteractiveChange != null)
            {
                this.BlockInteractiveChange();
            }
            if (this.BlockChange != null)
            {
                this.BlockChange();
            }
        }
        // Reopens the break path in blockLevelHit; until this runs, at least 0.05 s after a break,
        // further hits only animate the crack.
        this.nextLevelInProgress = false;
    }

    private void blockExplosionEffect(Biome b, BlockIndex blockIndex, bool isEnchanted)
    {
        // At quality setting 0 no particles play, and each iteration only shows a one-item
        // inventory pop for the block.
        if (GameData.gfxQualitySetting == 0)
        {
            ResourceManager.inventoryPop.AddPop(ResourceManager.GetBlockInventoryTexture(Block.CurrentBlockToRealBlock(blockIndex)), 1, false);
            return;
        }
        // Dandelion and Orchid blocks use their own prefab, destroyed after 5 s. Other blocks take
        // a pooled explosion, and nothing plays when the pool returns null.
        if (blockIndex == BlockIndex.DandelionDirt || blockIndex == BlockIndex.DandelionTree)
        {
            Destroy(Instantiate(Resources.Load("Prefabs/Biomes/DandelionEffect")), 5f);
        }
        else if (blockIndex == BlockIndex.OrchidDirt || blockIndex == BlockIndex.OrchidTree)
        {
            Destroy(Instantiate(Resources.Load("Prefabs/Biomes/OrchidEffect")), 5f);
        }
        else
        {
            GameObject go = ResourceManager.blockExplosionFromPool();
            if (go != null)
            {
                go.SetActive(true);
                BlockBreakEffect breakEffect = go.GetComponent<BlockBreakEffect>();
                breakEffect.isEnchanted = isEnchanted;
                breakEffect.changeMat(blockIndex);
                breakEffect.startAnimation();
            }

        }
    }

    /// <summary>
    /// A damage of -1 means enough to break, and is replaced by the block's remaining health.
    /// passiveHit skips the pickaxe rolls and the dig sound and is passed on to
    /// hitCurrentBlockHealth.
    /// </summary>
    public void blockLevelHit(double damage = -1, bool passiveHit = false)
    {
        int iteration = 1;
        Biome b = GameData.currentBiome;
        if (damage == -1.0)
        {
            damage = b.getCurrentBlockHealth();
        }
        if (!passiveHit)
        {
            // With instant-break power active, damage becomes the remaining health and no
            // per-pickaxe roll happens.
            if (PickaxePowerController.InstantBlockBreakEnabled && PickaxePowerController.IsActive)
            {
                damage = b.getCurrentBlockHealth();
            }
            else
            {
                double randomResult;
                switch (PickaxeController.ActivePickaxe)
                {
                    case Pickaxe.Torch:
                        // The fire roll happens only outside cooldown, so an active or ready power
                        // can still be triggered again by a hit.
                        if (PickaxePowerController.CurrentPowerState != PickaxePowerController.PowerState.Cooldown)
                        {
                            randomResult = ResourceManager.rand.NextDouble();
                            if (randomResult <= TORCH_CHANCE_FIRE)
                            {
                                PickaxePowerController.SetState(PickaxePowerController.PowerState.Active);
                            }
                        }
                        break;
                    case Pickaxe.Bone:
                        randomResult = ResourceManager.rand.NextDouble();
                        if (randomResult <= GameData.BONE_CHANCE_WOLFPPS)
                        {
                            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.BoneAward);
                            ResourceManager.imagePulse.showIndicator((Texture2D)Resources.Load("Textures/Items/Companions/Wolf"));
                            GameData.AwardUnlockablePPSItem(Struts.PPSCompanion.Wolf);
                            // The chance is recalculated by reference after the award, so later
                            // rolls use the new value.
                            GameData.recalculateDropChance(Struts.ItemType.Companion, (int)Struts.PPSCompanion.Wolf, ref GameData.BONE_CHANCE_WOLFPPS, GameData.BASE_BONE_CHANCE_WOLFPPS);
                        }
                        break;
                    case Pickaxe.BlackAndWhite:
                        randomResult = ResourceManager.rand.NextDouble();
                        if (randomResult <= BW_CHANCE_INSTANTBREAK)
                        {
                            // Setting damage to the remaining health makes this hit break the
                            // block however much damage was passed in.
                            damage = b.getCurrentBlockHealth();

                            if(this.BWEffect != null)
                            {
                                this.BWEffect();
                            }
                        }
                        break;
                    case Pickaxe.Chest:
                        randomResult = ResourceManager.rand.NextDouble();
                        if (randomResult <= CHEST_CHANCE_DOUBLEBLOCK)
                        {
                            // Adds one extra block to this break's award; iteration stays 1 when
                            // the roll misses.
                            iteration++;
                        }
                        break;
                }
            }
        }
        
        // Damage is applied after the rolls, so a rolled instant break takes effect on this same
        // hit.
        b.hitCurrentBlockHealth(damage, passiveHit);
        
        //Board Breaks when current block <= 0
        if (b.getCurrentBlockHealth() <= 0 && !this.nextLevelInProgress)
        {
            // Multipliers stack, for example Chest roll 2, active Fire power 3, a doubler result
            // of 1 gives 4, and an enchant quantity of 3 gives 12.
            if (PickaxePowerController.IsActive && PickaxeController.ActivePickaxe == Pickaxe.Fire)
            {
                iteration++;
            }
            iteration += (SpecialItems.GetBlockDoublerMultiple());

            if (this.isNextBlockEnchanted) //Enchant multiplier includes special awards please put this at the END of ALL MULTIPLIERS
            {
                // Math.Max keeps the factor at 1 or more, so an enchant quantity of 0 cannot wipe
                // out the award.
                iteration *= Math.Max(((EnchantSpell)PlayerController.EnchantSpell).CurrentBlockLevelEnchantQuantity, 1);
                ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.EnchantBlockBreak);

                if (b.currentBlock.BlockType == BlockIndex.Runic)
                {
                    Achievements.UnlockSpecial(Achievements.SpecialEvent.EnchantRunicBlock);
                }
            }

            //INVENTORY
            BlockIndex blockIndex = checkSpecialBlock(b.currentBlock.BlockType);

            // Set before the awards and coroutines, so a hit during changeLevel's delay cannot
            // break the block again.
            this.nextLevelInProgress = true;
            ResourceManager.AudioManager.audioPlay(b.getBlockBreakAudio(), iteration);
            ResourceManager.AudioManager.audioPlay(b.getBlockPickUpAudio(), iteration);
            if (GameData.vibrateEnabled)
            {
                InputController.Vibrate();
            }

            // A Runic block awards Runic dust in place of an inventory entry, with the same
            // iteration count.
            if (blockIndex == BlockIndex.Runic)
            {
                RunicDust.AwardRunic(iteration, true);
                ResourceManager.AudioManager.PlayRunicAdd();
            }
            else
            {
                GameData.AddBlockToInventory(blockIndex, iteration);
            }
            // Seasonal rolls happen once per break, whatever the iteration count.
            checkSpecialBreak(b);
            StartCoroutine(this.animateToCrack(b, true));
            // The arguments are evaluated at call time, so changeLevel receives the enchant flag
            // before the next line clears it.
            StartCoroutine(this.changeLevel(b, blockIndex, true, this.isNextBlockEnchanted, iteration, b.currentBlock.hasPlayerInteracted));
            DisenchantBlock();
        }
        else
        {
            // Partial hit: only the crack advances, and passive hits play no dig sound.
            base.StartCoroutine(this.animateToCrack(b, false));
            if (!passiveHit)
            {
                ResourceManager.AudioManager.audioPlay(b.getBlockDigAudio(), 1);
            }
        }
    }

    /// <summary>
    /// Returns SpookyCandy only when Pumpkin power is active in the Halloween season; otherwise the
    /// block is returned unchanged.
    /// </summary>
    private BlockIndex checkSpecialBlock(BlockIndex blockIndex)
    {
        if (PickaxePowerController.IsActive && PickaxeController.ActivePickaxe == Pickaxe.Pumpkin && GameData.ACTIVE_SEASON == Struts.SpecialEvent.Halloween)
        {
            return BlockIndex.SpookyCandy;
        }

        return blockIndex;
    }

    /// <summary>
    /// Rolls seasonal drops on a break. Harvest tries the Cornucopia while its level is 0, and
    /// tries the Pumpkin only when that roll misses or the Cornucopia is already held. Winter and
    /// NewYear share the Snow and Candy checks. Other seasons do nothing.
    /// </summary>
    private void checkSpecialBreak(Biome currentBiome)
    {
        double randomResult;
        switch (GameData.ACTIVE_SEASON)
        {
            case Struts.SpecialEvent.Harvest:
                randomResult = ResourceManager.rand.NextDouble();
                if (randomResult < GameData.CORNUCOPIA_CHANCE && GameData.seasonalItemLevels[(int)Struts.SeasonalItem.Cornucopia] == 0)
                {
                    ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);
                    ResourceManager.imagePulse.showIndicator((Texture2D)Resources.Load("Textures/Items/Seasonal/cornucopia"));
                    GameData.AwardUnlockableSeasonalItem(Struts.SeasonalItem.Cornucopia);
                }
                else if (PickaxeController.ActivePickaxe == Pickaxe.Pumpkin)
                {
                    randomResult = ResourceManager.rand.NextDouble();
                    if (randomResult < GameData.PUMPKIN_CHANCE_PUMPKINPPS)
                    {
                        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);
                        ResourceManager.imagePulse.showIndicator((Texture2D)Resources.Load("Textures/Items/Seasonal/pumpkin"));
                        GameData.AwardUnlockableSeasonalItem(Struts.SeasonalItem.Pumpkin);
                        GameData.recalculateDropChance(Struts.ItemType.SeasonalItem, (int)Struts.SeasonalItem.Pumpkin, ref GameData.PUMPKIN_CHANCE_PUMPKINPPS, GameData.BASE_PUMPKIN_CHANCE_PUMPKINPPS);
                    }
                }
                break;
            case Struts.SpecialEvent.NewYear:
            case Struts.SpecialEvent.Winter:
                // The snowflake chance is recalculated after each award, like the bone chance in
                // blockLevelHit.
                if (currentBiome.currentBlock.BlockType == BlockIndex.Snow)
                {
                    randomResult = ResourceManager.rand.NextDouble();
                    if (randomResult < GameData.SNOWFLAKE_CHANCE_SNOWFLAKEPPS)
                    {
                        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);
                        ResourceManager.imagePulse.showIndicator((Texture2D)Resources.Load("Textures/Items/Seasonal/snowflake"));
                        GameData.AwardUnlockableSeasonalItem(Struts.SeasonalItem.Snowflake);
                        GameData.recalculateDropChance(Struts.ItemType.SeasonalItem, (int)Struts.SeasonalItem.Snowflake, ref GameData.SNOWFLAKE_CHANCE_SNOWFLAKEPPS, GameData.BASE_SNOWFLAKE_CHANCE_SNOWFLAKEPPS);
                    }
                }

                if (PickaxeController.ActivePickaxe == Pickaxe.Candy && currentBiome.currentBlock.BlockType == BlockIndex.Candy)
                {
                    Achievements.UnlockSpecial(Achievements.SpecialEvent.CandyPickaxeonCandyBlock);

                    // The Santahat roll at 25% needs the gingerbread man already owned and the
                    // Santa hat not yet owned; PPS is recalculated after the award.
                    if (!GameData.seasonalTreasures[(int)Struts.SeasonalTreasure.SantaHat] && GameData.seasonalTreasures[(int)Struts.SeasonalTreasure.GingerBreadMan])
                    {
                        randomResult = ResourceManager.rand.NextDouble();
                        if (randomResult < 0.25)
                        {
                            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemPickaxe);
                            ResourceManager.imagePulse.showIndicator((Texture2D)Resources.Load("Textures/Items/Seasonal/Santahat"));
                            GameData.seasonalTreasures[(int)Struts.SeasonalTreasure.SantaHat] = true;
                            GameData.updatePPS();
                        }
                    }
                }

                break;
            default:
                return;
        }
    }

	/// <summary>
	/// breakValue scales the fraction of health lost to 0..10. With base health 200 and 130 left,
	/// it is 3.5. Starting from lastBreakIndex 0, materials 0, 1 and 2 are shown 0.01 s apart, and
	/// the index ends at 3.
	/// </summary>
	private IEnumerator animateToCrack(Biome curBiome, bool Broken)
    {
        // Clamping at 0 keeps breakValue at or below 10, so the index stays within the 11
        // materials.
        double currentBlockHealth = Math.Max(0, curBiome.getCurrentBlockHealth());
		if(Broken)
		{
            this.lastBreakIndex = 0;
            this.blockBreakObjRenderer.material = this.blockCrackMat[0];
		}
		else
		{
            double breakValue = 10.0 - (currentBlockHealth / curBiome.getCurrentBlockBaseHealth()) * 10.0;
			
            while ((int)breakValue > this.lastBreakIndex)
            {
                this.blockBreakObjRenderer.material = this.blockCrackMat[this.lastBreakIndex++];
				
				// Live health is checked on each step. If the block broke while the animation ran,
				// the crack resets to material 0 and the loop stops.
				if(curBiome.getCurrentBlockHealth() <= 0)
                {
                    this.blockBreakObjRenderer.material = this.blockCrackMat[0];
                    this.lastBreakIndex = 0;
					break;
				}
				
				yield return new WaitForSeconds(0.01f);
            }
		}

        yield return new WaitForSeconds(0);
	}

    /// <summary>
    /// Puts the crack back to its first material and restarts the index, the same state a break
    /// leaves.
    /// </summary>
    public void resetCrack()
    {
        this.lastBreakIndex = 0;
        this.blockBreakObjRenderer.material = this.blockCrackMat[0];
    }
}
