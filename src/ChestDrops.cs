using Newtonsoft.Json;
using System.Collections.Generic;
using static Struts;

/*
 * ANCHOR ChestDrops
 * This class represents the loot acquired from a chest
 */
public class ChestDrops
{
	#region Constant Values for Drop Rates and Block Numbers
	// Controls the spread of spawned Blocks in a Chest. # Refers to High Value (smaller) or Low Value (larger)
	[JsonProperty("sccmin")]
	public int SMALL_CHEST_COMMON_MIN = 15;
	[JsonProperty("sccmax")]
	public int SMALL_CHEST_COMMON_MAX = 25;
	[JsonProperty("scrmin")]
	public int SMALL_CHEST_RARE_MIN = 9;
	[JsonProperty("scrmax")]
	public int SMALL_CHEST_RARE_MAX = 12;
	[JsonProperty("scfcmin")]
	public int SMALL_CHEST_FUTURE_COMMON_MIN = 11;
	[JsonProperty("scfcmax")]
	public int SMALL_CHEST_FUTURE_COMMON_MAX = 16;
	[JsonProperty("scfrmin")]
	public int SMALL_CHEST_FUTURE_RARE_MIN = 2;
	[JsonProperty("scfrmax")]
	public int SMALL_CHEST_FUTURE_RARE_MAX = 5;
	// Big chests have a larger spread, but tend to be larger numbers overall
	[JsonProperty("bccmin")]
	public int BIG_CHEST_COMMON_MIN = 80;
	[JsonProperty("bccmax")]
	public int BIG_CHEST_COMMON_MAX = 300;
	[JsonProperty("bcrmin")]
	public int BIG_CHEST_RARE_MIN = 30;
	[JsonProperty("bcrmax")]
	public int BIG_CHEST_RARE_MAX = 60;
	[JsonProperty("bcfcmin")]
	public int BIG_CHEST_FUTURE_COMMON_MIN = 60;
	[JsonProperty("bcfcmax")]
	public int BIG_CHEST_FUTURE_COMMON_MAX = 220;
	[JsonProperty("bcfrmin")]
	public int BIG_CHEST_FUTURE_RARE_MIN = 15;
	[JsonProperty("bcfrmax")]
	public int BIG_CHEST_FUTURE_RARE_MAX = 40;

	// These control the kind of blocks in a chest.
	// f = Futuristic, -rr = Remaining Rare, s/bc- = Small or Big Chest Droprate
	[JsonProperty("sfb")]
	public double SMALL_FUTURE_BLOCK = 0.05;
	[JsonProperty("sfr")]
	public double SMALL_FUTURE_RARE = 0.1;
	[JsonProperty("scrr")]
	public double SMALL_CHEST_REMAINING_RARE = 0.03;
	[JsonProperty("bcrr")]
	public double BIG_CHEST_REMAINING_RARE = 0.1;

	// This controls the drop chance of extra cave growth speed in a chest.
	[JsonProperty("scpps")]
	public double SMALL_CHEST_PPS = 0.2;
	[JsonProperty("bcpps")]
	public double BIG_CHEST_PPS = 1;

	// This controls the drop chance of an upgrade in a chest.
	[JsonProperty("scu")]
	public double SMALL_CHEST_UPGRADE = 0.05;
	[JsonProperty("bcu")]
	public double BIG_CHEST_UPGRADE = 0.4;

	// This controls the drop chance of a new pickaxe in a chest.
	[JsonProperty("scp")]
	public double SMALL_CHEST_PICKAXE = 0.005;
	[JsonProperty("bcp")]
	public double BIG_CHEST_PICKAXE = 0.2;
	#endregion

	#region Properties and Internal Value Storage

	[JsonIgnore]
	public ChestSize size { get; private set; }
	[JsonIgnore]
	public BlockIndex[] generatedBlocks { get; private set; }
	[JsonIgnore]
	public int[] blockQuantity { get; private set; }
	[JsonIgnore]
	public PPSCompanion? genPPScompanion { get; private set; }
	[JsonIgnore]
	public SeasonalItem? genSeasonalItem { get; private set; }
	[JsonIgnore]
	public ChestTreasure? genChestTreasure { get; private set; }
	[JsonIgnore]
	public SeasonalTreasure? genSeasonalTreasure { get; private set; }
	[JsonIgnore]
	public Pickaxe? genPickaxe { get; private set; }

