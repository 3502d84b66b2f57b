/*
 * Defines the crit potion ability: each level from 1 to 5 gives a 30-second duration and a crit
 * chance taken from PotionDefinition, stored as a fraction. A successful base activation spawns
 * the level's potion prefab plus a crit particle effect timed to the duration. When the cool-down
 * starts, damage stats are refreshed again. Level changes, unlocks and upgrades re-read the
 * per-level values after Level changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PotionCritAbility : Ability {
	
	//RESTRICTIONS
	
	const int POTION_MAX_LEVEL = 5;
	
	
	struct PotionDefinition
	{
		public int Duration;
		public float CritChance;
		
		public PotionDefinition(int potionLevel)
		{
			var def = new Dictionary<int, PotionDefinition> 
			{
				{ 1, new PotionDefinition{ CritChance = 10, Duration = 30 }},
				{ 2, new PotionDefinition{ CritChance = 20, Duration = 30}},
				{ 3, new PotionDefinition{ CritChance = 40, Duration = 30 }},							
				{ 4, new PotionDefinition{ CritChance = 80, Duration = 30 }},
				{ 5, new PotionDefinition{ CritChance = 100, Duration = 30 }}							
			};
			
			PotionDefinition p;
			// Unlike the other abilities' tables, an unknown level yields zero crit chance and
			// zero duration instead of throwing.
			if(def.TryGetValue(potionLevel, out p))
			{
				CritChance = p.CritChance;
				Duration = p.Duration;
				
			}
			else
			{
				CritChance = 0;
				Duration = 0;
			}
		}
	} 

	Dictionary<int, string> AbilityLevelDescription = new Dictionary<int, string>{
		{ 1, "+10 % Crit Chance" },
		{ 2, "+20 % Crit Chance" },
		{ 3, "+40 % Crit Chance" },
		{ 4, "+80 % Crit Chance" },
		{ 5, "100 % Crit Chance" }
	};
	

	
	public float CritChance { get; private set; }
	
	public PotionCritAbility(int baseCoolDownInSeconds) : base(baseCoolDownInSeconds)
	{
		CurrentAbility = AbilityType.CritChancePotion;
		AbilityName = "Critical Strike Potion";
		AbilityShortName = "Potion";
		AbilityDescription = "Drinking the Critical Strike Potion\nwill grant you a temporary\nincrease of Critical Strike Chance.";
		SetMaxLevel(POTION_MAX_LEVEL);
		UpdatePotionStats();
	}
	
	
	public override bool ActivateAbility()
	{
		bool canActivate = base.ActivateAbility();
		
		if(canActivate)
		{
			UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Abilities/PotionLevel" + PlayerController.Potion.Level));
			var critParticleEffect = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Abilities/CritParticleEffect"));
			// Duration was just set from BaseDuration during activation, so the effect lives as
			// long as the ability is in use, for example 30 seconds.
			GameObject.Destroy(critParticleEffect, Duration);

            GameData.AbilityPotionUsageCounter += 1;

        }
		
		return canActivate;
	}
	
	public override void SetLevel(int level)
	{
		base.SetLevel(level);
		UpdatePotionStats();
		base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);
	}
	
	private void UpdatePotionStats() 
	{
		if (Level < 1) return;
		
		var pDef = new PotionDefinition( Level );
		
		this.BaseDuration = pDef.Duration;
		// The table holds percentages, so level 3 stores 40 / 100 = 0.4.
		this.CritChance = pDef.CritChance / 100.0f;
		
		
	}
	
	public override void UnlockAbility()
	{
		base.UnlockAbility();
		UpdatePotionStats();
		
	}
	
	public override void UpgradeAbility()
	{
		base.UpgradeAbility();
		UpdatePotionStats();
		base.UpdateAbilityDescriptionLevels(AbilityLevelDescription);
		
		
		
	}
	
	public override void ActivateCoolDown()
	{
		base.ActivateCoolDown();
		
		Damage.UpdateCurrentStats();
	}
	
	
	
}
