/// <summary>
/// The fly-by mobs: Mesa tumbleweed, Ocean starfish and guardian, Moon asteroid.
/// </summary>
public partial class FlybyMob
{
    public enum FlybyType
    {
        TumbleWeed,
        Starfish,
        Guardian,
        Asteroid
    }
}