	#endregion

	#region Logic Functions for Gen + Rolls

	/// <summary>
	/// Rolls a fresh set of loot for one chest. Every generated field is reset first, so calling
	/// this again on the same instance never keeps an item from an earlier chest. Blocks are rolled
	/// before the other items, and those rolls draw from the shared random sources, so reordering
	/// the calls changes which results a given seed produces.
	/// </summary>
	public void CalculateRolls(ChestSize ChestSize)
	{
		size = ChestSize;
		genPPScompanion = null;
		genSeasonalItem = null;
		genChestTreasure = null;
		genSeasonalTreasure = null;
		genPickaxe = null;

		generatedBlocks = new BlockIndex[5];
		blockQuantity = new int[5];

		rollBlocks();

		rollPPSItem();
		rollPickAxe();
		rollTreasure();
	}

	/// <summary>
	/// Conducts a "Roll" and determines if it passes based on a passed number
	/// 1 = 100% 0 = 0%
	/// </summary>
	/// <param name="chance">Number from 1 to 0 for the percent.</param>
	private bool RollFor(double chance)
	{
		// NextDouble returns values in [0, 1) and the test is inclusive, so a chance of 1 always
		// passes. A chance of 0 passes only when the roll is exactly 0.
		double rollValue = ResourceManager.rand.NextDouble();
		return rollValue <= chance;
	}

	private void rollPPSItem()
	{
		double ppsChance = size == ChestSize.big ? BIG_CHEST_PPS : SMALL_CHEST_PPS;

		if (RollFor(ppsChance))
		{
			int ppsCompanionCount = Struts.GetEnumValues(typeof(PPSCompanion)).Count;

			// Get a list of the seasonal items
			List<SeasonalItem> smList = new List<SeasonalItem>(SeasonalItem_availableList);

			if (smList.Count > 0)
			{
				// Prune list of items the player already has
				foreach (SeasonalItem si in SeasonalItem_unstackables)
				{
					// Unstackable seasonal items are dropped once the player holds at least one
					// level of them.
					if (GameData.seasonalItemLevels[(int)si] > 0)
					{
						smList.Remove(si);
					}
				}

				// Prune out the inappropriate items
				if (size != ChestSize.big)
				{
					foreach (SeasonalItem sm in SeasonalItem_smChestBlacklist)
					{
						if (smList.Contains(sm))
						{
							smList.Remove(sm);
						}
					}
				}

				// Remove Chest blacklisted items
				foreach (SeasonalItem careSM in SeasonalItem_ChestBlacklist)
				{
					if (smList.Contains(careSM))
					{
						smList.Remove(careSM);
					}
				}

			}

			// Sample of seasonal comps, and if we get one, overwrite PPSCompanion
			if (smList.Count > 0 && RollFor(0.2))
			{
				// A seasonal item wins here about 20% of the time. Otherwise the roll below draws
				// uniformly across companions and the remaining seasonal items, so seasonal items
				// also get a second chance there.
				int pReceived = UnityEngine.Random.Range(0, smList.Count);
				genSeasonalItem = smList[pReceived];
			}
			else // else random item from the companions and seasonal items together
			{
				int total_count = ppsCompanionCount + smList.Count;
				int randItemPPS = UnityEngine.Random.Range(0, total_count);
				// Indices below the companion count map straight to PPSCompanion values. For
				// example, with 6 companions and 2 seasonal items, a roll of 7 picks smList[1].
				if (randItemPPS >= ppsCompanionCount)
				{
					int s_index = randItemPPS - ppsCompanionCount;
					genSeasonalItem = smList[s_index];
				}
				else
				{
					genPPScompanion = (PPSCompanion)randItemPPS;
				}
			}
		}
	}

