using System;

/// <summary>
/// Prestige: the blocks on hand turn into Runic, progress returns to the Plain and the level rises.
/// Each level lets pickaxes go one level higher and strengthens taps.
/// </summary>
public static class PrestigeController
{
    /// <summary>
    /// Pickaxes reach MaxLevel + 1 = 63, the level at which their glow uses the last of its seven
    /// colour tiers (one tier per nine levels).
    /// </summary>
    public const int MaxLevel = 62;

    // Blocks needed for one Runic: common kinds, and the rare and seasonal ones.
    public const int COMMON_BLOCKS_PER_RUNIC = 1000;
    public const int RARE_BLOCKS_PER_RUNIC = 100;

    public static int Level { get; private set; }

    public static event Action PrestigeEvent;

    public static void SetupPrestige(int level)
    {
        Level = Math.Max(0, Math.Min(level, MaxLevel));
    }

    /// <summary>
    /// Does nothing at MaxLevel. The level rises before the data reset, which awards the Runic.
    /// </summary>
    public static void ExecutePrestige()
    {
        if (Level >= MaxLevel) return;
        Level++;
        GameData.ExecutePrestigeDataReset();
        if (PrestigeEvent != null)
        {
            PrestigeEvent();
        }
    }

    /// <summary>
    /// The Runic a prestige would give for the blocks on hand now.
    /// </summary>
    public static int GetRunicTotalOfInventory()
    {
        double total = 0;
        int[] inventory = GameData.activeBlockInventory;
        if (inventory == null) return 0;
        for (int i = 0; i < inventory.Length; i++)
        {
            if (i == (int)BlockIndex.Runic || !Enum.IsDefined(typeof(BlockIndex), i)) continue;
            total += inventory[i] / (double)(Inventory.IsBlockRare((BlockIndex)i) ? RARE_BLOCKS_PER_RUNIC : COMMON_BLOCKS_PER_RUNIC);
        }
        return (int)total;
    }

    /// <summary>
    /// Empties the blocks on hand; the lifetime totals stay.
    /// </summary>
    public static void BlockArrayReset()
    {
        GameData.activeBlockInventory = new int[Enum.GetNames(typeof(BlockIndex)).Length + 1];
    }
}
