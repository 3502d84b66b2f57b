/*
 * Defines the drill ability on top of Ability. Its level, from 1 to 5, picks a drill tier whose
 * duration and display name come from DrillDefinition, and its description table feeds the shared
 * level texts. Activation runs the base checks first, and only when they pass does it capture
 * pickaxe max damage, spawn the drill prefab and count the use. Level changes, unlocks and
 * upgrades each re-apply the tier stats after the base class has updated Level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Drill : Ability {

	//RESTRICTIONS

	public enum DrillType
	{
		Iron 	= 1,
		Gold 	= 2,
		Diamond = 3,
		Emerald	= 4,
		Ruby 	= 5
	}

	const int DRILL_MAX_LEVEL = 5;

	struct DrillDefinition
	{
		public int duration;
		public string descriptor;

		public DrillDefinition(DrillType drillType)
		{
			var def = new Dictionary<DrillType, DrillDefinition> 
			{
				{ DrillType.Iron , new DrillDefinition{ duration = 10, descriptor = "Iron Drill"   }},
				{ DrillType.Gold , new DrillDefinition{ duration = 15, descriptor = "Gold Drill"   }},
				{ DrillType.Diamond , new DrillDefinition{ duration = 25, descriptor = "Diamond Drill" }},							
				{ DrillType.Emerald , new DrillDefinition{ duration = 40, descriptor = "Emerald Drill" }},
				{ DrillType.Ruby , new DrillDefinition{ duration = 60, descriptor = "Ruby Drill" }}
			};

			duration = def[drillType].duration;
			descriptor = def[drillType].descriptor;
		}
	} 

    Dictionary<int, string> AbilityLevelDescription = new Dictionary<int, string>{
		{ 1, "10 seconds" },
		{ 2, "15 seconds" },
		{ 3, "25 seconds" },
		{ 4, "40 seconds" },
		{ 5, "60 seconds" }
	};

		
	public Drill(int baseCoolDownValue) : base(baseCoolDownValue)
	{
		CurrentAbility = AbilityType.Drill;
		AbilityName = "Drill";
		AbilityShortName = "Drill";
		AbilityDescription = "The Drill will dig through blocks dealing\nsustained damage for a limited time.";
		SetMaxLevel(DRILL_MAX_LEVEL);
		UpdateDrillStats();
	}

	public override bool ActivateAbility()
	{			
		bool canActivate = base.ActivateAbility();

		if(canActivate)
		{
			// Snapshot of the current max pickaxe damage, which the spawned drill object reads to
			// set the damage of each hit.
			this.DamageAbility = PickaxeController.GetMaxDamage();

			UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Abilities/Drill"));

            GameData.AbilityDrillUsageCounter += 1;

		}

		return canActivate;
	}

	public override void SetLevel(int level)
	{
		base.SetLevel(level);
		UpdateDrillStats();
		base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);

	}

	public void UpdateDrillStats()
	{
		if(Level < 1) return;
		
		// Level maps straight onto the DrillType values, so level 3 casts to Diamond; the Level <
		// 1 guard above avoids casting 0, which has no table entry.
		var drillType = (DrillType) Level;
		var dDef = new DrillDefinition(drillType);

		this.Duration = dDef.duration;
		this.BaseDuration = dDef.duration;
		this.AbilityName = dDef.descriptor;

		
	}
	
	public override void UnlockAbility()
	{
		base.UnlockAbility();
		UpdateDrillStats();
	}
	
	public override void UpgradeAbility()
	{
		base.UpgradeAbility();
		UpdateDrillStats();
		base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);

	}


}