	private void rollTreasure()
	{
		double upgradeChance = size == ChestSize.big ? BIG_CHEST_UPGRADE : SMALL_CHEST_UPGRADE;

		// After enough small chests, use the big chest chance
		if (size != ChestSize.big && GameData.chestMemUpgrade >= (int)((1.2) / SMALL_CHEST_UPGRADE))
		{
			upgradeChance = BIG_CHEST_UPGRADE;
		}

		if (RollFor(upgradeChance))
		{
			// Get Normal Treasures
			List<int> treasures = Struts.GetEnumValues(typeof(ChestTreasure));

			// Remove any already held items
			for (int i = 0; i < GameData.chestTreasures.Length; i++)
			{
				if (GameData.chestTreasures[i])
				{
					// This removes by value, so it relies on each ChestTreasure value matching its
					// index in chestTreasures.
					treasures.Remove(i);
				}
			}

			// If we passed a second check on the chest, leave out rare items
			if (RollFor(upgradeChance))
			{
				// Remove rare items
				foreach (ChestTreasure rare in ChestTreasureRares)
				{
					if (treasures.Contains((int)rare))
					{
						treasures.Remove((int)rare);
					}
				}
			}

			// Get Seasonal Treasures
			List<SeasonalTreasure> seasonaltreasures = new List<SeasonalTreasure>(SeasonalTreasure_availableList);

			if (seasonaltreasures.Count > 0)
			{
				// Prune out the Chest Blacklisted items
				foreach (SeasonalTreasure sm in SeasonalTreasure_ChestBlacklist)
				{
					if (seasonaltreasures.Contains(sm))
					{
						seasonaltreasures.Remove(sm);
					}
				}

				// We also need to prune out any already-bought seasonal treasures from this list
				for (int i = 0; i < GameData.seasonalTreasures.Length; i++)
				{
					if (seasonaltreasures.Contains((SeasonalTreasure)i) && GameData.seasonalTreasures[i])
					{
						seasonaltreasures.Remove((SeasonalTreasure)i);
					}
				}
			}

			int totalAvailable = treasures.Count + seasonaltreasures.Count;

			// Only roll for treasure if there are still treasures to give
			if (totalAvailable > 0)
			{
				int rTrea = UnityEngine.Random.Range(0, totalAvailable);
				if (rTrea >= treasures.Count)
				{
					int specialIndex = rTrea - treasures.Count;
					genSeasonalTreasure = seasonaltreasures[specialIndex];
				}
				else
				{
					genChestTreasure = (ChestTreasure)treasures[rTrea];
				}
			}
		}
	}

	private void rollPickAxe()
	{
		double pickChance = size == ChestSize.big ? BIG_CHEST_PICKAXE : SMALL_CHEST_PICKAXE;

		// After enough small chests, a pickaxe is guaranteed
		if (size != ChestSize.big && GameData.chestMemPickaxe >= (int)((1.2) / SMALL_CHEST_PICKAXE))
		{
			pickChance = 1.0;
		}

		//If you have not unlocked any pickaxes to drop, a big chest always rolls for one
		if (size == ChestSize.big && !PickaxeController.HasUnlockedADropablePickaxe())
		{
			pickChance = 1.0;
		}

		else if (size == ChestSize.big && GameData.chestMemPickaxeLg >= (int)((1.4) / BIG_CHEST_PICKAXE))
		{
			pickChance = 1.0;
		}

		if (RollFor(pickChance))
		{
			List<Pickaxe> pList = PickaxeController.GetDropables();
			PrunePickaxeDrops(ref pList);

			if (pList.Count > 0)
			{
				genPickaxe = pList[UnityEngine.Random.Range(0, pList.Count)];
				// Fire gets one reroll from the same list, which lowers its odds without excluding
				// it; the reroll can land on Fire again.
				if (genPickaxe == Pickaxe.Fire)
				{
					genPickaxe = pList[UnityEngine.Random.Range(0, pList.Count)];
				}
			}
		}
	}

