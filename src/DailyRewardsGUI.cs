/*
 * Shows an eight-day login reward popup, drawn with immediate-mode GUI and animated by LeanTween
 * on LTRect alphas. ShowDailyReward records the server time and skips cases where the popup must
 * not appear. Otherwise it creates one "DailyReward" GameObject, whose ShowPopup works out the
 * streak and reward from the server day and then builds the layout, styles and textures. The new
 * day, streak and max streak are only staged in fields; CollectClicked copies them into GameData
 * and runs the current tile's reward. OnGUI starts the fade-in on its first call, draws the panel
 * and routes taps, while Update cycles the gem image. CloseAnimation fades everything out and ends
 * in Cleanup, which destroys the object.
 */
using UnityEngine;
using System;
using static Struts;
using System.Collections.Generic;

public class DailyRewardsGUI : MonoBehaviour {
    /// <summary>
    /// True from the moment ShowDailyReward decides to build the popup until Cleanup runs,
    /// including the case where ShowPopup cleans up straight away.
    /// </summary>
    public static bool DailyRewardActive { get; private set; }
    /// <summary>
    /// Last nonzero server Unix time given to ShowDailyReward; while it is null, ShowPopup falls
    /// back to a rough countdown from the device clock.
    /// </summary>
    private static long? pfUnix;
    /// <summary>
    /// Reads as 0 when no server time has been recorded.
    /// </summary>
    public static long PFUnix { get { return pfUnix ?? 0; } }
    /// <summary>
    /// Per-day tile: its reward action, earned stamp flag, layout rects and display content. Since
    /// it is a struct kept in an array, fields are set through dayBoxes[i] so the stored element
    /// itself changes.
    /// </summary>
    private struct DayRewardBox
    {
        public Action rewardAction;
        public bool earned;
        public LTRect fullBox;
        public LTRect rewardImgRect;
        public LTRect rewardCountRect;
        public LTRect rewardCountRect_b;
        public LTRect dayTextRect;
        public string dayTitle;
        public string countText;
        public Texture2D rewardImg;
    }

    /// <summary>
    /// Largest number of days between two claims that still extends the streak; a gap of 5 or more
    /// breaks it.
    /// </summary>
    private const int MaxDayDelta = 4;

    private Rect screenRect;
    private LTRect rBackground;
    private LTRect rHeader;
    private LTRect rBtn;
    private LTRect rBtn_b;
    private LTRect rTimer;
    private LTRect rTimerImgL;
    private LTRect[] blockLocs;
    private LTRect[] blockLabelLocs;
    private LTRect[] blockCountLocs;
    private GUIStyle headerStyle;
    private GUIStyle btnStyle;
    private GUIStyle btnStyle_b;
    private GUIStyle footerStyle;
    private GUIStyle dayStyle;
    private GUIStyle countStyle;
    private GUIStyle countStyle_b;
    /// <summary>
    /// Tile awarded today, 0 to 7; stays null when there is no reward, which also skips the spinner
    /// texture, its drawing and its rotation.
    /// </summary>
    private int? rewardIndex;
    /// <summary>
    /// Id of the looping rotation tween, kept so Cleanup can cancel it.
    /// </summary>
    private int? spinAniID;
    private string title;
    private string buttonStr;
    private bool spinnerEnabled = true;
    private DayRewardBox[] dayBoxes;
    private Texture2D chestImg;
    private Texture2D runicImg;
    private Texture2D spinnerImg;
    private Texture2D buttonImg;
    private Texture2D timerImg;
    private Texture2D stampImg;

    /// <summary>
    /// Tile 5 cycles through candidate gem images every 0.25 seconds; gemIndexes and gemImgs are
    /// filled in the same order, so one index selects both the block and its picture.
    /// </summary>
    private const float gemUpdateInterval = 0.25f;
    private float gemUpdateTimeLeft = gemUpdateInterval;
    private int gemSpinIndex;
    private List<BlockIndex> gemIndexes;
    private List<Texture2D> gemImgs;

    private bool hasReward;
    private bool introAnimations = true;
    /// <summary>
    /// Set when no server time is known, so the reset text is tagged as rough.
    /// </summary>
    private bool roughEstimate;
    private int hoursRemaining;
    private string resetText;
    /// <summary>
    /// Cleared when hoursRemaining is 0, which hides the timer and changes which check gates taps
    /// in OnGUI.
    /// </summary>
    private bool showReset = true;

