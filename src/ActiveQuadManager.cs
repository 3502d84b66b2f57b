using UnityEngine;

/// <summary>
/// The quad that shows the block being mined; it takes the material of the biome's current block.
/// </summary>
public class ActiveQuadManager : MonoBehaviour
{
    private Renderer quadRenderer;

    void Awake()
    {
        quadRenderer = GetComponent<Renderer>();
    }

    public void changeMat(Biome b)
    {
        if (quadRenderer == null) quadRenderer = GetComponent<Renderer>();
        if (b.getCurrentBlockHealth() <= 0)     // a broken block gives way to the next one
        {
            if (GUITest.IsTesting) NextTestBlock(b); else b.getNextLevel();
        }
        quadRenderer.material = b.getCurrentBlockMaterial();
        GameData.SignalBlockMaterialUpdate();
    }

    /// <summary>
    /// The debug block cycle shows the biome's blocks in order, then moves on to the next biome
    /// (once: a break that lands during the biome change keeps the last block).
    /// </summary>
    private void NextTestBlock(Biome b)
    {
        int next = b.currentBlocks.IndexOf(b.currentBlock) + 1;
        b.currentBlock.BlockCurrentHealth = b.currentBlock.BlockBaseHealth;
        if (next < b.currentBlocks.Count) b.currentBlock = b.currentBlocks[next];
        else if (b == GameData.currentBiome && !GameData.biomeChangeInProgress) GUITest.AutoTestChangeBiome();
    }
}
