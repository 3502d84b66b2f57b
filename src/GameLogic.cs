using UnityEngine;
using System.Collections;
using System.Diagnostics;
using PlayFab;
using System;

public class GameLogic : MonoBehaviour {

    private const float SAVEINTERVAL = 31;
    private const float ACHIEVEMENTINTERVAL = 60;
    private const float ACHIEVEMENTBLOCKPICKINTERVAL = 30;
    private const float CREEPER_ROLL_INTERVAL = 30f;
    private const double CREEPER_BASE_CHANCE = 0.2;
    private const float PASSIVE_HIT_INTERVAL_S = 0.25f;
    private const float PLAYFAB_CHECKS_DELAY = 3f;
    private const float PLAYFAB_PERIODIC_SAVE_INTERVAL = 300f;
    private DateTime lastResumeTime;
    private bool hasAppStarted = false;
    private Stopwatch PPS_stopwatch = new Stopwatch();
    private double CreepChance = CREEPER_BASE_CHANCE;
    // Use this for initialization

    private void Awake ()
    {
        initPlatform ();
    }

    void Start () 
    {
        // Subscribed before Init and Load so a load that completes right away still reaches
        // OnLoadComplete.
        SaveSystem.LoadCompletedEvent += OnLoadComplete;
        lastResumeTime = UnbiasedTime.Instance.UtcNow();
        PPS_stopwatch.Start();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SaveSystem.Init();
        Load();
        PluginController.FacebookInit();
        PluginController.AppsFlyerInit();
        SocialEvent.clearLocalNotifications();
        // The first call of each repeating routine waits one full interval, so none run in the
        // first frame.
        InvokeRepeating("Idle_blockhit",PASSIVE_HIT_INTERVAL_S, PASSIVE_HIT_INTERVAL_S);
        InvokeRepeating("SaveRoutine",SAVEINTERVAL,SAVEINTERVAL);
        InvokeRepeating("AchievementCheck",ACHIEVEMENTINTERVAL,ACHIEVEMENTINTERVAL);
        InvokeRepeating("AchievementPickBlock",ACHIEVEMENTBLOCKPICKINTERVAL,ACHIEVEMENTBLOCKPICKINTERVAL);
        InvokeRepeating("CreeperRoll", CREEPER_ROLL_INTERVAL,CREEPER_ROLL_INTERVAL);
        InvokeRepeating("PFSaveRoutine",PLAYFAB_PERIODIC_SAVE_INTERVAL,PLAYFAB_PERIODIC_SAVE_INTERVAL);
        // Set last so OnApplicationPause ignores events until setup is complete.
        hasAppStarted = true;
        DeferredDispatcher.SetActive();
    }

    private void OnLoadComplete()
    {
        // A stored CustomID forces login; when it is null or empty, login is not forced.
        bool forceLogin = !string.IsNullOrEmpty(GameData.CustomID);
        PlayFabInit(forceLogin);
        Achievements.InitPlatform ();
        StartCoroutine(PlayFabBalanceLoad());
        Invoke("PlayFabChecks", PLAYFAB_CHECKS_DELAY);
    }
    
    // Update is called once per frame
    void Update () 
    {
        // Frames over 2 seconds earn nothing; the stopwatch is reset either way, so a long stall
        // or a pause never pays a lump of points here. Idle earnings come from HandleIdlePPSgain
        // on resume.
        if(PPS_stopwatch.ElapsedMilliseconds < 2000)
        {
            if(PPS_stopwatch.ElapsedMilliseconds < 0)
            {
                PPS_stopwatch.Reset();
                PPS_stopwatch.Start();
                return;
            }
            // Example: a 16 ms frame at 50 picksPS earns 0.016 x 50 = 0.8 picks.
            double PPSgain = (((double)PPS_stopwatch.ElapsedMilliseconds/1000) * GameData.picksPS);
            if(PickaxePowerController.IsActive && PickaxePowerController.InstantBlockBreakEnabled)
            {
                // With instant block break active the gain is multiplied by 5, so the 0.8 above
                // becomes 4.
                PPSgain *= 5; // This is really rough but it should give a rough estimation of what it COULD give.
            }
            GameData.EarnPicks(PPSgain);
        }
        PPS_stopwatch.Reset();
        PPS_stopwatch.Start();
    }

    void OnApplicationQuit()
    {
        if (ReturnRewardGUI.RewardGUIActive)
            ReturnRewardGUI.EnteringBackgroundRedeem();

        Save(true);
        SocialEvent.publishLocalNotifications();
        PickaxePowerController.StopTimer();
    }
    
