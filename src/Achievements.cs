using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Earns achievements from play, shows a notice for each, and reports them to the platform's
/// games service once the player has signed in. GameData.achievementsEarned holds what was
/// earned, GameData.GachievementsEarned what the platform has accepted; both are saved, and
/// GameLogic.AchievementCheck sends the earned ones not yet accepted.
/// </summary>
public class Achievements
{
    // Achievement ids (their count sizes the saved earned arrays, so new ones go at the end), the
    // one-off events that earn the special ones, and the platform sign-in state.
    public enum AcIds
    {
        FirstBlockBroken,
        Blocks1000,
        Blocks10000,
        Blocks100000,
        Blocks1000000,
        Picks10000,
        Picks1000000,
        Picks100000000,
        Picks10000000000,
        Swings100,
        Swings1000,
        Swings10000,
        PPS10,
        PPS100,
        PPS1000,
        PPS10000,
        PPS100000,
        FirstChest,
        Chests10,
        Chests100,
        Chests1000,
        BiomeDesert,
        BiomeSnow,
        BiomeCave,
        BiomeNether,
        BiomeMesa,
        BiomeJungle,
        BiomeOcean,
        BiomeMoon,
        FirstPickaxe,
        Pickaxes10,
        Pickaxes25,
        AllPickaxes,
        AbilityUsed,
        Abilities100,
        Abilities1000,
        SeasonalFind,
        EnchantRunicBlock,
        CandyPickaxeonCandyBlock,
        TNT,
        TNTAbilityOnBedrock
    }

    public enum SpecialEvent
    {
        EnchantRunicBlock,
        CandyPickaxeonCandyBlock,
        TNT,
        TNTAbilityOnBedrock
    }

    public enum AchievementState
    {
        NotLoaded,
        Loading,
        Loaded,
        Failed
    }

    public static AchievementState AState = AchievementState.NotLoaded;
    private static readonly List<AcIds> unshown = new List<AcIds>();

    private static readonly double[] BlockSteps = { 1, 1000, 10000, 100000, 1000000 };
    private static readonly AcIds[] BlockIds = { AcIds.FirstBlockBroken, AcIds.Blocks1000, AcIds.Blocks10000, AcIds.Blocks100000, AcIds.Blocks1000000 };
    private static readonly double[] PickSteps = { 1e4, 1e6, 1e8, 1e10 };
    private static readonly AcIds[] PickIds = { AcIds.Picks10000, AcIds.Picks1000000, AcIds.Picks100000000, AcIds.Picks10000000000 };
    private static readonly double[] SwingSteps = { 100, 1000, 10000 };
    private static readonly AcIds[] SwingIds = { AcIds.Swings100, AcIds.Swings1000, AcIds.Swings10000 };
    private static readonly double[] PPSSteps = { 10, 100, 1000, 10000, 100000 };
    private static readonly AcIds[] PPSIds = { AcIds.PPS10, AcIds.PPS100, AcIds.PPS1000, AcIds.PPS10000, AcIds.PPS100000 };
    private static readonly double[] ChestSteps = { 1, 10, 100, 1000 };
    private static readonly AcIds[] ChestIds = { AcIds.FirstChest, AcIds.Chests10, AcIds.Chests100, AcIds.Chests1000 };
    private static readonly double[] AbilitySteps = { 1, 100, 1000 };
    private static readonly AcIds[] AbilityIds = { AcIds.AbilityUsed, AcIds.Abilities100, AcIds.Abilities1000 };

    /// <summary>
    /// On load and on resume: signs in when the player did before, or has not been asked yet.
    /// </summary>
    public static void InitPlatform()
    {
        if (AState == AchievementState.Loaded || AState == AchievementState.Loading) return;
        if (GameData.UserAchievementAuth || !GameData.AchievementPopUpReply)
        {
            Authenticate();
        }
    }

    public static void Authenticate()
    {
        AState = AchievementState.Loading;
        Social.localUser.Authenticate((bool success) => {
            GameData.AchievementPopUpReply = true;
            GameData.UserAchievementAuth = success;
            AState = success ? AchievementState.Loaded : AchievementState.Failed;
            if (!success)
            {
                ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Error", "Error loading achievements\n\nCheck:\nApplication Permissions"));
            }
        });
    }

