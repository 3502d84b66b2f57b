/*
 * Runs the pickaxe power meter as a static state machine stepped by the timer added in Init. Block
 * breaks recorded through BlockInteractiveChange become progress on each tick, moving Ready to
 * LevelOne at 0.33, LevelTwo at 0.66 and Active at 1. Active counts CurrentDuration down to End,
 * then Cooldown, CooldownComplete and back to Ready. Init subscribes to
 * ResourceManager.BlockLevelManager, so that manager must already exist.
 */
using System;

public static class PickaxePowerController
{
    /// <summary>
    /// Taken off PercentCompleteThreshold on each tick with no new breaks, so 0.5 decays to 0 in 50
    /// idle ticks.
    /// </summary>
    public const float DecayPercentPerSecond = 0.01f;
    /// <summary>
    /// Added once per tick that saw any new break, however many there were; from 0 it takes about
    /// 25 such ticks to reach 1.
    /// </summary>
    public const float BlockThreshold = 0.04f;
    private const string timerName = "PickaxePowerController";

    public enum PowerState
    {
        Ready,
        LevelOne,
        LevelTwo,
        Active,
        End,
        Cooldown,
        CooldownComplete
    };
    
    public enum PowerStateTransition
    {
        LevelUp,
        LevelDown,
        LevelUpOne,
        LevelUpTwo,
        StartToActive
    }

    public static event Action<PowerState> PickaxePowerEvent;
    public static event Action<PowerStateTransition> PickaxePowerTransitionEvent;
    
    public static event Action PickaxePowerBlockUpdateEvent;
    public static event Action PickaxePowerDurationChangeEvent;

    public static float PercentCompleteThreshold
    {
        get;
        private set;
    }

    public static bool IsActive
    {
        get { return CurrentPowerState == PowerState.Active;}
    }

    public static PowerState CurrentPowerState;

    public static float CurrentCooldown;
    public static float CurrentDuration;
    public static float BaseDuration;
    public static bool InstantBlockBreakEnabled;
    private static int CurrentBlocksBrokenCount;
    private static int UpdatedBlocksBrokenCount;

    /// <summary>
    /// 600, in the seconds that CurrentCooldown counts.
    /// </summary>
    private static int BaseCoolDown = 10 * 60;

    public static void Init()
    {
        TimerController.AddTimer(timerName, 1000);
        TimerController.SubscribeToTimer(timerName, CheckStateEvent);
        TimerController.Start(timerName);

        CurrentBlocksBrokenCount = 0;
        UpdatedBlocksBrokenCount = 0;
        ResourceManager.BlockLevelManager.BlockInteractiveChange += RecordBlockBreak;
    }

    public static void StopTimer()
    {
        TimerController.Stop(timerName);
    }

    private static void CleanUp()
    {
        ResourceManager.mainGUI.ppsMultiplierEnabled = false;
        ResourceManager.camAnimation.EndQuake();
    }

    public static float GetBaseCoolDown()
    {
        // With a LighterMultiplier of 0.25 the cooldown is 600 - 150 = 450.
        return BaseCoolDown - (BaseCoolDown * GameData.LighterMultiplier);
    }

    public static void UpdateCooldownFromResume(DateTime lastResume)
    {
        int totalSeconds = 0;
        DateTime now = UnbiasedTime.Instance.UtcNow();
        if (now > lastResume)
        {
            totalSeconds = (int)(now.Subtract(lastResume).TotalSeconds);

            // Example: 300 left and 120 s away gives SetCoolDown(180). If the result is 0 or less,
            // the state is not changed here, and a tick in Cooldown then reaches CooldownComplete
            // and, one tick later, Ready.
            SetCoolDown(CurrentCooldown - totalSeconds);
        }
    }

    public static void SetCoolDown(float coolDownSeconds)
    {
        CurrentCooldown = coolDownSeconds;

        // A cooldown set while Active does not interrupt it; the stored value is what
        // ValidateCoolDownState acts on after End.
        if (coolDownSeconds > 0 && CurrentPowerState != PowerState.Active)
        {
            SetState(PowerState.Cooldown);
        }
    }