    void OnApplicationPause(bool pauseStatus){
        // Unity can send a pause event before Start has run; without this guard a save and a
        // resume check would run before loading and before lastResumeTime is set.
        if (!hasAppStarted) {
            return;
        }
        if(pauseStatus)
        {
            if (ReturnRewardGUI.RewardGUIActive)
                ReturnRewardGUI.EnteringBackgroundRedeem();
            Save(true);
            // Stamped after the save so the resume check measures time spent in the background
            // from this moment.
            lastResumeTime = UnbiasedTime.Instance.UtcNow();
            SocialEvent.publishLocalNotifications();
            PlayerController.SetupResumeCooldowns();
            PFCloudSave.AttemptSave(true);
            
        }
        else
        {
            if(Screen.orientation != ScreenOrientation.Portrait)
                Screen.orientation = ScreenOrientation.Portrait;
            Achievements.InitPlatform();
            ResourceManager.AbilityGUIController.AppResumeReloadUI();
            SocialEvent.clearLocalNotifications();
            // Resume logic waits 1 second instead of running inside the unpause callback.
            Invoke("DelayedIdleDelayLogic",1f);
        }
        
    }   // Checks on app resume
    
    void DelayedIdleDelayLogic()
    {
        TimeSpan delta = UnbiasedTime.Instance.UtcNow() - lastResumeTime;
        // -864000000000 ticks is -1 day (10,000,000 ticks per second x 86,400 s); only a clock
        // that moved back by more than a day counts as time travel, and the save is reloaded
        // instead of applying cooldowns.
        if(delta.Ticks < -864000000000)
        {
            GameData.timeTravelCount++;
            Load();
            AppEventsLogger.LogTimeTraveler();
        }
        else{
            PlayerController.UpdateCooldownsFromResume(lastResumeTime);
            PickaxePowerController.UpdateCooldownFromResume(lastResumeTime);
        }
        // Idle earnings, the return reward and a fresh login only happen after more than 60
        // seconds away; the PlayFab data checks need more than 480 seconds.
        if(delta.TotalSeconds > 60)
        {
            if (ReturnRewardGUI.RewardGUIActive) {
                // TotalSeconds is cast to int, so a fraction of a second is dropped.
                if (ReturnRewardGUI.EnoughSecondsToShow((int) delta.TotalSeconds)) {
                    ReturnRewardGUI.NewSessionReturnCloseUI();
                }
            }
            GameData.HandleIdlePPSgain(lastResumeTime, GameData.currentBiome.biomeLocation);
            if(GameData.UserAchievementAuth)
            {
                Achievements.AState = Achievements.AchievementState.NotLoaded;
                Achievements.Authenticate();
            }
            if (PluginController.IsFacebookInitialized()) {
                PluginController.OnFBInitComplete();
            }
            else
                PluginController.FacebookInit();

            PlayFabInit(false);
        }
        if(delta.TotalSeconds > 480)
        {
            Invoke("PlayFabChecks", PLAYFAB_CHECKS_DELAY);
        }   //Checks to see if you need to reload your achievements data, or return to screen in case of app kill
        
    }

    void Save(bool isClosing = false)
    {
        SaveSystem.Save(Application.persistentDataPath, isClosing);
    }
    
    void Load()
    {
        GameData.isLoading = true;
        GameData.InitPath();
        SaveSystem.Load();
    }
    
    //Automatic Checks
    public IEnumerator BiomeSwitchPopupChecks()
    {
        yield return new WaitForSeconds(1);
        SocialEvent.RatePopUpCheck();
    }   //Checks for rate message
    
    private void Idle_blockhit()
    {
        if(GameData.ppsIdleHitDamage > 0) {
            ResourceManager.BlockLevelManager.blockLevelHit(GameData.ppsIdleHitDamage, true);
        }
        
    }   //Passive Max Health Block Damage, used if in a level
    
    public void SaveRoutine()
    {
        Save();
    }   //Basic Save Routine, saves into persistentDataPath
    void PFSaveRoutine()
    {
        if(GameData.accountSyncedFB)
            PFCloudSave.AttemptSave();
    }   //Playfab variation of save routine
    
    private void AchievementPickBlock()
    {
        Achievements.EventTotalPick(GameData.totalPicks);
        Achievements.EventTruePick(GameData.truePicks);
        Achievements.AchievementEventBlock(GameData.totalBlocks);
    }
    