    /// <summary>
    /// Sends one earned achievement the platform has not accepted yet.
    /// </summary>
    public static void CompletePendingAC(AcIds id)
    {
        if (!GameData.UserAchievementAuth || AState != AchievementState.Loaded) return;
        Social.ReportProgress(PlatformID(id), 100.0, (bool success) => {
            if (success) GameData.GachievementsEarned[(int)id] = true;
        });
    }

    private static string PlatformID(AcIds id)
    {
        return "achievement_" + id;
    }

    private static void Earn(AcIds id, float noticeDelay = 0f)
    {
        if (GameData.achievementsEarned[(int)id]) return;
        GameData.achievementsEarned[(int)id] = true;
        unshown.Add(id);
        ResourceManager.gameLogic.StartCoroutineWithDelay(ShowNotice, noticeDelay);
        CompletePendingAC(id);
    }

    /// <summary>
    /// One fly-by names every achievement earned since the last one (a jump past several steps
    /// earns them together); the player keeps mining under it.
    /// </summary>
    private static void ShowNotice()
    {
        if (unshown.Count == 0) return;
        FlybyPopup notice = new FlybyPopup("Achievement!", string.Join("\n", unshown.ConvertAll(a => Translation.GetLocString(a)).ToArray()), 1.5f);
        notice.passesInput = true;
        unshown.Clear();
        ResourceManager.PopupViewController.ShowPopup(notice, true);
    }

    private static void EarnSteps(double value, double[] steps, AcIds[] ids)
    {
        for (int i = 0; i < steps.Length; i++)
        {
            if (value >= steps[i]) Earn(ids[i]);
        }
    }

    public static void AchievementEventBlock(double totalBlocks)
    {
        EarnSteps(totalBlocks, BlockSteps, BlockIds);
    }

    public static void EventTotalPick(double totalPicks)
    {
        EarnSteps(totalPicks, PickSteps, PickIds);
    }

    /// <summary>
    /// True picks are the swings of the device.
    /// </summary>
    public static void EventTruePick(double truePicks)
    {
        EarnSteps(truePicks, SwingSteps, SwingIds);
    }

    public static void PPSUnlock(double picksPS)
    {
        EarnSteps(picksPS, PPSSteps, PPSIds);
    }

    public static void EventChest(int chestsOpened)
    {
        EarnSteps(chestsOpened, ChestSteps, ChestIds);
    }

    public static void EventAbilityUsage()
    {
        int uses = GameData.AbilityPotionUsageCounter + GameData.AbilitySpellUsageCounter + GameData.AbilityTNTUsageCounter + GameData.AbilityDrillUsageCounter;
        EarnSteps(Math.Max(1, uses), AbilitySteps, AbilityIds);
    }

    public static void EventBiomeUnlock(Struts.Biomes biome)
    {
        AcIds id;
        if (Enum.TryParse("Biome" + biome, out id)) Earn(id);
    }

    /// <summary>
    /// Counts every unlocked pickaxe (the starting one included).
    /// </summary>
    public static void PickaxeUnlock(Pickaxe pick)
    {
        int unlocked = 0, total = 0;
        foreach (Pickaxe p in Enum.GetValues(typeof(Pickaxe)))
        {
            total++;
            if (PickaxeController.IsUnlocked(p)) unlocked++;
        }
        if (pick != Pickaxe.Wood) Earn(AcIds.FirstPickaxe);
        if (unlocked >= 10) Earn(AcIds.Pickaxes10);
        if (unlocked >= 25) Earn(AcIds.Pickaxes25);
        if (unlocked == total) Earn(AcIds.AllPickaxes);
    }

    public static void EventSeason()
    {
        Earn(AcIds.SeasonalFind);
    }

    /// <summary>
    /// The one-off feats; each has the achievement of the same name. The notice can wait for the
    /// moment's own effect to finish.
    /// </summary>
    public static void UnlockSpecial(SpecialEvent feat, float noticeDelay = 1f)
    {
        Earn((AcIds)Enum.Parse(typeof(AcIds), feat.ToString()), noticeDelay);
    }
}