    public static void ResetCoolDown()
    {
        SetState(PowerState.Ready);
        // Listeners such as PickaxePowerObjectScript reapply their base duration on this event.
        if (PickaxePowerDurationChangeEvent != null)
            PickaxePowerDurationChangeEvent();
    }
    
    private static bool signalResetProgression;
    /// <summary>
    /// Signal Reset Progression. When signal processed, set's percent complete to 0
    /// and sets state to Ready.
    /// </summary>
    public static void ResetProgressionAndPower()
    {
        // The flag is only consumed by UpdateProgressEvent, so it waits through End and Cooldown
        // until a tick in Ready, LevelOne or LevelTwo.
        signalResetProgression = true;
        PercentCompleteThreshold = 0f;
        if (CurrentPowerState == PowerState.Active)
        {
            SetState(PowerState.End);
        }
        else if (CurrentPowerState != PowerState.Cooldown)
        {
            SetState(PowerState.Ready);
        }
    }

    public static void SetInstantBlockBreakSetting(bool enableBlockBreak)
    {
        InstantBlockBreakEnabled = enableBlockBreak;
    }

    public static void SetBaseDuration(int durationSeconds)
    {
        // Fuel adds a fraction of the base: 10 s with a FuelMultiplier of 0.5 gives 15 s.
        BaseDuration = durationSeconds + (GameData.FuelMultiplier * durationSeconds);
    }

    public static void SetState(PowerState powerState)
    {
        // Calls made while a pickaxe model is being swapped are dropped, not queued.
        if (PickaxeGO_Controller.isSwitchingPickaxe)
            return;

        switch (powerState)
        {
            case PowerState.Active:
                // StartToActive is raised only on entering Active, before the state event.
                if (CurrentPowerState != PowerState.Active) SignalPickaxePowerTransitionEvent(PowerStateTransition.StartToActive);
                CurrentPowerState = powerState;
                SignalPickaxePowerEvent(CurrentPowerState);

                // The cooldown is loaded now, but ValidateCoolDownState skips Active, so it only
                // starts counting after End.
                CurrentCooldown = GetBaseCoolDown();
                CurrentDuration = BaseDuration;

                // Counts every SetState(Active) call, including one made while already Active.
                GameData.onFireCount++;

                if (InstantBlockBreakEnabled)
                {
                    ResourceManager.mainGUI.ppsMultiplierEnabled = true;
                }
                
                // Returns early because the state and its event are already set above.
                return;
            case PowerState.End:
                CleanUp();
                break;
            case PowerState.Cooldown:
                break;
            case PowerState.LevelOne:
                // Level-up transitions fire only for a single step up, so a jump from Ready
                // straight to LevelTwo raises none.
                if (CurrentPowerState == PowerState.Ready)
                {
                    SignalPickaxePowerTransitionEvent(PowerStateTransition.LevelUp);
                    SignalPickaxePowerTransitionEvent(PowerStateTransition.LevelUpOne);
                }
                break;
            case PowerState.LevelTwo:
                if (CurrentPowerState == PowerState.LevelOne)
                {
                    SignalPickaxePowerTransitionEvent(PowerStateTransition.LevelUp);
                    SignalPickaxePowerTransitionEvent(PowerStateTransition.LevelUpTwo);
                }
                break;
            case PowerState.CooldownComplete:
                CurrentCooldown = 0;
                break;
            default:
                break;
        }
        
        // Reached for every state except Active, so the state event fires even when the state did
        // not change.
        CurrentPowerState = powerState;
        SignalPickaxePowerEvent(CurrentPowerState);
    }    

    private static void RecordBlockBreak()
    {
        if (CurrentPowerState == PowerState.Active)
            return;

        // Breaks are counted only while the meter can fill; during Active, Cooldown or End they
        // are ignored. The timer's next tick turns the count into progress.
        if (
            CurrentPowerState == PowerState.Ready ||
            CurrentPowerState == PowerState.LevelOne ||
            CurrentPowerState == PowerState.LevelTwo)
        {
            CurrentBlocksBrokenCount++;
        }
    }