    /// <summary>
    /// Staged results of the streak calculation, written to GameData only in CollectClicked, so
    /// dismissing keeps the stored streak apart from the resets ShowPopup makes directly.
    /// </summary>
    private int changedDayOfYear;
    private int changedDaysRewardedStreak;
    private int changedmaxRewardStreak;
	/// <summary>
	/// Absolute gap in seconds between the device clock and the server time when it arrived;
	/// ShowPopup compares it with the current gap to estimate how far server time has moved since.
	/// </summary>
	static long initalLocalUnixDelta = 0;

    /// <summary>
    /// A nonzero pfUnixTime is stored with the clock gap, and the popup is skipped when that server
    /// day is already the last rewarded day. It also returns early if a popup object exists, or
    /// while the pickaxe power, a chest opening or the general tutorial is active. fromUI is passed
    /// to ShowPopup, where it lets the popup appear without a reward.
    /// </summary>
    public static void ShowDailyReward(long pfUnixTime = 0, bool fromUI = false)
    {
        if (pfUnixTime != 0)
        {
            DateTime pfDt = pfUnixTime.FromUnixTime();
            pfUnix = pfUnixTime;
			long localUnixTime = Fentetix.Common.ToUnixTime(System.DateTime.UtcNow);
			initalLocalUnixDelta = Math.Abs (localUnixTime - pfUnix.Value);

            // Fail-safe to not show window if time manipulation occurred to skip it
            if (pfDt.DayOfYear == GameData.lastDailyDayRewarded)
            {
                return;
            }
        }

        // The lookup by name is the single-instance guard, so the object created below must keep
        // this name.
        if (GameObject.Find("DailyReward") != null) return; // This already exists

        // Prevent the reward from happening during the pickaxe or during an opening chest, just cuz...
        if (PickaxePowerController.IsActive || GameData.currentChestSize != ChestSize.none || GameData.IsTutorialEnabled(TutorialType.General)) return;
        DailyRewardActive = true;
        ResourceManager.mainGUI.returnToDefaultGUI(); // Clean up the screen a bit

        // Create game object and give it this script
        GameObject singleton = new GameObject("DailyReward");
        DailyRewardsGUI comp = singleton.AddComponent<DailyRewardsGUI>();
        // ShowPopup may call Cleanup and destroy this object at once when nothing should be shown.
        comp.ShowPopup(fromUI);
    }

