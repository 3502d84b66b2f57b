/*
 * Shows player statistics as a scrolling list of title and value rows, hiding rows with nothing to
 * show. initData builds a fixed list of StatLine rows once. updateData computes base picks per
 * second and a percent bonus, and refreshes the login, season and player ID rows. DrawWindow
 * copies current GameData values into rows by position and then draws only the enabled rows that
 * overlap the visible area. Row order in initData must match the update order in updateStatsData,
 * because rows are addressed by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatisticsScrollView : GUITouchScrollView {
    /// <summary>
    /// One row of the list; Enabled decides whether it is shown, and Value keeps the last text it
    /// was given.
    /// </summary>
    private class StatLine
    {
        public string Title;
        public string Value;
        public bool Enabled;

        public StatLine()
        {

        }
        
        /// <summary>
        /// Rows created with forceEnabled show "0" from the start; the others stay hidden until a
        /// positive value arrives.
        /// </summary>
        public StatLine(string titleVar, bool forceEnabled = false)
        {
            Title = titleVar;
            Value = "0";
            Enabled = forceEnabled;
        }

        /// <summary>
        /// Zero or negative input changes nothing, so a row shown once keeps its old value and
        /// stays visible. Large values switch to GUIUtil's suffixed form: 1e20 formats to 27
        /// characters, which is more than 19.
        /// </summary>
        public void update(double dVal)
        {
            if(dVal > 0)
            {
                Value = string.Format("{0:n0}", dVal);
                if (Value.Length > 19)
                {
                    Value = GUIUtil.SuffixifyDoubleWithComma(dVal);
                }
                Enabled = true;
            }
        }

        public void update(float fVal)
        {
            if (fVal > 0)
            {
                Value = string.Format("{0:n0}", fVal);                
                Enabled = true;
            }
        }

        public void update(int iVal)
        {
            if (iVal > 0)
            {
                Value = string.Format("{0:n0}", iVal);
                Enabled = true;
            }
        }

        public void update(string sVal)
        {
            // Unlike the numeric overloads, this one hides the row again on null, empty or "0%";
            // that is how the PPS Multiplier row disappears when ppsPercent is 0.
            if (!string.IsNullOrEmpty(sVal) && sVal != "0%")
            {
                Value = sVal;
                Enabled = true;
            }
            else
            {
                Enabled = false;
            }
        }

        /// <summary>
        /// The base PPS row appears only when a positive percent bonus also exists, and it shows
        /// the raw double text without group separators.
        /// </summary>
        public void basePPSupdate(double baseVal, int pPercent)
        {
            if (baseVal > 0 && pPercent > 0)
            {
                Value = baseVal.ToString();
                Enabled = true;
            }
        }
    }

    Rect rScrollFrame;

    Rect rTitleContainer;
    Rect rValueContainer;

    GUIStyle TitleText;
    GUIStyle ValueText;
    
    /// <summary>
    /// Filled by updateData and only read by updateStatsData, so both keep their last computed
    /// values between updateData calls.
    /// </summary>
    int ppsPercent;
    double basePPS;
    List<StatLine> Stats;
    StatLine seasonLine;
    StatLine pfLine,dailyStreak,dailyRecord;
    
    public StatisticsScrollView(Rect wRect, int rowHeight) : base(wRect, rowHeight)
    {
        // Each row splits into 58% title, a 2% gap and 38% right-aligned value.
        rTitleContainer = new Rect(0, 0, rowSize.x * 0.58f, rowSize.y);
        rValueContainer = new Rect(rTitleContainer.xMax + rowSize.x * 0.02f, 0, rowSize.x * 0.38f, rowSize.y);
        TitleText = new GUIStyle(GUIUtil.baseTextStyle);
        // Font size scales with the main GUI width relative to 640; a width of 1280 gives 48 for
        // titles and 44 for values.
        TitleText.fontSize = (int)(mainGUI.MainGUIArea.width / 640f * 24f);
        TitleText.clipping = TextClipping.Clip;

        ValueText = new GUIStyle(TitleText);
        ValueText.fontSize = (int)(mainGUI.MainGUIArea.width / 640f * 22f);
        ValueText.alignment = TextAnchor.MiddleRight;
        
        initData();
    }

    public override void DrawWindow()
    {
        GUI.depth = 5;

        updateStatsData();
        List<int> rowsToUpdate = getActiveRows(Stats);
        numRows = getActiveRows(Stats).Count;
        // Negative when all rows fit, which leaves scrollThumbEnabled false, so no scrollbar or
        // thumb is drawn. For example, 30 rows of 40 in a 500-high list give 700.
        scrollMax = numRows * rowSize.y - listSize.y;

        rScrollFrame = new Rect(windowRect.x + listMargin.x, windowRect.y + listMargin.y, listSize.x, listSize.y);
        rList = new Rect(0, 0, rowSize.x, numRows * rowSize.y);
        scrollThumbEnabled = rList.height > listSize.y ? true : false;

        desktopScrollBarRect = new Rect(rScrollFrame.xMax, rScrollFrame.y, scrollThumbTexture.width, rScrollFrame.height);

        Rect row = new Rect(0, 0, rowSize.x, rowSize.y);
        Rect title = new Rect(rTitleContainer);
        Rect value = new Rect(rValueContainer);

        // Resets a NaN scroll position to the top so the scrollbar, scroll view and culling test
        // below get a number.
        if (float.IsNaN(scrollPosition.y))
        {
            scrollPosition.y = 0;
        }

        if (desktopScrolling && scrollThumbEnabled)
        {
            scrollPosition.y = GUI.VerticalScrollbar(desktopScrollBarRect, scrollPosition.y, 1.0f, 0f, scrollMax);
        }
        scrollPosition = GUI.BeginScrollView(rScrollFrame, scrollPosition, rList, GUIStyle.none, GUIStyle.none);

        for (int i = 0; i < rowsToUpdate.Count; i++)
        {
            // Only rows overlapping the visible span get labels, but every row still advances the
            // rects so later rows keep their places.
            if (row.yMax >= scrollPosition.y && row.yMin <= scrollPosition.y + rScrollFrame.height)
            {
                GUI.Label(title, Stats[rowsToUpdate[i]].Title, TitleText);
                GUI.Label(value, Stats[rowsToUpdate[i]].Value, ValueText);
            }

            row.y += rowSize.y;
            title.y += rowSize.y;
            value.y += rowSize.y;
        }

        GUI.EndScrollView();

        if (scrollThumbEnabled && !desktopScrolling)
        {
            DrawScrollThumb();
        }

        if (savedScroll)
        {
            RestoreSavedScrollPosition();
        }
    }

    /// <summary>
    /// Fixed rows 0 to 21 come first, then one row per block type, then the optional rows;
    /// updateStatsData relies on this order.
    /// </summary>
    void initData()
    {
        Stats = new List<StatLine>();
        Stats.Add(new StatLine("Current Prestige", false));
        Stats.Add(new StatLine("Current Picks:", true));
        Stats.Add(new StatLine("Lifetime Picks:", true));
        Stats.Add(new StatLine("Lifetime True Picks:", true));
        Stats.Add(new StatLine("Lifetime Crit Strikes:", false));
        Stats.Add(new StatLine("Base PPS:", false));
        Stats.Add(new StatLine("PPS Multiplier:", false));
        Stats.Add(new StatLine("Picks Per Second (PPS):", true));
        Stats.Add(new StatLine("Treasure Chests:", false));
        
        Stats.Add(new StatLine("Pickaxe Power:", false));
        Stats.Add(new StatLine("Creeps Exploded:", false));
        Stats.Add(new StatLine("Tumbleweed Smashed:", false));
        Stats.Add(new StatLine("Ocelots Pet:", false));
        Stats.Add(new StatLine("Starfish Harvested:", false));
        Stats.Add(new StatLine("Guardians Destroyed:", false));
        Stats.Add(new StatLine("Asteroids Harvested:", false));
        Stats.Add(new StatLine(PlayerController.Potion.AbilityShortName + " Uses:", false));
        Stats.Add(new StatLine(PlayerController.EnchantSpell.AbilityShortName + " Uses:", false));
        Stats.Add(new StatLine(PlayerController.TNT.AbilityShortName + " Uses:", false));
        Stats.Add(new StatLine(PlayerController.Drill.AbilityShortName + " Uses:", false));

        Stats.Add(new StatLine("Lifetime Blocks Broken:", true));
        Stats.Add(new StatLine("Lifetime Total Blocks:", true));

        for (int j = 0; j < Inventory.numOfBlocks; j++)
        {
            Stats.Add(new StatLine("Lifetime " + Inventory.getShortName(j) + ":", false));
        }

        StatLine firstBlock = new StatLine("First block: ", false);
        // update enables the row for any non-empty date text, so the next line overrides that to
        // show it only once a block exists.
        firstBlock.update(GameData.firstLaunchDate.ToString("d"));
        firstBlock.Enabled = GameData.totalBlocks > 0;
        Stats.Add(firstBlock);

        dailyStreak = new StatLine("Daily Login Streak: ", false);
        // update enables any positive streak, so the line after narrows it to streaks above 1.
        dailyStreak.update(GameData.daysRewardedStreak);
        dailyStreak.Enabled = GameData.daysRewardedStreak > 1;
        Stats.Add(dailyStreak);

        dailyRecord = new StatLine("Daily Login Record: ", false);
        dailyRecord.update(GameData.maxRewardStreak);
        dailyRecord.Enabled = GameData.maxRewardStreak > 1;
        Stats.Add(dailyRecord);

        // seasonal stuff
        if (GameData.ACTIVE_SEASON != Struts.SpecialEvent.None)
        {
            seasonLine = new StatLine("Curent Season: ", false);
            seasonLine.update(Translation.GetLocString(GameData.ACTIVE_SEASON));
            seasonLine.Enabled = true;
            Stats.Add(seasonLine);
        }

        if (!string.IsNullOrEmpty(GameData.playfabID))
        {
            pfLine = new StatLine("Player ID: ", false);
            pfLine.update(GameData.playfabID);
            pfLine.Enabled = true;
            Stats.Add(pfLine);
        }
    }

    public override void updateData()
    {
        // Totals are rebuilt from zero on each call. Equipment, biome items, companions and
        // seasonal items add to basePPS, while owned treasures add whole percentage points.
        basePPS = 0;
        ppsPercent = 0;
        for (int i = 0; i < GameData.ppsEquipmentLevels.Length; i++)
        {
            basePPS += PPSGear.GetPPSrateForItem((Struts.PPSEquipment)i, GameData.ppsEquipmentLevels[i]);
        }
        for (int i = 0; i < GameData.biomeItems.Length; i++)
        {
            basePPS += PPSBiomeItems.GetPPSrateForItem((Struts.BiomeItem)i, GameData.biomeItems[i]);
        }
        for (int i = 0; i < GameData.ppsCompanionLevels.Length; i++)
        {
            if (GameData.ppsCompanionLevels[i] > 0)
            {
                basePPS += Struts.getPPSCompanionStrength((Struts.PPSCompanion)i) * GameData.ppsCompanionLevels[i];                
            }
        }
        for (int i = 0; i < GameData.seasonalItemLevels.Length; i++)
        {
            if (GameData.seasonalItemLevels[i] > 0)
            {
                basePPS += Struts.getSeasonalItemStrength((Struts.SeasonalItem)i) * GameData.seasonalItemLevels[i];                
            }
        }
        for (int i = 0; i < GameData.chestTreasures.Length; i++)
        {
            if (GameData.chestTreasures[i])
            {
                // Each strength is scaled by 100 and truncated, so 0.257 adds 25.
                ppsPercent += (int)(Struts.getTreasureStrength((Struts.ChestTreasure)i) * 100);
            }
        }
        for (int i = 0; i < GameData.seasonalTreasures.Length; i++)
        {
            if (GameData.seasonalTreasures[i])
            {
                ppsPercent += (int)(Struts.getSeasonalTreasureStrength((Struts.SeasonalTreasure)i) * 100);
            }
        }

        dailyStreak.update(GameData.daysRewardedStreak);
        dailyStreak.Enabled = GameData.daysRewardedStreak > 1;
        dailyRecord.update(GameData.maxRewardStreak);
        dailyRecord.Enabled = GameData.maxRewardStreak > 1;
        
        // Creates the season row the first time a season is active. Once added it stays in the
        // list, and the branch below only hides or relabels it.
        if (GameData.ACTIVE_SEASON != Struts.SpecialEvent.None && seasonLine == null)
        {
            seasonLine = new StatLine("Curent Season: ", false);
            seasonLine.update(Translation.GetLocString(GameData.ACTIVE_SEASON));
            seasonLine.Enabled = true;
            Stats.Add(seasonLine);
        }
        else if(seasonLine != null)
        {
            seasonLine.Enabled = GameData.ACTIVE_SEASON != Struts.SpecialEvent.None;
            if (seasonLine.Enabled)
                seasonLine.update(Translation.GetLocString(GameData.ACTIVE_SEASON));
        }

        // The player ID row exists only if an ID was present at construction; update hides it if
        // the ID has since become empty.
        if(pfLine != null)
        {
            pfLine.update(GameData.playfabID);
        }
    }

    void updateStatsData()
    {
        // count walks the fixed rows in initData order; for example, index 8 takes chestsOpened
        // and index 9 takes onFireCount.
        int count = 0;
        Stats[count++].update(PrestigeController.Level);
        Stats[count++].update(GameData.currentPicks);
        Stats[count++].update(GameData.totalPicks);
        Stats[count++].update(GameData.truePicks);
        Stats[count++].update(GameData.critStrikes);
        Stats[count++].basePPSupdate(basePPS, ppsPercent);
        Stats[count++].update(ppsPercent + "%");
        Stats[count++].update(GameData.picksPS);
        Stats[count++].update(GameData.chestsOpened);        
        Stats[count++].update(GameData.onFireCount);
        Stats[count++].update(GameData.creepersExploded);
        Stats[count++].update(GameData.tumbleweedKilled);
        Stats[count++].update(GameData.ocelotsPetted);
        Stats[count++].update(GameData.starfishKilled);
        Stats[count++].update(GameData.guardianKilled);
        Stats[count++].update(GameData.asteroidKilled);

        Stats[count++].update(GameData.AbilityPotionUsageCounter);
        Stats[count++].update(GameData.AbilitySpellUsageCounter);
        Stats[count++].update(GameData.AbilityTNTUsageCounter);
        Stats[count++].update(GameData.AbilityDrillUsageCounter);

        Stats[count++].update(GameData.totalBlocksBroken);
        Stats[count++].update(GameData.totalBlocks);
        // After the fixed rows count is 22, so block row i reads the block ID at position i - 22
        // of Inventory.static_BlockIDs.
        for (int i = count; i < Inventory.numOfBlocks + count; i++)
        {
           Stats[i].update(GameData.totalBlockInventory[Inventory.static_BlockIDs[i - count]]);
        }

    }

    /// <summary>
    /// Returns an empty string unless onFireCount is at least 1 and the pickaxe power is cooling
    /// down; otherwise 125 seconds gives "2m:05s".
    /// </summary>
    string getOnFireCooldown()
    {
        if (GameData.onFireCount < 1 || PickaxePowerController.CurrentPowerState != PickaxePowerController.PowerState.Cooldown)
        {
            return string.Empty;
        }

        TimeSpan t = TimeSpan.FromSeconds(PickaxePowerController.CurrentCooldown);
        return string.Format("{0:0}m:{1:D2}s", t.Minutes, t.Seconds);
    }

    /// <summary>
    /// Returns the Stats indices of enabled rows in list order, which DrawWindow uses to map
    /// display position to row.
    /// </summary>
    private List<int> getActiveRows(List<StatLine> listVar)
    {
        List<int> activeRows = new List<int>();

        for(int i = 0; i < listVar.Count; i++)
        {
            if (listVar[i].Enabled)
            {
                activeRows.Add(i);
            }
        }

        return activeRows;
    }
}