    private static void CheckStateEvent()
    {
        // Runs first so that a positive cooldown pulls any other non-Active state into Cooldown
        // before dispatch. After Active, End therefore usually goes straight to Cooldown here with
        // the cooldown loaded at activation, and UpdateEndEvent only runs when that cooldown is 0
        // or less.
        ValidateCoolDownState();

        switch (CurrentPowerState)
        {
            case PowerState.Cooldown:
                UpdateCoolDownEvent();
                break;
            case PowerState.Active:
                UpdateDurationEvent();
                break;
            case PowerState.End:
                UpdateEndEvent();
                break;
            case PowerState.CooldownComplete:
                SetState(PowerState.Ready);
                break;
            default:
                // Ready, LevelOne and LevelTwo all advance the meter.
                UpdateProgressEvent();
                break;
        }
    }

    private static void ValidateCoolDownState()
    {
        if (CurrentCooldown > 0 &&
            CurrentPowerState != PowerState.Cooldown &&
            CurrentPowerState != PowerState.Active)
        {
            SetState(PowerState.Cooldown);
        }
    }

    private static void UpdateCoolDownEvent()
    {
        CurrentCooldown -= 1;
        if (CurrentCooldown <= 0)
        {
            SetState(PowerState.CooldownComplete);
        }
    }

    private static void UpdateDurationEvent()
    {
        CurrentDuration -= 1;
        if (CurrentDuration <= 0)
        {
            SetState(PowerState.End);
        }
    }

    private static void UpdateEndEvent()
    {
        CurrentCooldown = GetBaseCoolDown();
        SetState(PowerState.Cooldown);
    }

    private static void CalculateProgress()
    {
        if (CurrentBlocksBrokenCount > UpdatedBlocksBrokenCount)
        {
            // Remembering the count means the next tick only adds progress for breaks made after
            // this one.
            UpdatedBlocksBrokenCount = CurrentBlocksBrokenCount;

            PercentCompleteThreshold += BlockThreshold;

            if (PickaxePowerBlockUpdateEvent != null)
                PickaxePowerBlockUpdateEvent();
        }
        else
        {
            PercentCompleteThreshold -= DecayPercentPerSecond;
            if (PercentCompleteThreshold < 0)
            {
                PercentCompleteThreshold = 0;
            }
        }
    }

    private static void UpdateProgressEvent()
    {
        if (signalResetProgression)
        {
            PercentCompleteThreshold = 0f;
            SetState(PowerState.Ready);
            signalResetProgression = false;
            return;
        }
        
        CalculateProgress();
        
        // SetState is called on every progress tick even when the level is unchanged, so
        // PickaxePowerEvent listeners receive the current state about once per tick.
        if (PercentCompleteThreshold >= 1f)
        {
            CurrentDuration = BaseDuration;
            // Zeroing the meter before SetState means Active listeners already read 0.
            PercentCompleteThreshold = 0f;
            SetState(PowerState.Active);
            AppEventsLogger.LogOnFire();
        }
        else if (PercentCompleteThreshold >= 0.66f)
        {
            SetState(PowerState.LevelTwo);
        }
        else if (PercentCompleteThreshold >= 0.33f)
        {
            SetState(PowerState.LevelOne);
        }
        else
        {
            SetState(PowerState.Ready);
        }
    }

    private static void SignalPickaxePowerEvent(PowerState powerState)
    {
        // The null checks let the events fire with no subscribers.
        if (PickaxePowerEvent != null)
            PickaxePowerEvent(powerState);
    }

    private static void SignalPickaxePowerTransitionEvent(PowerStateTransition powerStateTransition)
    {
        if (PickaxePowerTransitionEvent != null)
             PickaxePowerTransitionEvent(powerStateTransition);
    }
}