    public void AchievementCheck()
    {
        int count = 0;
        if (GameData.UserAchievementAuth)
        {
            for (int i = 0; i < GameData.achievementsEarned.Length; i++)
            {
                
                // Only the first earned achievement not yet submitted to the platform is sent per
                // check; the rest follow on later checks, one every 60 seconds.
                if (GameData.achievementsEarned[i] && !GameData.GachievementsEarned[i])
                {
                    Achievements.CompletePendingAC((Achievements.AcIds) i);
                    return;
                }
            }
        }
        // The count is computed but not returned or stored.
        foreach (bool earned in GameData.achievementsEarned)
        {
            if (earned)
                count++;
        }
    }   // Submits achievements that are not earned from google play
    
    public void UpdateCreepChance(double newCreepChance)
    {
        CreepChance = newCreepChance;
    }   //Update creeper sub chance, adds on based off gold blocks unlocked
    
    public void ResetCreepChance()
    {
        CreepChance = CREEPER_BASE_CHANCE;
    }   // On prestige, resets CreepChance sub chance
    
    /// <summary>
    /// No roll happens while a mob, popup or return reward is showing, so mobs never stack on other
    /// UI.
    /// </summary>
    private void CreeperRoll()
    {
        //If mob is active do not roll
        if(ResourceManager.MobController.MobIsActive() || ResourceManager.PopupViewController.PopupActive() || ReturnRewardGUI.RewardGUIActive)
            return;
        //Randomize number between 0 and 1
        double rand = ResourceManager.rand.NextDouble();
        //if rand < then CreepChance spawn mob
        if(rand <= CreepChance)
            ResourceManager.MobController.ShowAnyMob();
        else
            return;
    } //If random val is below CreepChance, spawn creeper
    
    
    //Platform Logic
    private void initPlatform()
    {
        GameData.SetTargetFrameRate (60);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (SystemInfo.supportsGyroscope)
        {
            Input.gyro.enabled = true;
            
        }   //Checks device compatibility with Gyro, used in ammo refilling with shake
        
        // Defaults used on every platform not listed below; only iOS and Android override them.
        float AccelFilterValue = 0.1f;
        float AccelImpactMin = 1.5f;
        
        switch( Application.platform )
        {
        case RuntimePlatform.IPhonePlayer:
            AccelFilterValue = 0.3f;
            break;
            
        case RuntimePlatform.Android:
            AccelFilterValue = 0.1f;
            AccelImpactMin = 1.15f;
            break;
            
        case RuntimePlatform.OSXEditor:
            break;
            
        case RuntimePlatform.WindowsEditor:
            break;
            
        default:
            break;
        }
        PickaxeGO_Controller.AccelFilterValue  = AccelFilterValue;
        PickaxeGO_Controller.AccelImpactMin = AccelImpactMin;
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
    }   //Sets feature configs based on app platform
    
    public void StartCoroutineWithDelay(Action actionCall, float delay) //Creates coroutine with delay to call action function/Lambda
    {
        StartCoroutine(startCoroutineWithDelayWrapper(actionCall, delay));
    }   //Call this to start coroutine wait
    
    /// <summary>
    /// The action runs on this component, so it is dropped if the object is disabled or destroyed
    /// before the delay ends.
    /// </summary>
    IEnumerator startCoroutineWithDelayWrapper (Action actionCall, float delay) //Waits time before calling action function
    {
        yield return new WaitForSeconds (delay);
        actionCall ();
    }   //Action taken
    
    
    //Playfab Init
    void PlayFabInit(bool forceLogin)
    {
        // Without a TitleId no login is attempted; in the editor play pauses so the missing
        // setting is noticed.
        if(String.IsNullOrEmpty(PlayFab.PlayFabSettings.TitleId))
        {
            if(Application.isEditor)
                UnityEngine.Debug.Break();
            return;
        }

        // The version check runs only from the auth callback, after login completes.
        PFAuthController.PlayFabAuth(forceLogin, delegate() {
            PFVersionCheck.ExecuteCheck();
        }); //Auth process
    }   //Playfab authentication process
    private void PlayFabChecks()
    {
        PFUserData.CheckVirtualCurrencies();    //Get gem count
        PFUserData.UpdateUserStats();           //Bans users with Tampered Time-Travel
        PFUserData.CheckPFSegements();          //Gets user info on segmentation
    }   //Playfab Data updates post auth
    
    
    IEnumerator PlayFabBalanceLoad() //Check if there are cached changes
    {
        GameBalance.CheckLocalBalance();
        // The local balance applies at once; the cloud balance is requested 3 seconds later.
        yield return new WaitForSeconds(PLAYFAB_CHECKS_DELAY); //game balance gets loaded after 3 seconds to bypass any network issues intially
        GameBalance.CheckCloudBalance();
    }   //Waits for playfab initial wait cycle, then polls for current game balance file
}
