using UnityEngine;

/// <summary>
/// A mob on screen (see MobController). The player taps it for its reward; what happens when it
/// is left alone depends on the mob. A purchased mob never does harm.
/// </summary>
public abstract class Mob
{
    protected LTRect rect;
    protected Texture2D texture;
    protected bool purchased;
    protected int tapsLeft;

    public bool IsFinished { get; protected set; }

    public abstract void Begin(bool purchased);

    public virtual void Update(float deltaTime)
    {
    }

    public void Draw()
    {
        if (IsFinished) return;
        GUI.DrawTexture(rect.rect, texture);
        if (GUI.Button(rect.rect, GUIContent.none, GUIStyle.none))
        {
            tapsLeft--;
            if (tapsLeft > 0)
            {
                Bump();
                return;
            }
            IsFinished = true;
            Popped();
        }
    }

    /// <summary>
    /// Its last tap landed: the mob is done and pays its reward.
    /// </summary>
    protected abstract void Popped();

    /// <summary>
    /// Taken off screen (e.g. on a biome change) with no reward and no harm.
    /// </summary>
    public void Clear()
    {
        IsFinished = true;
    }

    protected static void Reward(BlockIndex block, int count)
    {
        GameData.AddBlockToInventory(block, count);
        ResourceManager.inventoryPop.AddPop(ResourceManager.GetBlockInventoryTexture(block), count, false);
        ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.ChestItem);
    }

    /// <summary>
    /// A wobble to show a tap landed on a mob that needs more taps.
    /// </summary>
    protected void Bump()
    {
        LeanTween.scale(rect, new Vector2(rect.width * 1.1f, rect.height * 1.1f), 0.08f).setOnComplete(() => {
            LeanTween.scale(rect, new Vector2(rect.width / 1.1f, rect.height / 1.1f), 0.08f);
        });
    }
}
