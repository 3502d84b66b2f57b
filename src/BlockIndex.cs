/// <summary>
/// Every block kind, grouped by the biome that first has it: the kind a block counts as in the
/// inventory, then its visual variants (see Block.CurrentBlockToRealBlock), then the biome's drops.
/// Inventories are indexed and saved by this number, so entries are only ever added at the end.
/// </summary>
public enum BlockIndex
{
    // Plain
    Dirt,
    Grass,
    GrassTop,
    Wood,
    TreeSpruce,
    Pumpkin,
    Clay,
    Runic,

    // Desert
    Sand,
    Cactus,
    Sandstone,
    SandstoneSide,
    SandstoneCarved,
    SandstoneSmooth,
    Glass,

    // Snow
    Snow,
    SnowSide,
    Ice,
    BirchWood,
    Stone,
    StoneMoss1,
    StoneMoss2,
    StoneBrick,
    StoneBrick2,
    StoneBrick3,

    // Cave
    Bedrock,
    Gravel,
    Coal,
    Diamond,
    Emerald,
    Gold,
    Iron,
    Redstone,
    Lapis,
    Obsidian,

    // Nether
    NetherQuartz,
    NetherBrick,
    Hellrock,
    Hellsand,
    EndStone,
    GlowStone,
    Ruby,
    GunPowder,

    // Mesa
    RedSand,
    RedSandstone,
    RedSandstoneCarved,
    RedSandstoneMix,
    RedSandstoneSide,
    HardenedClay,
    Topaz,
    TumbleWeed,

    // Jungle
    CoffeeBeans,
    DandelionSeeds,
    DandelionDirt,
    DandelionTree,
    Podzol,
    PodzolTop,
    JungleLog,
    OrchidSeeds,
    OrchidDirt,
    OrchidTree,
    Jade,

    // Ocean
    Sponge,
    Coral,
    Prismarine,
    PrismarineBricks,
    PrismarineDark,
    PrismarineRough,
    LiveRock,
    Pearl,
    StarfishShard,

    // Moon
    MoonRock,
    Aluminum,
    Diorite,
    AlienOoze,
    Meteor,
    Cheese,
    AsteroidShard,

    // Seasonal
    Candy,
    SpookyCandy
}
