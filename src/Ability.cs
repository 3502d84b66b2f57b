using System.Collections.Generic;
using UnityEngine;
using System;


/// <summary>
/// Base for the four timed powers; each has a level, a cost per level, a duration while in use and
/// a cooldown counted down one tick per second on the shared "PlayerController" timer.
/// </summary>
public class Ability 
{

    
		
		
	public enum AbilityType
	{
		Drill,
		TNT,
		CritChancePotion,
		EnchantSpell
	}

	
	
	/// <summary>
	/// Locked until the level is above zero; Ready -&gt; InUse -&gt; OnCoolDown -&gt; Ready is the
	/// normal cycle.
	/// </summary>
	public enum AbilityState
	{
		Locked,
		Ready,
		OnCoolDown,
		InUse
	}

		//Ability Variables
		
		
	//Restrictions
	public Ability.AbilityType CurrentAbility 
	{
		get;
		set;
	}
	
	public AbilityState CurrentAbilityState 
	{
		get;
		private set;
	}

	public int Level
	{
		get;
		private set;
	}

	private int CostBase;

	
	//CoolDown
	public int BaseCoolDown
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Seconds left before the ability can be activated again; any value above zero blocks
	/// ActivateAbility.
	/// </summary>
	public int CoolDown 
	{
		get;
		set;
	}

	//Duration
	public float BaseDuration 
	{
		get;
		set;
	}
	
	public float Duration 
	{
		get;
		set;
	}



	//Upgrades
	public int NextLevelRunicCost
	{
		get;
		private set;
	}

	private int MaxLevel;

	public double DamageAbility 
	{
		get; 
		set;
	}




	//UI Variables
	public string AbilityName 
	{
		get;
		set;
	}

	public string AbilityShortName 
	{
		get;
		set;
	}

	public string AbilityDescription 
	{
		get;
		set;
	}

	public string DurationText
	{
		get;
		private set;
	}
	
	public string CoolDownText 
	{
		get;
		private set;
	}

	public bool CoolDownTextBig 
	{
		get;
		private set;
	}

	public string CurrentLevelAbilityStat
	{
		get;
		private set;
	}

	public string NextLevelAbilityStat
	{
		get;
		private set;
	}

	//--------------------------------------------
	//Ability Constructor
	//--------------------------------------------

	public Ability(int baseCoolDownInSeconds) 
	{
		this.DurationText = string.Empty;
		this.BaseCoolDown = baseCoolDownInSeconds;
		this.CoolDown = 0;
		this.CurrentAbilityState = AbilityState.Locked;
		this.Level = 0;
	}

	/// <summary>
	/// One flag guards both the duration and the cooldown subscription, so only one of the two tick
	/// handlers is ever attached at a time.
	/// </summary>
	private bool mSubscribed = false;

	//--------------------------------------------
	//FUNCTIONS (should) ONLY BE CALLED BY THE UI
	//--------------------------------------------

