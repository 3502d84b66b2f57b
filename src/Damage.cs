/*
 * Caches what a swing needs: UpdateCurrentStats recomputes damage, crit chance and the pick counts
 * for normal, crit, powered and special hits from the active pickaxe, prestige level, picks per
 * second and active bonuses, then builds their text forms. HitFor only reads these cached values,
 * rolls for a crit and uses the powered counts while PickaxePowerController.IsActive. Before the
 * first UpdateCurrentStats call, crit values are zero and the strings are null.
 */
using UnityEngine;

//ANCHOR Damage

public static class Damage
{
    public const float BASE_TAP_PERCENT_VALUE = 0.4f;
    public static double currentBlockDamage { get; private set; }
    public static double currentBlockDamageCrit { get; private set; }
    public static double currentCritChance { get; private set; }
    public static int currentPickHit { get; private set; }
    public static int currentPickHitCrit { get; private set; }
    public static int currentPickHitFire { get; private set; }
    public static int currentPickHitFireCrit { get; private set; }
    public static int currentPickHitSpecial { get; private set; }
    public static string pickHitStr { get; private set; }
    public static string pickHitCritStr { get; private set; }
    public static string pickHitFireStr { get; private set; }
    public static string pickHitFireCritStr { get; private set; }
    public static string pickHitStrSpecial { get; private set; }

    static Damage()
    {
        currentBlockDamage = PickaxeController.baseDamage;
        currentPickHit = 1;
        currentCritChance = 0d;
    }

    // Returns true if hit is critical.
    public static bool HitFor(out double blockDam, out int picks, bool trueSwing = false)
    {
        if (IsCritHit())
        {
            if(PlayerController.Potion.CurrentAbilityState == Ability.AbilityState.InUse)
            {
                // Counts crits landed while the potion ability is in use.
                GameData.AbilityPotionCritHitCounter += 1;
            }
            blockDam = currentBlockDamageCrit;
            picks = PickaxePowerController.IsActive ? currentPickHitFireCrit : currentPickHitCrit;
            ResourceManager.PlayCriticalHit();
            return true;
        }
        else
        {
            blockDam = currentBlockDamage;
            picks = PickaxePowerController.IsActive ? currentPickHitFire : currentPickHit;
            return false;
        }
    }

    private static bool IsCritHit()
    {
        double rVal = ResourceManager.rand.NextDouble();
        // NextDouble returns a value in [0,1), so a chance of 1 or more always crits, and a chance
        // of 0 crits only on an exact 0.0 roll.
        return rVal <= currentCritChance ? true : false;
    }

    public static void UpdateCurrentStats()
    {
        currentBlockDamage = PickaxeController.GetDamage(PickaxeController.ActivePickaxe);
        currentBlockDamageCrit = currentBlockDamage * PickaxeController.GetCritDamageBonus(PickaxeController.ActivePickaxe);
        // Example: prestige level 2 with 3 picks per second gives 0.4 × 3 × 3 = 3.6, truncated to
        // 3 before the pickaxe multiplier is applied.
        currentPickHit = (int)(BASE_TAP_PERCENT_VALUE * (PrestigeController.Level + 1) * (float)GameData.picksPS); // Level 0: 40%, +40% per level.
        // Low rates truncate to 0 (level 0 with 1 pick per second gives 0.4), so the count is
        // raised to 1 before multiplying.
        currentPickHit = currentPickHit == 0 ? 1 : currentPickHit;
        currentPickHit *= PickaxeController.GetPickMult(PickaxeController.ActivePickaxe);
        // Half the normal count by integer division, then raised to at least 1: a normal count of
        // 1 gives 0, which becomes 1.
        currentPickHitSpecial = (currentPickHit * 5) / 10;
        currentPickHitSpecial = Mathf.Clamp(currentPickHitSpecial, 1, currentPickHitSpecial);
        currentPickHitCrit = (int)(currentPickHit * PickaxeController.GetCritPicksBonus(PickaxeController.ActivePickaxe));
        // A crit always yields more picks than a normal hit: 4 picks with a 1.0 bonus gives 4,
        // raised to 5.
        currentPickHitCrit = Mathf.Max(currentPickHitCrit, (currentPickHit + 1));
        if (PickaxeController.ActivePickaxe == Pickaxe.Rainbow)
        {
            currentPickHitFire = currentPickHit * 20;
            currentPickHitFireCrit = currentPickHitCrit * 20;
        }
        else
        {
            currentPickHitFire = currentPickHit * 5;
            currentPickHitFireCrit = currentPickHitCrit * 5;
        }

        //Protect against diminishing returns of overflowed numbers.
        if (currentPickHit < 0) currentPickHit = int.MaxValue;
        if (currentPickHitCrit < 0) currentPickHitCrit = int.MaxValue;
        if (currentPickHitFire < 0) currentPickHitFire = int.MaxValue;
        if (currentPickHitFireCrit < 0) currentPickHitFireCrit = int.MaxValue;
        if (currentPickHitSpecial < 0) currentPickHitSpecial = int.MaxValue;

        // The strings are built after the overflow caps, so they show int.MaxValue rather than a
        // negative number.
        pickHitStr = currentPickHit.ToString();
        pickHitCritStr = currentPickHitCrit.ToString();
        pickHitFireStr = currentPickHitFire.ToString();
        pickHitFireCritStr = currentPickHitFireCrit.ToString();
        pickHitStrSpecial = currentPickHitSpecial.ToString();

        // Crit chance restarts from the pickaxe value on each update, so the potion and ocelot
        // bonuses are added once rather than piling up across calls.
        currentCritChance = PickaxeController.GetCritChance(PickaxeController.ActivePickaxe);
        if (PlayerController.Potion.CurrentAbilityState == Ability.AbilityState.InUse)
        {
            currentCritChance += (PlayerController.Potion as PotionCritAbility).CritChance;
        }
        if (GameData.isOcelotActive)
        {
            currentCritChance += GameData.OcelotCritPercent;
        }
    }
}