    /// <summary>
    /// Computes the hours left in the server day and the streak change for its day of year, then
    /// builds the layout, styles, textures and tile contents. Without a recorded server time only
    /// the device-clock countdown is set, so hasReward stays false and the button reads Dismiss.
    /// </summary>
    private void ShowPopup(bool fromUI = false)
    {
        if (pfUnix == null || pfUnix == 0) // Never called or somehow a 0
        {
            roughEstimate = true;
            DateTime now = DateTime.UtcNow;
            TimeSpan till = now.Date.AddDays(1) - now;
            // Hours until the next UTC midnight, truncated and capped at 23; at 22:30 UTC that is
            // 1.5 hours, shown as 1.
            hoursRemaining = (int)Math.Min(till.TotalHours, 23);
        }
        else
        {
            // first, find the remaining time until the end of the day
            DateTime time = pfUnix.Value.FromUnixTime(); // This should be UTC
            TimeSpan till = time.Date.AddDays(1) - time;
            hoursRemaining = (int)Math.Min(till.TotalHours, 23);

            // When opened from the UI the stored server time may be stale, so it is moved forward
            // by how much the device-to-server gap has grown. Example: a gap of 5 s at receipt and
            // 3605 s now gives 3600, so the estimate is pfUnix + 3600 seconds.
            if (fromUI) {
				// Need to get a good delta from the last time PlayFab was checked to last time ShowDailyReward was checked.
				long localUnixTime = Fentetix.Common.ToUnixTime(System.DateTime.UtcNow);
				long unixDelta = Math.Abs( localUnixTime - pfUnix.Value );

				long diference = Math.Abs(initalLocalUnixDelta - unixDelta);

				// Then update PlayFab time with new in-game time that has ticked since PF checked.
				diference += pfUnix.Value;

				// Update the new in-game PF time.
				till = time.Date.AddDays(1) - diference.FromUnixTime();
				
				hoursRemaining = (int)Math.Min(till.TotalHours, 23);

				// Under an hour left by the estimate: a fresh server time check is requested and
				// this popup is removed instead of shown.
				if (hoursRemaining < 1) {
					PFVersionCheck.CheckPFUnixTime(false);
					Cleanup();
					return;
				}
            }

            // Now figure out what the new day of year would be based on the current Play Fab time
            int dayOfYear = time.DayOfYear;

            // Check if day is different from last open
            if (dayOfYear != GameData.lastDailyDayRewarded)
            {
                // Handle the change in the day and streak
                if (GameData.lastDailyDayRewarded >= 365) // Occurred during a leap year set it
                {
                    // The last reward was on day 365 or 366: the new day continues the streak only
                    // on days 1 to 4 or day 366. Otherwise the stored streak is reset to 1 right
                    // away and the staged streak stays 0, so no reward follows.
                    if (dayOfYear <= MaxDayDelta || dayOfYear == 366)
                    {
                        changedDaysRewardedStreak = GameData.daysRewardedStreak + 1;
                    }
                    else
                    {
                        // You missed the reward due to leap-year edge case. A bit too greedy that one.
                        GameData.daysRewardedStreak = 1;
                        GameData.lastDailyDayRewarded = dayOfYear;
                    }
                }
                else if (dayOfYear - GameData.lastDailyDayRewarded + (dayOfYear < GameData.lastDailyDayRewarded ? 365 : 0) <= MaxDayDelta) // Day delta (counted on into the new year) is less than or equal to the max allowed
                {
                    // The gap is counted across the year end: last day 363 and today 2 gives 2 -
                    // 363 + 365 = 4, which still counts.
                    changedDaysRewardedStreak = GameData.daysRewardedStreak + 1;
                }
                else // You missed one of the chances, streak lost
                {
                    // Streak broken. Players with more than 5 chests opened restart at 2 and are
                    // rewarded today; others restart at 1 with no reward. Both store the new day
                    // in GameData at once.
                    if (GameData.chestsOpened > 5)
                    {
                        changedDaysRewardedStreak = GameData.daysRewardedStreak = 2;
                        GameData.lastDailyDayRewarded = dayOfYear;
                        // Else let it slide
                    }
                    else
                    {
                        GameData.daysRewardedStreak = 1;
                        GameData.lastDailyDayRewarded = dayOfYear;
                    }
                }

                // Staged as the new last-rewarded day; written only on collect.
                changedDayOfYear = dayOfYear;

                if (changedDaysRewardedStreak > 1)
                {
                    hasReward = true;
                    rewardIndex = changedDaysRewardedStreak - 2; // Day 1 doesn't really count since day 0 not possible, so day 2 is actually 0
                    // Streaks past 9 wrap around the eight tiles: streak 11 gives index 9 % 8 = 1.
                    if (rewardIndex > 7)
                    {
                        rewardIndex = rewardIndex % 8; // If you miraculously got this amount of iterations...need this here
                    }

                    // Determine the new max streak
                    if (changedDaysRewardedStreak > GameData.maxRewardStreak)
                    {
                        changedmaxRewardStreak = changedDaysRewardedStreak;
                    }
                    else
                    {
                        changedmaxRewardStreak = GameData.maxRewardStreak;
                    }
                }
                else if (!fromUI)
                {
                    Cleanup();
                    return; // Don't show it
                }
            }
            else if (!fromUI)
            {
                Cleanup();
                return; // Day hasn't changed
            }
        }

        // Main base
        screenRect = new Rect(0, 0, Screen.width, Screen.height); // Full screen for touches
        // The panel spans 90% of the touch area width, shifted right of the main GUI area in
        // landscape; its height is recalculated once the footer is placed.
        rBackground = new LTRect(
           (GUIextensions.IsLandscape ? mainGUI.MainGUIArea.xMax : 0) + mainGUI.TouchClickLocation.width * 0.05f,
           Screen.height * 0.2f,
           mainGUI.TouchClickLocation.width * 0.9f,
           Screen.height * 0.6f,
           0);
        var bgRectPad = rBackground.height * 0.05f;
        float boxPad = mainGUI.MainGUIArea.height * 0.003f; // Button decoration padding          
        rHeader = new LTRect(rBackground.x, rBackground.y + bgRectPad, rBackground.width, rBackground.height * 0.12f, 0);

        // calculate per day box stuff
        float boxDim = Math.Min(rBackground.width * 0.8f / 4, rBackground.height / 4);
        // Square tiles take the smaller of 20% of panel width and a quarter of its height;
        // leftover width is split into five gaps around four columns. Example: 1000 by 600 gives
        // tiles of min(200, 150) = 150 and gaps of (1000 - 600) / 5 = 80.
        float boxPad_x = (rBackground.width - boxDim * 4) / 5; // 4 is horisontal count, 5 is theoretical max
        // Used below as the side of the reward image, 60% of the tile.
        float boxPad_y = boxDim * 0.6f;
        dayBoxes = new DayRewardBox[8];
        // Tiles 0 to 3 form the top row and 4 to 7 the second, one tile plus one horizontal gap
        // lower; the column is i, minus 4 on the second row.
        for (int i = 0; i < 8; i++)
        {
            dayBoxes[i] = new DayRewardBox();
            dayBoxes[i].dayTitle = "Day " + (i + 1);
            // Figure out daily square position
            dayBoxes[i].fullBox = new LTRect(rBackground.x + boxPad_x * (i + 1 - (i > 3 ? 4 : 0)) + boxDim * (i - (i > 3 ? 4 : 0)),  // Xloc
                                                    rHeader.rect.yMax + bgRectPad + (i > 3 ? boxPad_x + boxDim : 0),                // Yloc
                                                    boxDim,                                                                         // Width
                                                    boxDim,                                                                         // Height
                                                    0);                                                                             // Starting alpha
            // Calculate relative locations of texts/images
            dayBoxes[i].dayTextRect = new LTRect(   dayBoxes[i].fullBox.x,                                  // Xloc
                                                    dayBoxes[i].fullBox.y + boxDim * 0.7f,                  // Yloc
                                                    boxDim,                                                 // Width
                                                    boxDim * 0.3f,                                          // Height
                                                    0);                                                     // Starting alpha
            // The image's bottom meets the top of the day label, which fills the lowest 30% of the
            // tile.
            dayBoxes[i].rewardImgRect = new LTRect( dayBoxes[i].fullBox.x + (boxDim - boxPad_y) / 2,        // Xloc, centered in tile
                                                    dayBoxes[i].dayTextRect.y - boxPad_y,                   // Yloc
                                                    boxPad_y,                                               // Width
                                                    boxPad_y,                                               // Height
                                                    0);                                                     // Starting alpha
            // 50% padding
            dayBoxes[i].rewardCountRect = new LTRect( dayBoxes[i].rewardImgRect.x + dayBoxes[i].rewardImgRect.width / 2,        // Xloc, anchored near right bottom
                                                    dayBoxes[i].rewardImgRect.rect.yMax - dayBoxes[i].rewardImgRect.rect.height * 0.4f,                   // Yloc
                                                    dayBoxes[i].rewardImgRect.width / 2,
                                                    dayBoxes[i].rewardImgRect.rect.height * 0.4f,
                                                    0); 
            // Shadow copy of the count rect, shifted by boxPad on both axes so the black label
            // drawn first shows behind the coloured one.
            dayBoxes[i].rewardCountRect_b = new LTRect( dayBoxes[i].rewardCountRect.x + boxPad,                     // Bit of a padding due to shadow
                                                      dayBoxes[i].rewardCountRect.y + boxPad,
                                                      dayBoxes[i].rewardCountRect.width,
                                                      dayBoxes[i].rewardCountRect.height,
                                                      0);         
        }

        // Calc button/timer location
        rBtn = new LTRect(  rBackground.x + rBackground.width * 0.2f,  // Xloc
                            dayBoxes[dayBoxes.Length - 1].fullBox.rect.yMax + bgRectPad,   // Yloc
                            rBackground.width * 0.6f,    // Width
                            rHeader.height,    // Height
                            0);
        // Same shadow offset for the button caption.
        rBtn_b = new LTRect(  rBtn.x + boxPad,    // Button background decor
                            rBtn.y + boxPad,    // Yloc
                            rBtn.width,    // Width
                            rBtn.height,    // Height
                            0);
        
        // With 0 hours left the timer is hidden, and OnGUI then gates taps on the button's alpha
        // alone.
        if (hoursRemaining == 0)
            showReset = false;
        
        // The timer icon is a square half the button height, a quarter height below the button;
        // the text rect starts half an icon width to its right.
        rTimerImgL = new LTRect(rBtn.x + rBtn.width * 0.1f, rBtn.rect.yMax + rBtn.height * 0.25f, rBtn.height * 0.5f, rBtn.height * 0.5f, 0);
        rTimer = new LTRect(rTimerImgL.rect.xMax + rTimerImgL.width * 0.5f, rBtn.rect.yMax, rBtn.width * 0.9f - rTimerImgL.height - rTimerImgL.width * 0.5f, rBtn.height, 0);

        // Update background rect
        rBackground.height = rTimer.rect.yMax - rBackground.y;

        // Determine initial text
        title = "Daily Login Reward";
        buttonStr = hasReward ? "Collect" : "Dismiss";
        // Example: 5 hours with no server time reads "Resets in about 5 hours (rough)".
        resetText = "Resets in about " + hoursRemaining + " hours" + (roughEstimate ? " (rough)" : string.Empty);

        // Load in textures
        buttonImg = ResourceManager.buttonTexture;
        chestImg = Resources.Load("Textures/GUI/smallchesticon") as Texture2D;
        runicImg = Resources.Load("Textures/GUI/runicIntro") as Texture2D;
        timerImg = Resources.Load("Textures/GUI/timer") as Texture2D;
        stampImg = Resources.Load("Textures/GUI/dailystamp") as Texture2D;
        // The glow drawn as spinner is loaded only when there is a reward tile to highlight.
        if (rewardIndex != null)
            spinnerImg = Resources.Load("Textures/Inventory/glow") as Texture2D;

        // Define styles
        headerStyle = new GUIStyle(GUIUtil.baseTextStyle);
        headerStyle.alignment = TextAnchor.MiddleCenter;
        // Each font size is fitted to its rect; dayStyle is sized on the last title, "Day 8", and
        // countStyle on the two-character "25".
        headerStyle.fontSize = GUIUtil.FontSizeCalc(headerStyle, title, new Vector2(rHeader.width * 0.8f, rHeader.height));

        btnStyle = new GUIStyle(headerStyle);
        btnStyle.fontSize = GUIUtil.FontSizeCalc(btnStyle, buttonStr, new Vector2(rBtn.width * 0.7f, rBtn.height * 0.45f));

        btnStyle_b = new GUIStyle(btnStyle);
        // Black copies of the button and count styles draw the drop shadows.
        btnStyle_b.normal.textColor = Color.black;

        footerStyle = new GUIStyle(headerStyle);
        footerStyle.alignment = TextAnchor.MiddleLeft;
        footerStyle.fontSize = GUIUtil.FontSizeCalc(footerStyle, resetText, new Vector2(rTimer.width * 0.9f, rTimer.height * 0.8f));

        dayStyle = new GUIStyle(headerStyle);
        dayStyle.fontSize = GUIUtil.FontSizeCalc(dayStyle, dayBoxes[dayBoxes.Length - 1].dayTitle, new Vector2(dayBoxes[0].dayTextRect.width, dayBoxes[0].dayTextRect.height * 0.6f));

        countStyle = new GUIStyle(dayStyle);
        countStyle.fontSize = GUIUtil.FontSizeCalc(countStyle, "25", new Vector2(dayBoxes[0].rewardCountRect.width, dayBoxes[0].rewardCountRect.height));
        countStyle_b = new GUIStyle(countStyle);
        countStyle_b.normal.textColor = Color.black;

        // Determine how many stamps exist 
        int stampCount = Math.Max(GameData.daysRewardedStreak, changedDaysRewardedStreak);
        // Stamps mark tiles already claimed this cycle: the larger of stored and staged streak,
        // minus 2, wrapped to 0–7, minus 1 more while today's reward is uncollected. Example:
        // stored 3, staged 4 with a reward gives 4 - 2 - 1 = 1, so tiles 0 and 1 are stamped and
        // tile 2 spins. A streak of 1 or less gives -1.
        if (stampCount <= 1)
            stampCount = -1;
        else {
            stampCount -= 2;
            if (stampCount > 7)
                stampCount %= 8;
            if (hasReward)
                stampCount--;
        }

        // Fill in each day
        for (int i = 0; i < dayBoxes.Length; i++){
            // Tile i is stamped when stampCount >= i, so -1 stamps none.
            dayBoxes[i].earned = stampCount >= i;
        }

        // Chests on tiles 0, 1, 2, 4 and 6, runic dust on tiles 3 and 7, a random gem on tile 5.
        dayBoxes[0].countText = string.Empty;
        dayBoxes[0].rewardImg = chestImg;
        dayBoxes[0].rewardAction = () => ChestReward();

        dayBoxes[1].countText = string.Empty;
        dayBoxes[1].rewardImg = chestImg;
        dayBoxes[1].rewardAction = () => ChestReward();

        dayBoxes[2].countText = string.Empty;
        dayBoxes[2].rewardImg = chestImg;
        dayBoxes[2].rewardAction = () => ChestReward();

        dayBoxes[3].countText = "10";
        dayBoxes[3].rewardImg = runicImg;
        dayBoxes[3].rewardAction = () => RunicReward(10);

        dayBoxes[4].countText = string.Empty;
        dayBoxes[4].rewardImg = chestImg;
        dayBoxes[4].rewardAction = () => ChestReward();

        // Tile 5 has no fixed image; OnGUI draws the current gem instead, and the question mark
        // shows only until the gem has been won.
        dayBoxes[5].countText = dayBoxes[5].earned ? string.Empty : "?";
        dayBoxes[5].rewardAction = () => MyseryBlockReward();

        dayBoxes[6].countText = string.Empty;
        dayBoxes[6].rewardImg = chestImg;
        dayBoxes[6].rewardAction = () => ChestReward();

        dayBoxes[7].countText = "25";
        dayBoxes[7].rewardImg = runicImg;
        dayBoxes[7].rewardAction = () => RunicReward(25);

        // Gem candidates are the rare blocks up to one biome past the top one reached, clamped
        // between biome 3 and the last enum value.
        int maxBiome = Enum.GetNames(typeof(Biomes)).Length - 1;
        gemIndexes = Inventory.Rare_UpToBiome((Biomes)Math.Min(Math.Max(GameData.TopBiomeIndex() + 1, 3), maxBiome));
        gemImgs = new List<Texture2D>();
        foreach (var gem in gemIndexes)
        {
            gemImgs.Add(ResourceManager.GetBlockInventoryTexture(gem));
        }

        // Check for an already earned gem
        if (dayBoxes[5].earned)
        {
            // Once tile 5 is stamped the spinner stops and only the last gem won is shown; both
            // lists are replaced together so they stay parallel.
            spinnerEnabled = false;
            gemIndexes = new List<BlockIndex>() {(BlockIndex)GameData.lastGemReward};
            gemImgs = new List<Texture2D>() { ResourceManager.GetBlockInventoryTexture((BlockIndex)GameData.lastGemReward) };
            gemSpinIndex = 0;
        }
    }

