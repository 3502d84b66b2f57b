/*
 * Holds the block price of each purchasable seasonal treasure and carries out its purchase.
 * AttemptTreasurePurchase looks up the price and asks GameData to spend it. On success it sets the
 * treasure's owned flag, plays a sound and recalculates PPS; on failure it only plays the
 * insufficient-funds sound.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class SeasonalTreasures {

    /// <summary>
    /// Treasures without an entry, such as SantaHat, throw KeyNotFoundException from
    /// GetTreasureCost.
    /// </summary>
    private static Dictionary<Struts.SeasonalTreasure, Inventory.ItemCost> treasureCosts;
    /// <summary>
    /// Treasures that DataValidation does not expect to have a price.
    /// </summary>
    private static List<Struts.SeasonalTreasure> skipList;

    static SeasonalTreasures() {
        treasureCosts = new Dictionary<Struts.SeasonalTreasure, Inventory.ItemCost>() {
            {Struts.SeasonalTreasure.PumpkinPie,  new Inventory.ItemCost(BlockIndex.Pumpkin, 25)},
            {Struts.SeasonalTreasure.SnowGolem,  new Inventory.ItemCost(BlockIndex.Snow, 8000)},
            {Struts.SeasonalTreasure.CandyCorn,  new Inventory.ItemCost(BlockIndex.SpookyCandy, 1000)},
        };

        skipList = new List<Struts.SeasonalTreasure> {
            Struts.SeasonalTreasure.SantaHat,
            Struts.SeasonalTreasure.MagicCrumbs
        };
    }

    public static Inventory.ItemCost GetTreasureCost(Struts.SeasonalTreasure item) {
        return treasureCosts[item];
    }


    /// <summary>
    /// Returns whether the spend succeeded; the treasure item type's name is passed to GameData as
    /// the sale label.
    /// </summary>
    public static bool AttemptTreasurePurchase(Struts.SeasonalTreasure seasonItemID) {

        if (GameData.AttemptToSpendCurrency(GetTreasureCost(seasonItemID), Struts.ItemType.SeasonalTreasure.ToString())) {
            // mark as purchased
            GameData.seasonalTreasures[(int)seasonItemID] = true;

            // play sound
            ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItemSpecial);

            // Runs after the owned flag is set, so the recalculation already counts this treasure.
            GameData.updatePPS();
            return true;
        }
        // out of funds
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.InsufficientFunds);
        return false;
    }

    /// <summary>
    /// Pauses the editor when a treasure outside skipList has no cost entry.
    /// </summary>
    private static void DataValidation() {
        int count = Enum.GetNames(typeof(Struts.SeasonalTreasure)).Length;
        for (int itemIndex = 0; itemIndex < count; itemIndex++) {

            if (skipList.Contains((Struts.SeasonalTreasure)itemIndex)) {
                continue;
            }

            if (!treasureCosts.ContainsKey((Struts.SeasonalTreasure)itemIndex)) {
                Debug.Break();
            }
        }
    }

}
