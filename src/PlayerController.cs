/*
 * Holds the four ability instances as static state and owns the shared timer that they all
 * subscribe to for duration and cool-down ticks. The static constructor builds the abilities with
 * their base cool-downs in seconds and a base upgrade cost of 50, then starts the timer. Time
 * spent away is applied by subtracting elapsed seconds from each cool-down, measured either from a
 * saved time or from a resume time after SetupResumeCooldowns has filled its snapshot. Upgrades
 * are paid for in runic dust here before the ability is levelled.
 */
using System;

public static class PlayerController
{
	
	public static Ability Potion;
	public static Ability EnchantSpell;
	public static Ability TNT;
	public static Ability Drill;

	public static Ability[] AbilityArray;
	
	private static int AbilityUsers = 0;

	public const string timerName = "PlayerController";

	private static int[] AbilityResumeCooldowns;
		
	static PlayerController()
	{
		Potion = new PotionCritAbility(180);
		Potion.SetBaseCost(50);

		EnchantSpell = new EnchantSpell(300);
		EnchantSpell.SetBaseCost(50);

		TNT = new TNTAbility(600);
		TNT.SetBaseCost(50);

		Drill = new Drill(1200);
		Drill.SetBaseCost(50);

		SetUpCoolDownTimer ();
	
		// The order here is Potion, EnchantSpell, TNT, Drill; the four-slot loop in
		// UpdateCooldownsFromResume indexes this array directly.
		AbilityArray = new Ability[]
		{
			Potion,
			EnchantSpell,
			TNT,
			Drill
		};
	}

	public static void RefreshAllCooldowns() {
		Potion.ResetCoolDown();
		EnchantSpell.ResetCoolDown();
		TNT.ResetCoolDown();
		Drill.ResetCoolDown();

		ResourceManager.AbilityGUIController.UpdateUnlocks();
		ResourceManager.AbilityGUIController.buttonMaskEnabled = new bool[AbilityArray.Length];
	}

	public static bool AnyAbilityOnCooldown() {
		return TimerController.IsRunning (PlayerController.timerName);
	}

	public static void SetupResumeCooldowns(){
		AbilityResumeCooldowns = new int[]
		{
			Potion.CoolDown,
			EnchantSpell.CoolDown,
			TNT.CoolDown,
			Drill.CoolDown
		};
	}

	public static void UpdateCooldownsFromResume(DateTime lastResume){

		if(AbilityResumeCooldowns != null && AbilityResumeCooldowns.Length == 4)
		{
			int secondsSinceResume = 0;

			DateTime now = UnbiasedTime.Instance.UtcNow ();

			// A clock earlier than lastResume leaves the elapsed time at 0, so cool-downs are
			// never lengthened.
			if(now > lastResume)
			{
				secondsSinceResume = (int)now.Subtract(lastResume).TotalSeconds;
			}

			for(int x=0; x<4; x++)
			{
				if(AbilityArray[x].CurrentAbilityState == Ability.AbilityState.OnCoolDown && AbilityArray[x].CoolDown > 0)
				{
					// SetCoolDown turns a non-positive result into 0 and readies the ability; for
					// example, 100 seconds left after 150 seconds away becomes Ready with CoolDown
					// 0.
					AbilityArray[x].SetCoolDown(AbilityArray[x].CoolDown - secondsSinceResume); 
				}
			}
		}
	}
		
	public static void UpdateCoolDownTimers(DateTime lastSave) {

		DateTime now = UnbiasedTime.Instance.UtcNow();
		if(now > lastSave)
		{
			TimeSpan ts = now.Subtract(lastSave);
			int timeSinceLastSave = (int)ts.TotalSeconds;

			Drill.SetCoolDown(Drill.CoolDown - timeSinceLastSave);
			TNT.SetCoolDown(TNT.CoolDown - timeSinceLastSave);
			Potion.SetCoolDown(Potion.CoolDown - timeSinceLastSave);
			EnchantSpell.SetCoolDown(EnchantSpell.CoolDown - timeSinceLastSave);
		}
	}	



	/// <summary>
	/// Sets up a timer to count down all of the cool downs.
	/// </summary>

	private static void SetUpCoolDownTimer(){
		TimerController.AddTimer(PlayerController.timerName, 1000);
		TimerController.Start(PlayerController.timerName);
	}

	/// <summary>
	/// Attempts to upgrade the given ability. This takes the required Runic Dust.
	/// </summary>
	/// <returns><c>true</c>, if ability upgrade was attempted, <c>false</c> otherwise.</returns>
	/// <param name="a">The ability.</param>

	public static bool attemptAbilityUpgrade(Ability a)
	{
		if(a.HaveCurrencyToUpgradeUI())
		{
			// The tag passed is the short name plus the target level, for example Potion2 when
			// upgrading from level 1.
			if(RunicDust.SpendRunic(a.NextLevelRunicCost, a.AbilityShortName + (a.Level +1)))
			{
				a.UpgradeAbility();
				ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.UpgradeAbility);
				AppEventsLogger.LogAbilityUpgrade(a.Level, a.AbilityName);
				return true;
			}
		}
		ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
		return false;
	}



}
