using UnityEngine;

/// <summary>
/// A creep that walks up beside the block with its fuse lit. Tapped away in time it drops
/// gunpowder; left alone it explodes and blows away some of the blocks being mined.
/// </summary>
public class CreepMob : Mob
{
    private const float FUSE_TIME = 6f;
    private const int TAPS_TO_POP = 3;
    // Share of the current block's stock that an explosion takes.
    private const float BLOCK_LOSS_FRACTION = 0.05f;

    private float fuseLeft;

    public override void Begin(bool purchased)
    {
        this.purchased = purchased;
        fuseLeft = purchased ? FUSE_TIME * 2 : FUSE_TIME;
        tapsLeft = TAPS_TO_POP;
        texture = Resources.Load<Texture2D>("Textures/Mobs/Creep");

        float size = Screen.height * 0.12f;
        Rect block = mainGUI.TouchClickLocation;
        float x = Random.Range(Screen.width * 0.05f, Screen.width * 0.95f - size);
        rect = new LTRect(x, block.yMax - size, size, size, 0f);
        LeanTween.alpha(rect, 1f, 0.3f);
    }

    public override void Update(float deltaTime)
    {
        if (IsFinished) return;
        fuseLeft -= deltaTime;
        if (fuseLeft <= 0) Explode();
    }

    protected override void Popped()
    {
        GameData.creepersExploded++;
        ResourceManager.ParticleSystemManager.OnCreepExplosion();
        Reward(BlockIndex.GunPowder, Random.Range(1, 4));
    }

    private void Explode()
    {
        IsFinished = true;
        // A bought creep fizzles out instead.
        if (purchased) return;

        ResourceManager.ParticleSystemManager.OnCreepExplosion();
        ResourceManager.camAnimation.TNTQuake(0.1f, 0.05f);
        if (GameData.vibrateCreepEnabled) Handheld.Vibrate();

        BlockIndex block = Block.CurrentBlockToRealBlock(GameData.currentBiome.currentBlock.BlockType);
        int owned = GameData.activeBlockInventory[(int)block];
        int lost = Mathf.Min(owned, Mathf.Max(1, (int)(owned * BLOCK_LOSS_FRACTION)));
        if (lost > 0)
        {
            GameData.activeBlockInventory[(int)block] -= lost;
            string name = Inventory.getName(Inventory.GetInventoryIndexForBlock(block));
            ResourceManager.PopupViewController.ShowPopup(new FlybyPopup("Boom!", "A Creep blew up\n" + lost + " " + name + "!", 1.5f), false);
        }
    }
}
