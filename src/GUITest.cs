/*
 * Draws an immediate-mode debug panel over the game and runs test actions against the game's
 * shared static state. CalcGUILocations builds one fixed set of 19 button rectangles and rebuilds
 * it whenever the screen is rescaled. On each GUI event, OnGUI calls the menu method held in
 * ActiveUIMenu, and that method calls TutButton once per slot with a label and a callback.
 * SwitchMenu swaps the held menu and drops the cached label styles. Callbacks unlock, reset or
 * award things through GameData, PlayerController, PickaxeController and ResourceManager, and some
 * start coroutines that run over many frames. The save helpers move the EncryptPrefs save as
 * Base64-encoded JSON between the clipboard and PlayFab user data.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;
using System.Linq;

using static Struts;
using PlayFab.ClientModels;
using PlayFab;
using Facebook.Unity;

using Newtonsoft.Json;
using System.IO;
using System.Text;

public class GUITest : MonoBehaviour {

    /// <summary>
    /// CycleAllBlocks sets this flag, AutoTestHitBlock keeps looping while it holds, and
    /// AutoTestChangeBiome clears it once the current biome is Moon.
    /// </summary>
    public static bool IsTesting = false;

    /// <summary>
    /// When set, OnGUI draws only the bug icon and the FPS label, and no test menu is ever shown.
    /// </summary>
    [SerializeField]
    private bool PUBLIC_BETA_BUILD;

    public HUDFPS fpsScript;
	private Rect FPSlocation;
	private GUIStyle FPStextStyle;

    /// <summary>
    /// While true, OnGUI skips the menu and the hint label. A three-finger touch, or a right click
    /// in the editor, clears it again.
    /// </summary>
    private bool hidebuttons;
    /// <summary>
    /// BlockBreakCycleWrapper toggles this flag, and cycleBreak reads it as its loop condition.
    /// </summary>
    private bool blockBreakCycle;

    /// <summary>
    /// Holds 19 slots. Slots 0 to 17 form a grid of 3 columns by 6 rows, and slot 18 sits alone
    /// near the bottom, where every submenu puts its Back button.
    /// </summary>
    private Rect[] buttonLocations;
    /// <summary>
    /// Filled one slot at a time by TutButton when a slot is first drawn. SwitchMenu replaces the
    /// whole array, so the font sizes always fit the labels of the menu that is currently shown.
    /// </summary>
    private GUIStyle[] buttonStyles;
    private Rect bugLocRect;
    private Texture2D bugTexture;

    private Rect tutRect;
    private GUIStyle tutText;
    private string tutorialString;

    /// <summary>
    /// The menu that OnGUI invokes on every GUI event. It starts as DebugMenu and changes only
    /// through SwitchMenu.
    /// </summary>
    private Action ActiveUIMenu;

    public static int BlockCounterTracker;

    /// <summary>
    /// -1 means the value has not been seeded yet. The first daily-reward test copies
    /// DailyRewardsGUI.PFUnix into it, and later presses move it forward.
    /// </summary>
    long rewardUnix = -1;
    private AndroidJavaObject currentActivity;


    // Use this for initialization
    void Start () {
        JsonConvert.SerializeObject(new EncryptPrefs());

        ActiveUIMenu = DebugMenu;
        bugTexture = (Texture2D)Resources.Load("Textures/GUI/bug");
        // The layout is computed once here and again on every ScreenRescaled event, so the
        // rectangles follow orientation and size changes.
        CalcGUILocations();
        GUIextensions.ScreenRescaled += CalcGUILocations;
    }

    void OnDestroy()
    {
        // Unsubscribes from the static event, so it stops calling CalcGUILocations on a destroyed
        // component.
        GUIextensions.ScreenRescaled -= CalcGUILocations;
    }

    void testFunc()
    {
        Debug.Log("Cooldown? " + PlayerController.EnchantSpell.CurrentAbilityState + " " + PlayerController.EnchantSpell.CoolDown);
        DailyRewardsGUI.ShowDailyReward();
    }

    void Update()
    {
        // The space bar gives a keyboard shortcut to the same screenshot coroutine that the More
        // menu button starts.
        if(Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine(takeScreenshot());
        }
    }

    private void CalcGUILocations()
    {
        // In landscape, GUIRect covers the left 40% of the screen and the test panel is placed in
        // the right 60%. In portrait, GUIRect is the whole screen.
        Rect GUIRect;
        if (GUIextensions.IsLandscape)
            GUIRect = new Rect(0, 0, Screen.width * 0.4f, Screen.height);
        else
            GUIRect = new Rect(0, 0, Screen.width, Screen.height);

        // Width and height are both 13% of GUIRect's width, so the bug icon stays square whatever
        // the screen's aspect ratio.
        bugLocRect = new Rect(GUIRect.width*.08f, GUIRect.height * 0.07f, GUIRect.width * 0.13f, GUIRect.width * 0.13f);

        // A 1x1 rectangle used as a centre point, because the label style below is centred with
        // overflow clipping. Example in landscape with a 2000-pixel-wide screen: xMax is 800, plus
        // (2000 - 800) / 2 = 600, gives 1400, the centre of the right-hand region. In portrait the
        // second term is zero, so x is half the screen width.
        tutRect = new Rect(((GUIextensions.IsLandscape ? GUIRect.xMax : GUIRect.width/2f)+((Screen.width - GUIRect.width)/2f)), (GUIextensions.IsLandscape ? Screen.height * 0.90f : Screen.height * .85f), 1, 1);
        tutText = new GUIStyle(GUIUtil.baseTextStyle);
        // Font sizes scale against a reference height of 1137 pixels. For example, a portrait
        // screen 2274 pixels high gets 2 * 20 = 40.
        tutText.fontSize = (int)((Screen.height / 1137f) * (GUIextensions.IsLandscape ? 24f : 20f));
        tutText.alignment = TextAnchor.MiddleCenter;
        tutText.clipping = TextClipping.Overflow;
        tutorialString = Application.isEditor ? "Right Click to bring back Test Menu" : "Tap with three fingers to bring back Test Menu";

        FPSlocation = new Rect(Screen.width * .9f, Screen.height * .15f, Screen.width*.1f, Screen.width*.05f);
        FPStextStyle = new GUIStyle();
        FPStextStyle.alignment = TextAnchor.MiddleRight;
        FPStextStyle.fontSize = (int)((Screen.height / 1137f) * 26f);

        int buttonsWidth = 3;
        int buttonsHeight = 6;
        // Button width is 24% of the region the panel uses. Height and padding are fractions of
        // the screen height, so the column gap also follows the height.
        float tutButtonWidth = GUIextensions.IsLandscape ? (Screen.width - GUIRect.width) * 0.24f : Screen.width * 0.24f;
        float tutButtonHeight = Screen.height * 0.07f;
        float tutButtonPad = Screen.height * 0.02f;
        float tutButtonColX = GUIextensions.IsLandscape ? GUIRect.xMax + (Screen.width - GUIRect.width) * 0.02f : Screen.width * .02f;
        float tutButtonsRowY = Screen.height * 0.17f;
        // This count must match the size used in SwitchMenu and the highest slot index any menu
        // passes to TutButton.
        int numButtons = 19; //don't forget to increment when adding a button
        buttonLocations = new Rect[numButtons];
        buttonStyles = new GUIStyle[numButtons];

        // Fills the grid column by column, with slot = column * 6 + row. Slots 0 to 5 run down the
        // first column, 6 to 11 the second, and 12 to 17 the third.
        for (int i = 0; i < buttonsWidth; i++)
        {
            for (int j = 0; j < buttonsHeight; j++)
            {
                buttonLocations[i * buttonsHeight + j] = new Rect(tutButtonColX, tutButtonsRowY, tutButtonWidth, tutButtonHeight);
                // Each row moves down by 9% of the screen height (7% height plus 2% padding). Six
                // rows that start at 17% therefore end at 17 + 5 * 9 + 7 = 69%.
                tutButtonsRowY += tutButtonHeight + tutButtonPad;
            }
            // Resets the row position so the next column starts level with the first one.
            tutButtonsRowY = Screen.height * 0.17f;
            tutButtonColX += tutButtonWidth + tutButtonPad;
        }

        // The last slot is placed on its own. In landscape it is centred in the right region at
        // 80% height. In portrait it is raised by one button height plus padding, to 71%, just
        // under the grid, which ends at 69%.
        buttonLocations[numButtons - 1] = GUIextensions.IsLandscape ? new Rect(GUIRect.xMax + (Screen.width - GUIRect.width) / 2f - tutButtonWidth / 2f, Screen.height * 0.8f, tutButtonWidth, tutButtonHeight) :
                                                                    new Rect(Screen.width / 2f - tutButtonWidth / 2f, Screen.height * 0.8f - tutButtonHeight - tutButtonPad, tutButtonWidth, tutButtonHeight);
    }

    void OnGUI()
    {
        
        // Scripts with a lower GUI.depth draw on top of this one.
        GUI.depth = 4;

        if (PUBLIC_BETA_BUILD) {
            GUI.DrawTexture(bugLocRect, bugTexture);
            // An invisible button over the drawn icon makes the icon clickable. Pressing it opens
            // a feedback form in the browser.
            if (GUI.Button(bugLocRect, GUIContent.none, GUIStyle.none)) {
                URLController.OpenURL("https://docs.google.com/forms/d/FORM_ID/viewform");
            }
        } else {
            // Only one of the two branches draws the menu, so the beta build can never show the
            // test buttons.
            int numTouches = UnityEngine.Input.touchCount;

            // Returning here skips the rest of this event, including the FPS label. The panel
            // comes back on the next event.
            if (numTouches == 3 || (Application.isEditor && Input.GetMouseButtonDown(1))) {
                hidebuttons = false;
                return;
            }

            // The menu is drawn only while the main GUI reports its default state, so it stays out
            // of the way of other screens.
            if (ResourceManager.mainGUI.isDefaultGUI()) {
                if (!hidebuttons) {
                    ActiveUIMenu();

                    GUI.Label(tutRect, tutorialString, tutText);
                }
            }
        }

        // The colour is read from fpsScript on every event, so the label colour follows the
        // current FPS.
        FPStextStyle.normal.textColor = fpsScript.currentFPSColor;
        GUI.Label(FPSlocation, fpsScript.currentFPS, FPStextStyle);

    }


    void TutButton(int index, string text, Action callback) {
        // The style is built lazily on first draw because FontSizeCalc needs the label text, which
        // only the calling menu knows. It is built in the Repaint pass only, so the buttons an old
        // menu still draws after a press switched menus do not fill the new menu's cache.
        if (buttonStyles[index] == null && Event.current.type == EventType.Repaint) {
            buttonStyles[index] = new GUIStyle();
            buttonStyles[index].alignment = TextAnchor.MiddleCenter;
            buttonStyles[index].normal.textColor = Color.white;
            buttonStyles[index].fontSize = GUIUtil.FontSizeCalc(buttonStyles[index], text, new Vector2(buttonLocations[index].width*0.9f, buttonLocations[index].height));
        }
        // The button itself has no text. The label is drawn over it with the fitted style, so a
        // click anywhere in the rectangle runs the callback during this OnGUI call.
        if (GUI.Button(buttonLocations[index], string.Empty)) {
            callback();
        }
        // Before the first Repaint builds the style, the slot shows only the blank button.
        if (buttonStyles[index] != null)
            GUI.Label(buttonLocations[index], text, buttonStyles[index]);
    }

    void SwitchMenu(Action newMenu) {
        // The new array of 19 drops the font sizes fitted to the old menu's labels. This size has
        // to stay equal to numButtons.
        buttonStyles = new GUIStyle[19];
        ActiveUIMenu = newMenu;
    }

    void DebugMenu() {
        TutButton(0, "RandData", RandData);
        TutButton(1, "Ability Menu", () => SwitchMenu(AbilityDebugMenu));
        TutButton(2, "Picks Menu", () => SwitchMenu(PicksDebugMenu));
        TutButton(3, "Pickaxe Menu", () => SwitchMenu(PickaxeDebugMenu));
        TutButton(4, "Popup Menu", () => SwitchMenu(PopupDebugMenu));
        TutButton(5, "Tutorial Menu", () => SwitchMenu(TutorialDebugMenu));
        TutButton(6, "ResetGame", ResetData);
        TutButton(7, "Save Menu", () => SwitchMenu(SaveDebugMenu));
        TutButton(8, "Chest Menu", () => SwitchMenu(ChestDebugMenu));
        TutButton(9, "Mob Menu", () => SwitchMenu(MobDebugMenu));
        TutButton(10, "Biome Menu", () => SwitchMenu(BiomeMenu));
        TutButton(11, "Prestige Menu", () => SwitchMenu(PrestigeDebugMenu));
        TutButton(12, "TestFunc", testFunc);
        TutButton(13, "BreakCycle", BlockBreakCycleWrapper);
        TutButton(14, "GameBalance", () => SwitchMenu(GameBalanceMenu));
        TutButton(15, "Test Menu", () => SwitchMenu(AutoTestsMenu));
        TutButton(16, "Events", () => SwitchMenu(EventMenu));
        TutButton(17, "More Menu", () => SwitchMenu(MoreMenu));
        // Hides the whole panel. A three-finger tap, or a right click in the editor, brings it
        // back.
        TutButton(18, "Hide Test", () => { hidebuttons = true; });
    }

    void SyncMenu() {
        TutButton(0, "Start Sync", DeviceSync.FBLoginForSync);

        // Every submenu puts Back in slot 18, the bottom slot that is laid out apart from the
        // grid.
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void TutorialDebugMenu() {
        TutButton(0, "Enable Tutorials", () => { tutorialToggle(true); });
        TutButton(1, "Disable Tutorials", () => { tutorialToggle(false); });
        TutButton(2, "Breadcrumb", breadcrumb);

        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void AbilityDebugMenu() {
        TutButton(0, "Unlock Potion", PlayerController.Potion.UnlockAbility);
        TutButton(1, "Upgrade Potion", PlayerController.Potion.UpgradeAbility);
        TutButton(2, "Unlock Enchant", PlayerController.EnchantSpell.UnlockAbility);
        TutButton(3, "Upgrade Enchant", PlayerController.EnchantSpell.UpgradeAbility);
        TutButton(4, "Unlock TNT", PlayerController.TNT.UnlockAbility);
        TutButton(5, "Upgrade TNT", PlayerController.TNT.UpgradeAbility);
        TutButton(6, "Unlock Drill", PlayerController.Drill.UnlockAbility);
        TutButton(7, "Upgrade Drill", PlayerController.Drill.UpgradeAbility);
        TutButton(8, "Reset Abilities", ResetAbilities);
        TutButton(9, "Reset Cooldowns", ResetCoolDowns);
        
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void PrestigeDebugMenu() {
        // The label text is rebuilt on every event, but the font size stays the one fitted to the
        // level shown at the first Repaint, until the menu is switched again.
        TutButton(0, "PLevel:" + PrestigeController.Level, PrestigeController.ExecutePrestige);
        // Runs ten prestiges back to back within a single click.
        TutButton(1, "+10 levels", () => { for(int i=0;i<10;i++) PrestigeController.ExecutePrestige(); });

        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void MobDebugMenu() {
        // Each mob button also hides the panel, so the summoned mob is not covered by the buttons.
        TutButton(0, "Biome Summon", () => {
            ResourceManager.MobController.ShowAnyMob(false);
            hidebuttons = true;
        });

        TutButton(1, "Creep", () => {
            ResourceManager.MobController.ShowMob(new CreepMob(), false);
            hidebuttons = true;
        });
        TutButton(2, "Tumbleweed", () => {
            ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.TumbleWeed), false);
            hidebuttons = true;
        });
        TutButton(3, "Starfish", () => {
            ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.Starfish), false);
            hidebuttons = true;
        });
        TutButton(4, "Guardian", () => {
            ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.Guardian), false);
            hidebuttons = true;
        });
        TutButton(5, "Asteroid", () => {
            ResourceManager.MobController.ShowMob(new FlybyMob(FlybyMob.FlybyType.Asteroid), false);
            hidebuttons = true;
        });

        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void BiomeMenu() {
        TutButton(0, "Unlock All Biomes", () => {
            // Walks every Biomes value and keeps only those that Struts.IsRealBiome accepts, so
            // new enum members are picked up without changing this menu.
            foreach (Biomes b in Enum.GetValues(typeof(Biomes))) {
                if (Struts.IsRealBiome(b))
                    UnlockBiome(b);
            }
        });
        TutButton(1, "Desert", () => { UnlockBiome(Biomes.Desert); });
        // The "Tundra" label maps to Biomes.Snow.
        TutButton(2, "Tundra", () => { UnlockBiome(Biomes.Snow); });
        TutButton(3, "Cave", () => { UnlockBiome(Biomes.Cave); });
        TutButton(4, "Nether", () => { UnlockBiome(Biomes.Nether); });
        TutButton(5, "Mesa", () => { UnlockBiome(Biomes.Mesa); });
        TutButton(6, "Jungle", () => { UnlockBiome(Biomes.Jungle); });
        TutButton(7, "Ocean", () => { UnlockBiome(Biomes.Ocean); });
        TutButton(8, "Moon", () => { UnlockBiome(Biomes.Moon); });

        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void ChestDebugMenu() {
        TutButton(0, "Small Chest", () => {
            GameData.Chest_stateMachine(Struts.Chest_state.smallChestGifted);
        });
        TutButton(1, "Large Chest", GameData.AwardLargeChest);
        // Each cycle gifts, opens and closes a chest with waits of 4, 9 and 4 seconds. That is 17
        // seconds per chest, or about 1700 seconds for all 100.
        TutButton(2, "100 Small Chests", () => StartCoroutine(SmallChest100()));
        TutButton(3, "SM Chest Test", () => ChestTest(ChestSize.small));
        TutButton(4, "LG Chest Test", () => ChestTest(ChestSize.big));

        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void SaveDebugMenu() {
        // The label's line break goes into FontSizeCalc together with the text, so the size is
        // fitted to the two-line label.
        TutButton(0, "PF Load\nfrom Clipboard", LoadFromPFSavePaste);
        TutButton(1, "PF Save\nto Clipboard", SaveToClipboardForPF);
        // Slots are given explicitly, so a menu can leave gaps. Slot 2 is drawn as nothing here.
        TutButton(3, "Load from PF", LoadFromPF);
        TutButton(4, "Save to PF", SaveToPF);
        TutButton(5, "Send Save Event", SendSaveEvent);
        TutButton(6, "Send Load Event", SendLoadEvent);


        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void PicksDebugMenu() {
        // Random.Range with float bounds, so the award falls anywhere between 10,000 and 100,000.
        TutButton(0, "10K+", () => { GameData.EarnPicks(UnityEngine.Random.Range(10000f, 100000f)); });
        TutButton(1, "1M+", () => { GameData.EarnPicks(UnityEngine.Random.Range(1000000f, 100000000f)); });
        // The amount is based on the current total. With 1000 picks, +50% earns 500 and -50%
        // spends 500, while Zero spends all 1000.
        TutButton(2, "+50%", () => { GameData.EarnPicks(GameData.currentPicks / 2); });
        TutButton(3, "-50%", () => { GameData.SpendPicks(GameData.currentPicks / 2); });
        TutButton(4, "Zero", () => { GameData.SpendPicks(GameData.currentPicks); });
        TutButton(5, "TruePick", GameData.truePick);
        // 6 * 60 * 60 = 21600 seconds, and the one-day button passes 86400.
        TutButton(6, "Idle Reward\n6 hours", () => IdlePicksTest(6 * 60 * 60));
        TutButton(7, "Idle Reward\n1 day", () => IdlePicksTest(24 * 60 * 60));
        TutButton(8, "AllGear", UnlockAllGear);
        TutButton(9, "1dayPPS", EarnPPSOneDay);
        TutButton(10, "Full-Treasure", UnlockPPSTreasure);
        
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void PickaxeDebugMenu() {
        TutButton(0, "Unlock All", PickaxeUnlocks);
        TutButton(1, "Reset All", ResetPickaxes);
        TutButton(2, "Level+ Current", PickLevelUp);
        TutButton(3, "Random Drop", RandPickaxeDrop);
        TutButton(4, "Random Lvl+", RandPickaxeLevelup);
        TutButton(5, "TierExample", GoTierPickaxes);
        TutButton(6, "Unlock Bdub", BdubUnlock);

        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void PopupDebugMenu() {
        TutButton(0, "Rate Test", RateTest);
        TutButton(1, "All Popups", AllPopups);
        TutButton(2, "Delayed Popup", () => StartCoroutine(delayedPopup()));
        TutButton(3, "Rate Popup", () => ResourceManager.PopupViewController.ShowPopup(new RatePopup()));
        TutButton(4, "Test Popup", testPopup);

        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void GameBalanceMenu() {
        // All three save buttons write to the same gb.json in persistentDataPath, so each one
        // overwrites the file the last one wrote.
        TutButton(0, "Save Local GB", () => SaveGB());
        TutButton(1, "Save Empty GB", () => SaveEmptyGB());
        TutButton(2, "Save Bad Hash GB", () => SaveBadHashGB());

        TutButton(6, "Load Local GB", () => LoadLocalGB());
        TutButton(7, "Load Cloud GB", () => LoadCloudGB());

        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void EventMenu() {
        TutButton(0, "Halloween", () => GameData.SetActiveEventTest(Struts.SpecialEvent.Halloween));
        TutButton(1, "Harvest", () => GameData.SetActiveEventTest(Struts.SpecialEvent.Harvest));
        TutButton(2, "Winter", () => GameData.SetActiveEventTest(Struts.SpecialEvent.Winter));
        TutButton(3, "NewYear", () => GameData.SetActiveEventTest(Struts.SpecialEvent.NewYear));
        TutButton(4, "None", () => GameData.SetActiveEventTest(Struts.SpecialEvent.None));
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void AutoTestsMenu() {
        TutButton(0, "Run Validation", () => GameBalance.gameBalance.IsGameBalanceValidator());
        // Unlocks every biome and starts hitting blocks automatically. The run ends through
        // AutoTestChangeBiome.
        TutButton(1, "Block Cycle\nThrough All", () => CycleAllBlocks());
        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    void MoreMenu() {
        TutButton(0, "Screenshot", () => StartCoroutine(takeScreenshot()));
        TutButton(1, "Reset Views", ResourceManager.mainGUI.signalResetScrollViews);
        TutButton(2, "Ad Verification", () => Supersonic.Agent.validateIntegration());
        TutButton(3, "Offer Wall", () => Supersonic.Agent.showOfferwall());
        TutButton(4, "Sync Menu", () => SwitchMenu(SyncMenu));
        TutButton(6, "Daily Test 1day", DailyRewardTest);
        TutButton(7, "Daily Test 1hour", DailyRewardTestOneHour);
        TutButton(9, "Test1", () => Test1());
        TutButton(10, "Test2", () => Test2());

        TutButton(18, "Back", () => SwitchMenu(DebugMenu));
    }

    /// <summary>
    /// Compares only the day of the year, not the year. Example: if lastDailyDayRewarded is 100 and
    /// rewardUnix falls on day 100, the first press moves rewardUnix to day 101 and shows a popup,
    /// and the second press shows the reward for day 101.
    /// </summary>
    void DailyRewardTest()
    {
        if(rewardUnix == -1){
            rewardUnix = DailyRewardsGUI.PFUnix;
        }
        // If the stored time is on a different day from the last rewarded one, the reward is shown
        // for that time, and rewardUnix is left unchanged.
        if(Fentetix.Common.FromUnixTime(rewardUnix).DayOfYear != GameData.lastDailyDayRewarded)
        {
            DailyRewardsGUI.ShowDailyReward(rewardUnix, false);
        }
        else
        {
            rewardUnix = Fentetix.Common.ToUnixTime(Fentetix.Common.FromUnixTime(rewardUnix).AddDays(1));
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Daily", "Added 1 day", false));
        }
    }

    /// <summary>
    /// Seeds and checks the time the same way as DailyRewardTest, but moves the time forward one
    /// hour at a time.
    /// </summary>
    void DailyRewardTestOneHour()
    {
        if(rewardUnix == -1){
            rewardUnix = DailyRewardsGUI.PFUnix;
        }
        if(Fentetix.Common.FromUnixTime(rewardUnix).DayOfYear != GameData.lastDailyDayRewarded)
        {
            DailyRewardsGUI.ShowDailyReward(rewardUnix, false);
        }
        else
        {
            // Unlike the one-day test, the reward is shown right after moving the time, whether or
            // not the hour crossed midnight. For example, 23:30 moves to 00:30 on the next day.
            rewardUnix = Fentetix.Common.ToUnixTime(Fentetix.Common.FromUnixTime(rewardUnix).AddHours(1));
            DailyRewardsGUI.ShowDailyReward(rewardUnix, false);
            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Daily", "Added 1 hour", false));
        }
    }

    void Test1()
    {
    }

    void Test2()
    {
    }

    /// <summary>
    /// Plain is skipped. Any other biome is flagged unlocked by its enum value used as the array
    /// index.
    /// </summary>
    void UnlockBiome(Biomes b)
    {
        if (b == Biomes.Plain)
            return;

        GameData.biomesUnlocked[(int)b] = true;
        // Only Desert, Snow, Cave and Nether also unlock an ability, one each. Mesa, Jungle, Ocean
        // and Moon only set the flag.
        switch (b)
        {
            case Biomes.Desert:
                PlayerController.Potion.UnlockAbility();
                break;
            case Biomes.Snow:
                PlayerController.EnchantSpell.UnlockAbility();
                break;
            case Biomes.Cave:
                PlayerController.TNT.UnlockAbility();
                break;
            case Biomes.Nether:
                PlayerController.Drill.UnlockAbility();
                break;
            default:
                break;
        }
    }


	IEnumerator takeScreenshot()
	{
        // Hiding first and waiting one frame lets the next OnGUI skip the panel, so the capture
        // does not include the buttons.
        hidebuttons = true;
        yield return null;
        // The UTC file time in the name changes with every tick, so each capture gets its own
        // name.
        Application.CaptureScreenshot("pickcraft-screenshot" + System.DateTime.UtcNow.ToFileTimeUtc() + ".png");
        yield return null;
        hidebuttons = false;
	}

    /// <summary>
    /// Waits the given number of seconds, captures the screen, waits 2 seconds and then clears
    /// hidebuttons. It never sets hidebuttons itself, so any hiding has to happen before it starts.
    /// </summary>
    IEnumerator delayScreenCap(int seconds)
    {
        yield return new WaitForSeconds(seconds);

        Application.CaptureScreenshot("Screenshot_" + DateTime.UtcNow.ToFileTimeUtc() + ".png");
        yield return new WaitForSeconds(2);

        hidebuttons = false;
    }

    /// <summary>
    /// Each loop drives the chest state machine through gifted, open and close, with waits long
    /// enough for each step.
    /// </summary>
    IEnumerator SmallChest100()
    {
        for (int i = 0; i < 100; i++)
        {
            GameData.Chest_stateMachine(Struts.Chest_state.smallChestGifted);
            yield return new WaitForSeconds(4);
            GameData.Chest_stateMachine(Struts.Chest_state.OpenChest);
            yield return new WaitForSeconds(9);
            GameData.Chest_stateMachine(Struts.Chest_state.ChestClose);
            yield return new WaitForSeconds(4);
        }
    }

    void ChestTest(Struts.ChestSize sz)
    {
        var drops = GameBalance.gameBalance.ChestDef;
        // Runs the chest roll calculation for the given size on the current balance data.
        drops.CalculateRolls(sz);
    }

    /// <summary>
    /// Cooldowns are reset first, then every ability level is set to 0. After that the ability GUI
    /// is refreshed, and its button mask is replaced with an all-false array sized to AbilityArray.
    /// </summary>
    void ResetAbilities()
    {
        ResetCoolDowns();
	    PlayerController.Potion.SetLevel(0);
	    PlayerController.EnchantSpell.SetLevel(0);
	    PlayerController.TNT.SetLevel(0);
	    PlayerController.Drill.SetLevel(0);
        ResourceManager.AbilityGUIController.UpdateUnlocks();
		ResourceManager.AbilityGUIController.buttonMaskEnabled = new bool[PlayerController.AbilityArray.Length];
    }

    void ResetCoolDowns()
    {
        // A pickaxe power that is still active is moved to End first, so it passes through its end
        // state instead of jumping straight from Active to CooldownComplete.
        if (PickaxePowerController.CurrentPowerState == PickaxePowerController.PowerState.Active)
            PickaxePowerController.SetState(PickaxePowerController.PowerState.End);

        PickaxePowerController.SetState(PickaxePowerController.PowerState.CooldownComplete);
        PlayerController.Potion.ResetCoolDown();
	    PlayerController.EnchantSpell.ResetCoolDown();
	    PlayerController.TNT.ResetCoolDown();
	    PlayerController.Drill.ResetCoolDown();
        ResourceManager.AbilityGUIController.UpdateUnlocks();
		ResourceManager.AbilityGUIController.buttonMaskEnabled = new bool[PlayerController.AbilityArray.Length];
    }

    void tutorialToggle(bool state)
    {
        // The loop starts at 1, so tutorialStates[0] keeps its value whichever way the toggle
        // goes.
        for (var i = 1; i < GameData.tutorialStates.Length; i++)
        {
          GameData.tutorialStates[i] = state;
        }
        // Enabling tutorials sets the achievement popup reply to false, and disabling them sets it
        // to true. In both cases achievement auth is cleared and the breadcrumbs are reset.
        GameData.AchievementPopUpReply = !state;
        GameData.UserAchievementAuth = false;
        ResourceManager.TutorialController.ResetAllCrumbs();
    }

    void breadcrumb()
    {
      ResourceManager.breadcrumbGUI.CreateCrumb(ResourceManager.mainGUI.baseButton1_imgLoc);
      ResourceManager.breadcrumbGUI.CreateCrumb(ResourceManager.mainGUI.baseButton2_imgLoc);
      ResourceManager.breadcrumbGUI.CreateCrumb(ResourceManager.mainGUI.baseButton3_imgLoc);
    }

    void RandData()
    {
        // Loads test data and turns tutorials off, so tutorial prompts do not cover the filled-in
        // game.
        GameData.testingData();
        tutorialToggle(false);
        ResourceManager.mainGUI.signalResetScrollViews();
		// In landscape, the main GUI switches to About and then to Inventory, which leaves
		// Inventory open after the data change.
		if (GUIextensions.IsLandscape) {
			ResourceManager.mainGUI.switchToAboutGUI();
			ResourceManager.mainGUI.switchToInventory();
		}
    }

    void ResetData()
    {
        // The saved game is reset before the in-memory data, and the UI and abilities are reset
        // after both.
        SaveSystem.ResetGame();
        GameData.resetData();
        ResourceManager.mainGUI.signalResetScrollViews();
        ResetAbilities();
		if (GUIextensions.IsLandscape) {
			ResourceManager.mainGUI.switchToAboutGUI();
			ResourceManager.mainGUI.switchToInventory();
        }
    }

    void BlockBreakCycleWrapper() {
        blockBreakCycle = !blockBreakCycle;
        // The coroutine starts only when the flag turns on. Turning it off lets the running loop
        // stop at its next check, within about 0.1 seconds.
        if (blockBreakCycle)
            StartCoroutine("cycleBreak");
    }

    IEnumerator cycleBreak()
    {
        while(blockBreakCycle)
        {
            // Hits the current block about ten times a second, passing -1 as the hit value.
            ResourceManager.BlockLevelManager.blockLevelHit(-1, false);
            yield return new WaitForSeconds(0.1f);
        }
    }

    void BdubUnlock()
    {
      SpecialItems.AwardItem(SpecialItem.BlockDoubler);
    }

    void EarnPPSOneDay()
    {
      // Multiplies picks per second by 86400 seconds. For example, 5 picks per second earns
      // 432,000.
      double secondEarnings = GameData.picksPS* 60f* 60f*24;
      GameData.EarnPicks(secondEarnings);
    }

    void UnlockPPSTreasure()
    {
      for (int i = 0; i < GameData.chestTreasures.Length; i++)
      {
        GameData.chestTreasures[i] = true;
      }
      // updatePPS runs after all treasures are set, so picks per second is recalculated once with
      // every treasure included.
      GameData.updatePPS();
    }

    void UnlockAllGear()
    {
      for (int i = 0; i < GameData.ppsEquipmentLevels.Length;i++ )
        {
          // Each index is cast to PPSEquipment, so this relies on the array order matching the
          // enum order.
          GameData.ppsEquipmentLevels[i] = PPSGear.FinalLevelForItem((PPSEquipment)i);
        }
        GameData.updatePPS();
    }

    void IdlePicksTest(int secondsToAward)
    {
        ReturnRewardGUI.CreateReward(secondsToAward, GameData.currentBiome.biomeLocation);
    }

    void earthquake()
    {
        ResourceManager.camAnimation.TNTQuake(.1f,.05f);
    }

    void RateTest()
    {
        // Puts the rate prompt back to pending and unlocks Desert directly, without calling
        // UnlockBiome, so the potion ability is not unlocked.
        GameData.RateStatus = RatePopUp.Pending;
        GameData.ratePopUpDayOfYear = 0;
        GameData.rateDisabled = false;
        GameData.biomesUnlocked[(int)Biomes.Desert] = true;
    }

    void AllPopups()
    {
        // Hides the panel, then passes every popup type to the popup controller in one click.
        hidebuttons = true;
        ResourceManager.PopupViewController.ShowPopup(new AchievePopup());
        ResourceManager.PopupViewController.ShowPopup(new AMPPopup());
        ResourceManager.PopupViewController.ShowPopup(new BiomePopup(Biomes.Cave));
        ResourceManager.PopupViewController.ShowPopup(new NotifPermPopup());
        ResourceManager.PopupViewController.ShowPopup(new PickaxeInfoPopup(Pickaxe.Diamond));
        ResourceManager.PopupViewController.ShowPopup(new PickaxeLockedPopup(Pickaxe.Diamond, PickaxeController.GetPickaxeTexture(Pickaxe.Diamond)));
        ResourceManager.PopupViewController.ShowPopup(new PrestigePopup());
        ResourceManager.PopupViewController.ShowPopup(new PurchaseRetryPopup(Struts.IAP.RunicLarge));
        ResourceManager.PopupViewController.ShowPopup(new RatePopup());
        ResourceManager.PopupViewController.ShowPopup(new RedeemCodePopup());
        ResourceManager.PopupViewController.ShowPopup(new VersionPopup(null, null));
        ResourceManager.PopupViewController.ShowPopup(new SharePopup());
        ResourceManager.PopupViewController.ShowPopup(new FBPostPopup());
        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Error", "Error loading achievements\n\nCheck:\nApplication Permissions"));
        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Upload Error", "Serialization failure\nPlease try again"));
        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Cloud Error", "Unable to load:\n\nCurrent progress is\nbetter than\ncloud progress"));
        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Time Traveler!", "Unfortunately your save\ndata did not travel back\nin time with you."));
        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Thank you!", "Sorry, We are unable to \nlink you at this time.\n\nPlease try again later\nfrom the settings menu."));
        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Ad Error", "Ads are not available\non this platform!"));
    }

    IEnumerator delayedPopup()
    {
        yield return new WaitForSeconds(2f);
        ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Time Traveler", "Cannot Recover\nTime travel is rough."));
    }

    void testPopup()
    {
      ResourceManager.PopupViewController.ShowPopup(new NotifPermPopup());
    }

    void SaveGB() {
        var location = Path.Combine(Application.persistentDataPath, "gb.json");

        // The hash and version are set before serializing, so the file carries values that match
        // its contents.
        GameBalance.gameBalance.SetHashAndVersion();
        var saveString = JsonConvert.SerializeObject(GameBalance.gameBalance);
        File.WriteAllText(location, saveString);
    }

    void SaveEmptyGB() {
        var location = Path.Combine(Application.persistentDataPath, "gb.json");

        // Writes the JSON literal null, so a later load finds a file that contains no balance
        // object.
        var saveString = "null";
        File.WriteAllText(location, saveString);
    }

    void SaveBadHashGB() {
        var location = Path.Combine(Application.persistentDataPath, "gb.json");

        // The hash is computed first and a field is changed afterwards, so the stored hash no
        // longer matches the stored data. The in-memory balance is then replaced with a freshly
        // constructed GameBalance.
        GameBalance.gameBalance.SetHashAndVersion();
        GameBalance.gameBalance.ChestDef.BIG_CHEST_PICKAXE = 1;
        var saveString = JsonConvert.SerializeObject(GameBalance.gameBalance);
        File.WriteAllText(location, saveString);
        GameBalance.gameBalance = new GameBalance();
    }

    void LoadLocalGB() {
        GameBalance.CheckLocalBalance();
    }

    void LoadCloudGB() {
        GameBalance.CheckCloudBalance(false);
    }

    void PickaxeUnlocks()
    {
      // Every pickaxe is marked unlocked. Levels below 1 are raised to 1, and higher levels are
      // kept. pickaxesUnlocked must be at least as long as pickaxeLevels.
      for (int i = 0; i < GameData.pickaxeLevels.Length; i++)
      {
        GameData.pickaxesUnlocked[i] = true;
        if (GameData.pickaxeLevels[i] < 1)
        {
          GameData.pickaxeLevels[i] = 1;
        }
      }
    }

    void ResetPickaxes()
    {
      // Wood is made the active pickaxe before the others are cleared. The loop starts at 1, so
      // entry 0 keeps its unlock and level.
      PickaxeGO_Controller.setActivePickaxe(Pickaxe.Wood, false, false);
      for (int i = 1; i < GameData.pickaxeLevels.Length; i++)
      {
        GameData.pickaxesUnlocked[i] = false;
        GameData.pickaxeLevels[i] = 0;
      }
    }

    void PickLevelUp()
    {
        // Upgrades the active pickaxe only when PickaxeController says it can be upgraded right
        // now.
        if (PickaxeController.IsUpgradableNow(PickaxeController.ActivePickaxe))
        {
            PickaxeController.UpgradePickaxe(PickaxeController.ActivePickaxe);
        }
        else
        {
            string upgradeString = "UNKNOWN";

            if (PickaxeController.IsMaxLevel(PickaxeController.ActivePickaxe))
            {
                upgradeString = "MAX LEVEL";
            }
            else if (PrestigeController.Level < PickaxeController.GetLevel(PickaxeController.ActivePickaxe))
            {
                upgradeString = "MUST PRESTIGE";
            }
            else
            {
                upgradeString = "VANITY PICKAXE NEEDS HIGHER LEVEL CORE PICKAXE";
            }
        }
    }

    void RandPickaxeLevelup()
    {
        // Gathers every pickaxe that is unlocked and upgradable now, and upgrades one of them
        // chosen at random. The integer Random.Range excludes its upper bound, so the index runs
        // from 0 to Count - 1. An empty list does nothing.
        List<Pickaxe> availablePicks = new List<Pickaxe>();
        for (int i = 0; i < GameData.pickaxeLevels.Length; i++)
        {
            if (PickaxeController.IsUnlocked((Pickaxe)i) && PickaxeController.IsUpgradableNow((Pickaxe)i))
                availablePicks.Add((Pickaxe)i);
        }

        if (availablePicks.Count > 0)
        {
            int selectionNum = UnityEngine.Random.Range(0, availablePicks.Count);
            Pickaxe picked = availablePicks.ElementAt(selectionNum);
            PickaxeController.UpgradePickaxe(picked);
        }
        else
        {
        }
    }

    void RandPickaxeDrop()
    {
        // Chooses one pickaxe at random from the droppable ones and unlocks it. Nothing happens
        // when none are droppable.
        List<Pickaxe> dropables = PickaxeController.GetDropables();
        if (dropables.Count > 0)
        {
            int selectionNum = UnityEngine.Random.Range(0, dropables.Count);
            Pickaxe picked = dropables.ElementAt(selectionNum);
            PickaxeController.UnlockPickaxe(picked, false);
        }
        else
        {
        }
    }

    void GoTierPickaxes()
    {
      ResetPickaxes();
      // Pickaxe i gets level i * 10 if that does not exceed MaxLevel + 1. With MaxLevel 35, the
      // limit is 36, so pickaxes 1, 2 and 3 get 10, 20 and 30, and pickaxe 4 stays locked.
      for (int i = 1; i < GameData.pickaxeLevels.Length; i++)
      {
        if (i*10 <= PrestigeController.MaxLevel+1)
        {
          GameData.pickaxesUnlocked[i] = true;
          GameData.pickaxeLevels[i] = i*10;
        }
      }
      int maxLevel = 0;
      for (int i = 0; i < GameData.pickaxeLevels.Length; i++)
      {
        if (GameData.pickaxeLevels[i]>maxLevel)
        {
          maxLevel = GameData.pickaxeLevels[i];
        }
      }
      // Prestiges once more than the highest pickaxe level. In the example above, that is 31
      // times.
      for (int i = 0; i < maxLevel+1; i++)
      {
        PrestigeController.ExecutePrestige();
      }
    }
    
    void LoadFromPFSavePaste()
    {
        try
        {
            // Reads the clipboard as Base64 and decodes it as UTF-8 JSON into EncryptPrefs, the
            // same format SaveToClipboardForPF writes. Bad Base64 or bad JSON throws, and the
            // catch discards the exception.
            var bytesBase64 = Convert.FromBase64String(GUIUtility.systemCopyBuffer);
            var encodedJson = Encoding.UTF8.GetString(bytesBase64);
            var prefs = JsonConvert.DeserializeObject<EncryptPrefs>(encodedJson);
            GameData.CloudLoadEncryptPrefs(prefs, false, true);
        }
        catch (Exception e)
        {
            //ignored
        }
    }
    void SaveToClipboardForPF()
    {
        try
        {
            // Produces the same Base64 JSON string that SaveToPF sends, so a save can be copied
            // between the clipboard and PlayFab.
            var prefs = new EncryptPrefs(true);
            var json = JsonConvert.SerializeObject(prefs);

            byte[] bytes = Encoding.UTF8.GetBytes(json);
            string toSend = Convert.ToBase64String(bytes);

            GUIUtility.systemCopyBuffer = toSend;
        }
        catch (Exception e)
        {
            //ignored
        }
    }


    void LoadFromPF()
    {
        var userDataRequest = new GetUserDataRequest()
        {
            Keys = new List<string>()
                    {
                        "saveData"
                    }
        };

        PlayFabClientAPI.GetUserData(userDataRequest,
            (userResult) =>
            {
                // Data is a dictionary, so if the account has no saveData entry, this indexer
                // throws inside the success callback.
                var bytesBase64 = Convert.FromBase64String(userResult.Data["saveData"].Value);
                var encodedJson = Encoding.UTF8.GetString(bytesBase64);
                var prefs = JsonConvert.DeserializeObject<EncryptPrefs>(encodedJson);
                GameData.CloudLoadEncryptPrefs(prefs, false, true);
            }, (e) =>
            {
                AppEventsLogger.LogPFError("GetSaveData", e);
            });
    }

    void SaveToPF()
    {
        var prefs = new EncryptPrefs(true);
        var json = JsonConvert.SerializeObject(prefs);

        byte[] bytes = Encoding.UTF8.GetBytes(json);
        string toSend = Convert.ToBase64String(bytes);

        Dictionary<string, string> keyValuePair = new Dictionary<string, string>() {
                {"saveData",toSend }
            };

        // Stored under the saveData key, the key LoadFromPF reads, with Private permission.
        UpdateUserDataRequest request = new UpdateUserDataRequest
        {
            Data = keyValuePair,
            Permission = UserDataPermission.Private
        };
        PlayFabClientAPI.UpdateUserData(request,
        resultData =>
        {
           
        }, e =>
        {
            AppEventsLogger.LogPFError("UpdateSaveData", e);
        }
        );
    }

    void SendSaveEvent()
    {
        SaveSystem.Save(Application.persistentDataPath, false);
    }

    void SendLoadEvent()
    {
        SaveSystem.Load();
    }

    void CycleAllBlocks() {
        foreach (Biomes b in Enum.GetValues(typeof(Biomes)))
        {
            if (Struts.IsRealBiome(b))
                UnlockBiome(b);
        }

        // Every real biome is unlocked and the run starts from Plain before the flag is set and
        // the hitting begins.
        GameData.setActiveBiome(Biomes.Plain); 
        IsTesting = true;
        StartCoroutine(AutoTestHitBlock());
    }

    IEnumerator AutoTestHitBlock() {
        while (IsTesting) {
            yield return new WaitForSeconds(.3f);
            // Every 0.3 seconds, hits the current block for half its base health. This coroutine
            // only hits blocks; AutoTestChangeBiome moves to the next biome.
            ResourceManager.BlockLevelManager.blockLevelHit(GameData.currentBiome.currentBlock.BlockBaseHealth / 2);
        }
    }

    /// <summary>
    /// Moves to the next biome by its enum value plus one, and ends the test when the current biome
    /// is Moon. This relies on the enum order ending the run at Moon.
    /// </summary>
    public static void AutoTestChangeBiome() {
        if (GameData.currentBiome.biomeLocation == Biomes.Moon) {
            IsTesting = false;
            return;
        }

        GameData.setActiveBiomeWithEffect(GameData.currentBiome.biomeLocation + 1);
    }

    void getAchievement()
    {
        Achievements.PickaxeUnlock(Pickaxe.Diamond);
    }

    void buyFire()
    {
    }

    void FBResultTestFunc()
    {
        var permissionsJson = "{\"data\":[{\"permission\":\"publish_actions\",\"status\":\"granted\"},{\"permission\":\"public_profile\",\"status\":\"granted\"},{\"permission\":\"installed\",\"status\":\"granted\"}]}";

        // MiniJSON returns JSON objects as Dictionary<string, object> and arrays as List<object>,
        // and the casts below follow that shape. Any array element that is not an object makes the
        // foreach cast throw.
        var message = MiniJSON.Json.Deserialize(permissionsJson) as Dictionary<string, object>;

        object dataArray;
        if (message.TryGetValue("data", out dataArray))
        {
            var list = dataArray as List<object>;

            foreach (Dictionary<string, object> data in list)
            {
                object permission, status;
                if (data.TryGetValue("permission", out permission) &&
                    (string)permission == "publish_actions" &&
                    data.TryGetValue("status", out status) &&
                    (string)status == "granted")
                {

                }
            }
        }
    }

    void MethodProfiling()
    {
        var profileTimer = new System.Diagnostics.Stopwatch();
        //for good measure, since first profiler is usually a lot slower
        profileTimer.Start();
        for (int i = 0; i < 10000; i++)
        {
            
        }
        profileTimer.Stop();

        // The timer is reset between the two runs, so the second measurement leaves out the first
        // run's time.
        profileTimer.Reset();
        profileTimer.Start();
        for (int i = 0; i < 10000; i++)
        {
            
        }
        profileTimer.Stop();
        
    }
}
