/// <summary>
/// Keys of ResourceManager.audioClips, gemMeshes and gemMatierals.
/// </summary>
public partial class ResourceManager
{
    public enum AudioLabel
    {
        BiomeUnlock,
        BoneAward,
        BoneSwitch,
        CheerfulPopup,
        ChestBigEnter,
        ChestItem,
        ChestItemPickaxe,
        ChestItemSpecial,
        ChestMenu,
        ChestRareItem,
        CritActivate,
        DailyReward,
        DetailPopup,
        EnchantBlockBreak,
        FlyBy,
        GenericError,
        IAPBuy,
        InsufficientFunds,
        PPSGearBuy,
        PickaxePowerReady,
        PreUpgradePick,
        RefreshCooldowns,
        RunicSFX,
        SwitchPick,
        TabClick,
        TabSmallClick,
        TorchFire,
        UpgradeAbility,
        UpgradePick
    }

    // Meshes (Cube, Ingot, IngotSquare, Pellets, Petals, Powder) and materials share one key set;
    // a gem with its own mesh uses the same key for both.
    public enum Gems
    {
        Cube,
        Ingot,
        IngotSquare,
        Pellets,
        Petals,
        Powder,
        AlienOozeDrop,
        Aluminum,
        Coal,
        CoffeeBeans,
        Coral,
        Dandelion,
        Diamond,
        Emerald,
        GlowStone,
        Gold,
        Iron,
        Jade,
        Lapis,
        MoonRock,
        NetherBrick,
        NetherQuartz,
        Orchid,
        Pearl,
        Prismarine,
        Redstone,
        Ruby,
        Runic,
        SpookyCandy,
        Topaz
    }
}