    /// <summary>
    /// While spinning, advances the gem on tile 5 every gemUpdateInterval seconds, wrapping to the
    /// first image after the last.
    /// </summary>
    private void Update()
    {
        if (spinnerEnabled)
        {
            // Spin the gem every so often
            gemUpdateTimeLeft -= Time.deltaTime;
            if (gemUpdateTimeLeft <= 0.0f)
            {
                gemSpinIndex = (gemSpinIndex + 1) >= gemImgs.Count ? 0 : gemSpinIndex + 1;
                gemUpdateTimeLeft = gemUpdateInterval;
            }
        }
    }

    /// <summary>
    /// Draws the panel each GUI event and handles taps with invisible buttons, pausing while the
    /// return reward GUI is active. The first call starts the intro tweens, so nothing animates
    /// until the popup is first drawn.
    /// </summary>
    private void OnGUI()
    {
        if (ReturnRewardGUI.RewardGUIActive) return;

        if (introAnimations)
        {
            introAnimations = false;
            StartAnimations();
        }

        GUI.DrawTexture(rBackground.rect, ResourceManager.black95Pixel);
        GUI.Label(rHeader.rect, title, headerStyle);

        // Draw spinner under reward
        if (rewardIndex != null)
        {
            GUI.DrawTexture(dayBoxes[rewardIndex.Value].fullBox.rect, spinnerImg);
            // Resetting GUI.matrix keeps the spinning tile's rotation from applying to everything
            // drawn after it.
            GUI.matrix = Matrix4x4.identity;
        }

        // Draw center
        for (int i = 0; i < dayBoxes.Length; i++)
        {
            if (i == 5)
                GUI.DrawTexture(dayBoxes[i].rewardImgRect.rect, gemImgs[gemSpinIndex]);
            else
                GUI.DrawTexture(dayBoxes[i].rewardImgRect.rect, dayBoxes[i].rewardImg);
            GUI.Label(dayBoxes[i].dayTextRect.rect, dayBoxes[i].dayTitle, dayStyle);

            if (!string.IsNullOrEmpty(dayBoxes[i].countText))
            {
                // Shadow label first, then the coloured one on top.
                GUI.Label(dayBoxes[i].rewardCountRect_b.rect, dayBoxes[i].countText, countStyle_b);
                GUI.Label(dayBoxes[i].rewardCountRect.rect, dayBoxes[i].countText, countStyle);
            }

            if (dayBoxes[i].earned)
                GUI.DrawTexture(dayBoxes[i].fullBox.rect, stampImg);
        }

        // Finishing touches
        GUI.DrawTexture(rBtn.rect, buttonImg);
        GUI.Label(rBtn_b.rect, buttonStr, btnStyle_b);
        GUI.Label(rBtn.rect, buttonStr, btnStyle);
        if (showReset)
        {
            GUI.DrawTexture(rTimerImgL.rect, timerImg);
            GUI.Label(rTimer.rect, resetText, footerStyle);

            // With a reward only the button collects; without one, a tap anywhere on screen
            // closes, once the last tile has finished fading in.
            if (hasReward)
            {
                // Taps count only once the button alpha is exactly 1; CloseAnimation drops it to
                // 0.999, so a second tap is refused before the fade-out moves it.
                if (rBtn.alpha == 1.0f && GUI.Button(rBtn.rect, GUIContent.none, GUIStyle.none)){
                    CollectClicked(); // Collect reward
                }
            }
            else if (dayBoxes[dayBoxes.Length-1].fullBox.alpha == 1.0f && GUI.Button(screenRect, GUIContent.none, GUIStyle.none)) {
                CloseAnimation(); // Close window
            }
        }
        else if (rBtn.alpha == 1.0f && GUI.Button(hasReward ? rBtn.rect : screenRect, GUIContent.none, GUIStyle.none)) {
            // Timer hidden: one invisible button covers the collect button or the whole screen
            // depending on hasReward, gated on the button's alpha.
            if (hasReward)
                CollectClicked(); // Collect reward
            else
                CloseAnimation(); // Close window
        }
    }