	private void PrunePickaxeDrops(ref List<Pickaxe> pList)
	{
		// This finds the highest unlocked biome index. Unlocked flags above a gap still count.
		int top = 0;
		for (int i = 0; i < GameData.biomesUnlocked.Length; i++)
		{
			if (GameData.biomesUnlocked[i])
			{
				top = i;
			}
		}

		List<Pickaxe> toPrune = new List<Pickaxe>();

		foreach (Pickaxe p in pList)
		{
			if ((int)PickaxeController.GetBiomeAffinity(p) > top)
			{
				toPrune.Add(p);
			}
			// A pickaxe can be added to toPrune twice, and the removal loop handles duplicates by
			// removing it again.
			if (PickaxeController.isSeasonal(p) && GameData.ACTIVE_SEASON != PickaxeController.GetSeason(p))
			{
				toPrune.Add(p);
			}
		}

		foreach (Pickaxe p in toPrune)
		{
			pList.Remove(p);
		}
	}

	private void rollBlocks()
	{
		if (size == ChestSize.big)
		{
			// Get 2 Futuristic Rare Blocks
			for (int i = 0; i < 2; i++)
			{
				// The quantities for these two slots are set later by GenBlockQuantities, as with
				// every other slot.
				generatedBlocks[i] = GenFutureRareBlock(size);
			}

			// Get 1 Rare from Current Biome
			generatedBlocks[2] = GenRareBlock();
			// This value is overwritten by GenBlockQuantities, because every slot is recomputed
			// there.
			blockQuantity[2] = UnityEngine.Random.Range(BIG_CHEST_RARE_MIN, BIG_CHEST_RARE_MAX);

			// Get 2 Random Blocks
			for (int i = 3; i < 5; i++)
			{
				if (RollFor(BIG_CHEST_REMAINING_RARE))
				{
					generatedBlocks[i] = GenRareBlock();
				}
				else
				{
					generatedBlocks[i] = GenCommonBlock();
				}
			}
		}

		else // If chest is Small
		{
			// Roll for Futuristic Item and set it to block 1 if it exists
			int index = 1;
			if (RollFor(SMALL_FUTURE_BLOCK))
			{
				if (RollFor(SMALL_FUTURE_RARE))
				{
					generatedBlocks[0] = GenFutureRareBlock(size);
				}
				else
				{
					generatedBlocks[0] = GenFutureCommonBlock(size);
				}
			}
			else
			{
				index = 0;
			}

			// Get 5 - index from player's past
			for (int i = index; i < 5; i++)
			{
				// Only get rare blocks if we have visited the chest's biome
				if ((i > 0 && GameData.biomesUnlocked[i]) && RollFor(SMALL_CHEST_REMAINING_RARE))
				{
					generatedBlocks[i] = GenRareBlock();
				}
				else
				{
					generatedBlocks[i] = GenCommonBlock();
				}
			}
		}

		// Set Quantities based on commons/rares
		GenBlockQuantities();

		// Shuffle the blocks
		ShuffleBlockArray();
		ResourceManager.psChest.setBlocks(generatedBlocks);
	}

	private void GenBlockQuantities()
	{
		// Small Chests have smaller Quantities
		for (int i = 0; i < generatedBlocks.Length; i++)
		{
			int min, max;
			// A block counts as futuristic when its biome lies past the top unlocked biome. Its
			// quantity range is chosen by that, not by how the block was generated.
			bool isFutureBlock = Inventory.BiomeIndexForBlock(generatedBlocks[i]) > GameData.TopBiomeIndex();
			if (isFutureBlock)
			{
				if (Inventory.IsBlockRare(generatedBlocks[i]))
				{
					min = size == ChestSize.big ? BIG_CHEST_FUTURE_RARE_MIN : SMALL_CHEST_FUTURE_RARE_MIN;
					max = size == ChestSize.big ? BIG_CHEST_FUTURE_RARE_MAX : SMALL_CHEST_FUTURE_RARE_MAX;
				}
				else
				{
					min = size == ChestSize.big ? BIG_CHEST_FUTURE_COMMON_MIN : SMALL_CHEST_FUTURE_COMMON_MIN;
					max = size == ChestSize.big ? BIG_CHEST_FUTURE_COMMON_MAX : SMALL_CHEST_FUTURE_COMMON_MAX;
				}
			}
			else if (Inventory.IsBlockRare(generatedBlocks[i]))
			{
				min = size == ChestSize.big ? BIG_CHEST_RARE_MIN : SMALL_CHEST_RARE_MIN;
				max = size == ChestSize.big ? BIG_CHEST_RARE_MAX : SMALL_CHEST_RARE_MAX;
			}
			else
			{
				min = size == ChestSize.big ? BIG_CHEST_COMMON_MIN : SMALL_CHEST_COMMON_MIN;
				max = size == ChestSize.big ? BIG_CHEST_COMMON_MAX : SMALL_CHEST_COMMON_MAX;
			}

			// Unity's integer Random.Range excludes the max, so for example 15..25 yields 15 to
			// 24.
			blockQuantity[i] = UnityEngine.Random.Range(min, max);
		}
	}

