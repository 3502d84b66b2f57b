/*
 * Manages four levelled upgrade items whose state lives in GameData. Fuel and Lighter are stored
 * as multipliers raised in 0.1 steps, and BlockDoubler and Hopper as integer levels. IsAvailable,
 * ItemLevel and MaxItemLevel translate those values into levels and caps, and GetName, GetSubLabel
 * and GetImage build the shop display from a level. AttemptPurchase checks IsAvailable and spends
 * GetCost through GameData; AwardItem then raises the stored value by one step and a sound plays.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class SpecialItems
{

    /// <summary>
    /// Fuel multiplier cap; with 0.1 steps it nominally allows 20 purchases.
    /// </summary>
    public const float MAXFUELPERCENTAGE = 2f;
    public const float FUELINTERVAL = 0.1f;

    /// <summary>
    /// Lighter multiplier cap, nominally 5 steps of 0.1.
    /// </summary>
    public const float MAXLIGHTERPERCENTAGE = 0.5f;
    public const float LIGHTERINTERVAL = 0.1f;



    /// <summary>
    /// Highest BlockDoubler level; levels also index Translation.Instance.BlockDoublerNames.
    /// </summary>
    public const int MAXBLOCKDOULBER = 4;

    public const int MAXHOPPER = 9;
    const float BASEHOPPER = 0.1f; // base is 10%
    const float HOPPERINCREMNET = 0.1f; // 10% increment
    /// <summary>
    /// Runic price indexed by the level being bought, 0..9. AttemptPurchase only reaches index 2
    /// and up, since it needs HopperLevel to be at least 1.
    /// </summary>
    static int[] HopperCosts = { 0, 0, 25, 50, 100, 200, 300, 300, 300, 300 };

    /// <summary>
    /// Fixed prices; Hopper has no entry and is priced in GetCost instead.
    /// </summary>
    private static Dictionary<Struts.SpecialItem, Inventory.ItemCost> itemCosts;
    /// <summary>
    /// Default second-line texts; the BlockDoubler one starts with a space so it can follow a
    /// count.
    /// </summary>
    private static Dictionary<Struts.SpecialItem, string> subLabels;

    static SpecialItems()
    {
        itemCosts = new Dictionary<Struts.SpecialItem, Inventory.ItemCost>() {
            {Struts.SpecialItem.Fuel,  new Inventory.ItemCost(BlockIndex.Runic, 25)},
            {Struts.SpecialItem.Lighter,  new Inventory.ItemCost(BlockIndex.Runic, 25)},
            {Struts.SpecialItem.BlockDoubler,  new Inventory.ItemCost(BlockIndex.Runic, 300)},
            // Hopper is a special case, cost depends on level
        };


        subLabels = new Dictionary<Struts.SpecialItem, string>() {
            {Struts.SpecialItem.Fuel,  "+10% Pickaxe Power duration"},
            {Struts.SpecialItem.Lighter,  "-10% Pickaxe Power cooldown"},
            {Struts.SpecialItem.BlockDoubler,  " Blocks on Break"},
            {Struts.SpecialItem.Hopper,  "+10% Background Break"},
        };
    }

    /// <summary>
    /// Hopper is only available once its level is at least 1, so it cannot be bought from level 0.
    /// Items outside the four cases are never available.
    /// </summary>
    public static bool IsAvailable(Struts.SpecialItem item)
    {
        switch (item)
        {
            case Struts.SpecialItem.BlockDoubler:
                return GameData.BlockDoublerLevel < MAXBLOCKDOULBER;
            case Struts.SpecialItem.Fuel:
                return GameData.FuelMultiplier < MAXFUELPERCENTAGE;
            case Struts.SpecialItem.Lighter:
                return GameData.LighterMultiplier < MAXLIGHTERPERCENTAGE;
            case Struts.SpecialItem.Hopper:
                return (GameData.HopperLevel < MAXHOPPER && GameData.HopperLevel >= 1);
            default:
                return false;
        }
    }

    public static int ItemLevel(Struts.SpecialItem item)
    {
        switch (item)
        {
            case Struts.SpecialItem.BlockDoubler:
                return GameData.BlockDoublerLevel;
            case Struts.SpecialItem.Fuel:
                // Fuel and Lighter levels are the multiplier divided by 0.1 and floored, e.g. a
                // multiplier of 0.5 gives level 5.
                return Mathf.FloorToInt(GameData.FuelMultiplier / FUELINTERVAL);
            case Struts.SpecialItem.Lighter:
                return Mathf.FloorToInt(GameData.LighterMultiplier / LIGHTERINTERVAL);
            case Struts.SpecialItem.Hopper:
                return GameData.HopperLevel;
            default:
                return 0;
        }
    }

    public static int MaxItemLevel(Struts.SpecialItem item)
    {
        switch (item)
        {
            case Struts.SpecialItem.BlockDoubler:
                return MAXBLOCKDOULBER;
            case Struts.SpecialItem.Fuel:
                // 2 / 0.1 and 0.5 / 0.1 give caps of 20 and 5.
                return Mathf.FloorToInt(MAXFUELPERCENTAGE / FUELINTERVAL);
            case Struts.SpecialItem.Lighter:
                return Mathf.FloorToInt(MAXLIGHTERPERCENTAGE / LIGHTERINTERVAL);
            case Struts.SpecialItem.Hopper:
                return MAXHOPPER;
            default:
                return 0;
        }
    }



    public static int GetBlockDoublerMultiple()
    {
        return ItemLevel(Struts.SpecialItem.BlockDoubler);
    }

    /// <summary>
    /// Level 0 counts as 1, so efficiency is 0.2 at levels 0 and 1 and rises by 0.1 per level to
    /// 1.0 at level 9.
    /// </summary>
    public static float GetHopperEfficiency()
    {
        return BASEHOPPER + (Math.Max(1, GameData.HopperLevel) * HOPPERINCREMNET);
    }


    /// <summary>
    /// BlockDoubler and Hopper names index Translation arrays by level, so the level must lie
    /// within those arrays. Other items get " Level n" appended when the level is above 0.
    /// </summary>
    public static string GetName(Struts.SpecialItem item, int level)
    {
        switch (item)
        {
            case Struts.SpecialItem.BlockDoubler:
                return "Block " + Translation.Instance.BlockDoublerNames[level];
            case Struts.SpecialItem.Hopper:
                return Translation.Instance.HopperNames[level] + " " + Translation.GetLocString(item);
            default:
                return Translation.GetLocString(item) + ((level > 0) ? " Level " + level.ToString() : string.Empty);
        }
    }

    public static string GetSubLabel(Struts.SpecialItem item, int level, bool infoPopup= false)
    {
        // In the shop, the doubler label always reads "+1 Blocks on Break", the gain of one
        // purchase. The info popup shows the owned total, e.g. "+3" at level 3. Level 0 skips this
        // branch.
        if (item == Struts.SpecialItem.BlockDoubler && level > 0 && level <= MAXBLOCKDOULBER)
        {
            return "+" +  ((infoPopup) ? level.ToString() : "1") + subLabels[item];
        }

        // Popup texts read the live GameData multipliers rather than the level. The int cast
        // truncates, so a multiplier of 0.5 shows 50%.
        if (infoPopup) {
            switch (item) {
                case Struts.SpecialItem.Fuel:
                    if (level == 0) {
                        return subLabels[item];
                    }
                    return "+" + ((int)(GameData.FuelMultiplier * 100f)).ToString() + "% Pickaxe Power duration";
                case Struts.SpecialItem.Lighter:
                    if (level == 0) {
                        return subLabels[item];
                    }
                    return "-" + ((int)(GameData.LighterMultiplier * 100f)).ToString() + "% Pickaxe Power cooldown";
                case Struts.SpecialItem.Hopper:
                    if (level == 0) {
                        return "Increases Background Break Efficiency";
                    }
                    // The "N0" format drops decimals, so an efficiency of 1.0 at level 9 prints as
                    // 100%.
                    return (GetHopperEfficiency() * 100f).ToString("N0") + "% Background Break Efficiency";
                default:
                    // BlockDoubler at level 0 in the popup lands here and gets no label.
                    return string.Empty;
            }
        }
       
        // Store text; for BlockDoubler at level 0 this is the label with its leading space.
        return subLabels[item];
        
    }

    public static Texture2D GetImage(Struts.SpecialItem item, int level)
    {
        string levelstr = string.Empty;

        // Only these two items have per-level images, and levels 0 and 1 share the unsuffixed one;
        // Hopper at level 3 loads Hopper3 from the treasure folder.
        if (item == Struts.SpecialItem.BlockDoubler || item == Struts.SpecialItem.Hopper)
        {
            if (level > 1)
            {
                levelstr = level.ToString();
            }
        }

        return Resources.Load(PPSGear.treasureTexPath + item.ToString() + levelstr) as Texture2D;
    }

    public static Inventory.ItemCost GetCost(Struts.SpecialItem item)
    {
        if (item == Struts.SpecialItem.Hopper)
        {
            // The price is for the level being bought, capped at MAXHOPPER. HopperLevel 3 costs
            // HopperCosts[4] = 100, and level 9 or above costs 300.
            int nextLevel = GameData.HopperLevel + 1;
            return new Inventory.ItemCost(BlockIndex.Runic, HopperCosts[(nextLevel < MAXHOPPER) ? nextLevel : MAXHOPPER]);
        }

        // Throws KeyNotFoundException for any item without a fixed price entry.
        return itemCosts[item];
    }

    public static bool AttemptPurchase(Struts.SpecialItem item)
    {
        if ( ! IsAvailable(item))
        {
            // Unavailable items return false without spending anything or playing a sound.
            return false;
        }

        // The sale label is the item name plus the level being bought, e.g. Fuel4 when ItemLevel
        // is 3.
        string saleType = item.ToString() + (ItemLevel(item) + 1).ToString();

        if (GameData.AttemptToSpendCurrency(GetCost(item), saleType))
        {
            AwardItem(item);

            // play sound
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);

            return true;
        }
        // out of funds
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
        return false;
    }

    /// <summary>
    /// Each case rechecks its cap, so a call at the cap changes nothing; this method spends no
    /// currency itself. Fuel and Lighter also reset the pickaxe power cooldown after changing.
    /// </summary>
    public static void AwardItem(Struts.SpecialItem item)
    {
        switch (item)
        {
            case Struts.SpecialItem.BlockDoubler:
                if (GameData.BlockDoublerLevel < MAXBLOCKDOULBER)
                {
                    GameData.BlockDoublerLevel++;
                }
                break;
            case Struts.SpecialItem.Fuel:
                if (GameData.FuelMultiplier < MAXFUELPERCENTAGE)
                {
                    GameData.FuelMultiplier += FUELINTERVAL;

                    PickaxePowerController.ResetCoolDown();
                }
                break;
            case Struts.SpecialItem.Lighter:
                if (GameData.LighterMultiplier < MAXLIGHTERPERCENTAGE)
                {
                    GameData.LighterMultiplier += LIGHTERINTERVAL;

                    PickaxePowerController.ResetCoolDown();
                }
                break;
            case Struts.SpecialItem.Hopper:
                if (GameData.HopperLevel < MAXHOPPER)
                {
                    GameData.HopperLevel++;
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Pauses the editor when any SpecialItem lacks a cost or a sub-label.
    /// </summary>
    private static void DataValidation()
    {
        int count = Enum.GetNames(typeof(Struts.SpecialItem)).Length;
        for (int itemIndex = 0; itemIndex < count; itemIndex++)
        {
            if (GetCost((Struts.SpecialItem)itemIndex) == null)
            {
                Debug.Break();
            }
            if ( ! subLabels.ContainsKey((Struts.SpecialItem)itemIndex))
            {
                Debug.Break();
            }
        }
    }
}
