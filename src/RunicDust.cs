using System;

/// <summary>
/// Runic, the premium currency. The balance is kept with a hash of itself; a balance that no
/// longer matches its hash (an edited save or memory) is thrown away.
/// </summary>
public static class RunicDust
{
    // Runic found in play (mined or daily rewards) above this many within one window switches
    // runic blocks off until the window has passed.
    public const int RUNIC_THRESHOLD_MAX = 250;
    public const int RUNIC_THRESHOLD_HOURS = 24;

    public static DateTime lastRunicThresholdDate = DateTime.MinValue;
    public static int totalRunicReceivedInThreshold = 0;

    private static int runic = 0;
    private static string runicHash = Hash(0);

    public static bool runicCurrentlyDisabled
    {
        get { return totalRunicReceivedInThreshold >= RUNIC_THRESHOLD_MAX && DateTime.UtcNow < lastRunicThresholdDate.AddHours(RUNIC_THRESHOLD_HOURS); }
    }

    public static int RunicDustUIinteger
    {
        get { return GetRunic(); }
    }

    /// <summary>
    /// Takes the saved balance. A save without runic has an empty hash with 0; any other mismatch
    /// is tampering and leaves 0.
    /// </summary>
    public static void SetupRunic(int amount, string hash)
    {
        if (amount < 0 || (hash != Hash(amount) && amount != 0))
        {
            AppEventsLogger.LogHashFailure("RunicDust");
            amount = 0;
        }
        Set(amount);
    }

    public static int GetRunic()
    {
        if (runicHash != Hash(runic))
        {
            AppEventsLogger.LogHashFailure("RunicDust-memory");
            Set(0);
        }
        return runic;
    }

    public static void GetRunicAndHash(out int amount, out string hash)
    {
        amount = GetRunic();
        hash = runicHash;
    }

    /// <summary>
    /// Organic runic is found in play; it counts toward the found total and the threshold.
    /// </summary>
    public static void AwardRunic(int amount, bool organic = false)
    {
        if (amount <= 0) return;
        Set(GetRunic() + amount);
        GameData.totalRunicEarned += amount;
        if (organic)
        {
            GameData.totalRunicFoundOrganically += amount;
            if (DateTime.UtcNow >= lastRunicThresholdDate.AddHours(RUNIC_THRESHOLD_HOURS))
            {
                lastRunicThresholdDate = DateTime.UtcNow;
                totalRunicReceivedInThreshold = 0;
            }
            totalRunicReceivedInThreshold += amount;
        }
    }

    /// <summary>
    /// All or nothing: false, with nothing spent, when the balance is short.
    /// </summary>
    public static bool SpendRunic(int amount, string itemName)
    {
        if (amount < 0 || GetRunic() < amount) return false;
        Set(runic - amount);
        if (amount > 0) AppsFlyerLogger.LogRunicSpent(amount, itemName);
        return true;
    }

    private static void Set(int amount)
    {
        runic = amount;
        runicHash = Hash(amount);
    }

    private static string Hash(int amount)
    {
        return SecurityController.SHAEncrypt(amount.ToString() + "SALT_PLACEHOLDER");
    }
}