	private void ShuffleBlockArray()
	{
		for (int i = 0; i < 5; i++)
		{
			// This is a Fisher–Yates shuffle. Each position i swaps with a uniform index in [i,
			// 4].
			int rIndex = i + (int)(ResourceManager.rand.NextDouble() * (5 - i));
			if (rIndex != i)
			{
				BlockIndex temp = generatedBlocks[rIndex];
				generatedBlocks[rIndex] = generatedBlocks[i];
				generatedBlocks[i] = temp;
				int temp2 = blockQuantity[rIndex];
				blockQuantity[rIndex] = blockQuantity[i];
				blockQuantity[i] = temp2;
			}
		}
	}

	/// <summary>
	/// These removals keep a chest from repeating any block already placed in it, including entries
	/// still at their default value.
	/// </summary>
	private void RemoveIneligibleBlocks(ref List<BlockIndex> bList)
	{
		for (int i = 0; i < 5; i++)
		{
			if (bList.Contains(generatedBlocks[i]))
			{
				bList.Remove(generatedBlocks[i]);
			}
		}
	}

	private BlockIndex GenRareBlock(int? forcedBiomeIndex = null)
	{
		int biome = forcedBiomeIndex ?? GameData.TopBiomeIndex();
		// If a biome has no unused rare left, the search walks down through lower biomes. When
		// none remain at all, it falls back to a common block.
		for (int i = biome; i >= 0; i--)
		{
			List<BlockIndex> rareList = Inventory.Rare_UpToBiome((Biomes)i);
			RemoveIneligibleBlocks(ref rareList);
			if (rareList.Count > 0)
			{
				return rareList[UnityEngine.Random.Range(0, rareList.Count)];
			}
		}
		return GenCommonBlock();
	}

	private BlockIndex GenCommonBlock()
	{
		int rBiome;
		double thisBiome = 0.55;
		double downOneBiome = 0.9;
		double randDouble = ResourceManager.rand.NextDouble();
		// The split is 55% top biome, 35% an older biome and 10% the next locked biome.
		if (randDouble <= thisBiome)
		{
			rBiome = GameData.TopBiomeIndex();
		}
		else if (randDouble <= downOneBiome)
		{
			if (GameData.TopBiomeIndex() < 2)
			{
				rBiome = 0;
			}
			else
			{
				// The upper bound is exclusive, so this yields biomes 0 to top-2 and never top-1.
				rBiome = UnityEngine.Random.Range(0, GameData.TopBiomeIndex() - 1);
			}
		}
		else
		{
			rBiome = GameData.TopBiomeIndex() + 1;
		}

		// At most three biomes are tried, stepping downward, or upward from 0. Dirt is the final
		// fallback.
		for (int i = 0; i < 3; i++)
		{
			List<BlockIndex> comList = Inventory.Common_FromBiome((Biomes)rBiome);
			RemoveIneligibleBlocks(ref comList);
			if (comList.Count > 0)
			{
				return comList[UnityEngine.Random.Range(0, comList.Count)];
			}
			if (rBiome > 0)
			{
				rBiome -= 1;
			}
			else
			{
				rBiome += 1;
			}
		}
		return BlockIndex.Dirt;
	}

