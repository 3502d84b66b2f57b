using UnityEngine;

/// <summary>
/// A mob that crosses the screen (a tumbleweed in the Mesa, starfish and guardians in the Ocean,
/// asteroids on the Moon). Tapped before it is gone, it drops its biome's shards; a guardian takes
/// three taps.
/// </summary>
public class FlybyMob : Mob
{
    /// <summary>
    /// The fly-by mobs: Mesa tumbleweed, Ocean starfish and guardian, Moon asteroid.
    /// </summary>
    public enum FlybyType
    {
        TumbleWeed,
        Starfish,
        Guardian,
        Asteroid
    }

    private const float CROSS_TIME = 5f;

    // The Coral pickaxe's starfish swarm turns this off.
    public bool playFailSound = true;

    private FlybyType flybyType;

    public FlybyMob(FlybyType type)
    {
        flybyType = type;
    }

    public override void Begin(bool purchased)
    {
        this.purchased = purchased;
        tapsLeft = (flybyType == FlybyType.Guardian) ? 3 : 1;
        texture = Resources.Load<Texture2D>("Textures/Mobs/" + flybyType);

        float size = Screen.height * 0.1f;
        // Tumbleweeds roll along the ground; the rest drift across at any height.
        float y = (flybyType == FlybyType.TumbleWeed) ? mainGUI.TouchClickLocation.yMax - size : Random.Range(Screen.height * 0.2f, Screen.height * 0.65f);
        rect = new LTRect(-size, y, size, size, 1f);
        LeanTween.move(rect, new Vector2(Screen.width, y), purchased ? CROSS_TIME * 1.5f : CROSS_TIME).setOnComplete(Escaped);
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.FlyBy);
    }

    protected override void Popped()
    {
        switch (flybyType)
        {
            case FlybyType.TumbleWeed:
                GameData.tumbleweedKilled++;
                Reward(BlockIndex.TumbleWeed, Random.Range(1, 4));
                break;
            case FlybyType.Starfish:
                GameData.starfishKilled++;
                Reward(BlockIndex.StarfishShard, Random.Range(1, 3));
                break;
            case FlybyType.Guardian:
                GameData.guardianKilled++;
                Reward(BlockIndex.Prismarine, Random.Range(3, 7));
                break;
            case FlybyType.Asteroid:
                GameData.asteroidKilled++;
                Reward(BlockIndex.AsteroidShard, Random.Range(1, 3));
                break;
        }
    }

    private void Escaped()
    {
        if (IsFinished) return;
        IsFinished = true;
        if (playFailSound) ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.GenericError);
    }
}
