/// <summary>
/// Achievement ids (their count sizes the saved earned arrays, so new ones go at the end), the
/// one-off events that earn the special ones, and the platform sign-in state.
/// </summary>
public partial class Achievements
{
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
}