	private Biomes GenFutureBiome(ChestSize ChestSZ)
	{
		Biomes bBiome;
		// Number of biomes beyond the top unlocked one
		int giveableBiomesLeft = (GameData.biomesUnlocked.Length - 1) - GameData.TopBiomeIndex();

		if (giveableBiomesLeft > 1)
		{
			// first one is 100%. We then just need to variably chance the next ones
			List<double> biomeChances = new List<double>();

			if (ChestSZ == ChestSize.big)
			{
				// Each extra biome scales the existing weights by rollPercent and appends 1 -
				// rollPercent, so the weights always sum to 1. For a big chest with 3 biomes left,
				// this gives 0.3, 0.3 and 0.4.
				biomeChances.Add(0.5); // Next Biome - bonus
				biomeChances.Add(0.5); // Remainder

				giveableBiomesLeft -= 2;
				while (giveableBiomesLeft > 0)
				{
					giveableBiomesLeft--;
					double rollPercent = 0.6; // 0.9 for small chest. 0.6 for big chest
					List<double> newList = new List<double>();
					foreach (double d in biomeChances)
					{
						newList.Add(d * rollPercent);
					}
					newList.Add(1 - rollPercent);
					biomeChances = newList;
				}
			}
			else
			{
				biomeChances.Add(0.9);
				biomeChances.Add(0.1);

				giveableBiomesLeft -= 2;
				while (giveableBiomesLeft > 0)
				{
					giveableBiomesLeft--;
					double rollPercent = 0.9; // 0.9 for small chest. 0.6 for big chest
					List<double> newList = new List<double>();
					foreach (double d in biomeChances)
					{
						newList.Add(d * rollPercent);
					}
					newList.Add(1 - rollPercent);
					biomeChances = newList;
				}
			}

			// Sorting in descending order means the largest weight maps to the nearest locked
			// biome.
			biomeChances.Sort();
			biomeChances.Reverse();

			double randFuture = ResourceManager.rand.NextDouble();

			// Now, interate over our biome chances and do a 'cascade' of additions. IF X < SumRollTotal, then it's the biome.
			int rBiome = -1; // -1 is a failure value
			// The final weight is never tested. A roll that falls past the earlier sums gives -1,
			// which maps to the last biome.
			for (int i = 0; i < biomeChances.Count - 1; i++)
			{ // last one can never be hit by random roll
				double rollSum = biomeChances[0];
				for (int j = 1; j <= i; j++)
				{
					rollSum += biomeChances[j];
				}
				if (randFuture < rollSum)
				{
					rBiome = i;
					break;
				}
			}
			if (rBiome < 0)
			{
				bBiome = (Biomes)(GameData.biomesUnlocked.Length - 1);
			}
			else
			{
				int biomeInt = (GameData.TopBiomeIndex() + 1) + rBiome;
				bBiome = (Biomes)biomeInt;
			}
		}
		else
		{
			bBiome = (Biomes)(GameData.biomesUnlocked.Length - 1);
		}
		return bBiome;
	}

	private BlockIndex GenFutureRareBlock(ChestSize ChestSZ)
	{
		Biomes bBiome = GenFutureBiome(ChestSZ);

		// Futuristic biomes at or below Cave use Cave's rare list plus Iron.
		if ((int)bBiome <= (int)Biomes.Cave)
		{
			List<BlockIndex> rareList = Inventory.Rare_UpToBiome(Biomes.Cave);
			rareList.Add(BlockIndex.Iron); // Iron doesn't get a proper fall-thru here, F2P
			RemoveIneligibleBlocks(ref rareList);
			if (rareList.Count > 0)
			{
				return rareList[UnityEngine.Random.Range(0, rareList.Count)];
			}
			else
			{
				return GenCommonBlock();
			}
		}
		else
		{
			return GenRareBlock((int)bBiome);
		}
	}

	private BlockIndex GenFutureCommonBlock(ChestSize ChestSZ)
	{
		Biomes bBiome = GenFutureBiome(ChestSZ);
		List<BlockIndex> comList = Inventory.Common_FromBiome(bBiome);
		// There is no fallback here, so this assumes the biome's common list is not empty.
		return comList[UnityEngine.Random.Range(0, comList.Count)];
	}
	#endregion
}