	public virtual bool ActivateAbility() 
	{
		// Checked first so a pending cooldown blocks use even when the state reads Ready, as after
		// loading a save.
		if(IsInCoolDown()) return false;

		if(CurrentAbilityState == AbilityState.Ready && Level > 0)
		{
			SetInUseState();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Restores the cool down.
	/// </summary>
	public void RestoreCoolDown()
	{
		// Sets the state before ActivateCoolDown, which leaves the state alone when already
		// subscribed.
		if(this.CurrentAbilityState == AbilityState.Locked) return;

		this.CurrentAbilityState = AbilityState.OnCoolDown;
		this.CoolDown = BaseCoolDown;
		ActivateCoolDown();
	}

	/// <summary>
	/// Resets the cool down.
	/// </summary>
	public void ResetCoolDown()
	{
		// Only clears the counter; the state is left as it is, so an ability still OnCoolDown
		// stays so until its next tick.
		this.CoolDown = 0;
	}

	/// <summary>
	/// Calls when user has activated the ability. This will set in use state immediatly.
	/// Does nothing while the ability is locked.
	/// </summary>
	
	private void SetInUseState() 
	{
		if(this.CurrentAbilityState == AbilityState.Locked) return;
		
		this.Duration = BaseDuration;
		// Cooldown is set here so IsInCoolDown already blocks a second activation while the
		// ability is running.
		this.CoolDown = BaseCoolDown;
		
		this.CurrentAbilityState = AbilityState.InUse;

		// If the flag is still set from a running cooldown the duration handler is never attached
		// and the ability stays InUse.
		if(!mSubscribed)
		{
			TimerController.SubscribeToTimer("PlayerController", UpdateDurationEvent);
			mSubscribed = true;
		}
	}

	/// <summary>
	/// This starts the cool down of the ability and should be called once the ability has been fully used.
	/// Set cool dowm time
	/// </summary>

	public virtual void ActivateCoolDown()
	{
		if(this.CurrentAbilityState == AbilityState.Locked) return;

		// The flag prevents a second subscription, which would count the cooldown down twice per
		// second.
		if(!mSubscribed)
		{
			Debug.Log("Setting to cooldown "+AbilityName);

			this.CurrentAbilityState = AbilityState.OnCoolDown;

			Debug.Log("Current ability state "+CurrentAbilityState + " "+AbilityName);

			TimerController.SubscribeToTimer("PlayerController", UpdateCoolDownEvent);
			mSubscribed = true;

			Achievements.EventAbilityUsage();

			// The upgrade tutorial is tied to the first use of a level 1 potion.
			if(CurrentAbility == AbilityType.CritChancePotion && Level == 1 && GameData.IsTutorialEnabled(Struts.TutorialType.AbilityUpgrade))
			{
				ResourceManager.TutorialController.ShowTutorial(Struts.TutorialType.AbilityUpgrade);
			}
		}
	}

	/// <summary>
	/// Update Cool Down Event.
	/// </summary>
	
	public virtual void UpdateCoolDownEvent()
	{
		// Finishes at 1 rather than 0 because the tick that sees 1 is the last second; e.g. 180
		// takes 180 ticks.
		if(CoolDown <= 1) 
		{
			TimerController.UnsubscribeToTimer("PlayerController", UpdateCoolDownEvent);
			

			if(this.CurrentAbilityState == AbilityState.OnCoolDown)
			{
				Debug.Log("HERRRRRRREEE1"+AbilityName);
				this.CurrentAbilityState = AbilityState.Ready;

			}

			if(updateGUI)
			{	
				updateGUI = false;
								ResourceManager.AbilityGUIController.UpdateUIFlag = true;
			}

			// Cleared before the next activation so SetInUseState can subscribe again.
			mSubscribed = false;
			
			this.CoolDown = 0;
		}
		else 
		{
			this.CoolDown--;
			UpdateStatusText(this.CoolDown);
		}
	}



	/// Update Duration Event, should only be called internally when SetInUseState is called.
	/// Bool set in SetInUseState on when to run when user has activated the ability. Will set in use state and then set to cool down 
	/// Each Ability will show a Duration Text counting the active seconds, than refill back to the full Duration at the end of it's countdown.
	
	private void UpdateDurationEvent()
	{
		// Same last-second rule as the cooldown; a 30 second duration runs for 30 ticks and then
		// starts the cooldown.
		if(Duration <= 1) 
		{			
			TimerController.UnsubscribeToTimer("PlayerController", UpdateDurationEvent);

		
			// Resets the texts to their full values so the button shows the whole cooldown and
			// duration again.
			UpdateStatusText(BaseCoolDown);
			UpdateDurationText(BaseDuration);

			// Must be cleared before RestoreCoolDown, or ActivateCoolDown would skip subscribing
			// the cooldown handler.
			mSubscribed = false;

			RestoreCoolDown();
		}
		else 
		{
			this.Duration--;
			UpdateDurationText(this.Duration);
		}
	}

	private void UpdateStatusText(int cooldown) 
	{
		this.CoolDownText = GUIUtil.SecondsToMinutesPrettyString(cooldown);
		// Flags texts of one minute or more, e.g. 60 seconds and up.
		this.CoolDownTextBig = cooldown > 59;
	}

	private void UpdateDurationText(float duration) 
	{
		this.DurationText = ((int)duration).ToString();
	}

	public bool HaveCurrencyToUpgradeUI()
	{
		return RunicDust.RunicDustUIinteger >= NextLevelRunicCost;
	}

	public virtual void UpgradeAbility()
	{
		SetLevel(Level+1);
		// An upgrade clears any pending cooldown so the ability can be used at once.
		ResetCoolDown();
		CalculatePricesForNextLevel();

		updateGUI = true;
	}

	public virtual void UpdateAbilityDescriptionLevels(Dictionary<int, string> abilityDescription)
	{
		if(abilityDescription.ContainsKey(Level+1)){

            this.NextLevelAbilityStat = abilityDescription[Level+1];
        } else {
            this.NextLevelAbilityStat = "MAX";
        }

		// Level 0 shows the level 1 text; the dictionary must hold key 1.
		this.CurrentLevelAbilityStat = abilityDescription[Math.Max(1, Level)];

	}

	//-------------------------------------
	//SETTERS
	//-------------------------------------
	public virtual void SetLevel(int level)
	{
		// Levels above MaxLevel are ignored; level and prices stay unchanged.
		if(level <= MaxLevel)
		{
			this.Level = level;
			if(Level > 0 && this.CurrentAbilityState == AbilityState.Locked)
			{
				CurrentAbilityState = AbilityState.Ready;
			}


					    
			CalculatePricesForNextLevel();
		}
	}

		public void SetCoolDown(int seconds)
		{

			Debug.Log("setting cooldown to "+seconds+ " for "+AbilityName);

			// A positive value starts counting; ActivateCoolDown sets OnCoolDown only if not
			// already subscribed.
			if(seconds > 0)
			{
				Debug.Log("HERRRRRRREEE3"+AbilityName);
				ActivateCoolDown();
			}
			else 
			{

				// Negative remainders, e.g. a cooldown shorter than the time away, clamp to zero.
				seconds = 0;
				Debug.Log("HERRRRRRREEE2"+AbilityName);

				CurrentAbilityState = (Level > 0) ? AbilityState.Ready : AbilityState.Locked;
			}


			


			this.CoolDown = seconds;
		}

		public void SetBaseCost(int baseCost)
		{
			this.CostBase = baseCost;
		}

		public void SetMaxLevel(int maxLevel)
		{
			this.MaxLevel = maxLevel;
		}

		//--------------------------------------
		//GETTERS
		//--------------------------------------

	/// <summary>
	/// Unlocks the ability.
	/// </summary>
	
	public virtual void UnlockAbility()
	{
		if(Level < 1)
		{
			SetLevel(1); 
			CurrentAbilityState = AbilityState.Ready;
		}

		ResourceManager.AbilityGUIController.UpdateUnlocks();
	}

	/// <summary>
	/// Determines whether this instance is max level.
	/// </summary>
	/// <returns><c>true</c> if this instance is max level; otherwise, <c>false</c>.</returns>

	public bool IsMaxLevel()
	{
		// MaxLevel is only set by subclasses; it stays 0 on a plain Ability.
		return Level == MaxLevel;
	}

	public bool IsUnlocked()
	{
		return CurrentAbilityState != AbilityState.Locked && Level != 0;
	}

	private bool IsInCoolDown()
	{
		if(CoolDown > 0) return true;

		return false;
	}

	/// <summary>
	/// Calculates the prices for next level.
	/// </summary>
	
	private void CalculatePricesForNextLevel()
	{
		// The first potion upgrade costs nothing, matching the level 1 potion tutorial.
		if(CurrentAbility == AbilityType.CritChancePotion && Level == 1)
		{
			NextLevelRunicCost = 0;
		}
		else
		{
			// Cost grows linearly; with base 50, going from level 3 to 4 costs 150.
			NextLevelRunicCost = Level * CostBase;
		}
	}
	bool updateGUI;
}
