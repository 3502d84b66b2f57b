/*
 * Defines the enchantment ability: its level, from 1 to 5, sets CurrentBlockLevelEnchantQuantity
 * through EnchantDefinition (2 per level, 2 to 10) and a fixed one-second duration. A successful
 * base activation spawns the level-specific spell prefab and counts the use. Level changes,
 * unlocks and upgrades re-read the per-level values after the base class changes Level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EnchantSpell : Ability {

	//RESTRICTIONS

	const int ENCHANT_MAX_LEVEL = 5;

	public int CurrentBlockLevelEnchantQuantity;

	struct EnchantDefinition
	{
		public int EnchantBlocksToAward;

		public EnchantDefinition(int enchantLevel)
		{
			var def = new Dictionary<int, EnchantDefinition> 
			{
				{ 1, new EnchantDefinition{ EnchantBlocksToAward = 2 }},
				{ 2, new EnchantDefinition{ EnchantBlocksToAward = 4}},
				{ 3, new EnchantDefinition{ EnchantBlocksToAward = 6 }},							
				{ 4, new EnchantDefinition{ EnchantBlocksToAward = 8 }},
				{ 5, new EnchantDefinition{ EnchantBlocksToAward = 10 }}
			};

			// The indexer throws KeyNotFoundException for any level outside 1 to 5, which is why
			// UpdateEnchantStats returns early below level 1.
			EnchantBlocksToAward = def[enchantLevel].EnchantBlocksToAward;

		}
	} 

    Dictionary<int, string> AbilityLevelDescription = new Dictionary<int, string>{
		{ 1, "2 x Current Block" },
		{ 2, "4 x Current Block" },
		{ 3, "6 x Current Block" },
		{ 4, "8 x Current Block" },
		{ 5, "10 x Current Block" }
	}; 
		
	public EnchantSpell(int baseCoolDownValue)  : base(baseCoolDownValue)
	{
		CurrentAbility = AbilityType.EnchantSpell;
		AbilityName = "Multiply Enchantment";
		AbilityShortName = "Enchantment";
		AbilityDescription = "Casting the Multiply Enchantment\nwill imbue the current block with\nmultiply, causing it to drop more\nblocks when broken.";
		SetMaxLevel(ENCHANT_MAX_LEVEL);
		UpdateEnchantStats();
	}

	public override bool ActivateAbility()
	{	
		bool canActivate = base.ActivateAbility();

		if(canActivate)
		{
			// The prefab path is built from the level, so level 2 loads EnchantSpellLevel2.
			UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Abilities/EnchantSpellLevel" + Level));

            GameData.AbilitySpellUsageCounter += 1;

		}

		return canActivate;
	}


	public override void SetLevel(int level)
	{
		base.SetLevel(level);
		UpdateEnchantStats();
		base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);

	}

	public void UpdateEnchantStats()
	{
		if(Level < 1) return;
		
		var eDef = new EnchantDefinition(Level);

		this.CurrentBlockLevelEnchantQuantity = eDef.EnchantBlocksToAward;
		// A one-second active phase: SetInUseState copies this into Duration, and since
		// UpdateDurationEvent ends at Duration <= 1, the first duration tick already moves the
		// ability on to its cool-down.
		this.BaseDuration = 1;
	}
	
	public override void UnlockAbility()
	{
		base.UnlockAbility();
		UpdateEnchantStats();
	}
	
	public override void UpgradeAbility()
	{
		base.UpgradeAbility();
		UpdateEnchantStats();
		base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);


	}

}