    /// <summary>
    /// Ignored while a chest is opening. Otherwise commits the staged day, streak and max streak to
    /// GameData before running today's reward, then fades out. Reachable only when hasReward is
    /// set, so rewardIndex has a value.
    /// </summary>
    private void CollectClicked()
    {
        if (GameData.currentChestSize != ChestSize.none) // Don't spam
            return;
        GameData.lastDailyDayRewarded = changedDayOfYear;
        GameData.daysRewardedStreak = changedDaysRewardedStreak;
        GameData.maxRewardStreak = changedmaxRewardStreak;
        dayBoxes[rewardIndex.Value].rewardAction(); // Execute the reward action
        CloseAnimation();
    }

    /// <summary>
    /// Fades in the panel over 0.5 s, then the tiles 0.1 s apart (tile 0 at 0.1 s, tile 7 at 0.8
    /// s), and the footer from 0.9 s. The button is fully opaque at 1.9 s, when OnGUI starts
    /// accepting taps on it.
    /// </summary>
    private void StartAnimations()
    {
        // Marks the daily-reward GUI state active; Cleanup turns it off.
        mainGUI.ToggleGUIState(mainGUI.GUIState.DailyReward, true);

        // Main
        LeanTween.alpha(rBackground, 1.0f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(rHeader, 1.0f, 0.5f).setEase(LeanTweenType.easeOutSine);

        // Days
        float delayToUse = 0.1f;
        for (int i = 0; i < dayBoxes.Length; i++) {
            LeanTween.alpha(dayBoxes[i].fullBox, 1.0f, 0.25f).setEase(LeanTweenType.easeOutSine).setDelay(delayToUse * (i + 1));
            LeanTween.alpha(dayBoxes[i].dayTextRect, 1.0f, 0.25f).setEase(LeanTweenType.easeOutSine).setDelay(delayToUse * (i + 1));
            LeanTween.alpha(dayBoxes[i].rewardImgRect, 1.0f, 0.25f).setEase(LeanTweenType.easeOutSine).setDelay(delayToUse * (i + 1));
            LeanTween.alpha(dayBoxes[i].rewardCountRect, 1.0f, 0.25f).setEase(LeanTweenType.easeOutSine).setDelay(delayToUse * (i + 1));
            LeanTween.alpha(dayBoxes[i].rewardCountRect_b, 1.0f, 0.25f).setEase(LeanTweenType.easeOutSine).setDelay(delayToUse * (i + 1));
        }
        if (rewardIndex != null)
        {
            // The rotation ping-pongs forever (-1 loops); its id is kept because Cleanup must
            // cancel it.
            spinAniID = LeanTween.rotate(dayBoxes[rewardIndex.Value].fullBox, 360f, 15.0f).setLoopPingPong(-1).uniqueId;
        }

       // Footer
        LeanTween.alpha(rBtn, 1.0f, 1.0f).setEase(LeanTweenType.easeOutSine).setDelay(delayToUse * 9);
        LeanTween.alpha(rBtn_b, 1.0f, 1.0f).setEase(LeanTweenType.easeOutSine).setDelay(delayToUse * 9);
        LeanTween.alpha(rTimer, 1.0f, 1.5f).setEase(LeanTweenType.easeOutSine).setDelay(delayToUse * 9);
        LeanTween.alpha(rTimerImgL, 1.0f, 1.5f).setEase(LeanTweenType.easeOutSine).setDelay(delayToUse * 9);
    }

    /// <summary>
    /// Fades every rect to transparent over 0.5 s; the timer icon's tween runs Cleanup when done.
    /// </summary>
    private void CloseAnimation()
    {
        rBtn.alpha = 0.999f; // Prevents GUI conflict
        float timeToUse = 0.5f;
        LeanTween.alpha(rBackground, 0.0f, timeToUse).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(rHeader, 0.0f, timeToUse).setEase(LeanTweenType.easeOutSine);

        // Days
        for (int i = 0; i < dayBoxes.Length; i++)
        {
            LeanTween.alpha(dayBoxes[i].fullBox, 0.0f, timeToUse).setEase(LeanTweenType.easeOutSine);
            LeanTween.alpha(dayBoxes[i].dayTextRect, 0.0f, timeToUse).setEase(LeanTweenType.easeOutSine);
            LeanTween.alpha(dayBoxes[i].rewardImgRect, 0.0f, timeToUse).setEase(LeanTweenType.easeOutSine);
            LeanTween.alpha(dayBoxes[i].rewardCountRect, 0.0f, timeToUse).setEase(LeanTweenType.easeOutSine);
            LeanTween.alpha(dayBoxes[i].rewardCountRect_b, 0.0f, timeToUse).setEase(LeanTweenType.easeOutSine);
        }

        // Footer
        LeanTween.alpha(rBtn, 0.0f, timeToUse).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(rBtn_b, 0.0f, timeToUse).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(rTimer, 0.0f, timeToUse).setEase(LeanTweenType.easeOutSine); 
        LeanTween.alpha(rTimerImgL, 0.0f, timeToUse).setEase(LeanTweenType.easeOutSine).setOnComplete(Cleanup); // Finisher
    }

    /// <summary>
    /// Also called directly from ShowPopup before any tween started, in which case spinAniID is
    /// still null.
    /// </summary>
    private void Cleanup()
    {
        mainGUI.ToggleGUIState(mainGUI.GUIState.DailyReward, false);
        if (spinAniID != null)
            LeanTween.cancel(spinAniID.Value); // .rotate ping pong still moves even after destruction
        DailyRewardActive = false;
        Destroy(this.gameObject); // Destroy ourselves
    }

    // Reward Functions

    private void ChestReward()
    {
        // Hands a gifted small chest to the chest state machine.
        GameData.Chest_stateMachine(Struts.Chest_state.smallChestGifted);
    }

    private void RunicReward(int count)
    {
        // Pulses the runic icon and awards count runic dust.
        ResourceManager.imagePulse.showIndicator(ResourceManager.GetBlockInventoryTexture(BlockIndex.Runic));
        RunicDust.AwardRunic(count, true);
    }

    /// <summary>
    /// Picks a gem at random, freezes tile 5 on it, and adds a random amount to active and total
    /// inventory and the block total. Integer Random.Range excludes the maximum, so the amount runs
    /// from BIG_CHEST_RARE_MIN to BIG_CHEST_RARE_MAX - 1. The gem is recorded in lastGemReward,
    /// which ShowPopup shows once tile 5 is stamped. With an empty list nothing is awarded.
    /// </summary>
    private void MyseryBlockReward()
    {
        if (gemIndexes.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, gemIndexes.Count);
            BlockIndex blockIndex = gemIndexes[randomIndex];
            spinnerEnabled = false;
            // The same index selects the image, since gemImgs parallels gemIndexes.
            gemSpinIndex = randomIndex; // Lock it in
            int blockAmount = UnityEngine.Random.Range(GameBalance.gameBalance.ChestDef.BIG_CHEST_RARE_MIN, GameBalance.gameBalance.ChestDef.BIG_CHEST_RARE_MAX);
            GameData.activeBlockInventory[(int)blockIndex] += blockAmount;
            GameData.totalBlockInventory[(int)blockIndex] += blockAmount;
            GameData.totalBlocks += blockAmount;
            GameData.lastGemReward = (int)blockIndex; // Record
            ResourceManager.imagePulse.showIndicator(ResourceManager.GetBlockInventoryTexture(blockIndex));
        }
    }
}
